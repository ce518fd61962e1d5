using System.ServiceProcess;

namespace Jalvirio.Fdm.Automatic.WindowsService
{
    internal static class FdmAutomaticServiceStart
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] { new FdmAutomaticService() });
        }
    }
}
