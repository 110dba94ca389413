/*
 * Identifies the module that opens the startup wizard, with RoadEng through Survey numbered 0 to
 * 3.
 */
using System;
using System.Runtime.InteropServices;
using Valdetra.GettingStarted.Data;

namespace Valdetra.Interop
{
    [ComVisible(true)]
    [Guid("6A812229-3511-479F-93E9-3BCEE9085C26")]
    public enum WizardModuleInterop
    {
        RoadEng,
        Optimal,
        Terrain,
        Survey
        
    }
}
