/*
 * Hosts a set of license server instances and exposes them to one local client over a named-pipe
 * WCF endpoint. Init restores every saved instance index through AddLicense then ConnectLicense
 * and only then opens the host, so restored licenses are already listed when clients first
 * connect. Every per-instance operation finds its LicenseService in the shared static Licenses
 * list by LicenseInstance and mostly turns failures into empty strings, false or -1 instead of
 * faults. License Updated and Log events flow back out through the callback channel stored by
 * RegisterForCallbacks. Close must run last: it detaches the handlers, disposes the licenses and
 * empties both lists.
 */
using Valdetra.Common.Helpers;
using Valdetra.Common.Services;
using Valdetra.QLM.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Valdetra.Common.Data;
using NLog;

namespace Valdetra.QLM.Service.Services
{
    /// <summary>
    /// One service object handles every client, and WCF runs its calls one at a time; license
    /// events may still arrive on other threads, which is why the shared lists are thread-safe
    /// collections.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    class NetworkServer : INetworkLicenseService
    {
        /// <summary>
        /// RegisterForCallbacks clears this list before adding, so it holds at most one channel,
        /// the one from the most recent registering client.
        /// </summary>
        private static readonly ThreadSafeObservableCollection<ILicenseServiceCallback> LicenseCallbackList = new ThreadSafeObservableCollection<ILicenseServiceCallback>();
        /// <summary>
        /// Each entry is keyed by LicenseInstance; lookups use SingleOrDefault, so two entries with
        /// the same instance make those lookups throw InvalidOperationException.
        /// </summary>
        private static readonly ThreadSafeObservableCollection<LicenseService> Licenses = new ThreadSafeObservableCollection<LicenseService>();
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly NetworkLicenseValidatorService licenseValidatorService;
        private ServiceHost serviceHost;


        public NetworkServer()
        {
            licenseValidatorService = ServiceFactory.Get<NetworkLicenseValidatorService>();

            Logger.Debug("NetworkServer Created");

        }

        public void Init()
        {
            // Each restored instance has its own try block, so one failing instance is logged and
            // skipped while the rest still load.
            foreach (int instance in licenseValidatorService.GetServerLicenseIndexes())
            {
                try
                {
                    // The add must come first because ConnectLicense only finds instances already
                    // in Licenses; a failed connect just returns an empty string and leaves the
                    // instance listed but unconnected.
                    AddLicense(instance);
                    ConnectLicense(instance);
                }
                catch (Exception e)
                {
                    Logger.Warn("Add License Failed: " + e.Message);
                }
            }

            try
            {
                serviceHost = new ServiceHost(this);
                // MaxValue receive timeout keeps an idle client session open indefinitely instead
                // of letting WCF drop it.
                var netPipeBinding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) { ReceiveTimeout = TimeSpan.MaxValue };
                serviceHost.AddServiceEndpoint(typeof(INetworkLicenseService),
                    netPipeBinding, Constants.NetworkLicenseServiceAddress);
                // A failure here is only logged, so the restored licenses keep running even when
                // no client can reach them.
                serviceHost.Open();

            }
            catch (Exception e)
            {
                Logger.Warn("ServiceHost->"+e.Message);
            }

        }

        public void Close()
        {
            foreach (LicenseService license in Licenses)
            {
                // Handlers are detached before disposal so a disposing license cannot call back
                // into this object while it shuts down.
                license.Updated -= LicenseServiceUpdated;
                license.Log -= OnLicenseServiceLog;
                license.Dispose();
            }

            Licenses.Clear();
            LicenseCallbackList.Clear();
            try
            {
                // If Init never created the host, serviceHost is null; the resulting exception is
                // caught and logged like any other close failure.
                serviceHost.Close();
            }
            catch (Exception ex)
            {
                Logger.Warn(ex);
            }

            Logger.Debug("NetworkServer Closed");
        }

        public bool RegisterForCallbacks()
        {
            // Clearing first replaces any earlier client, so change notifications go only to
            // whoever registered last.
            LicenseCallbackList.Clear();
            ILicenseServiceCallback callback =
              OperationContext.Current.GetCallbackChannel<ILicenseServiceCallback>();
            if (callback != null)
            {
                LicenseCallbackList.Add(callback);
                return true;
            }
            return false;
        }

        public string GetServerIpAddress()
        {
            try
            {
                // On any failure the client gets an empty string rather than a fault.
                licenseValidatorService.GetLocalIpAddress(out var ipAddress);
                return ipAddress;
            }
            catch (Exception e)
            {
                Logger.Warn(e.Message, "GetServerIpAddress");

                return string.Empty;
            }
        }

        public string GetLicenses()
        {
            return Json.Stringify(Licenses.ToArray());
        }

