/*
 * Stand-in for the outside license server that grants, activates and revokes the suite's licenses.
 * That server can't be had here, and no license may be granted without it, so this stand-in
 * refuses every request: Send always returns false with the refusal as its message.
 */
namespace LicenseServer
{
    public class LicenseServerClient
    {
        private readonly string productName;
        private readonly int productVersion;

        public LicenseServerClient(string productName, int productVersion)
        {
            this.productName = productName;
            this.productVersion = productVersion;
        }

        /// <summary>
        /// Sends one request (verify, activate, temporary key, delete activation, deactivate) for
        /// the given key and computer; the answer is always a refusal.
        /// </summary>
        public bool Send(string request, string activationKey, string computerId, out string message)
        {
            message = string.Format("The license server refused the request '{0}' for {1} {2}: no license is granted to key '{3}' on computer '{4}'.",
                request, productName, productVersion, activationKey, computerId);
            return false;
        }
    }
}
