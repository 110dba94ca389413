/*
 * Windows service that runs the network license server. OnStart registers a shared EventAggregator
 * and NetworkLicenseValidatorService in ServiceFactory before creating and initialising
 * NetworkServer, because components such as FloatingLicenseValidatorService resolve both from the
 * factory. OnStop closes the server, unregisters both objects and shuts NLog down.
 */
namespace Valdetra.QLM.Service
{
    using System;
    using System.ServiceProcess;
    using NLog;
    using Valdetra.Common.Helpers;
    using Valdetra.Common.Services;

    using QLM.Services;
    using QLM.Service.Services;
    using Common.Events;

    internal class QlmService : ServiceBase
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private NetworkServer networkServer;

        public QlmService()
        {
            ServiceName = Constants.NetworkLicenseServiceName;
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                NLog.LogManager.EnableLogging();
                Init();
                networkServer = new NetworkServer();
                networkServer.Init();
                logger.Info("QlmService started");
            }
            catch (Exception ex)
            {
                // Thrown on, so the service manager reports the failed start.
                logger.Warn(ex);
                throw;
            }
        }

        protected override void OnStop()
        {
            try
            {
                // The null-conditional call covers a stop that follows a start which failed before
                // the server was assigned.
                networkServer?.Close();

                logger.Info("QlmService stopped");
                ServiceFactory.Unregister<EventAggregator>();
                ServiceFactory.Unregister<NetworkLicenseValidatorService>();
                LogManager.Shutdown();
            }
            catch (Exception ex)
            {
                logger.Warn(ex);
            }
        }

        private void Init()
        {
            ServiceFactory.Register(new EventAggregator());
            ServiceFactory.Register(new NetworkLicenseValidatorService());
        }

        /// <summary>
        /// Runs the same start and stop sequence without the service control manager.
        /// Console.ReadLine returns once a line is entered.
        /// </summary>
        public void RunAsConsole(string[] args)
        {
            OnStart(args);
            Console.WriteLine("Press any key to exit...");
            Console.ReadLine();
            OnStop();
        }
    }
}
