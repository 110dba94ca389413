/*
 * Entry point that creates one QlmService and hands it to the Windows service control manager. Any
 * exception thrown while starting it is logged rather than rethrown.
 */
namespace Valdetra.QLM.Service
{
    using System;
    using System.ServiceProcess;

    internal static class Program
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        static void Main()
        {
            try
            {
                QlmService service = new QlmService();

                ServiceBase[] servicesToRun = new ServiceBase[]
                {
                    service
                };
                ServiceBase.Run(servicesToRun);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
    }
}
