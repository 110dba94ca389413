/*
 * Exposes the floating-license server's network calls. Each request arrives as one encrypted
 * string that StringCipher.DecryptArray splits into a fixed number of fields. The fields are
 * checked for count, turned into a ServerNode and handed to the shared
 * FloatingLicenseValidatorService. Results go back as object arrays holding a success flag first
 * and a message second; some calls add a RequireAction code as an int and exception text. Failures
 * are logged through the validator service's OnLog and returned as error arrays, except in
 * ValidateConnection, which rethrows them; GetFeatures encrypts its reply with the same key that
 * decrypts requests.
 */
using System;
using System.Security.Cryptography;
using Valdetra.Common;
using Valdetra.Common.Data;
using Valdetra.Common.Events;
using Valdetra.Common.Properties;
using Valdetra.QLM.Core;
using RequireAction = Valdetra.Common.RequireAction;

namespace Valdetra.QLM.Service.Services
{
    /// <summary>
    /// WCF settings: one FloatingServer object serves every call and handles one call at a time, so
    /// the wrapped validator service is not entered concurrently through this class; incoming
    /// messages are accepted whatever their destination address.
    /// </summary>
    [System.ServiceModel.ServiceBehavior(
        InstanceContextMode = System.ServiceModel.InstanceContextMode.Single,
        ConcurrencyMode =System.ServiceModel.ConcurrencyMode.Single,
        AddressFilterMode=System.ServiceModel.AddressFilterMode.Any)]
    internal class FloatingServer : IFloatingService
    {
        /// <summary>
        /// Key passed to StringCipher both to decrypt every request payload and to encrypt the
        /// GetFeatures reply, so clients must use the same value in both directions.
        /// </summary>
        private const string CipherSecret = "CIPHER-SECRET-PLACEHOLDER";

        /// <summary>
        /// Held for the object's lifetime; every license decision and every log message from this
        /// class is delegated to it.
        /// </summary>
        private readonly FloatingLicenseValidatorService serverLicense;

       public FloatingServer( FloatingLicenseValidatorService serverLicense)
        {
            this.serverLicense = serverLicense;
        }

        public bool IsMaintenancePlanActive()
        {
            return serverLicense.IsMaintenancePlanActive();
        }

        public DateTime GetMaintenancePlanRenewalDate()
        {
            return serverLicense.GetMaintenancePlanRenewalDate();
        }

        /// <summary>
        /// Expects six fields in order: activation key, license count, remote IP, node name, node
        /// info and IP. The reply is {success, message, action}, where action is a RequireAction
        /// cast to int; a wrong field count is answered with Shutdown.
        /// </summary>
        public object[] ActivateNode(string data)
        {
            try
            {
                string message;
                var req = StringCipher.DecryptArray(data, CipherSecret);
                if (req.Length != 6)
                {
                    message = "Invalid data";
                    OnLog(message);
                    return new object[] { false, message, (int)RequireAction.Shutdown };
                }

                var activateKey = req[0];
                // A non-numeric count throws FormatException, which falls to the general catch
                // below and returns InternalServerError with Shutdown and the exception text as a
                // fourth element.
                var licenseCount = int.Parse(req[1]);
                var remoteIp = req[2];
                var nodeName = req[3];
                var info = req[4];
                var ip = req[5];
                OnLog("Activating License for " + remoteIp + ":" + nodeName + ", IP Address: " + ip + " ...");

                // RegisterNode fills action and message on both outcomes, which is why the success
                // reply also carries them.
                if (!serverLicense.RegisterNode(activateKey, licenseCount, remoteIp, new ServerNode(nodeName, info, ip),
                    out var action, out message))
                {
                    OnLog(message);
                    return new object[] { false, message, (int)action };
                }

                return new object[] { true, message, (int)action };
            }
            catch (CryptographicException ex)
            {
                // A payload that fails to decrypt gets action None rather than Shutdown, unlike
                // the other failures of this call.
                OnLog(ex.Message);
                return new object[] { false, Resources.DecryptionError, (int)RequireAction.None };
            }
            catch (Exception ex)
            {
                OnLog(ex.Message);
                return new object[] { false, Resources.InternalServerError, (int)RequireAction.Shutdown, ex.Message };
            }
        }

        /// <summary>
        /// Takes three fields: node name, info and IP. On success the reply is the true flag
        /// followed by the three strings from the validator, four elements in all; every failure
        /// returns only {false, message}.
        /// </summary>
        public object[] BorrowLicense(string data)
        {
            try
            {
                string message;
                var req = StringCipher.DecryptArray(data, CipherSecret);
                if (req.Length != 3)
                {
                    message = "Invalid data";
                    OnLog(message);
                    return new object[] { false, message };
                }

                var nodeName = req[0];
                var info = req[1];
                var ip = req[2];
                OnLog("Borrowing License for " + nodeName + ", IP Address: " + ip + " ...");

                string[] result;
                if (!serverLicense.BorrowLicense(new ServerNode(nodeName, info, ip), out result, out message))
                {
                    OnLog(message);
                    return new object[] { false, message };
                }

                return new object[] { true, result[0], result[1], result[2] };
            }
            catch (Exception ex)
            {
                // There is no separate CryptographicException handler here, so a payload that
                // cannot be decrypted is reported as InternalServerError.
                OnLog(ex.Message);
                return new object[] { false, Resources.InternalServerError };
            }
        }

