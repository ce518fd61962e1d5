using System;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Automatic;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    internal class AutomaticWizardActivity : IActivity, IDisposable
    {
        #region Fields

        private WindowsFormsSynchronizationContext context;

        /// <summary>
        /// Holds an instance of the EventLogger.
        /// </summary>
        private readonly Jalvirio.Shared.Logging.EventLogger logger = Jalvirio.Shared.Logging.EventLogger.Instance;

        #endregion

        #region Constructors and Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticWizardActivity" /> class.
        /// </summary>
        /// <param name="automaticState">State of the automatic.</param>
        public AutomaticWizardActivity(AutomaticWizardState automaticState)
        {
            WizardState = automaticState;
        }
        #endregion

        /// <summary>
        /// Gets or sets the automatic state.
        /// </summary>
        /// <value>
        /// The automatic state.
        /// </value>
        internal AutomaticWizardState WizardState { get; set; }

        /// <summary>
        /// Signals that the progress of the activity changed, notifies the wizard with a
        /// percentage from 0 to 100 and the current description of the activty (if available).
        /// </summary>
        public event Action<ActivityProgressInfo> ProgressChanged = delegate { return; };

        /// <summary>
        /// Signals that the <see cref="IActivity"/> is finished.
        /// </summary>
        public event Action<ActivityResultInfo> Completed = delegate { return; };

        /// <summary>
        /// Signals that a user confirmation is necessary to continue the execution.
        /// </summary>
        public event Action<ActivityConfirmationAlertInfo> ConfirmationAlert = delegate { return; };

        /// <summary>
        /// Notifies the <see cref="IActivity"/> to begin the <see cref="IActivity"/> async.
        /// </summary>
        public void Begin()
        {           
        }
        
        /// <summary>
        /// Notifies the <see cref="IActivity"/> to cancel the execution if supported.
        /// </summary>
        public void Cancel()
        {
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && context != null)
            {
                context.Dispose();
            }
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void OnProgress(object sender, ArchivingProgressEventArgs args)
        {
          
        }

        private void OnFailed(object sender, EventArgs args)
        {
        }

        private void OnComplete(object sender, ArchivingCompleteEventArgs args)
        {}

        private void OnOverrideFile(object sender, DoWorkEventArgs args)
        {
        }
    }
}
