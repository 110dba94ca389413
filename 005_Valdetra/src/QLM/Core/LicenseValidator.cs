/*
 * The license validator behind ILicenseValidator. Whatever needs the license server (verifying,
 * activating a key, temporary keys, deleting an activation, deactivating) is asked of it; a refusal
 * sets ErrorMessage, and the actions throw LicenseManagerException with it. The license facts come
 * only from a license that was granted, so until then they keep their empty values.
 *
 * The instance's settings live in its INI file (section "License"): the server license name, port
 * and borrow length, the activation key, the proxy settings and the offline computers (as JSON)
 * and the computer id (a GUID made on first use). Init and ReInit set the product version and read
 * them; setters write them.
 *
 * Connect makes this validator a client of a floating license server (IFloatingService): the node's
 * fields are joined and encrypted with StringCipher and the secret the server uses. While
 * connected it checks in every 30 seconds, verification and the maintenance plan are asked of the
 * server, and Close releases the node. The host reports a dongle's state and maintenance date;
 * the dongle counts only for the maintenance plan. SetSimulatedDateTime shifts "today" by a number
 * of days for every date compared here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;
using LicenseServer;
using Valdetra.Common;
using Valdetra.Common.Data;
using Valdetra.Common.Date;
using Valdetra.Common.Helpers;
using Valdetra.Common.Properties;
using Valdetra.QLM.Core.Abstract;
using Valdetra.QLM.Services;
using Valdetra.QLM.Views;

namespace Valdetra.QLM.Core
{
    /// <summary>
    /// Holds one instance's license state in memory, with the settings file as its persisted copy.
    /// It talks to two kinds of server: the license server through Ask and Request, and, once
    /// Connect succeeds, a floating server over a WCF channel. While floatingService is set,
    /// VerifyLicense and the maintenance questions go to the floating server instead.
    /// </summary>
    internal class LicenseValidator : ILicenseValidator
    {
        /// <summary>
        /// Every key below is read and written under this one section, so two validators can keep
        /// their own state only by using different settings paths.
        /// </summary>
        internal const string SettingsSection = "License";
        internal const string ServerLicenseNameKey = "ServerLicenseName";
        internal const string ServerPortKey = "ServerPort";
        private const string BorrowNumOfDaysKey = "BorrowNumOfDays";
        private const string ActivationKeyKey = "ActivationKey";
        private const string ProxySettingsKey = "ProxySettings";
        private const string OfflineComputersKey = "OfflineComputers";
        private const string ComputerIdKey = "ComputerId";

        /// <summary>
        /// The payload secret of the floating license protocol; FloatingServer holds the same.
        /// </summary>
        private const string CipherSecret = "CIPHER-SECRET-PLACEHOLDER";
        /// <summary>
        /// Used as both the first delay and the period of the check-in timer, so the first check-in
        /// comes 30 seconds after Connect.
        /// </summary>
        private static readonly TimeSpan CheckInInterval = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Read again on every Read or Write call, so each property setter rewrites the whole file
        /// at once.
        /// </summary>
        private readonly IniFile settings;
        private string serverLicenseName = string.Empty;
        private int serverPort;
        private int borrowNumOfDays;
        private string activationKey = string.Empty;
        /// <summary>
        /// Null until ComputerId first runs. After that it holds the id read from the file or the
        /// one just made.
        /// </summary>
        private string computerId;
        private int[] features = new int[0];
        /// <summary>
        /// Days added to the real date by Today. Zero means the real date, and negative values move
        /// "today" back.
        /// </summary>
        private int simulatedDays;
        /// <summary>
        /// Set only by the host through SetIsDongleInitialized and SetDongleMaintenanceDate. The
        /// dongle counts only in the two maintenance-plan methods.
        /// </summary>
        private bool isDongleInitialized;
        private DateTime dongleMaintenanceDate = DateTime.MinValue;

        /// <summary>
        /// The next four fields are set by Connect and cleared by Close. floatingService is
        /// non-null only between a granted ActivateNode and the next Close.
        /// </summary>
        private ChannelFactory<IFloatingService> channelFactory;
        private IFloatingService floatingService;
        private System.Threading.Timer checkInTimer;
        private string localIpAddress;

        /// <summary>
        /// Reads nothing from the settings file, so the settings stay empty until Init or
        /// ReloadSettings runs.
        /// </summary>
        public LicenseValidator(int id, string settingsPath)
        {
            Id = id;
            settings = new IniFile(settingsPath);
        }

        public int Id { get; }
        public string ProductName => "Valdetra RoadEng";
        public int ProductVersion { get; private set; }
        public string ErrorMessage { get; private set; } = string.Empty;
        public bool VerifyLicenseOnline { get; set; }

        public string ServerLicenseName
        {
            get => serverLicenseName;
            // Keeps the field and the file in step. ReloadSettings reads the fields back without
            // writing anything.
            set { serverLicenseName = value; Write(ServerLicenseNameKey, value); }
        }

        public int ServerPort
        {
            get => serverPort;
            set { serverPort = value; Write(ServerPortKey, value.ToString()); }
        }

        public int BorrowNumOfDays
        {
            get => borrowNumOfDays;
            set { borrowNumOfDays = value; Write(BorrowNumOfDaysKey, value.ToString()); }
        }

        public bool IsLicenseValid { get; private set; }
        public bool IsEvaluation { get; }
        public bool EvaluationExpired { get; }
        public bool IsSubscription { get; }
        public int NumberOfLicenses { get; }
        /// <summary>
        /// Only Connect (Network) and Close (NotDefined) change this, so a license verified by the
        /// license server alone still reports NotDefined.
        /// </summary>
        public LicenseTypes QlmLicenseType { get; private set; } = LicenseTypes.NotDefined;

        /// <summary>
        /// For example, with simulatedDays = 3 and a real date of the 10th, Today is the 13th, so a
        /// dongle date of the 12th no longer counts as active.
        /// </summary>
        private DateTime Today => DateTime.Today.AddDays(simulatedDays);

        /// <summary>
        /// Read from the settings once, and made and written there when missing.
        /// </summary>
        private string ComputerId
        {
            get
            {
                if (string.IsNullOrEmpty(computerId))
                {
                    computerId = settings.Read(ComputerIdKey, SettingsSection);
                }
                // Also covers an empty value read from the file. A new GUID is made and stored
                // once, and later calls reuse the cached field.
                if (string.IsNullOrEmpty(computerId))
                {
                    computerId = Guid.NewGuid().ToString();
                    Write(ComputerIdKey, computerId);
                }
                return computerId;
            }
        }

        private static string ApplicationName => Process.GetCurrentProcess().ProcessName;

        public void Init(int version)
        {
            // Set before ReloadSettings because Ask uses ProductVersion on each request.
            ProductVersion = version;
            ReloadSettings();
        }

        public bool ReInit(int version)
        {
            Init(version);
            return true;
        }

        public void ReloadSettings()
        {
            serverLicenseName = settings.Read(ServerLicenseNameKey, SettingsSection);
            // A missing or non-numeric value reads as "". TryParse then leaves the field at 0
            // rather than throwing.
            int.TryParse(settings.Read(ServerPortKey, SettingsSection), out serverPort);
            int.TryParse(settings.Read(BorrowNumOfDaysKey, SettingsSection), out borrowNumOfDays);
            activationKey = settings.Read(ActivationKeyKey, SettingsSection);
        }

        public void SetSimulatedDateTime(int nDays)
        {
            simulatedDays = nDays;
        }

        public bool VerifyLicense()
        {
            // Once connected, verification goes to the floating server only, and the stored
            // activation key is not checked.
            if (floatingService != null)
            {
                return ValidateNetworkLicense();
            }

            // The server's answer text is thrown away here. Only the yes-or-no result and
            // ErrorMessage are kept.
            IsLicenseValid = Ask("verify", activationKey, ComputerId, out _);
            return IsLicenseValid;
        }

        public bool VerifyLicenseAtStartup()
        {
            return VerifyLicense();
        }

        public void ActivateKey(string activationKey)
        {
            // The key is stored in the field and the file before the server answers. When Request
            // throws, the new key therefore stays saved.
            this.activationKey = activationKey;
            Write(ActivationKeyKey, activationKey);
            Request("activate", activationKey, ComputerId);
        }

        /// <summary>
        /// Works on behalf of another computer. It neither stores the key nor touches this
        /// validator's own state, and returns the server's answer.
        /// </summary>
        public string ActivateKey(string activationKey, string computerId, string computerName)
        {
            return Request("activate for " + computerName, activationKey, computerId);
        }

        public string CreateTempLicenseKey(int numOfDays)
        {
            // The number of days only goes into the request text. The temporary key is the
            // server's answer, which is returned as is.
            return Request("temporary key for " + numOfDays + " days", activationKey, ComputerId);
        }

        public void DeleteActivationKey(string activationKey, string computerName, string computerId)
        {
            Request("delete activation of " + computerName, activationKey, computerId);
        }

        public void Deactivate()
        {
            Request("deactivate", activationKey, ComputerId);
        }

        public int[] GetFeatures() => features;

        /// <summary>
        /// Joins the numeric feature ids, not names. For example, features [1, 4, 7] give "1,4,7",
        /// and no features give "".
        /// </summary>
        public string GetFeatureNames() => string.Join(",", features);

        public string GetCustomerInfo() => string.Empty;

        public LicenseDetails GetLicenseDetails()
        {
            DateTime maintenanceEnd = GetMaintenancePlanEndDate();
            // SupportPeriod is empty when GetMaintenancePlanEndDate gives DateTime.MinValue, which
            // happens when there is no dongle and no floating server, or when the server call
            // fails.
            return new LicenseDetails
            {
                Id = Id,
                NumOfSeats = NumberOfLicenses,
                ActivationKey = activationKey,
                ExpiryDate = string.Empty,
                Product = ProductName + " " + ProductVersion,
                ClientInfo = GetCustomerInfo(),
                SupportPeriod = maintenanceEnd == DateTime.MinValue ? string.Empty : maintenanceEnd.ToShortDateString()
            };
        }

        public ProxySettings GetProxySettings()
        {
            string json = settings.Read(ProxySettingsKey, SettingsSection);
            // A missing key gives a default ProxySettings instead of null.
            return string.IsNullOrEmpty(json) ? new ProxySettings() : Json.Parse<ProxySettings>(json);
        }

        public void SetProxySettings(ProxySettings proxySettings)
        {
            Write(ProxySettingsKey, Json.Stringify(proxySettings));
        }

        public void StoreOfflineComputer(IEnumerable<ServerNode> nodes)
        {
            // Only nodes whose status is Offline are kept. The stored list replaces the previous
            // one rather than adding to it.
            Write(OfflineComputersKey, Json.Stringify(nodes.Where(n => n.Status == ServerNodeStatus.Offline).ToArray()));
        }

        public ServerNode[] GetOfflineComputers()
        {
            string json = settings.Read(OfflineComputersKey, SettingsSection);
            // Missing settings give an empty array, so callers need not check for null.
            return string.IsNullOrEmpty(json) ? new ServerNode[0] : Json.Parse<ServerNode[]>(json);
        }

        public bool IsMaintenancePlanActive()
        {
            // The dongle date is inclusive: a date equal to Today still counts as active. When the
            // dongle date has passed, the floating server is asked next.
            if (isDongleInitialized && dongleMaintenanceDate >= Today)
            {
                return true;
            }

            try
            {
                // Without a connection the answer is false. A failed call keeps its message in
                // ErrorMessage and also gives false.
                return floatingService != null && floatingService.IsMaintenancePlanActive();
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }
        }

        public DateTime GetMaintenancePlanEndDate()
        {
            // An initialized dongle answers alone, even with its default MinValue date, and the
            // floating server is not consulted.
            if (isDongleInitialized)
            {
                return dongleMaintenanceDate;
            }

            try
            {
                return floatingService != null ? floatingService.GetMaintenancePlanRenewalDate() : DateTime.MinValue;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return DateTime.MinValue;
            }
        }

        public void SetDongleMaintenanceDate(short year, short month, short day)
        {
            dongleMaintenanceDate = new DateTime(year, month, day);
        }

        public void SetIsDongleInitialized(bool isInitialized)
        {
            isDongleInitialized = isInitialized;
        }

        public bool Connect(string address, int port)
        {
            // Releases any earlier node and channel first, so one validator is a client of at most
            // one floating server.
            Close();
            try
            {
                new NetworkLicenseValidatorService().GetLocalIpAddress(out localIpAddress);
                channelFactory = new ChannelFactory<IFloatingService>(new NetTcpBinding(SecurityMode.None, true),
                    new EndpointAddress(string.Format("net.tcp://{0}:{1}/FloatingService/tcp", address, port)));
                IFloatingService service = channelFactory.CreateChannel();
                // The fields travel in this order, joined by Separator and encrypted by Payload:
                // product name, version, process name, machine name, computer id and local IP
                // address.
                object[] answer = service.ActivateNode(Payload(ProductName, ProductVersion.ToString(), ApplicationName,
                    Environment.MachineName, ComputerId, localIpAddress));
                // answer[0] is the grant flag and answer[1] the refusal text. floatingService is
                // still null at this point, so the Close below only shuts the channel and sends no
                // ReleaseNode.
                if (!(bool)answer[0])
                {
                    ErrorMessage = answer[1] as string;
                    Close();
                    return false;
                }

                // Assigned before the features are read. If parsing the features throws, the
                // catch's Close then releases the node that was just granted.
                floatingService = service;
                string encryptedFeatures = service.GetFeatures();
                // Uses only the first decrypted field and splits it on commas, so "2,5" gives [2,
                // 5]. A non-numeric entry makes int.Parse throw, and the whole connection is
                // undone.
                features = string.IsNullOrEmpty(encryptedFeatures) ? new int[0] :
                    StringCipher.DecryptArray(encryptedFeatures, CipherSecret)[0].Split(',').Select(int.Parse).ToArray();
                QlmLicenseType = LicenseTypes.Network;
                IsLicenseValid = true;
                ErrorMessage = string.Empty;
                // The timer calls CheckIn on a thread-pool thread, not on the UI thread.
                checkInTimer = new System.Threading.Timer(_ => CheckIn(), null, CheckInInterval, CheckInInterval);
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                Close();
                return false;
            }
        }

        public void Close()
        {
            // The timer is stopped before the release so no check-in is sent for a node that is
            // being given up.
            checkInTimer?.Dispose();
            checkInTimer = null;
            // The license state is reset even when ReleaseNode fails. Its error only remains in
            // ErrorMessage.
            if (floatingService != null)
            {
                try
                {
                    floatingService.ReleaseNode(Payload(ApplicationName, Environment.MachineName, ComputerId, localIpAddress));
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                }
                floatingService = null;
                features = new int[0];
                QlmLicenseType = LicenseTypes.NotDefined;
                IsLicenseValid = false;
            }

            if (channelFactory != null)
            {
                try
                {
                    channelFactory.Close();
                }
                catch
                {
                    // Close can throw on a faulted channel, and Abort then tears it down without
                    // the graceful shutdown.
                    channelFactory.Abort();
                }
                channelFactory = null;
            }
        }

        public bool DisplayLicenseDlg(int hWnd)
        {
            using (var form = new LicenseForm(this))
            {
                // The int handle becomes the owner window. The dialog works on this same
                // validator, so its outcome is read back from IsLicenseValid.
                form.ShowDialog(NativeWindow.FromHandle(new IntPtr(hWnd)));
            }
            return IsLicenseValid;
        }

        public int DisplayInvalidLicenseDlg(int hWnd)
        {
            // Returns the DialogResult as an int, either Yes or No. The message is the retry
            // question followed by the last ErrorMessage.
            return (int)MessageBox.Show(NativeWindow.FromHandle(new IntPtr(hWnd)),
                Resources.Invalid_License__Do_you_want_to_retry + Environment.NewLine + ErrorMessage,
                Resources.Invalid_License, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Sends a request to the license server; a refusal becomes the ErrorMessage.
        /// </summary>
        private bool Ask(string request, string key, string computerId, out string answer)
        {
            // A new client is made for each request, carrying the product name and the version set
            // by Init.
            bool granted = new LicenseServerClient(ProductName, ProductVersion).Send(request, key, computerId, out answer);
            ErrorMessage = granted ? string.Empty : answer;
            return granted;
        }

        /// <summary>
        /// Asks the license server and returns its answer; a refusal throws LicenseManagerException.
        /// </summary>
        private string Request(string request, string key, string computerId)
        {
            // Used by the actions that must not fail silently. Ask has already put the refusal
            // text into ErrorMessage before the throw.
            if (!Ask(request, key, computerId, out string answer))
            {
                throw new LicenseManagerException(answer);
            }
            return answer;
        }

        private bool ValidateNetworkLicense()
        {
            try
            {
                // The payload carries the machine name, computer id and local IP address. A failed
                // call counts as an invalid license rather than throwing.
                object[] answer = floatingService.ValidateLicense(Payload(Environment.MachineName, ComputerId, localIpAddress));
                IsLicenseValid = (bool)answer[0];
                ErrorMessage = IsLicenseValid ? string.Empty : answer[1] as string;
            }
            catch (Exception ex)
            {
                IsLicenseValid = false;
                ErrorMessage = ex.Message;
            }
            return IsLicenseValid;
        }

        private void CheckIn()
        {
            try
            {
                // The ?. guards against a tick that arrives after Close has cleared the service. A
                // failure is recorded but does not end the connection.
                floatingService?.ValidateConnection(Payload(ApplicationName, Environment.MachineName, ComputerId, localIpAddress));
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
            }
        }

        private static string Payload(params string[] fields)
        {
            // Fields must not contain Separator themselves, since DecryptArray splits on every
            // occurrence.
            return StringCipher.Encrypt(string.Join(StringCipher.Separator, fields), CipherSecret);
        }

        private void Write(string key, string value)
        {
            // Each call reads and rewrites the whole file through IniFile.Write, which creates the
            // file and its folder when missing.
            settings.Write(key, value, SettingsSection);
        }
    }
}