        /// <summary>
        /// Returns null when the validator has no features and string.Empty when anything throws,
        /// so a caller can tell the two apart; otherwise returns the feature string encrypted with
        /// CipherSecret.
        /// </summary>
        public string GetFeatures()
        {
            try
            {
                var features = serverLicense.GetFeatures();
                if (string.IsNullOrEmpty(features))
                {
                    return null;
                }

                return StringCipher.Encrypt(features, CipherSecret);
            }
            catch (CryptographicException ex)
            {
                OnLog(ex.ToString());
                return string.Empty;
            }
            catch (Exception ex)
            {
                OnLog(ex.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Takes four fields: activation key, node name, info and IP, and asks the validator to
        /// release that node.
        /// </summary>
        public object[] ReleaseNode(string data)
        {
            try
            {
                string message;
                var req = StringCipher.DecryptArray(data, CipherSecret);
                if (req.Length != 4)
                {
                    message = "Invalid data";
                    OnLog(message);
                    return new object[] { false, message };
                }

                var activateKey = req[0];
                var nodeName = req[1];
                var info = req[2];
                var ip = req[3];
                OnLog("Releasing License for " + nodeName + ", IP Address: " + ip + " ...");

                if (!serverLicense.ReleaseNode(activateKey, new ServerNode(nodeName, info, ip), out message))
                {
                    OnLog(message);
                    return new object[] { false, message };
                }

                return new object[] { true, message };
            }
            catch (CryptographicException ex)
            {
                // Decryption failures append RequireAction.None and the exception message, giving
                // a four-element reply where the other failures give two.
                OnLog(ex.Message);
                return new object[] { false, Resources.DecryptionError, (int)RequireAction.None, ex.Message };
            }
            catch (Exception ex)
            {
                OnLog(ex.Message);
                return new object[] { false, Resources.InternalServerError };
            }
        }

        /// <summary>
        /// Same four-field layout and reply shapes as ReleaseNode, but calls the validator's
        /// ReturnLicense instead.
        /// </summary>
        public object[] ReturnLicense(string data)
        {
            try
            {
                string message;
                var req = StringCipher.DecryptArray(data, CipherSecret);
                if (req.Length != 4)
                {
                    message = "Invalid data";
                    OnLog(message);
                    return new object[] { false, message };
                }

                var activateKey = req[0];
                var nodeName = req[1];
                var info = req[2];
                var ip = req[3];
                OnLog("Returning License for " + nodeName + ", IP Address: " + ip + " ...");

                if (!serverLicense.ReturnLicense(activateKey, new ServerNode(nodeName, info, ip), out message))
                {
                    OnLog(message);
                    return new object[] { false, message };
                }

                return new object[] { true, message };
            }
            catch (CryptographicException ex)
            {
                OnLog(ex.Message);
                return new object[] { false, Resources.DecryptionError, (int)RequireAction.None, ex.Message };
            }
            catch (Exception ex)
            {
                OnLog(ex.Message);
                return new object[] { false, Resources.InternalServerError };
            }
        }

        /// <summary>
        /// Decrypts nothing; answers with the server's license name, or string.Empty if reading it
        /// throws.
        /// </summary>
        public string TestConnection()
        {
            try
            {
                return serverLicense.GetLicenseName();
            }
            catch (Exception ex)
            {
                OnLog(ex.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns nothing and signals failure by throwing instead: any exception, including a
        /// decryption error or one from ValidateNode, is logged and rethrown wrapped in a new
        /// Exception.
        /// </summary>
        public void ValidateConnection(string data)
        {
            try
            {
                var req = StringCipher.DecryptArray(data, CipherSecret);

                if (req.Length != 4)
                {
                    OnLog("Invalid data");
                }

                var key = req[0];
                var nodeName = req[1];
                var info = req[2];
                var ip = req[3];

                serverLicense.ValidateNode(key, new ServerNode(nodeName, info, ip));
            }
            catch (Exception ex)
            {
                OnLog(ex.Message);
                throw new Exception("validation excp", ex);
            }
        }

        /// <summary>
        /// Takes three fields: node name, info and IP. Decryption failures return the full
        /// exception text (ToString) as the fourth element, where ReleaseNode and ReturnLicense
        /// send only the message.
        /// </summary>
        public object[] ValidateLicense(string data)
        {
            try
            {
                string message;
                var req = StringCipher.DecryptArray(data, CipherSecret);
                if (req.Length != 3)
                {
                    message = "Invalid data";
                    OnLog(message);
                    return new object[] { false, message };
                }

                var nodeName = req[0];
                var info = req[1];
                var ip = req[2];
                if (!serverLicense.ValidateLicense(new ServerNode(nodeName, info, ip), out message))
                {
                    OnLog(message);
                    return new object[] { false, message };
                }

                return new object[] { true, message };
            }
            catch (CryptographicException ex)
            {
                OnLog(ex.Message);
                return new object[] { false, Resources.DecryptionError, (int)RequireAction.None, ex.ToString() };
            }
            catch (Exception ex)
            {
                OnLog(ex.Message);
                return new object[] { false, Resources.InternalServerError };
            }
        }

        /// <summary>
        /// Defaults to Debug; how each verbosity is routed is decided by the validator service's
        /// OnLog.
        /// </summary>
        private void OnLog(string msg, Verbosity verbosity = Verbosity.Debug)
        {
           serverLicense.OnLog(msg, verbosity);
        }
    }
}