        /// <summary>
        /// Returns an empty string both on success and when the instance is unknown, and the
        /// exception message otherwise. The setters run in order and are not rolled back, so if
        /// SetPort throws, the new name and checkout length are already applied.
        /// </summary>
        public string ChangeLicenseProperty(int instance, string name, int checkoutLength, int port)
        {
            var license = Licenses.SingleOrDefault(l => l.LicenseInstance == instance);
            if (license != null)
            {
                try
                {
                    license.SetLicenseName(name);
                    license.SetCheckOutLength(checkoutLength);
                    license.SetPort(port);
                    Logger.Debug(string.Format("[License property changed]-> Name:{0} Checkout-Length:{1} Port:{2}", name, checkoutLength, port));
                }
                catch (Exception e)
                {
                    return e.Message;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// No check for an existing entry is made: adding the same instance twice leaves two
        /// entries, and later lookups for that instance throw. The handlers attached here are
        /// detached only in DeleteLicense and Close.
        /// </summary>
        public string AddLicense(int instance)
        {
            var license = new LicenseService(instance);
            license.Updated += LicenseServiceUpdated;
            license.Log += OnLicenseServiceLog;

            Licenses.Add(license);
            Logger.Debug(string.Format("License Instance {0} Added", instance));

            return Json.Stringify(license);
        }

        public string ConnectLicense(int instance)
        {
            var license = Licenses.SingleOrDefault(l => l.LicenseInstance == instance);

            // An unknown instance and a failed connect both produce an empty string; otherwise the
            // client receives the license serialized as JSON.
            if (license == null || !license.Connect())
                return string.Empty;
            Logger.Debug(string.Format("License Instance {0} Connected", instance));

            return Json.Stringify(license);
        }

        public bool DeleteLicense(int instance)
        {
            try
            {
                var license = Licenses.SingleOrDefault(l => l.LicenseInstance == instance);
                if (license == null)
                    return false;

                // The license is torn down only if ReturnLicense succeeds; otherwise it stays in
                // Licenses, still subscribed, and the method returns false.
                if (license.ReturnLicense())
                {
                    license.Updated -= LicenseServiceUpdated;
                    license.Log -= OnLicenseServiceLog;
                    license.Dispose();

                    if (Licenses.Contains(license))
                        Licenses.Remove(license);

                    // The stored server entry is deleted only after the in-memory license is gone,
                    // so a failure here is logged and returns false even though the instance is
                    // already removed from Licenses.
                    licenseValidatorService.DeleteLicenseServer(instance);
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Warn(e.Message, "DeleteLicense");
            }
            return false;
        }

        public string GetLicenseParams(int instance)
        {
            var license = Licenses.SingleOrDefault(l => l.LicenseInstance == instance);
            if (license == null)
                return string.Empty;

            return Json.Stringify(license);
        }

        /// <summary>
        /// Unknown instance and any exception both give false, so the caller cannot tell them apart
        /// from a refused invalidation.
        /// </summary>
        public bool InvalidateLicense(int instance)
        {
            try
            {
                var license = Licenses.SingleOrDefault(l => l.LicenseInstance == instance);
                if (license == null)
                    return false;

                return license.InvalidateLicense();
            }
            catch (Exception e)
            {
                Logger.Warn(e.Message, "InvalidateLicense");

                return false;
            }
        }

        public bool ReconnectLicense(int instance, int port)
        {
            try
            {
                var license = Licenses.SingleOrDefault(l => l.LicenseInstance == instance);
                if (license == null)
                    return false;

                // Unlike ConnectLicense, this passes an explicit port to Connect and reports the
                // result as a bool.
                return license.Connect(port);
            }
            catch (Exception e)
            {
                Logger.Warn(e.Message, "ReconnectLicense");

                return false;
            }
        }

        /// <summary>
        /// Only the last registered callback is told, with the sending license serialized as JSON.
        /// Given RegisterForCallbacks, that is the only one. If the call throws, for example
        /// because the client has gone, the channel is dropped and later updates reach nobody until
        /// the client registers again.
        /// </summary>
        private void LicenseServiceUpdated(object sender, EventArgs e)
        {
            var callback = LicenseCallbackList.LastOrDefault();
            if (callback != null)
            {
                try
                {
                    callback.LicenseChanged(Json.Stringify(sender));
                }
                catch
                {
                    LicenseCallbackList.Remove(callback);
                }
            }
        }

        /// <summary>
        /// Unlike update notifications, log entries go to every registered callback, with the
        /// verbosity sent as its integer value; any callback whose call throws is removed.
        /// </summary>
        private void OnLicenseServiceLog(object sender, Common.Events.ServerEventLog eventLog)
        {
            foreach (ILicenseServiceCallback callback in LicenseCallbackList)
            {
                try
                {
                    callback.LicenseLog(eventLog.LicenseId, eventLog.Message, (int)eventLog.Verbosity);
                }
                catch
                {
                    LicenseCallbackList.Remove(callback);
                }
            }
        }
        public int GetNextServerLicenseIndex()
        {
            try
            {
                // Returns -1 when the validator fails, so callers must treat -1 as "no index".
                return licenseValidatorService.GetNextServerLicenseIndex();
            }
            catch (Exception ex)
            {
                Logger.Warn(ex.Message, "GetNextServerLicenseIndex");
                return -1;
            }
        }

        /// <summary>
        /// An empty string means success; otherwise the caller gets either an invalid-index message
        /// or the exception text from the activation.
        /// </summary>
        public string ActivateKey(int instance, string activationKey)
        {
            string result = string.Empty;

            Logger.Debug(string.Format("enter NetworkServer.ActivateKey - instance:{0}", instance));
            try
            {
                //locating the LicenseService linked to this instance
                var license = Licenses.SingleOrDefault(l => l.LicenseInstance == instance);
                if (license == null)
                    return string.Format("Invalid license index: {0}", instance);

                license.ActivateKey(activationKey);   
                return string.Empty;
            }
            catch(Exception ex)
            {
                // The inner exception message is logged as well, since the outer message alone may
                // not show the cause.
                Logger.Error("NetworkServer.ActivateKey excp: " + ex.Message + " - innerex: " + ex.InnerException?.Message);
                result = ex.Message;
            }
            Logger.Debug(string.Format("exit NetworkServer.ActivateKey - success"));

            return result;
        }

        public string GetLicenseDetails(int instance)
        {
            try
            {
                //locating the LicenseService linked to this instance
                var license = Licenses.SingleOrDefault(l => l.LicenseInstance == instance);
                if (license == null)
                {
                    Logger.Warn(string.Format("Invalid license index: {0}", instance));
                    return string.Empty;
                }

                // The details object is serialized here, so the client always receives JSON or an
                // empty string on failure.
                return Json.Stringify(license.GetLicenseDetails());
            }
            catch (Exception ex)
            {
                Logger.Warn(ex.Message, "GetLicenseInfo");
                return string.Empty;
            }
        }

        public string GetLicenseFetures(int instance)
        {
            try
            {
                //locating the LicenseService linked to this instance
                var license = Licenses.SingleOrDefault(l => l.LicenseInstance == instance);
                if (license == null)
                {
                    Logger.Warn(string.Format("Invalid license index: {0}", instance));
                    return string.Empty;
                }

                // The features are returned exactly as LicenseService provides them, without the
                // Json.Stringify step the other queries apply.
                return license.GetLicenseFeatures();
            }
            catch (Exception ex)
            {
                Logger.Warn(ex.Message, "GetLicenseFetures");
                return string.Empty;
            }
        }

        /// <summary>
        /// Failures are logged only; the void signature gives the client no sign of whether
        /// deactivation happened.
        /// </summary>
        public void DeactivateLicense(int instance)
        {
            try
            {
                //locating the LicenseService linked to this instance
                var license = Licenses.SingleOrDefault(l => l.LicenseInstance == instance);
                if (license == null)
                {
                    Logger.Warn(string.Format("Invalid license index: {0}", instance));
                    return;
                }

                license.DeactivateLicense();
            }
            catch (Exception ex)
            {
                Logger.Warn(ex.Message, "DeactivateLicense");
            }

        }

        public string GetLicenseProxySettings(int instance)
        {
            try
            {
                //locating the LicenseService linked to this instance
                var license = Licenses.SingleOrDefault(l => l.LicenseInstance == instance);
                if (license == null)
                {
                    Logger.Warn(string.Format("Invalid license index: {0}", instance));
                    return string.Empty;
                }

                return Json.Stringify(license.GetLicenseProxySettings());
            }
            catch (Exception ex)
            {
                Logger.Warn(ex.Message, "GetLicenseProxySettings");
                return string.Empty;
            }
        }

        public void SetLicenseProxySettings(int instance, string strProxySettings)
        {
            try
            {
                //locating the LicenseService linked to this instance
                var license = Licenses.SingleOrDefault(l => l.LicenseInstance == instance);
                if (license == null)
                {
                    Logger.Warn(string.Format("Invalid license index: {0}", instance));
                    return;
                }

                // If the JSON cannot be parsed, the exception is logged and the license's existing
                // proxy settings stay as they were.
                ProxySettings proxySettings = Json.Parse<ProxySettings>(strProxySettings);
                license.SetLicenseProxySettings(proxySettings);
            }
            catch (Exception ex)
            {
                Logger.Warn(ex.Message, "SetLicenseProxySettings");
            }

        }

        /// <summary>
        /// Any failure, including an unknown instance or a throwing validity check, is reported as
        /// not valid.
        /// </summary>
        public bool IsLicenseValid(int instance)
        {
            try
            {
                //locating the LicenseService linked to this instance
                var license = Licenses.SingleOrDefault(l => l.LicenseInstance == instance);
                if (license == null)
                {
                    return false;
                }

                return license.IsLicenseValid();
            }
            catch
            {
                return false;
            }
        }


    }
}
