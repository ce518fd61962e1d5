using System;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.TrayIconApplication.AutomaticPrint
{
    /// <summary>
    /// This implements the business logic portion of automatic printout of 
    /// the FDM system. Yet per definition this tray applicationis always known 
    /// as a service. 
    /// </summary>
    public sealed class FdmAutomaticPrintService : IDisposable
    {
        private readonly EventLogger logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="FdmAutomaticPrintService"/> class.
        /// </summary>
        public FdmAutomaticPrintService()
        {
            logger = EventLogger.Instance;
        }

        /// <summary>
        /// Handles an automatic print event.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void OnAutomaticPrintEvent(long template, long printer, DateTime start, DateTime stop)
        {
        }

        /// <summary>
        /// Dispose the allocated resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
