/*
 * A thin COM wrapper over the static ValdetraSplashScreen. Show casts the caller's integer to
 * ValdetraSplashType and passes the trial flag along, and Hide forwards directly.
 */
using Valdetra.Common.Views;
using System.Runtime.InteropServices;

namespace Valdetra.Interop
{
    [ComVisible(true)]
    [Guid("944154ED-D3A7-4766-8AC0-105CDA71C2F2")]
    public interface ISplashInteropService
    {
        /// <summary>
        /// The default value of bIsTrial is declared only on this interface. Callers that use the
        /// class type directly must pass the flag themselves.
        /// </summary>
        void Show(int splashType, bool bIsTrial = false);
        void Hide();
    }

    [ComVisible(true)]
    [Guid("69B966A1-1F85-4D84-8EA8-B5D15CB6F9E6")]
    public class SplashInteropService : ISplashInteropService
    {
        public void Hide()
        {
            ValdetraSplashScreen.HideSplash();
        }

        public void Show(int splashType, bool bIsTrial)
        {
            // There is no range check, so an integer outside the enum's defined values is still
            // cast and passed on.
            ValdetraSplashScreen.ShowSplash((ValdetraSplashType)splashType, bIsTrial);
        }
    }
}
