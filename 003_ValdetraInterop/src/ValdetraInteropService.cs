/*
 * Acts as the single COM entry point. Its constructor builds one license, wizard, map and splash
 * bridge, and the getters return those same instances, so all callers share them for the life of
 * this object. SetCulture turns a short language code into a .NET culture name and applies it to
 * the calling thread only. With ClassInterfaceType.None, COM sees only the IValdetraInteropService
 * members.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

namespace Valdetra.Interop
{
    [ComVisible(true)]
    [Guid("36580E6A-6879-4FFE-BB5E-11AC79C85546")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ValdetraInteropService : IValdetraInteropService
    {
        /// <summary>
        /// Lookup uses the dictionary's default case-sensitive comparer, so "spa" is not found. Any
        /// code that is not listed leaves the culture unchanged without raising an error.
        /// </summary>
        private static readonly Dictionary<string, string> cultureInfoMaps = 
            new Dictionary<string, string>()
            {
                {"SPA","es-ES"},
                {"CRO","hr-HR"}
            };

        private readonly ILicenseValidatorInterop licenseValidatorInterop;
        private readonly GettingStartedInterop gettingstartedInterop;
        private readonly IGMapInteropService gMapInterop;
        private readonly ISplashInteropService splashInterop;

        public ValdetraInteropService()
        {
            licenseValidatorInterop = new LicenseValidatorInterop();
            gettingstartedInterop = new GettingStartedInterop();
            gMapInterop = new GMapInteropService();
            splashInterop = new SplashInteropService();
        }
        public void SetCulture(string cultureName)
        {
            if (cultureInfoMaps.ContainsKey(cultureName))
            {
                var culture = cultureInfoMaps[cultureName];
                // Both cultures are set on the current thread only. For example, SetCulture("CRO")
                // makes formatting and resource lookup use hr-HR on this thread, while other
                // threads keep their own culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            }
        }

        public ILicenseValidatorInterop GetLicenseValidator()
        {
            return licenseValidatorInterop;
        }

        public IGettingStartedInterop GetGettingStarted()
        {
            return gettingstartedInterop;
        }

        public IGMapInteropService GetGMapInterop()
        {
            return gMapInterop;
        }

        public ISplashInteropService GetSplashInterop()
        {
            return splashInterop;
        }
    }
}
