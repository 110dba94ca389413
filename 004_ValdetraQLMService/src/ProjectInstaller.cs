/*
 * Installer class that installation tools pick up through RunInstaller. It registers the license
 * service to run under the LocalSystem account.
 */
namespace Valdetra.QLM.Service
{
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.ServiceProcess;
    using Common.Helpers;

    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private ServiceProcessInstaller process;
        private ServiceInstaller service;

        public ProjectInstaller()
        {
            process = new ServiceProcessInstaller();
            process.Account = ServiceAccount.LocalSystem;
            service = new ServiceInstaller();

            // This is the same constant QlmService assigns to its ServiceName, so the installed
            // entry and the running service share one name.
            service.ServiceName = Constants.NetworkLicenseServiceName;

            Installers.Add(process);
            Installers.Add(service);
        }
    }
}
