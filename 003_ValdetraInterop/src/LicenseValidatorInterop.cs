/*
 * Forwards every license query and action from COM callers to one ILicenseValidator, which
 * LicenseValidatorService creates when this wrapper is built. The only state kept here is that
 * validator, so each answer shows what the validator holds at the moment of the call. The
 * properties read through on every access without caching. The methods pass their arguments and
 * results through unchanged.
 */
using Valdetra.Interop;
using Valdetra.QLM.Core;
using Valdetra.QLM.Core.Abstract;

namespace Valdetra.Interop
{
    class LicenseValidatorInterop : ILicenseValidatorInterop
    {
        private readonly ILicenseValidator licenseValidator;

        /// <summary>
        /// The validator is created eagerly. Because ValdetraInteropService builds this wrapper in
        /// its own constructor, creating the root service already runs this creation step.
        /// </summary>
        public LicenseValidatorInterop()
        {
            Valdetra.QLM.Services.LicenseValidatorService licenseValidatorService =
                new Valdetra.QLM.Services.LicenseValidatorService();
            licenseValidator = licenseValidatorService.CreateInstance();
            
        }

        /// <summary>
        /// This getter and the ones below query the validator on each access, so repeated reads can
        /// change after calls such as Init or VerifyLicense.
        /// </summary>
        public int Id { get { return licenseValidator.Id; } }
        public int ProductVersion { get { return licenseValidator.ProductVersion; } }
        public string ProductName { get { return licenseValidator.ProductName; } }
        public int NumberOfLicenses { get { return licenseValidator.NumberOfLicenses; } }
        public bool IsLicenseValid { get { return licenseValidator.IsLicenseValid; } }
        public bool IsEvaluation { get { return licenseValidator.IsEvaluation; } }
        public bool IsSubscription { get { return licenseValidator.IsSubscription; } }
        public bool EvaluationExpired { get { return licenseValidator.EvaluationExpired; } }

        /// <summary>
        /// The validator's value is cast to LicenseTypesInterop, whose members are in the same
        /// order.
        /// </summary>
        public LicenseTypesInterop QlmLicenseType { get { return (LicenseTypesInterop)licenseValidator.QlmLicenseType; } }
        public bool IsMaintenancePlanActive()
        {
                return this.licenseValidator.IsMaintenancePlanActive();
        }
        public void SetDongleMaintenanceDate(short Year, short Month, short Day)
        {
                this.licenseValidator.SetDongleMaintenanceDate(Year, Month, Day);
        }
        public void SetIsDongleInitialized(bool bIsInitialized)
        {
                this.licenseValidator.SetIsDongleInitialized(bIsInitialized);
        }
        /// <summary>
        /// The field is readonly, so after Close this wrapper still refers to the same validator
        /// instance.
        /// </summary>
        public void Close()
        {
            licenseValidator.Close();
        }

        /// <summary>
        /// The integer result comes straight from the validator, and its meaning is defined there.
        /// </summary>
        public int DisplayInvalidLicenseDlg(int hWnd)
        {
            return licenseValidator.DisplayInvalidLicenseDlg(hWnd);
        }

        public bool DisplayLicenseDlg(int hWnd)
        {
            return licenseValidator.DisplayLicenseDlg(hWnd);
        }

        public string GetCustomerInfo()
        {
            return licenseValidator.GetCustomerInfo();
        }

        public int[] GetFeatures()
        {
            return licenseValidator.GetFeatures();
        }

        /// <summary>
        /// The requested version number is passed through unchanged, and no check on the version
        /// happens here.
        /// </summary>
        public void Init(int nRequestedVersionNumber)
        {
            licenseValidator.Init(nRequestedVersionNumber);
        }

        public void SetSimulatedDateTime(int nDays)
        {
            licenseValidator.SetSimulatedDateTime(nDays);
        }

        public bool VerifyLicense()
        {
            return licenseValidator.VerifyLicense();
        }

        public bool VerifyLicenseAtStartup()
        {
            return licenseValidator.VerifyLicenseAtStartup();
        }

        /// <summary>
        /// The address and port go straight to the validator without any checks here.
        /// </summary>
        public bool Connect(string address, int port)
        {
            return licenseValidator.Connect(address, port);
        }
    }
}
