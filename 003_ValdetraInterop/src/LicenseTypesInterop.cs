/*
 * COM-visible license kinds using default numbering from zero, so Trial is 0 and NotDefined is 5.
 */
using System.Runtime.InteropServices;

namespace Valdetra.Interop
{
    [ComVisible(true)]
    [Guid("48399A8A-377F-4939-BF93-6BEE6766C3E8")]
    public enum LicenseTypesInterop
    {
        Trial,
        Cloud,
        Network,
        Dongle,
        Offline,
        NotDefined
    }
}
