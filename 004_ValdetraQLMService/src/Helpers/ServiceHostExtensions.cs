/*
 * Closes a WCF service host, and aborts it when closing fails (a faulted host can't be closed).
 */
using System.ServiceModel;

namespace Valdetra.QLM.Helpers
{
    internal static class ServiceHostExtensions
    {
        public static void CloseChannel(this ServiceHost serviceHost)
        {
            try
            {
                serviceHost.Close();
            }
            catch
            {
                serviceHost.Abort();
            }
        }
    }
}
