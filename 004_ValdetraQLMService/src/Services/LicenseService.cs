/*
 * Manages one floating-license server instance, identified by LicenseInstance. It builds a license
 * validator for that instance and wraps it in a FloatingLicenseValidatorService that tracks nodes
 * and seats. Connect must run after construction before the server counts as Started. It verifies
 * the license, rejects trial keys and seat counts below one, initializes the floating service,
 * reads offline computers and starts a background loop that rechecks the license every 30 seconds
 * until cancelled or invalid. Renaming or changing the port resets node connections and raises
 * Updated. Messages from this object, and aggregated ones for this instance, pass through OnLog,
 * which maps verbosity to NLog levels and can set ServerState to Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Valdetra.Common.Data;
using Valdetra.Common.Date;
using Valdetra.Common.Events;
using Valdetra.Common.Helpers;
using Valdetra.Common.Properties;
using Valdetra.Common.Services;
using Valdetra.QLM.Core.Abstract;
using Valdetra.QLM.Services;

namespace Valdetra.QLM.Service.Services
{
    /// <summary>
    /// Registered with the EventAggregator in the constructor and removed in Dispose; both Handle
    /// methods act only on messages whose LicenseId matches this instance.
    /// </summary>
    public class LicenseService : IBasicLoggerService, IDisposable, IListener<ServerEventLog>, IListener<ServerEventUpdate>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private ILicenseValidator licenseValidator;
        private FloatingLicenseValidatorService serverLicense;
        private readonly EventAggregator eventAggregator;
        private NetworkLicenseValidatorService licenseValidatorService;
        /// <summary>
        /// Offline nodes are reread once more than this has passed since lastReadOfflineTime; with
        /// the 30-second validationInterval that is roughly every 120th pass of the validation
        /// loop.
        /// </summary>
        private static readonly TimeSpan ReadOfflineNodeInterval = TimeSpan.FromHours(1);
        /// <summary>
        /// Set in Init and again after each scheduled reread in the validation loop.
        /// </summary>
        private DateTime lastReadOfflineTime;
        /// <summary>
        /// Cancelling it ends the background validation loop, which then disposes it and sets it to
        /// null.
        /// </summary>
        private CancellationTokenSource validationTokenSource;

        /// <summary>
        /// Serializes OnLog, which is called from the validation task as well as from callers'
        /// threads.
        /// </summary>
        private readonly object lockObject = new object();
        private readonly TimeSpan validationInterval = TimeSpan.FromSeconds(30);

        public ServerState ServerState { get; private set; } = ServerState.Closed;


        // event is fired to clients
        public event EventHandler Updated;

        // event is fired to the server
        public event EventHandler<ServerEventLog> Log;

        public int Port { get; private set; }
        public int BorrowNumOfDays { get; private set; }
        public string LicenseName { get; private set; }
        public int LicenseInstance { get; }
        /// <summary>
        /// These counts read 0, and Nodes reads null, while serverLicense is unset.
        /// </summary>
        public int ActiveNodes => serverLicense?.ActiveNodes ?? 0;
        public int OfflineNodes => serverLicense?.OfflineNodes ?? 0;
        public int FloatingSeats => serverLicense?.FloatingSeats ?? 0;
        public int AvailableNodes => serverLicense?.AvailableNodes ?? 0;
        public SynchronizedCollection<ServerNode> Nodes => serverLicense?.Nodes;

        /// <summary>
        /// Registers for aggregated events, then initializes the validator at the current version;
        /// ServerState stays Closed until Connect succeeds.
        /// </summary>
        internal LicenseService(int instance)
        {
            eventAggregator = ServiceFactory.Get<EventAggregator>();
            eventAggregator.AddListener(this);
            LicenseInstance = instance;
            Init(Constants.CurrentRoadEngVersion);
        }

        /// <summary>
        /// Creates the per-instance validator, initializes it at the given version and copies its
        /// name, port and borrow days into this object's properties. A stored port of 0 is replaced
        /// by GetAvailablePort's result and written back to the validator before Port is copied.
        /// serverLicense is created last, from the fully configured validator.
        /// </summary>
        private void Init(int roadEngVersion)
        {
            ServerState = ServerState.Closed;

            lastReadOfflineTime = DateTime.Now;
            licenseValidatorService = ServiceFactory.Get<NetworkLicenseValidatorService>();
            licenseValidator = licenseValidatorService.CreateInstance(LicenseInstance);
            OnLog($"initializing validator at version {roadEngVersion}", Verbosity.Informational);
            licenseValidator.Init(roadEngVersion);
            licenseValidator.VerifyLicenseOnline = true;
            LicenseName = licenseValidator.ServerLicenseName;
            if (licenseValidator.ServerPort == 0)
            {
                licenseValidator.ServerPort = licenseValidatorService.GetAvailablePort();
            }

            Port = licenseValidator.ServerPort;
            BorrowNumOfDays = licenseValidator.BorrowNumOfDays;
            serverLicense = new FloatingLicenseValidatorService(licenseValidator);
        }

        /// <summary>
        /// checkOnline selects VerifyLicenseAtStartup over VerifyLicense. Any failing step returns
        /// false with ServerState left as that step set it. Only after all three checks pass is the
        /// state Started, the node list cleared, offline computers read synchronously and a new
        /// validation loop started with a fresh token source.
        /// </summary>
        public bool Connect(bool checkOnline = false)
        {
            validationTokenSource?.Dispose();
            var valid = checkOnline ? licenseValidator.VerifyLicenseAtStartup() : licenseValidator.VerifyLicense();
            if (!valid)
            {
                OnLog(Resources.Invalid_License + ": " + licenseValidator.ErrorMessage, Verbosity.Error);
                return false;
            }

            if (!ValidateLicense())
            {
                return false;
            }

            if (!serverLicense.Init())
            {
                return false;
            }

            ServerState = ServerState.Started;
            Nodes.Clear();
            LoadParameters();
            validationTokenSource = new CancellationTokenSource();
            StartValidation(validationTokenSource.Token);
            // Verbosity.None reaches only the Log event, because OnLog's switch has no case for
            // it.
            OnLog("", Verbosity.None);
            OnLog(Resources.Server_is_Running, Verbosity.Success);
            return true;
        }

        /// <summary>
        /// Reloads stored settings first, then overrides the port in both this object and the
        /// validator, and runs the full online Connect.
        /// </summary>
        public bool Connect(int port)
        {
            OnLog($"Reconnecting Port: {port}");
            licenseValidator.ReloadSettings();
            Port = port;
            licenseValidator.ServerPort = Port;
            return Connect(true);
        }

        /// <summary>
        /// Tries to activate the key at the validator's current version. On an unexpected exception
        /// it reinitializes the validator at each other supported version in turn and tries again.
        /// </summary>
        public void ActivateKey(string activateKey)
        {
            OnLog("enter LicenseService.ActivateKey");
            if (licenseValidator == null)
            {
                OnLog($"LicenseService.ActivateKey licenseValidator is null", Verbosity.Error);
                return;
            }

            bool success = false;
            bool failed = false;
            // Holds every version from MinRoadEngVersion to MaxRoadEngVersion except the current
            // one; for example, with a range of 1 to 4 and current version 3 the retry order would
            // be 1, 2, 4.
            Queue<int> versions = new Queue<int>();
            for(int version = Constants.MinRoadEngVersion; version <= Constants.MaxRoadEngVersion; version++)
            {
                if(version != Constants.CurrentRoadEngVersion)
                {
                    versions.Enqueue(version);
                }

            }
             do
            {
                try
                {
                    licenseValidator.ActivateKey(activateKey);
                    if (!string.IsNullOrEmpty(licenseValidator.ErrorMessage))
                    {
                        // This error is turned into an exception inside the try, so the general
                        // catch below moves on to the next queued version.
                        if (licenseValidator.ErrorMessage.Contains("Failed Save Encryption"))
                        {
                            OnLog($"licenseValidator.ActivateKey save error: {licenseValidator.ErrorMessage}");
                            throw new Exception(licenseValidator.ErrorMessage);
                        }
                    }
                    else
                    {
                        OnLog($"licenseValidator.ActivateKey succeeded");
                        success = true;
                    }
                }
                catch (NullReferenceException ex)
                {
                    // Null references and LicenseManagerException end the loop at once by
                    // rethrowing wrapped; no further version is tried.
                    OnLog($"validation excp: null ref - {ex.Message}", Verbosity.Error);
                    throw new NullReferenceException(ex.Message, ex);
                }
                catch (Valdetra.QLM.Services.LicenseManagerException ex)
                {
                    OnLog($"validation excp: lmex - {ex.Message}", Verbosity.Error);
                    throw new Valdetra.QLM.Services.LicenseManagerException(ex.Message, ex);
                }
                catch (Exception ex)
                {
                    OnLog($"validator recognizes license version={licenseValidator.ProductVersion}", Verbosity.Error);
                    OnLog($"validation excp:{ex.Message}\nversions.count({versions.Count})", 
                        Verbosity.Error);

                    // Every other failure consumes one queued version, and a failed ReInit is only
                    // logged before the next pass calls ActivateKey again. Once the queue is
                    // empty, failed ends the loop and the method returns without throwing.
                    if (versions.Count > 0)
                    {
                        var licVersion = versions.Dequeue();
                        Thread.Sleep(100);
                        if (!licenseValidator.ReInit(licVersion))
                        {
                            OnLog($"failed reinit at ver ({licVersion})", Verbosity.Informational);
                        }
                        else
                        {
                            OnLog($"reinitialed validator to ({licVersion})", Verbosity.Error);
                        }
                    }
                    else
                    {
                        OnLog("failure - initialized all versions", Verbosity.Error);
                        failed = true;
                    }
                }
            } while (!failed && !success);

            // Logged at Error, so OnLog sets ServerState to Error on both the success and the
            // exhausted-versions paths.
            OnLog($"Exit LicenseService - version = {licenseValidator.ProductVersion}", Verbosity.Error);
        }

        public LicenseDetails GetLicenseDetails()
        {
            return licenseValidator.GetLicenseDetails();
        }

        public ProxySettings GetLicenseProxySettings()
        {
            return licenseValidator.GetProxySettings();
        }

        public void SetLicenseProxySettings(ProxySettings proxySettings)
        {
            licenseValidator.SetProxySettings(proxySettings);
        }

        public bool IsLicenseValid()
        {
            return licenseValidator.VerifyLicense();
        }

        public string GetLicenseFeatures()
        {
            return licenseValidator.GetFeatureNames();
        }

        public void DeactivateLicense()
        {
            licenseValidator.Deactivate();
        }

        private void StopServer()
        {
            ServerState = ServerState.Stopped;
            serverLicense?.Stop();
        }

        public void LoadParameters()
        {
            serverLicense.ReadOfflineComputers();
        }

        public async void LoadParametersAsync()
        {
            await Task.Run(() =>
            {
                serverLicense?.ReadOfflineComputers();
            });
        }

        /// <summary>
        /// Deactivates only a license the validator reports as valid; an invalid license still
        /// counts as returned. false comes only from an exception, which is logged with the license
        /// name.
        /// </summary>
        public bool ReturnLicense()
        {
            try
            {
                OnLog("Returning license ...", Verbosity.Informational);
                if (licenseValidator.IsLicenseValid)
                {
                    OnLog("Deactivating license ...", Verbosity.Informational);
                    licenseValidator.Deactivate();
                    OnLog("License was successfully returned", Verbosity.Informational);
                }

                return true;
            }
            catch (Exception ex)
            {
                OnLog(string.Format(Resources.UnableToDelete_0_License_1, licenseValidator.ServerLicenseName, ex.Message), Verbosity.Error);
            }

            return false;
        }

        /// <summary>
        /// A failure in Close is swallowed so the validation loop is still cancelled and the
        /// aggregator registration removed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                licenseValidator.Close();
            }
            catch
            {
            }

            validationTokenSource?.Cancel();
            eventAggregator.RemoveListener(this);
            OnLog($"Disposed License instance {this.LicenseInstance}", Verbosity.Informational);
        }

        /// <summary>
        /// Requires a valid license. ToList takes a snapshot so removing offline nodes does not
        /// disturb the enumeration; then the floating service resets its connections. Updated is
        /// raised even if that step throws, since the exception is only logged.
        /// </summary>
        private void Reconnect()
        {
            if (!licenseValidator.IsLicenseValid)
            {
                OnLog("Cannot reconnect because license if not valid");
                return;
            }
            OnLog("License Reconnect");
            try
            {
                foreach (var node in Nodes.Where(n => n.Status == ServerNodeStatus.Offline).ToList())
                {
                    Nodes.Remove(node);
                }

                serverLicense.ResetConnection();
            }
            catch (Exception ex)
            {
                OnLog(ex.Message, Verbosity.Error);
            }

            OnUpdated();
        }

        /// <summary>
        /// Reloads settings and reverifies online; on failure the validation loop is cancelled and
        /// false returned. A server that is not Started gets a full Connect(true), while a running
        /// one only rereads offline computers.
        /// </summary>
        public bool InvalidateLicense()
        {
            licenseValidator.ReloadSettings();
            if (!licenseValidator.VerifyLicenseAtStartup())
            {
                OnLog(Resources.Invalid_License + ": " + licenseValidator.ErrorMessage, Verbosity.Error);
                validationTokenSource?.Cancel();
                return false;
            }

            if (!ValidateLicense())
            {
                validationTokenSource?.Cancel();
                return false;
            }

            if (ServerState != ServerState.Started)
            {
                return Connect(true);
            }

            LoadParameters();
            return true;
        }

        /// <summary>
        /// Compares with the validator's stored value rather than the BorrowNumOfDays property, and
        /// writes both when they differ.
        /// </summary>
        public void SetCheckOutLength(int length)
        {
            if (length != licenseValidator.BorrowNumOfDays)
            {
                BorrowNumOfDays = length;
                licenseValidator.BorrowNumOfDays = length;
            }
        }

        /// <summary>
        /// An unchanged name returns early. A name LicenseNameExist already knows is logged and
        /// rejected with InvalidOperationException before anything changes. Otherwise the new name
        /// is stored in the validator and connections are reset through Reconnect.
        /// </summary>
        public void SetLicenseName(string name)
        {
            if (LicenseName.Equals(name))
            {
                return;
            }

            if (licenseValidatorService.LicenseNameExist(name))
            {
                OnLog(Resources.TheSameLicenseNamealreadyExists, Verbosity.Informational);
                throw new InvalidOperationException(Resources.TheSameLicenseNamealreadyExists);
            }

            LicenseName = name;
            licenseValidator.ServerLicenseName = LicenseName;
            Reconnect();

            OnLog($"License Renamed: {LicenseName}, Id= {LicenseInstance}", Verbosity.Informational);
        }

        /// <summary>
        /// A changed port is written to the validator and followed by Reconnect, as in
        /// SetLicenseName; passing the current port does nothing.
        /// </summary>
        public void SetPort(int port)
        {
            if (port != licenseValidator.ServerPort)
            {
                Port = port;
                licenseValidator.ServerPort = Port;
                Reconnect();
            }
        }

        /// <summary>
        /// Informational and Debug messages go only to NLog; every other verbosity also raises Log
        /// for the server. Error additionally sets ServerState to Error, and None has no NLog case.
        /// Levels shift down by one: Informational becomes Debug, Debug becomes Trace and Success
        /// becomes Info.
        /// </summary>
        public void OnLog(string message, Verbosity verbosity = Verbosity.Debug)
        {
            lock (lockObject)
            {
                if (verbosity != Verbosity.Informational &&
                    verbosity != Verbosity.Debug)
                {
                    // for server log
                    Log?.Invoke(this, new ServerEventLog(LicenseInstance, message, verbosity));
                }

                switch (verbosity)
                {
                    case Verbosity.Error:
                        ServerState = ServerState.Error;
                        Logger.Error(message);
                        break;
                    case Verbosity.Informational:
                        Logger.Debug(message);
                        break;
                    case Verbosity.Success:
                        Logger.Info(message);
                        break;
                    case Verbosity.Warning:
                        Logger.Warn(message);
                        break;
                    case Verbosity.Debug:
                        Logger.Trace(message);
                        break;
                }
            }
        }

        /// <summary>
        /// Rejects trial keys and seat counts below 1. OnLog at Error first sets ServerState to
        /// Error, then StopServer sets it to Stopped, so a rejected license leaves the state
        /// Stopped.
        /// </summary>
        private bool ValidateLicense()
        {
            if (licenseValidator.IsEvaluation)
            {
                OnLog(Resources.Server_cannot_be_run_using_a_Trial_key, Verbosity.Error);
                StopServer();
                return false;
            }

            if (licenseValidator.NumberOfLicenses < 1)
            {
                OnLog(Resources.Invalid_Number_Of_Licenses, Verbosity.Error);
                StopServer();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each pass tries the quick VerifyLicense first and VerifyLicenseAtStartup only if that
        /// fails; failing both breaks the loop. After either exit StopServer runs, leaving
        /// ServerState Stopped.
        /// </summary>
        private void StartValidation(CancellationToken ct)
        {
            OnLog("Started License Validation", Verbosity.Informational);
            // Passing ct here means an already cancelled token keeps the loop, and its closing
            // StopServer, from running at all.
            Task.Run(async () =>
            {
                while (true)
                {
                    try
                    {
                        // Raises the same OperationCanceledException that Task.Delay throws when
                        // cancelled during the wait, so both cases reach one handler.
                        if (ct.IsCancellationRequested)
                        {
                            ct.ThrowIfCancellationRequested();
                        }

                        if (!licenseValidator.VerifyLicense())
                        {
                            OnLog("Invalid License: Client-side", Verbosity.Informational);
                            if (!licenseValidator.VerifyLicenseAtStartup())
                            {
                                OnLog("Invalid License: " + licenseValidator.ErrorMessage, Verbosity.Error);
                                break;
                            }
                        }

                        if (DateTime.Now - lastReadOfflineTime > ReadOfflineNodeInterval)
                        {
                            // Started without awaiting, so a slow reread does not delay the next
                            // verification; the timestamp is reset straight away.
                            LoadParametersAsync();
                            lastReadOfflineTime = DateTime.Now;
                        }

                        await Task.Delay(validationInterval, ct);
                    }
                    catch (OperationCanceledException)
                    {
                        // Only the cancellation path clears the token source; the invalid-license
                        // break leaves it in place.
                        validationTokenSource.Dispose();
                        validationTokenSource = null;
                        break;
                    }
                }

                StopServer();
                OnLog("Stopped License Validation", Verbosity.Informational);
            }, ct);
        }

        /// <summary>
        /// Routes aggregated log messages for this instance through OnLog, so they also reach the
        /// Log event and can change ServerState.
        /// </summary>
        public void Handle(ServerEventLog message) 
        {
            if (message.LicenseId == LicenseInstance)
            {
                OnLog(message.Message, message.Verbosity);
            }
        }

       /// <summary>
       /// Relays update notifications for this instance to Updated subscribers.
       /// </summary>
       public void Handle(ServerEventUpdate message){
            if (message.LicenseId == LicenseInstance)
            {
                OnUpdated();
            }
        }

        private void OnUpdated()
        {
            Updated?.Invoke(this, EventArgs.Empty);
        }
    }
}
