/*
 * The kinds of license a validator can hold, in the order of LicenseTypesInterop so that the COM
 * bridge can cast between the two. NotDefined is what a validator reports until a license is
 * granted.
 */
namespace Valdetra.QLM.Core
{
    public enum LicenseTypes
    {
        Trial,
        Cloud,
        Network,
        Dongle,
        Offline,
        NotDefined
    }
}
