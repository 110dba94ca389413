/*
 * COM contract of the root service: it sets the thread culture and hands out the shared license,
 * wizard, map and splash bridges.
 */
using System.Runtime.InteropServices;

namespace Valdetra.Interop
{
    [ComVisible(true)]
    [Guid("3CE24E43-2F47-48FA-8D4F-38800E06423B")]
    public interface IValdetraInteropService
    {
        void SetCulture(string cultureName);

        ILicenseValidatorInterop GetLicenseValidator();

        IGettingStartedInterop GetGettingStarted();

        IGMapInteropService GetGMapInterop();

        ISplashInteropService GetSplashInterop();
    }

}
