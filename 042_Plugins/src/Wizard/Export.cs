/*
 * Exports archived visualization data for one or more time periods into a single CSV or Excel
 * file, running one asynchronous archive-service job per period. StartExport asks the user for a
 * target file, sets format and content flags, queues the periods, subscribes to the archive
 * service's events and starts the first job. Each ActionComplete dequeues and starts the next
 * period, which appends to the file, until the queue is empty. Overwrite questions are answered on
 * the UI thread, and OnCompleted shows the final message. Event subscriptions are removed after a
 * failure or after the last period.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.FileDialog;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Common.Resources.Export;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    /// <summary>
    /// Handles exports
    /// </summary>
    internal class Export : IDisposable
    {
        /// <summary>
        /// Remembers the user's answer to the overwrite prompt so it is asked at most once per
        /// export; StartExport resets it to Unknown.
        /// </summary>
        private enum OverrideFileState
        {
            /// <summary>
            /// User has not yet been asked to override files
            /// </summary>
            Unknown,
            /// <summary>
            /// User has chosen to overwrite existing file
            /// </summary>
            Overwrite,
            /// <summary>
            /// User has chosen to cancel at file override dialog 
            /// </summary>
            Cancel
        }


        private readonly IArchivService _archivService;
        private readonly VisuWizardState _visuWizardState;
        private readonly Control _parent;
        private readonly LicenseType _currentLicense;
        /// <summary>
        /// Name part of the chosen path; ExportFile recombines it with _filePath, and the overwrite
        /// prompt shows it.
        /// </summary>
        private string _fileName;
        /// <summary>
        /// Created anew for each export so progress reports sent to the wizard state can be told
        /// apart from other senders.
        /// </summary>
        private Guid _senderGuid;
        /// <summary>
        /// Job of the period currently exporting, also used as the lock object in CancelExport;
        /// null when no export is running.
        /// </summary>
        private IJobState _currentExportJob;

        /// <summary>
        /// Periods still to export; ExportFile dequeues from it and ActionComplete uses its count
        /// to decide whether to start another job.
        /// </summary>
        private Queue<IPeriod> _exportedPeriods;

        private IVisualizationTemplate _visualizationTemplate;
        private bool _exportToCvs;
        private bool _energyMonitoringFormat;
        private bool _exportData;
        private bool _exportEvents;
        private string _filePath;
        /// <summary>
        /// True until the first job completes; it decides whether a job appends and whether the
        /// overwrite question applies.
        /// </summary>
        private bool _isFirstTimePeriod;
        private OverrideFileState _overrideFileState;

        public Export(Control parent, IArchivService archivService, VisuWizardState visuWizardState)
        {
            _parent = parent;
            _archivService = archivService;
            _visuWizardState = visuWizardState;
            // The license is read once here and handed to the save dialog for each export.
            _currentLicense = _visuWizardState.AccessControlService.Licensing.CurrentLicense;

            ExportInProgress = false;
            _overrideFileState = OverrideFileState.Unknown;
        }

        ~Export()
        {
            // Dispose(bool) does nothing, so the finalizer has no effect beyond running.
            Dispose(false);
        }

        public bool ExportInProgress { get; private set; }

        /// <summary>
        /// Clearing the queue stops any further ExportFile calls. OnCompleted(null) only reports
        /// 100 percent progress and shows no message. Nulling the job and clearing ExportInProgress
        /// make the later completion and failure handlers return early.
        /// </summary>
        public void CancelExport()
        {
            if(_currentExportJob != null)
            {
                lock(_currentExportJob)
                {
                    if(ExportInProgress)
                    {
                        _exportedPeriods.Clear();
                        _currentExportJob.Cancel();
                        OnCompleted(null);
                        ExportInProgress = false;
                        _currentExportJob = null;
                    }
                }
            }
        }

        public void StartExport(IVisualizationTemplate visualizationTemplate, ICollection<IPeriod>  periods)
        {
            _visualizationTemplate = visualizationTemplate;

            ExportSaveFileDialog exportSaveFileDialog = new ExportSaveFileDialog(_currentLicense);

            var dialogResult = exportSaveFileDialog.ShowDialog(_parent);

            // A cancelled dialog leaves all state unchanged and starts nothing.
            if(dialogResult != DialogResult.OK)
            {
                return;
            }

            ExportInProgress = true;
            _isFirstTimePeriod = true;
            _overrideFileState = OverrideFileState.Unknown;

            var fileName = exportSaveFileDialog.FileName;
            var exportDataType = exportSaveFileDialog.ExportDataType;

            var file = new FileInfo(fileName);
            _filePath = file.DirectoryName;
            _fileName = file.Name;
            var ext = file.Extension;

            // Any extension other than .csv, compared case-insensitively, goes to the Excel
            // exporter.
            _exportToCvs = ext.Equals(".CSV", StringComparison.OrdinalIgnoreCase);
            _energyMonitoringFormat = (exportSaveFileDialog.FileType == ExportFileType.CsvEnergyMonitoring);

            // Any data type other than the two tables exports both values and events.
            switch (exportDataType)
            {
                case ExportDataType.EventsTable:
                    _exportEvents = true;
                    _exportData = false;
                    break;
                case ExportDataType.ValuesTable:
                    _exportEvents = false;
                    _exportData = true;
                    break;
                default:
                    _exportData = true;
                    _exportEvents = true;
                    break;
            }

            // emf should only generate one export file
            if(_energyMonitoringFormat)
            {
                // Only the first element of periods is enqueued. With an empty collection the
                // queue stays empty and ExportFile starts no job.
                _exportedPeriods = new Queue<IPeriod>(1);

                // only one time period will be exported in emf.
                foreach(var period in periods)
                {
                    _exportedPeriods.Enqueue(period);
                    break;
                }

                // The energy monitoring format never includes events, whatever table was chosen in
                // the dialog.
                _exportEvents = false;
            }
            else
            {
                _exportedPeriods = new Queue<IPeriod>(periods.Count);
                foreach(var period in periods)
                {
                    _exportedPeriods.Enqueue(period);
                }
            }

            _senderGuid = Guid.NewGuid();

            // Subscribing before ExportFile ensures no event of the first job is missed.
            _archivService.ProgressInfo += OnArchivServiceProgressInfo;
            _archivService.ActionComplete += OnArchivServiceActionComplete;
            _archivService.ActionFailed += OnArchivServiceActionFailed;
            _archivService.OverrideExistingFile += OnArchivServiceOverrideExistingFile;

            ExportFile();
        }


        #region Event Handling

        private void OnArchivServiceOverrideExistingFile(object sender, DoWorkEventArgs args)
        {
            OverrideFile(args);
        }

        private void OnArchivServiceActionFailed(object sender, EventArgs args)
        {
            _archivService.ProgressInfo -= OnArchivServiceProgressInfo;
            _archivService.ActionComplete -= OnArchivServiceActionComplete;
            _archivService.ActionFailed -= OnArchivServiceActionFailed;
            _archivService.OverrideExistingFile -= OnArchivServiceOverrideExistingFile;

            var completeArgs = new ArchivingCompleteEventArgs(ActivityResultState.Error, null, null);

            // When a cancel has already ended the export, this returns so the user is not told a
            // second time.
            if (ExportInProgress == false)
                return;

            ExportInProgress = false;
            _currentExportJob = null;
            OnCompleted(completeArgs);
        }

        private void OnArchivServiceActionComplete(object sender, ArchivingCompleteEventArgs args)
        {
            // Any period after the first appends to the file, so the overwrite question no longer
            // applies.
            _isFirstTimePeriod = false;

            // Example with three periods: StartExport dequeues the first, leaving 2. The first
            // completion starts the second, leaving 1, and the second completion starts the third,
            // leaving 0. The third completion then takes the else branch and reports the last
            // job's result.
            if (_exportedPeriods.Count > 0)
            {
                ExportFile();
            }
            else
            {
                if (ExportInProgress == false)
                    return;

                ExportInProgress = false;
                _currentExportJob = null;

                _archivService.ProgressInfo -= OnArchivServiceProgressInfo;
                _archivService.ActionComplete -= OnArchivServiceActionComplete;
                _archivService.ActionFailed -= OnArchivServiceActionFailed;
                _archivService.OverrideExistingFile -= OnArchivServiceOverrideExistingFile;

                OnCompleted(args);
            }
        }

        private void OnArchivServiceProgressInfo(object sender, ArchivingProgressEventArgs args)
        {
            // Progress is forwarded tagged with this export's guid.
            _visuWizardState.SendProgress(args.Progress, _senderGuid);
        }

        #endregion Event Handling

        private void ExportFile()
        {
            if (_exportedPeriods.Count == 0)
                return;

            var period = _exportedPeriods.Dequeue();
            var fileName = Path.Combine(_filePath, _fileName);
            var exportSettings = new ExportSettings
            {
                AppendTimeStamp = false,
                AppendToExistingFile = !_isFirstTimePeriod,
                ExportData = _exportData,
                ExportEvents = _exportEvents,
                ReportSelection = ReportSelectionType.FullReport,
                UseEnergyMonitoringFormat = _energyMonitoringFormat,
                HeaderIncludesBatchInfo = true,
                Batches = _visuWizardState.SelectedBatches
            };

            // The format is fixed per export by the extension check in StartExport, so all periods
            // use the same exporter.
            if(_exportToCvs)
            {
                _currentExportJob = _archivService.ExportToCsvAsynchronous(_visualizationTemplate, fileName, period.StartTime, period.StopTime, exportSettings);
            }
            else
            {
                _currentExportJob = _archivService.ExportToExcelAsynchronous(_visualizationTemplate, fileName, period.StartTime, period.StopTime, exportSettings);
            }
        }

        private void OverrideFile(object o)
        {
            // The event may be raised on a worker thread. Invoke blocks until the UI thread has
            // run this method, so args.Result is set before the raising code continues.
            if (_parent.InvokeRequired)
            {
                _parent.Invoke(new MethodInvoker(() => OverrideFile(o)));
                return;
            }

            var args = o as DoWorkEventArgs;

            if (args == null)
                return;

            // later periods are appended to the file
            if (_isFirstTimePeriod == false)
            {
                args.Result = true;
                return;
            }

            // Unknown matches neither case and falls through to the prompt. A remembered Cancel
            // refuses again and cancels.
            switch (_overrideFileState)
            {
                case OverrideFileState.Overwrite:
                    args.Result = true;
                    return;
                case OverrideFileState.Cancel:
                    args.Result = false;
                    CancelExport();
                    return;
            }

            var text = string.Format(CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Export.Resources.Str_OverrideFileText, _fileName);

            // No is the default button, so pressing Enter does not overwrite.
            var result = MessageBox.Show(_parent, 
                text, 
                Jalvirio.Fdm.Common.Resources.Export.Resources.Str_OverrideFileTitle,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2,
                0);

            var overwrite = (result == DialogResult.Yes);

            // The answer is stored so any later overwrite request in this export is answered
            // without another prompt.
            _overrideFileState = overwrite ?  OverrideFileState.Overwrite : OverrideFileState.Cancel;

            if (!overwrite)
                CancelExport();

            args.Result = overwrite;
        }

        private void OnCompleted(object o)
        {
            // Completion can be reported from a worker thread, so the message box is shown on the
            // UI thread through Invoke.
            if (_parent.InvokeRequired)
            {
                _parent.Invoke(new MethodInvoker(() => OnCompleted(o)));
                return;
            }

            // Progress is set to 100 in every case, including a cancel where no message follows.
            _visuWizardState.SendProgress(100, _senderGuid);

            var args = o as ArchivingCompleteEventArgs;

            // A null argument, as passed by CancelExport, ends here without a message.
            if (args == null)
                return;
            // A successful result that could not open its source file shows nothing here, because
            // the license notification path informs the user instead.
            if(args.ResultState == ActivityResultState.Success && args.ResultInfo == ResultInfo.SourceFileCanNotBeOpened)
            {
                // License expired while exporting.
                // Wait for message from License notificationmanager
                return;
            }

            // Success wins over any ResultInfo. Otherwise an unopenable destination and
            // manipulated data get their own texts, and every other failure gets the generic
            // export failed text.
            string message;
            if (args.ResultState == ActivityResultState.Success)
            {
                message = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ExportFinishedSuccessfully;
            }
            else if (args.ResultInfo == ResultInfo.DestinationFileCanNotBeOpened)
            {
                message = Jalvirio.Fdm.Common.Resources.Export.Resources.Str_NoFileCreated;
            }
            else if (args.ResultInfo == ResultInfo.DataManuallyManipulated)
            {
                message = Jalvirio.Fdm.Common.Resources.Export.Resources.Str_ManipulatedDataDetected;
            }
            else
            {
                message = Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_ExportFailed;
            }

            
            MessageBox.Show(_parent, message, Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_Export, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0);
        }

        #region Dispose

        /// <summary>
        /// Dispose(true) does no work, so this call mainly stops the finalizer from running.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        [SuppressMessage("Microsoft.Design", "CA1031")]
        [SuppressMessage("Microsoft.Design", "CA1063")]
        private void Dispose(bool disposing)
        {
        }
        #endregion
    }
}
