/*
 * Tests ValdetraInteropService and the bridge objects it hands out. It inherits
 * LicenseSettingsCleanup so license settings files touched during a test are removed or restored
 * afterwards. The checks cover the culture codes SetCulture maps, bridges cached once per service
 * instance, and the license bridge refusing the license and showing the reason in its dialog.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Valdetra.Common.Helpers;
using Valdetra.Interop;
using Xunit;

namespace Valdetra.Tests
{
    public class InteropTests : LicenseSettingsCleanup
    {
        [Fact]
        public void SetCultureMapsSpanishAndCroatianOnTheCallingThreadAndLeavesOtherCodesAlone()
        {
            var service = new ValdetraInteropService();
            // SetCulture changes the test runner's own thread, so both cultures are saved here and
            // put back in the finally to keep them from leaking into later tests.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                service.SetCulture("SPA");
                Assert.Equal("es-ES", Thread.CurrentThread.CurrentCulture.Name);
                Assert.Equal("es-ES", Thread.CurrentThread.CurrentUICulture.Name);

                service.SetCulture("CRO");
                Assert.Equal("hr-HR", Thread.CurrentThread.CurrentCulture.Name);
                // Lower-case "spa" and the unmapped "ENG" both leave hr-HR in place, so only the
                // exact upper-case codes SPA and CRO change the culture.
                service.SetCulture("spa");
                service.SetCulture("ENG");
                Assert.Equal("hr-HR", Thread.CurrentThread.CurrentUICulture.Name);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        [Fact]
        public void TheServiceHandsOutTheSameBridgesOnEveryCall()
        {
            var service = new ValdetraInteropService();

            Assert.Same(service.GetLicenseValidator(), service.GetLicenseValidator());
            Assert.Same(service.GetGettingStarted(), service.GetGettingStarted());
            Assert.Same(service.GetGMapInterop(), service.GetGMapInterop());
            Assert.Same(service.GetSplashInterop(), service.GetSplashInterop());
            // A second service gives a different validator, so bridges are cached per service
            // instance, not shared across services.
            Assert.NotSame(new ValdetraInteropService().GetLicenseValidator(), service.GetLicenseValidator());
        }

        [Fact]
        public void LicenseBridgeReportsTheRefusedLicenseWithItsMessage()
        {
            ILicenseValidatorInterop license = new ValdetraInteropService().GetLicenseValidator();
            license.Init(Constants.CurrentRoadEngVersion);

            Assert.False(license.VerifyLicenseAtStartup());
            Assert.False(license.IsLicenseValid);
            Assert.Equal(LicenseTypesInterop.NotDefined, license.QlmLicenseType);
            Assert.Empty(license.GetFeatures());

            string shown = null;
            bool valid = true;
            // DisplayLicenseDlg is modal, so it runs through Drive on the shared UI thread; the
            // step joins the text of the dialog's top-level controls and closes it, after which
            // the call returns false.
            LiveMapFixture.Drive(() => valid = license.DisplayLicenseDlg(0), dialog =>
            {
                shown = string.Join("\n", dialog.Controls.Cast<Control>().Select(c => c.Text));
                dialog.Close();
            });
            Assert.False(valid);
            Assert.Contains("refused", shown);
        }
    }
}
