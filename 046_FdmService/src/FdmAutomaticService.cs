/*
 * Runs the FDM Windows service's main thread around a shared controller singleton. Run initializes
 * the controller, writes a start audit entry, hands control to the base class Run, then writes a
 * stop entry. Any exception is logged by its message only, and the controller is released on every
 * path. The constructor makes the service pausable and names it.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.WindowsService
{
    public class FdmAutomaticService : FdmAutomaticServiceBase
    {
        #region Private Members
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// This is the same instance that FdmAutomaticQuartzJob notifies each time a trigger fires.
        /// </summary>
        private readonly FdmAutomaticServiceController serviceController = FdmAutomaticServiceController.Instance;
        private EventLogger logger = EventLogger.GetLogger(Settings.Default.Logger);

        #endregion

        #region Constructor

        public FdmAutomaticService()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The Main Thread: This is the function that is run when the Service is.
        /// </summary>
        protected override void Run()
        {
            try {
                // If Initialize or the start audit throws, base.Run never executes and no stop
                // entry is written, but the catch still logs and Release still runs.
                serviceController.Initialize();
                serviceController.WriteAuditTrail(AuditTrailEvents.AutomaticServiceStarted, string.Empty);

                base.Run();

                // This line is reached only when base.Run returns without throwing.
                serviceController.WriteAuditTrail(AuditTrailEvents.AutomaticServiceStopped, string.Empty);
            } catch (Exception ex) {
                logger.Error("FdmAutomaticService Run Error. Message: " + ex.Message);
            } finally {
                serviceController.Release();
            }
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Component Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanPauseAndContinue = true;
            this.ServiceName = "FDM Service";            
        }
        #endregion
    }
}
