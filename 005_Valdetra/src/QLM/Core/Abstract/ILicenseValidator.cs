/*
 * The license check of the suite: one validator for the host program (Id 0) and one for each
 * license instance of the network license server. It verifies and activates licenses, keeps the
 * instance's settings, reports the license facts, joins a floating license server as a client and
 * answers the maintenance-plan question.
 */
using System;
using System.Collections.Generic;
using Valdetra.Common.Data;
using Valdetra.Common.Date;

namespace Valdetra.QLM.Core.Abstract
{
    public interface ILicenseValidator
    {
        int Id { get; }
        string ProductName { get; }
        int ProductVersion { get; }
        string ErrorMessage { get; }
        bool VerifyLicenseOnline { get; set; }

        string ServerLicenseName { get; set; }
        int ServerPort { get; set; }
        int BorrowNumOfDays { get; set; }

        bool IsLicenseValid { get; }
        bool IsEvaluation { get; }
        bool EvaluationExpired { get; }
        bool IsSubscription { get; }
        int NumberOfLicenses { get; }
        LicenseTypes QlmLicenseType { get; }

        void Init(int version);
        bool ReInit(int version);
        void ReloadSettings();
        void SetSimulatedDateTime(int nDays);

        bool VerifyLicense();
        bool VerifyLicenseAtStartup();
        void ActivateKey(string activationKey);
        string ActivateKey(string activationKey, string computerId, string computerName);
        string CreateTempLicenseKey(int numOfDays);
        void DeleteActivationKey(string activationKey, string computerName, string computerId);
        void Deactivate();

        int[] GetFeatures();
        string GetFeatureNames();
        string GetCustomerInfo();
        LicenseDetails GetLicenseDetails();
        ProxySettings GetProxySettings();
        void SetProxySettings(ProxySettings proxySettings);
        void StoreOfflineComputer(IEnumerable<ServerNode> nodes);
        ServerNode[] GetOfflineComputers();

        bool IsMaintenancePlanActive();
        DateTime GetMaintenancePlanEndDate();
        void SetDongleMaintenanceDate(short year, short month, short day);
        void SetIsDongleInitialized(bool isInitialized);

        bool Connect(string address, int port);
        void Close();

        bool DisplayLicenseDlg(int hWnd);
        int DisplayInvalidLicenseDlg(int hWnd);
    }
}
