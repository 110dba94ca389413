/*
 * Raised when the license server refuses a request (activation, temporary key, deletion of an
 * activation, deactivation); the message is the server's answer.
 */
using System;

namespace Valdetra.QLM.Services
{
    public class LicenseManagerException : Exception
    {
        public LicenseManagerException(string message) : base(message) { }

        public LicenseManagerException(string message, Exception innerException) : base(message, innerException) { }
    }
}
