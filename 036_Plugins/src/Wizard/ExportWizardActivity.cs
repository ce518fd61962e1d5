/*
 * Runs one export job from the wizard's choices, writing device data to a binary, Excel or CSV
 * file through the archive service and reporting progress, confirmations and the outcome back to
 * the wizard page. Begin records the target file in the option history, subscribes to the archive
 * service's progress, completion, failure and overwrite events, fills a queue of time periods and
 * starts the first export. Each completion event either starts the next queued Excel or CSV
 * export, appending to the same file, or unsubscribes and turns the archive result into one final
 * outcome. The final outcome may first delete the exported values. The service's events are
 * marshalled onto the UI thread of the owning page before they touch any state. Starting an export
 * also stores any repeated-export and delete jobs the wizard marked as changed, plus the automatic
 * service settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Export;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Shared.Logging;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using DataManagementResources = Jalvirio.Fdm.Common.Resources.DataManagement.Resources;

namespace Jalvirio.Fdm.Plugin.Export.Wizard
{
    /// <summary>
    /// Implements the wizard activity contract, so the hosting page drives it through Begin and
    /// Cancel and listens to its three events.
    /// </summary>
    internal class ExportWizardActivity
    : IActivity, IDisposable
    {
        /// <summary>
        /// Remembers the user's first answer to the "file exists" question, so that later overwrite
        /// requests within the same activity are answered without asking again.
        /// </summary>
        private enum OverrideFileState
        {
            Unknown,
            Overwrite,
            Cancel
        }

        /// <summary>
        /// Carries every user choice from the wizard pages as well as the services used here:
        /// archive, database, options, templates, audit trail and access control.
        /// </summary>
        private readonly ExportWizardState _wizardState;
        private readonly IMessageService _messageService;
        private readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// Handle of the archive job that is currently running; it is null before Begin, after the
        /// final completion and after the user declines an overwrite.
        /// </summary>
        private IJobState _exportJobState;
        /// <summary>
        /// Periods that are still to be exported; each Excel or CSV completion dequeues the next
        /// one until the queue is empty.
        /// </summary>
        private Queue<IPeriod> _exportPeriods;
        /// <summary>
        /// False for the first export of a run and true afterwards, so the second and later periods
        /// are appended to the file the first one created.
        /// </summary>
        private bool _attachFiles;
        /// <summary>
        /// Starts as Unknown and is set once, on the first overwrite request that actually asks the
        /// user, then reused for every later request.
        /// </summary>
        private ExportWizardActivity.OverrideFileState _overrideFileState;

        /// <summary>
        /// Each event starts with an empty delegate, so raising it never needs a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event Action<ActivityProgressInfo> ProgressChanged = delegate { };
        public event Action<ActivityResultInfo> Completed = delegate { };
        public event Action<ActivityConfirmationAlertInfo> ConfirmationAlert = delegate { };

        public ExportWizardActivity(ExportWizardState exportState, IMessageService messageService)
        {
            _wizardState = exportState;
            _messageService = messageService;
            _overrideFileState = OverrideFileState.Unknown;
        }

        /// <summary>
        /// Used to marshal archive service events to the UI thread and as the parent of message
        /// boxes; it must be set before Begin, because every event handler dereferences it.
        /// </summary>
        public ExportingDataPage Owner { get; set; }

        /// <summary>
        /// Starts the export. Callers get the result only through ProgressChanged,
        /// ConfirmationAlert and Completed, because the archive work runs asynchronously.
        /// </summary>
        public void Begin()
        {
            // With an empty file name nothing is added to any history and the options are not
            // saved, but the export still proceeds.
            if (!string.IsNullOrEmpty(_wizardState.FileName))
            {
                string fullFilePath = Path.Combine(_wizardState.FilePath, _wizardState.FileName);
    
                switch (_wizardState.FileType)
                {
                    case FileFormatType.Binary:
                        _wizardState.OptionService.AddToBinaryExportFileHistory(fullFilePath);
                        break;

                    case FileFormatType.Excel2003:
                        _wizardState.OptionService.AddToExcelExportFileHistory(fullFilePath);
                        break;

                    case FileFormatType.CSV:
                    case FileFormatType.CSVEnergyMonitoring:
                        _wizardState.OptionService.AddToCsvExportFileHistory(fullFilePath);
                        break;
                }

                _wizardState.OptionService.Save();
            }

            // Subscribes before the export is started, so an early progress, overwrite or
            // completion event is not missed. OnFailed and the final branch of OnComplete remove
            // these handlers again.
            _wizardState.ArchivService.ProgressInfo += OnProgress;
            _wizardState.ArchivService.ActionComplete += OnComplete;
            _wizardState.ArchivService.ActionFailed += this.OnFailed;
            _wizardState.ArchivService.OverrideExistingFile += this.OnOverrideFile;

            // Shows 0 % immediately, so the page displays the export file name before the archive
            // service reports its first progress.
            this.ProgressChanged(new ActivityProgressInfo(
                0, 
                string.Format(
                    CultureInfo.InvariantCulture, 
                    Resources.Str_Exporting, 
                    _wizardState.FileName
                ), 
                Resources.Str_ExportingStatus
            ));

            // The queue is rebuilt on every Begin. In batch mode the period comes from a selected
            // batch's start and stop times; otherwise it comes from the first time slot chosen in
            // the wizard.
            _exportPeriods = new Queue<IPeriod>();
            if (ExportWizardState.IsBatchSettingsSelected(_wizardState.SelectedConfigurations))
            {
                var selectedBatches = GetSelectBatches();
                foreach (SelectedBatch selectedBatch in selectedBatches)
                {
                    _exportPeriods.Enqueue(
                        new Period(selectedBatch.Batch.StartTime, selectedBatch.Batch.StopTime));
                    break;
                }
            }
            else
            {
                // TimeSlots must contain at least one entry here, otherwise indexing element 0
                // throws before any export starts.
                _exportPeriods.Enqueue(
                        new Period(_wizardState.TimeSlots[0].StartTime, _wizardState.TimeSlots[0].StopTime));
            }

            // Reset so that the first Excel or CSV export creates the file instead of appending to
            // an older one.
            _attachFiles = false;

            // The CSV energy-monitoring format uses the same CSV path with a flag set. File types
            // other than the four listed start no export.
            switch (_wizardState.FileType)
            {
                case FileFormatType.Binary:
                    ExportToBinary();
                    break;

                case FileFormatType.Excel2003:
                    ExportToXls();
                    break;

                case FileFormatType.CSV:
                case FileFormatType.CSVEnergyMonitoring:
                    ExportToCsv(_wizardState.FileType == FileFormatType.CSVEnergyMonitoring);
                    break;
            }
        }

        /// <summary>
        /// Has no effect when no job is running; a cancelled job still ends through the archive
        /// service's completion event, which OnComplete treats as a cancel.
        /// </summary>
        public void Cancel()
        {
            if (_exportJobState != null)
            {
                _exportJobState.Cancel();
            }
        }

        /// <summary>
        /// Holds no resources of its own, so there is nothing to release; the public Dispose
        /// follows the standard dispose pattern.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Turns the archive service's percentage into the wizard's progress info, always paired
        /// with the same "exporting file" text.
        /// </summary>
        private void OnProgress(object sender, ArchivingProgressEventArgs args)
        {
            // Invoke blocks until the UI thread has run the re-entered call, so the handler body
            // always executes on the page's thread and in the order the events were raised.
            if (Owner.InvokeRequired)
            {
                Owner.Invoke((MethodInvoker)(() => OnProgress(sender, args)));
                return;
            }

            ReportProgressCallback(new ActivityProgressInfo(
                args.Progress, 
                string.Format(
                    CultureInfo.InvariantCulture, 
                    Resources.Str_Exporting, 
                    _wizardState.FileName
                ), 
                Resources.Str_ExportingStatus
            ));
        }

        /// <summary>
        /// A failure ends the run at once, even with periods still queued, and always reports the
        /// generic "completed with errors" outcome.
        /// </summary>
        private void OnFailed(object sender, EventArgs args)
        {
            if (Owner.InvokeRequired)
            {
                Owner.Invoke((MethodInvoker)(() => OnFailed(sender, args)));
                return;
            }

            // Unsubscribes all four handlers, so a later Begin on the same archive service does
            // not attach them twice and no further events reach this finished activity.
            _wizardState.ArchivService.ProgressInfo -= OnProgress;
            _wizardState.ArchivService.ActionComplete -= OnComplete;
            _wizardState.ArchivService.ActionFailed -= this.OnFailed;
            _wizardState.ArchivService.OverrideExistingFile -= this.OnOverrideFile;

            ReportFailedCallback(new ActivityResultInfo(
                Resources.Str_CompletedErrors,
                ActivityResultState.Error
            ));
        }

        /// <summary>
        /// Drives the period queue: while periods remain, the next Excel or CSV export is started
        /// and nothing is reported. Only when the queue is empty does this handler produce the
        /// single final result.
        /// </summary>
        private void OnComplete(object sender, ArchivingCompleteEventArgs args)
        {
            if (Owner.InvokeRequired)
            {
                Owner.Invoke((MethodInvoker)(() => OnComplete(sender, args)));
                return;
            }

            // Binary exports enqueue a single period and dequeue it at the start, so their
            // completion always arrives here with an empty queue.
            if (_exportPeriods.Count > 0)
            {
                switch (_wizardState.FileType)
                {
                    case FileFormatType.Excel2003:
                        this.ExportToXls();
                        break;

                    case FileFormatType.CSV:
                    case FileFormatType.CSVEnergyMonitoring:
                        ExportToCsv(_wizardState.FileType == FileFormatType.CSVEnergyMonitoring);
                        break;
                }
            }
            else
            {
                // Detached before any outcome is reported, so handlers of the Completed event can
                // start a new activity on the same service without receiving stale events.
                _wizardState.ArchivService.ProgressInfo -= OnProgress;
                _wizardState.ArchivService.ActionComplete -= OnComplete;
                _wizardState.ArchivService.ActionFailed -= this.OnFailed;
                _wizardState.ArchivService.OverrideExistingFile -= this.OnOverrideFile;

                // Cleared so that a Cancel call after completion does nothing.
                _exportJobState = null;

                // Starts at true, so when the export failed or was cancelled, no deletion is
                // attempted and the checks below decide the outcome.
                bool deleteCompleted = true;
                if (args.ResultState == ActivityResultState.Success && args.ResultInfo != ResultInfo.Canceled)
                {
                    deleteCompleted = DeleteDevice();
                }

                // A failed deletion is reported with the Success state but with the "delete not
                // successful" text, because the exported file itself was written.
                if (!deleteCompleted)
                {
                    var resultInfo = new ActivityResultInfo(Resources.Str_DeleteNotSuccessful, ActivityResultState.Success);
                    this.ReportCompletedCallback(resultInfo);
                    return;
                }

                // The checks run in a fixed order: delete failure, cancel, manipulated data,
                // success, access denied, then the generic error. Example: an export that
                // succeeded but carries ManipulatedDataDetected reaches the third check and is
                // reported as an error.
                if (args.ResultState == ActivityResultState.Success && args.ResultInfo == ResultInfo.Canceled)
                {
                    var activityResultInfo = new ActivityResultInfo(Resources.Str_Canceled, ActivityResultState.Cancelled);
                    this.ReportCompletedCallback(activityResultInfo);
                    return;
                }
                // This check ignores ResultState, so manipulated data is reported as an error
                // whether the archive service flagged the export as successful or not.
                if (args.ResultInfo == ResultInfo.ManipulatedDataDetected)
                {
                    var manipulatedValuesInfo = new ActivityResultInfo(Resources.Str_ManipulatedDataDetected, ActivityResultState.Error);
                    this.ReportCompletedCallback(manipulatedValuesInfo);
                    return;
                }
                // The success message includes the full path built from the wizard's folder and
                // file name.
                if (args.ResultState == ActivityResultState.Success)
                {
                    string filePath = Path.Combine(_wizardState.FilePath, _wizardState.FileName);
                    string message = string.Format(
                        CultureInfo.InvariantCulture,
                        Resources.Str_CompletedSuccess,
                        filePath
                    );
                    var resultInfo = new ActivityResultInfo(message, ActivityResultState.Success);
                    this.ReportCompletedCallback(resultInfo);
                    return;
                }

                // When writing to the chosen path was denied, the outcome is reported as cancelled
                // with the "no file created" text rather than as an error.
                if (args.ResultInfo == ResultInfo.AccessDeniedForSpecifiedPath)
                {
                    var resultInfo = new ActivityResultInfo(Resources.Str_NoFileCreated, ActivityResultState.Cancelled);
                    this.ReportCompletedCallback(resultInfo);
                    return;
                }

                // Any other unsuccessful result falls through to the generic error outcome.
                var errorResultInfo = new ActivityResultInfo(Resources.Str_CompletedErrors, ActivityResultState.Error);
                this.ReportCompletedCallback(errorResultInfo);
                return;
            }
        }


        /// <summary>
        /// Answers the archive service's question whether an existing file may be replaced; the
        /// answer is passed back in args.Result.
        /// </summary>
        private void OnOverrideFile(object sender, DoWorkEventArgs args)
        {
            if (Owner.InvokeRequired)
            {
                Owner.Invoke((MethodInvoker)(() => OnOverrideFile(sender, args)));
                return;
            }

            bool overWrite;

            // A binary export whose wizard option already allows overwriting never asks the user
            // and never changes the remembered answer.
            if (_wizardState.FileType == FileFormatType.Binary && _wizardState.OverwriteFile)
            {
                overWrite = true;
            }
            else
            {
                // After the first question, every later overwrite request takes the stored answer.
                // Example: the user declines once, so later requests get false without another
                // dialog.
                switch (this._overrideFileState)
                {
                    case OverrideFileState.Overwrite:
                        overWrite = true;
                        break;

                    case OverrideFileState.Cancel:
                        overWrite = false;
                        break;

                    default:
                        // The archive service supplies the file name in Argument; it is only shown
                        // in the question text.
                        string file = args.Argument.ToString();
                        var info =
                            new ActivityConfirmationAlertInfo(
                                string.Format(
                                    CultureInfo.InvariantCulture,
                                    Resources.Str_OverrideFileText,
                                    file
                                ),
                                Resources.Str_OverrideFileTitle);

                        // The confirmation event is raised synchronously, so its subscriber must
                        // set IsConfirmed before returning; the value is read on the next line.
                        this.ReportOverrideFileCallback(info);
                        overWrite = info.IsConfirmed;

                        // The answer is stored for the rest of this activity, including later
                        // periods of the same run.
                        this._overrideFileState = overWrite
                                                          ? ExportWizardActivity.OverrideFileState.Overwrite
                                                          : ExportWizardActivity.OverrideFileState.Cancel;
                        break;
                }
            }

            // Set before any cancel, so the archive service receives the answer in the same args
            // it raised.
            args.Result = overWrite;

            // Declining also cancels the running job and clears the handle, so a later Cancel call
            // does nothing.
            if (!overWrite)
            {
                this._exportJobState.Cancel();
                this._exportJobState = null;
            }
        }

        /// <summary>
        /// Exports the single queued period to the binary format. The device list, file name,
        /// folder, size limit and export mode are passed straight from the wizard state.
        /// </summary>
        private void ExportToBinary()
        {
            IPeriod currentExportTimeSlot;
            currentExportTimeSlot = _exportPeriods.Dequeue();

            // The window is widened by 999 ms on each side. Example: 10:00:00.000 to 11:00:00.000
            // becomes 09:59:59.001 to 11:00:00.999, so records stamped anywhere within the closing
            // second are included.
            var startTime = currentExportTimeSlot.StartTime.AddMilliseconds(-999);
            var stopTime = currentExportTimeSlot.StopTime.AddMilliseconds(999);
            // The export is started before the job settings are saved, so a failure while saving,
            // which is caught and logged inside the save methods, cannot stop the export.
            _exportJobState = _wizardState.ArchivService.ExportToBinaryAsynchronous(_wizardState.SelectedDevices, _wizardState.FileName, _wizardState.FilePath,
                                                                                    startTime,
                                                                                    stopTime, _wizardState.FileMaxSize, _wizardState.FileExportMode);

            // Save the automatic job settings
            if (_wizardState.SelectedDevices == null ||
                _wizardState.SelectedDevices.Count != 1)
            {
                this._logger.Error("ExportWizardActivity.ExportToBinary Error. Can't save more device references.");
                return;
            }
            this.SaveBinaryExportJobSettings(_wizardState.SelectedDevices[0]);
            this.SaveDeleteValuesJobSettings(_wizardState.SelectedDevices[0]);
        }

        /// <summary>
        /// Exports the next queued period to an Excel file; it is called from Begin for the first
        /// period and from OnComplete for every later one.
        /// </summary>
        private void ExportToXls()
        {
            // Returns without starting a job when the queue is empty, in which case no further
            // completion event arrives for this call.
            if (_exportPeriods.Count == 0)
            {
                return;
            }

            // The template is fetched again for every period. With TemplateAction.New this runs
            // the creation branch again, once for each period.
            IVisualizationTemplate template = GetVisualizationTemplate();

            var currentExportTimeSlot = _exportPeriods.Dequeue();
            // The settings differ between periods only in AppendToExistingFile. Every selected
            // batch is passed in, so the header can carry the batch info.
            var exportSettings = new ExportSettings
                                     {
                                         AppendTimeStamp = false,
                                         AppendToExistingFile = _attachFiles,
                                         ExportData = _wizardState.IsValuesExported,
                                         ExportEvents = _wizardState.IsEventsExported,
                                         ReportSelection = ReportSelectionType.All,
                                         UseEnergyMonitoringFormat = false,
                                         HeaderIncludesBatchInfo = true,
                                         Batches = GetSelectedBatches()
                                     };

            string filePath = Path.Combine(_wizardState.FilePath, _wizardState.FileName); 
            // The Excel and CSV calls take one combined path, while the binary call takes the file
            // name and folder separately.
            _exportJobState = _wizardState.ArchivService.ExportToExcelAsynchronous(template, filePath, currentExportTimeSlot.StartTime, currentExportTimeSlot.StopTime, exportSettings);
            SaveExcelCsvExportJobSettings(template);
            // Set after the first start, so from the second period on the export appends to the
            // file this run created.
            _attachFiles = true;
        }

        /// <summary>
        /// Same flow as the Excel export, with the output format and the energy-monitoring flag as
        /// the only differences.
        /// </summary>
        private void ExportToCsv(bool energyMonitoringFormat)
        {
            if (_exportPeriods.Count == 0)
            {
                return;
            }

            IVisualizationTemplate template = GetVisualizationTemplate();

            var currentExportTimeSlot = _exportPeriods.Dequeue();
            var exportSettings = new ExportSettings
            {
                AppendTimeStamp = false,
                AppendToExistingFile = _attachFiles,
                ExportData = _wizardState.IsValuesExported,
                ExportEvents = _wizardState.IsEventsExported,
                ReportSelection = ReportSelectionType.All,
                UseEnergyMonitoringFormat = energyMonitoringFormat,
                HeaderIncludesBatchInfo = true,
                Batches = GetSelectedBatches()
            };

            string filePath = Path.Combine(_wizardState.FilePath, _wizardState.FileName);
            _exportJobState = _wizardState.ArchivService.ExportToCsvAsynchronous(template,filePath,currentExportTimeSlot.StartTime,currentExportTimeSlot.StopTime,exportSettings);
            SaveExcelCsvExportJobSettings(template);
            _attachFiles = true;
        }


        /// <summary>
        /// Flattens the batches of all selected configurations into one list, keeping their order;
        /// configurations with a null batch list add nothing.
        /// </summary>
        private IList<IBatch> GetSelectedBatches()
        {
            var batches = new List<IBatch>();
            foreach (ConfigurationSelection configuration in _wizardState.SelectedConfigurations)
            {
                if (configuration.SelectedBatches != null)
                {
                    foreach (SelectedBatch selectedBatch in configuration.SelectedBatches)
                    {
                        batches.Add(selectedBatch.Batch);
                    }
                }
            }

            return batches;
        }



        /// <summary>
        /// The casts with 'as' hand subscribers null whenever the argument has a different type;
        /// each existing caller passes the matching type.
        /// </summary>
        private void ReportFailedCallback(object resultInfo)
        {
            this.Completed(resultInfo as ActivityResultInfo);
        }

        private void ReportProgressCallback(object progressInfo)
        {
            this.ProgressChanged(progressInfo as ActivityProgressInfo);
        }

        private void ReportCompletedCallback(object resultInfo)
        {
            this.Completed(resultInfo as ActivityResultInfo);
        }

        private void ReportOverrideFileCallback(object resultInfo)
        {
            this.ConfirmationAlert(resultInfo as ActivityConfirmationAlertInfo);
        }

        /// <summary>
        /// Handles the execution of the deletion of values. If no deletion is planned, execution will skipped.
        /// </summary>
        /// <returns>Returns true if the execution wasn't planned or it ended successful; false otherwise</returns>
        private bool DeleteDevice()
        {
            // When no deletion was requested this reports success, so OnComplete goes on to the
            // normal success outcome.
            if (!_wizardState.DeleteDataAfterExport)
            {
                return true;
            }
            try
            {
                // The deletion window always comes from the first wizard time slot, widened by 999
                // ms on both sides like the binary export window.
                DateTime from = _wizardState.TimeSlots[0].StartTime;
                var startTime = from.AddMilliseconds(-999);
                var endTime = _wizardState.TimeSlots[0].StopTime.AddMilliseconds(999);
                IPeriod toDelete = new Period(startTime, endTime);

                foreach (var device in _wizardState.SelectedDevices)
                {
                    // The device's automatic jobs are removed before its values are deleted, and
                    // this is done for each selected device in turn.
                    _wizardState.DatabaseService.AutomaticDatabaseLayer.DeleteAutomaticJobsByDevice(device.DatabaseId);

                    // Convert local time measurements to UTC before deleting
                    IPeriod devicePeriod = toDelete;
                    // Devices that support UTC get the local window shifted by their offset.
                    // Example: with an offset of +1 h, 10:00 to 11:00 local becomes 09:00 to
                    // 10:00.
                    if (UtcConverter.DeviceSupportsUtc(device.DeviceType))
                    {
                        var utcConverter = new UtcConverter(device);
                        // Each device gets its own period, so devices with different offsets never
                        // share a shifted window.
                        devicePeriod = new Period(toDelete.StartTime - utcConverter.Offset, toDelete.StopTime - utcConverter.Offset);
                    }

                    _wizardState.DatabaseService.StructuralDatabaseLayer.DeleteDevice(device, devicePeriod);
                }
                // Refreshes the topology only after all devices are processed; a DatabaseException
                // for any device skips this refresh and the audit entry.
                _wizardState.TopologyService.Refresh();

                IAuditTrailService auditTrailService = _wizardState.AuditTrailService;
                if (auditTrailService != null) 
                    auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.DeletedValues, 
                    _wizardState.FileName);
            }
            catch (DatabaseException)
            {
                // The database error is shown through the message service when one exists, and
                // false makes OnComplete report the "delete not successful" outcome.
                ReportDatabaseError();
                return false;
            }

            return true;
        }

        /// <summary>
        /// With no message service the error is not shown at all; the caller still gets false from
        /// DeleteDevice.
        /// </summary>
        private void ReportDatabaseError()
        {
            if (_messageService == null)
            {
                return;
            }

            _messageService.ReportDatabaseError();
        }

        /// <summary>
        /// Returns the template which should be use for export. If a new template should be used, it will be saved to the database.
        /// </summary>
        private IVisualizationTemplate GetVisualizationTemplate()
        {
            // With TemplateAction.None the template is built only in memory from the wizard
            // choices and stored nowhere, so the database layer check below is not needed.
            if (_wizardState.TemplateAction == TemplateAction.None)
            {
                return CreateNewVisualizationTemplate();
            }

            // For Open and New a database layer is required; without one the error is logged and
            // null is returned, which later stops the job settings save.
            if (!_wizardState.DatabaseService.IsDatabaseLayerAvailable)
            {
                _logger.Fatal("No database layer available.");
                return null;
            }

            var databaseLayer = _wizardState.DatabaseService.StructuralDatabaseLayer;

            try
            {
                // Opening requires a selected node that is itself a visualization template;
                // folders and a null node are rejected.
                if (_wizardState.TemplateAction == TemplateAction.Open)
                {
                    if (_wizardState.TemplateNode == null ||
                        _wizardState.TemplateNode.NodeType != TemplateNodeType.VisualizationTemplate)
                    {
                        _logger.Fatal("Invalid template node");
                        return null;
                    }
                    return databaseLayer.GetVisualizationTemplate(_wizardState.TemplateNode) as 
                        IVisualizationTemplate;
                }

                

                if (_wizardState.TemplateAction == TemplateAction.New)
                {
                    // A new template needs a folder to live in: the root or no selection is
                    // rejected, and a selected template is replaced by its parent folder.
                    ITemplateNode parent = _wizardState.TemplateNode;
                    if (parent == null || parent.NodeType == TemplateNodeType.RootNode)
                    {
                        _logger.Fatal("Invalid template node");
                        return null;
                    }
                    if (parent.NodeType == TemplateNodeType.VisualizationTemplate)
                    {
                        parent = parent.Parent;
                    }

                    var newTemplate = CreateNewVisualizationTemplate();
                    // Without the permission the template is not stored and the user sees an error
                    // box, but the in-memory template is still returned and used for the export.
                    if (_wizardState.AccessControlService.RequestFdaPermission(PermissionType.GemddTemplateProperties))
                    {
                        _wizardState.TemplateService.CreateTemplateNode(parent, newTemplate.Name, newTemplate);
                    }
                    else
                    {
                        MessageBox.Show(Owner,
                                        DataManagementResources.Str_ErrorTemplateNotSavedMbox,
                                        DataManagementResources.Str_ErrorTemplateNotSavedMboxTitle,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // Refreshes the template tree in both cases, so a stored template shows up in
                    // the tree.
                    _wizardState.TemplateService.Refresh();
                    
                    return newTemplate;
                }

            }
            catch (DatabaseException exception)
            {
                _logger.Fatal(exception);
            }
            // Reached on a DatabaseException and also for any TemplateAction value other than
            // None, Open or New.
            return null;
        }

        /// <summary>
        /// Builds the template from the wizard's name, configurations and report type, then copies
        /// the layout, logo, printing and PDF settings from the current options onto it.
        /// </summary>
        private IVisualizationTemplate CreateNewVisualizationTemplate()
        {
            var visualizationTemplate = ConfigurationSelection.CreateVisualizationTemplate(
                _wizardState.TemplateName,_wizardState.SelectedConfigurations, _wizardState.SelectedReportType
                );

            visualizationTemplate.CustomFont = _wizardState.OptionService.CustomFont;
            visualizationTemplate.CustomLogo = _wizardState.OptionService.CustomLogo;
            visualizationTemplate.PrintCustomLogo = _wizardState.OptionService.PrintCustomLogo;
            visualizationTemplate.PrintQualityAssuranceFields = _wizardState.OptionService.PrintQualityAssuranceFields;
            visualizationTemplate.PrinterSetting = _wizardState.OptionService.PrinterSetting;
            visualizationTemplate.PdfSetting = _wizardState.OptionService.PdfExportSettings;

            return visualizationTemplate;
        }

        /// <summary>
        /// Unlike GetSelectedBatches, this collects the SelectedBatch wrappers and expects every
        /// configuration to have a non-null batch list.
        /// </summary>
        private IEnumerable<SelectedBatch> GetSelectBatches()
        {
            IList<SelectedBatch> allSelectedBatches = new List<SelectedBatch>();
            foreach (ConfigurationSelection configuration in _wizardState.SelectedConfigurations)
            {
                foreach (SelectedBatch selectedBatch in configuration.SelectedBatches)
                {
                    allSelectedBatches.Add(selectedBatch);
                }
            }

            return allSelectedBatches;
        }
        
        /// <summary>
        /// Save job settings for the binary export.
        /// </summary>
        /// <param name="device">The selected device</param>
        private void SaveBinaryExportJobSettings(IDevice device)
        {
            // Every exception is caught and logged, so a failed save never reaches Begin and never
            // stops the export that has already started.
            try
            {
                IAutomaticDatabaseLayer automaticLayer = _wizardState.DatabaseService.AutomaticDatabaseLayer;

                // Only saves when the wizard requested a repeated export and its binary job
                // settings were changed.
                if (!_wizardState.IsExportRepeated || 
                    !_wizardState.IsBinaryExportDirty)
                {
                   return;
                }

                if (device == null)
                {
                    this._logger.Error("ExportWizardActivity.SaveBinaryExportJobSettings device == null error.");
                    return;
                }

                // A job with a negative Id that is also inactive is not written; a job with a
                // non-negative Id is written even when it is inactive.
                if (_wizardState.BinaryJobSettings.Id < 0 &&
                    !_wizardState.BinaryJobSettings.Activ)
                {
                   return;
                }

                ((AutomaticBinaryExportJob)_wizardState.BinaryJobSettings).Device = device;
                // The device is attached to the job before it is written, so the stored job refers
                // to the single exported device.
                var job = _wizardState.BinaryJobSettings;
                automaticLayer.InsertOrUpdateAutomaticJobs(new List<IAutomaticJob>{ job });
                IAuditTrailService auditTrailService = _wizardState.AuditTrailService;
                if (auditTrailService != null)
                {
                    auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.GemddScheduleBinaryExportJob);
                }

                // Saved only after the binary job was written; the Excel and CSV path does the
                // same.
                this.SaveAutomaticServiceSettings();
            }
            catch (Exception ex)
            {
                this._logger.Error(ex, "ExportWizardActivity.SaveBinaryExportJobSettings General Error.");
            }
        }

        /// <summary>
        /// Follows the same rules as the binary job save, but with its own changed flag and audit
        /// event, and it does not touch the automatic service settings.
        /// </summary>
        private void SaveDeleteValuesJobSettings(IDevice device)
        {
            try
            {
                IAutomaticDatabaseLayer automaticLayer = _wizardState.DatabaseService.AutomaticDatabaseLayer;

                // A null device is skipped here without logging, whereas the binary save logs it.
                if (!_wizardState.IsExportRepeated ||
                    !_wizardState.IsDeleteValuesDirty ||
                    device == null)
                {
                    return;
                }

                if (_wizardState.DeleteJobSettings.Id < 0 &&
                    !_wizardState.DeleteJobSettings.Activ)
                {
                    return;
                }

                ((AutomaticDeleteValuesJob)_wizardState.DeleteJobSettings).Device = device;
                var job = _wizardState.DeleteJobSettings;
                automaticLayer.InsertOrUpdateAutomaticJobs(new List<IAutomaticJob> { job });
                IAuditTrailService auditTrailService = _wizardState.AuditTrailService;
                if (auditTrailService != null)
                {
                    auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.GemddScheduleDeleteJob);
                }
            }
            catch (Exception ex)
            {
                this._logger.Error(ex, "ExportWizardActivity.SaveDeleteValuesJobSettings General Error.");
            }
        }

        /// <summary>
        /// Save job settings for the excel export.
        /// </summary>
        /// <param name="template">Template which is used for the export.</param>
        private void SaveExcelCsvExportJobSettings(IVisualizationTemplate template)
        {
            try
            {
                // Read before the guard checks, so a failing database service access is caught and
                // logged even when nothing would be saved.
                IAutomaticDatabaseLayer automaticLayer = _wizardState.DatabaseService.AutomaticDatabaseLayer;

                if (!_wizardState.IsExportRepeated ||
                    !_wizardState.IsExcelExportDirty ||
                    template == null ||
                    _wizardState.ExcelCsvJobSettings == null)
                {
                    return;
                }

                // The same negative-Id-and-inactive rule as for the binary and delete jobs decides
                // whether the job is written.
                if (_wizardState.ExcelCsvJobSettings.Id < 0 &&
                    !_wizardState.ExcelCsvJobSettings.Activ)
                {
                    return;
                }

                ((AutomaticExcelExportJob)_wizardState.ExcelCsvJobSettings).Template = template;
                // The export template is stored on the job, which is written together with the
                // audit entry.
                var job = _wizardState.ExcelCsvJobSettings;
                automaticLayer.InsertOrUpdateAutomaticJobs(new List<IAutomaticJob> { job });
                IAuditTrailService auditTrailService = _wizardState.AuditTrailService;
                if (auditTrailService != null)
                {
                    auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.GemddScheduleExcelExportJob);
                }

                // Runs once for each period that reaches this point, but it writes only on the
                // first call, because the settings are cleared at the end.
                this.SaveAutomaticServiceSettings();
            }
            catch (Exception ex)
            {
                this._logger.Error(ex, "ExportWizardActivity.SaveExcelCsvExportJobSettings General Error.");
            }
        }
        
        /// <summary>
        /// Writes the automatic service settings when they exist and have a non-negative Id, and
        /// adds an audit entry only when the update returns a result.
        /// </summary>
        private void SaveAutomaticServiceSettings()
        {
            if (_wizardState.AutomaticServiceSettings != null &&
                _wizardState.AutomaticServiceSettings.Id >= 0)
            {
                if (_wizardState.DatabaseService.AutomaticDatabaseLayer.UpdateAutomaticSettings(_wizardState.AutomaticServiceSettings) != null)
                {
                    if (_wizardState.AuditTrailService != null)
                    {
                        _wizardState.AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.GemddChangeAutomaticServiceSettings);
                    }
                }
                else
                {
                    this._logger.Error("ExportWizardActivity: Can't save the automatic export login changes!");
                }
            }
            // Cleared in every case, including a failed update or a skipped one, so the settings
            // are written at most once per wizard state.
            _wizardState.AutomaticServiceSettings = null;
        }

    }
}
