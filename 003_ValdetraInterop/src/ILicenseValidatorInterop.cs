/*
 * COM contract for license state and license actions. LicenseValidatorInterop implements it by
 * forwarding each member unchanged to an inner validator. The read-only properties expose the
 * current license facts. The methods cover initialisation, verification, dialogs, the network
 * connection, and dongle maintenance data. Int16 parameters reach COM callers as 16-bit integers.
 */
using System;
using Valdetra.QLM.Core;
using System.Runtime.InteropServices;

namespace Valdetra.Interop
{
    [ComVisible(true)]
    [Guid("5499A6CD-1062-4088-B7E6-AE2FA3A8DBC8")]
    public interface ILicenseValidatorInterop
    {
        int Id { get; }

        int ProductVersion { get; }

        string ProductName { get; }

        int NumberOfLicenses { get; }

        bool IsLicenseValid { get; }

        bool IsEvaluation { get; }

        bool IsSubscription { get; }

        bool EvaluationExpired { get; }

        /// <summary>
        /// The numeric value seen by COM follows the declaration order of LicenseTypesInterop, from
        /// Trial at 0 to NotDefined at 5.
        /// </summary>
        LicenseTypesInterop QlmLicenseType { get; }

        void SetSimulatedDateTime(Int32 nDays);
        void Init(Int32 nRequestedVersion);
        bool VerifyLicense();
        bool VerifyLicenseAtStartup();
        Int32[] GetFeatures();
        string GetCustomerInfo();
        void Close();
        bool DisplayLicenseDlg(int hWnd);
        /// <summary>
        /// Unlike DisplayLicenseDlg, this returns an integer, which is passed back from the
        /// validator unchanged.
        /// </summary>
        int DisplayInvalidLicenseDlg(Int32 hWnd);
        bool Connect(string address, int port);
        /// <summary>
        /// Check if a software maintenance subscription is active, this applies to Cloud and Dongle licenses
        /// </summary>
        /// <returns>True of the software subscription is active</returns>
        bool IsMaintenancePlanActive();
        /// <summary>
        /// Setting the maintenance expiration date for dongles
        /// </summary>
        /// <param name="Year">Year to set</param>
        /// <param name="Month">Month to set</param>
        /// <param name="Day">Day to set</param>
        void SetDongleMaintenanceDate(Int16 Year, Int16 Month, Int16 Day);
        /// <summary>
        /// To indicate if the dongle was initialized properly
        /// </summary>
        /// <param name="bIsInitialized">true if the dongle initialization was successful</param>
        void SetIsDongleInitialized(bool bIsInitialized);
    }
}
