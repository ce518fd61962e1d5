/*
 * Runs the settings-export step of a wizard. Begin builds the target file from the wizard state's
 * path and name, stores it in the option service's history, and starts the wizard state's
 * SettinsArchiveService with an options object, a progress reporter and a cancellation token. The
 * nested ProgressReporter receives the service's callbacks, moves them onto the Owner page's UI
 * thread, and turns them into ProgressChanged and Completed events. Owner must be set before any
 * callback arrives.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Jalvirio.Fdm.Common;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Export;

namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
    public class ExportSettingsActivity : IActivity
    {
        private readonly ExportWizardState _wizardState;
        private readonly IOptionService _optionService;
        /// <summary>
        /// Each Begin creates a new one, so Cancel only reaches the latest export. It stays null
        /// until Begin runs, so Cancel must not be called before Begin.
        /// </summary>
        private Common.Interfaces.BusinessEntities.CancellationTokenSource _cancellationTokenSource;

        public ExportSettingsActivity(ExportWizardState wizardState)
        {
            _wizardState = wizardState;
            // Read once here, so a later change to the wizard state's OptionService is not picked
            // up.
            _optionService = wizardState.OptionService;
        }

        #region IActivity Members

        /// <summary>
        /// Occurs when fresh progress information is available.
        /// </summary>
        /// <since>1.6.9</since>
        /// <state>Draft</state>
        public event Action<ActivityProgressInfo> ProgressChanged;

        /// <summary>
        /// Occurs when the activity has completed.
        /// </summary>
        /// <since>1.6.9</since>
        /// <state>Draft</state>
        public event Action<ActivityResultInfo> Completed;

        /// <summary>
        /// Occurs when confirmation is needed to continue
        /// </summary>
        /// <since>1.6.9</since>
        /// <state>Draft</state>
        public event Action<ActivityConfirmationAlertInfo> ConfirmationAlert
        {
            // Handlers are discarded, so subscribers to ConfirmationAlert are never called.
            add { }
            remove { }
        }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>The owner.</value>
        /// <since>1.6.9</since>
        /// <state>Draft</state>
        public ExportingSettingsPage Owner { get; set; }

        /// <summary>
        /// Begins the current operation
        /// </summary>
        /// <since>1.6.9</since>
        /// <state>Draft</state>
        public void Begin()
        {
            _cancellationTokenSource = new Common.Interfaces.BusinessEntities.CancellationTokenSource();

            // Path.Combine adds a separator when needed, e.g. "out" and "a.cfg" give "out\a.cfg"
            // on Windows.
            string fileName = Path.Combine(_wizardState.FilePath, _wizardState.FileName);

            ProgressReporter reporter = new ProgressReporter(this, fileName);

            bool ovewrite = _wizardState.OverwriteFile;
            // The history entry is saved before the export is started, so it is kept however the
            // export ends.
            _optionService.AddToSettingsFileHistory(fileName);
            _optionService.Save();
            var options = new ExportSettingsOptions(fileName) { Overwrite = ovewrite, DeviceSettings = _wizardState.CustomDeviceSettings };
            // Results come back only through the reporter's callbacks, not through a return value.
            _wizardState.SettinsArchiveService.ExportSettings(options, reporter, _cancellationTokenSource.Token);
        }

        /// <summary>
        /// Cancels the current operation.
        /// </summary>
        /// <since>1.6.9</since>
        /// <state>Draft</state>
        public void Cancel()
        {
            _cancellationTokenSource.Cancel();
        }

        #endregion

        #region Protected additions for ExportSettingsActivity

        /// <summary>
        /// Raises the ProgressChanged event.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        protected virtual void OnProgressChanged(ActivityProgressInfo obj)
        {
            // Runs on the calling thread. ProgressReporter calls it only after switching to the
            // Owner's UI thread.
            if (ProgressChanged != null) {
                ProgressChanged(obj);
            }
        }

        /// <summary>
        /// Raises the Completed event.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        protected virtual void OnCompleted(ActivityResultInfo obj)
        {
            if (Completed != null) {
                Completed(obj);
            }
        }

        #endregion

        #region Nested type: ProgressReporter

        private class ProgressReporter : ISettingsProgress
        {
            private readonly ExportSettingsActivity _activity;
            private readonly string _fileName;

            public ProgressReporter(ExportSettingsActivity activity, string fileName) {
                _activity = activity;
                _fileName = fileName;
            }

            #region ISettingsProgress Members

            public void OnCompleted(IList<SettingsProgressResult> info)
            {
                // Invoke waits until the UI thread has rerun this method with the same list. The
                // return keeps the worker thread from also running the body.
                if (_activity.Owner.InvokeRequired) {
                    _activity.Owner.Invoke(new MethodInvoker(() => OnCompleted(info)));
                    return;
                }
                string message;

                //Wenns nen Fehler gab, Fehlermeldung anhand Message raushauen
                if (info.All(i => i.Result == SettingsResult.Success)) {
                    message = string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Str_CompletedSuccess,
                        _fileName);
                    _activity.OnCompleted(new ActivityResultInfo(message, ActivityResultState.Success));
                    return;
                }

                var stringBuilder = new StringBuilder();


                // Each non-successful entry adds one line. For example, [Success, FileNotShipped
                // "x missing"] yields "x missing" followed by a newline.
                foreach (SettingsProgressResult i in info.Where(i => i.Result != SettingsResult.Success))
                {
                    stringBuilder.AppendLine(i.InfoText);
                }

                // Partial success applies when every non-success is FileNotShipped, so the example
                // above ends as SuccessfullPartial. Any other result value leads to Error, with
                // the same collected text.
                if (info.All(e => e.Result == SettingsResult.Success || e.Result == SettingsResult.FileNotShipped))
                {
                    _activity.OnCompleted(new ActivityResultInfo(stringBuilder.ToString(), ActivityResultState.SuccessfullPartial));
                    return;
                }

                _activity.OnCompleted(new ActivityResultInfo(stringBuilder.ToString(), ActivityResultState.Error));
            }

            public void OnProgress(byte progress, string informationText)
            {
                // Uses the same marshalling as OnCompleted: the call is repeated on the UI thread,
                // and the worker returns without raising the event itself.
                if (_activity.Owner.InvokeRequired)
                {
                    _activity.Owner.Invoke(new MethodInvoker(() => OnProgress(progress, informationText)));
                    return;
                }

                _activity.OnProgressChanged(new ActivityProgressInfo(progress, informationText, string.Empty));
            }

            #endregion
        }

        #endregion
    }
}
