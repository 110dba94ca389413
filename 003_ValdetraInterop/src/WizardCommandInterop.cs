/*
 * Wizard outcome returned to COM callers, where NoAction is 0 and OpenPrjectFile is 1.
 */
using System;
using Valdetra.GettingStarted.Data;
using System.Runtime.InteropServices;

namespace Valdetra.Interop
{
    [ComVisible(true)]
    [Guid("7047A0FF-7D25-4F26-91C5-0BFE13E65FB0")]
    public enum WizardCommandInterop
    {
        NoAction,
        OpenPrjectFile
    }
}
