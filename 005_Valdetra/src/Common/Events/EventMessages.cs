/*
 * Defines two message types for license server events: ServerEventUpdate carries only a license
 * id, and ServerEventLog adds a text and a Verbosity and formats all three as "[id] [verbosity]
 * [message]".
 */
using System.ServiceModel;

namespace Valdetra.Common.Events
{
    public class ServerEventUpdate
    {
        public int LicenseId { get; }
        public ServerEventUpdate(int licenseId)
            => LicenseId = licenseId;
    }

    public class ServerEventLog
    {
        public int LicenseId { get; private set; }
        public string Message { get; private set; }
        public Verbosity Verbosity { get; private set; }

        public ServerEventLog(int licenseId, string message, Verbosity verbosity)
        {
            Message = message;
            Verbosity = verbosity;
            LicenseId = licenseId;
        }

        /// <summary>
        /// For example, license 3, verbosity Info and message "started" give "[3] [Info]
        /// [started]".
        /// </summary>
        public override string ToString()
            => string.Format("[{0}] [{1}] [{2}]", LicenseId, Verbosity, Message);
    }
}
