/*
 * Runs one scheduled Excel or CSV export of a device template's archived values and turns the
 * outcome into log entries and a job-history record. The constructor builds the service chain and
 * subscribes to the archive service's events. IsExecutable checks the settings, whether the
 * template is stale and whether batch values are available. Execute then builds a list of periods,
 * either from unexported batches or from the trigger window plus any missed windows, and starts
 * one asynchronous export per period, waiting after each. Meanwhile the ActionComplete and
 * ActionFailed callbacks record the written file names or the error and set AbortWaiting. Release
 * unhooks those callbacks and disposes the access control service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using ExportFileHandling = Jalvirio.Fdm.Automatic.WindowsService.Database.ExportFileHandling;
using Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs;
using Jalvirio.Fdm.Automatic.WindowsService.Shared;
using Jalvirio.Fdm.Common.ArchivService;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Common.OptionService;
using Jalvirio.Fdm.Common.TopologyService;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using System.Threading;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
    /// <summary>
    /// The Excel ExportJob.
    /// </summary>
    public sealed class FdmAutomaticExcelExportJob : FdmAutomaticExportJobBase
    {
        #region fields

        /// <summary>
        /// The job's settings as the derived Excel-export type. The constructor throws for any
        /// other type, so the rest of the class reads this field without a null check.
        /// </summary>
        private readonly FdmDbAutomaticExcelExportJob exportSettings;

        /// <summary>
        /// Runs the actual CSV and Excel exports and reports back through the four events wired in
        /// the constructor.
        /// </summary>
        private readonly ArchivService archivAccess;

        private readonly ITopologyService topologyService;

        /// <summary>
        /// Maps a period key built by GetFileNameKey to the semicolon-separated names of the files
        /// written for that period. ActionComplete fills it and LogSuccessful reads it.
        /// </summary>
        private readonly Dictionary<string, string> _exportedFiles = new Dictionary<string, string>();

        private readonly IAccessControlService _accessControlService;

        /// <summary>
        /// Execute sets this to the mapped export directory. Until then it is null, and the log
        /// methods fall back to the configured FilePath.
        /// </summary>
        private string exportUncPath;

        #endregion

        #region ctor

        public FdmAutomaticExcelExportJob(FdmDbAutomaticJobBase settings, FdmDatabaseAdapter dbAdapter, DateTime startTime, DateTime fireTime, DateTime nextFireTime, DateTime? previousFireTime)
            : base(settings, dbAdapter, startTime, fireTime, nextFireTime, previousFireTime)
        {
            // The as-cast yields null for any other settings type, and the check below turns that
            // into a thrown fatal exception.
            exportSettings = settings as FdmDbAutomaticExcelExportJob;
            if (exportSettings == null)
            {
                throw Logger.Fatal(new Exception("FdmAutomaticExcelExportJob Invalid Arguments."));
            }

            // The services are built in dependency order: access control first, then the audit
            // trail that uses it, then the topology and archive services that take both.
            _accessControlService = new AutomaticAccessControlService(dbAdapter.Service, false);

            var auditTrailService = new AuditTrailService(dbAdapter.Service, _accessControlService);

            topologyService = new TopologyService(dbAdapter.Service, auditTrailService, _accessControlService);
            archivAccess = new ArchivService(new OptionService(), dbAdapter.Service, topologyService, auditTrailService, _accessControlService);
            // Release removes these four subscriptions again.
            archivAccess.ActionComplete += ActionComplete;
            archivAccess.ActionFailed += ActionFailed;
            archivAccess.OverrideExistingFile += OverrideExistingFile;
            archivAccess.ProgressInfo += ProgressInfo;

            // Default error id for this job kind.
            ErrorId = InterProcessErrorMessage.ErrorIds.UnknownExportError;
        }

        #endregion

        #region event callbacks

        private void ProgressInfo(object sender, ArchivingProgressEventArgs e)
        {
            // Each progress report from the archive service calls ResetWaitTime while an export is
            // running.
            ResetWaitTime();
        }

        private void OverrideExistingFile(object sender, DoWorkEventArgs e)
        {
            // Answers every overwrite prompt with true, so an existing target file is replaced
            // whenever the archive service asks.
            e.Result = true;
        }

        private void ActionFailed(object sender, EventArgs e)
        {
            // Flags the run as failed and writes the generic error entry, which LogError adds only
            // if no entry exists yet. AbortWaiting is set in the finally block, so it is raised
            // even when logging throws.
            try
            {
                //
                // Error
                //
                IsExportErrorOccurred = true;
                LogError();
                Logger.Error("FdmAutomaticExcelExportJob.ActionFailed");
            }
            catch (Exception ex)
            {
                LogError();
                Logger.Error(ex, "FdmAutomaticExcelExportJob.ActionFailed Error");
            }
            finally
            {
                AbortWaiting = true;
            }
        }

        private void ActionComplete(object sender, ArchivingCompleteEventArgs e)
        {
            try
            {
                // Any result state other than Success counts as a failed period. The |= keeps an
                // earlier failure flagged even when later periods succeed.
                bool isPeriodFailed = e.ResultState != Jalvirio.Fdm.Common.Interfaces.Wizard.ActivityResultState.Success;
                IsExportErrorOccurred |= isPeriodFailed;
                if (isPeriodFailed)
                {
                    // Only the LogBookEntryFailed case skips the no-data entry. Every other result
                    // info, LogBookEntryDone included, adds it, though LogNoDataAvailable itself
                    // does nothing once an entry exists.
                    switch (e.ResultInfo)
                    {
                        case Common.Interfaces.Wizard.ResultInfo.NoOperatorActionRequired_LogBookEntryDone:
                            LogNoDataAvailable();
                            break;
                        case Common.Interfaces.Wizard.ResultInfo.NoOperatorActionRequired_LogBookEntryFailed:
                            break;
                        default:
                            LogNoDataAvailable();
                            break;
                    }
                    Logger.Error("FdmAutomaticExcelExportJob.ActionComplete Error Occurred. " + "Message: " + e.ResultInfo);
                }
                else if(e.FileNames != null)
                {
                    // A successful result without file names records nothing here, so
                    // LogSuccessful later reports "No file exported." for that period.
                    var files = new StringBuilder();
                    // Joins the names with ';' and trims the trailing separator. For example,
                    // a.xls and b.xls become "a.xls;b.xls;" and then "a.xls;b.xls".
                    new List<string>(e.FileNames).ForEach(fn => { files.Append(string.Format("{0};", fn)); });
                    // Dictionary.Add throws if the same period key completes twice. The catch
                    // below turns that into a no-data log entry.
                    _exportedFiles.Add(GetFileNameKey(e.RequestedPeriod.StartTime, e.RequestedPeriod.StopTime), files.ToString().TrimEnd(' ', ';'));
                }
            }
            catch (Exception ex)
            {
                LogNoDataAvailable();
                Logger.Error(ex, "FdmAutomaticExcelExportJob.ActionComplete Error.");
            }
            finally
            {
                // Set on every completion, successful or not, and also when the handler itself
                // throws.
                AbortWaiting = true;
            }
        }

        private string GetFileNameKey(DateTime startTime, DateTime stopTime)
        {
            // Builds the key from both period bounds as Windows file times, which are
            // 100-nanosecond ticks since 1601 UTC after converting local time to UTC.
            // LogSuccessful finds the entry only with exactly the same start and stop values.
            return string.Format("{0}-{1}", startTime.ToFileTime(), stopTime.ToFileTime());
        }

        #endregion

        #region properties

        /// <summary>
        /// Set by ActionFailed, by a failed ActionComplete and by a failed wait in Execute. Once
        /// true, no success entries are written for the run and Execute returns false.
        /// </summary>
        private bool IsExportErrorOccurred { get; set; }

        #endregion

        #region private methodes

        private FileExportMode ToFdmExportMode(ExportFileHandling exportFileMode)
        {
            // Unknown values fall through the default label into the None case, so they map to
            // FileExportMode.None.
            switch (exportFileMode)
            {
                default:
                case ExportFileHandling.None:
                    return FileExportMode.None;

                case ExportFileHandling.New:
                    return FileExportMode.CreateNew;

                case ExportFileHandling.Append:
                    return FileExportMode.Append;

                case ExportFileHandling.Override:
                    return FileExportMode.Override;
            }
        }

        private MaxFileSizeTypes ToFdmFileSize(FileSizeTypes fileSize)
        {
            // Same pattern as ToFdmExportMode: unrecognized sizes share the Unlimited case.
            switch (fileSize)
            {
                default:
                case FileSizeTypes.Unlimited:
                    return MaxFileSizeTypes.Unlimited;

                case FileSizeTypes.Size650:
                    return MaxFileSizeTypes.Size650;

                case FileSizeTypes.Size4500:
                    return MaxFileSizeTypes.Size4500;
            }
        }

        /// <summary>
        /// Answers whether the template has at least one batch not yet recorded as exported by this
        /// job. No batches gives false; batches with no recorded executions gives true. For
        /// example, batches 1, 2 and 3 with 1 and 2 recorded returns true because of 3, while all
        /// three recorded returns false.
        /// </summary>
        private bool ExistsNewBatchTemplateValues()
        {
            var batches = DbAdapter.GetAllBatchesFromTemplate(DeviceTemplateId);
            if (batches == null ||
                batches.Count <= 0)
            {
                return false;
            }

            var executedBatches = DbAdapter.GetExecutedBatchJobsById(exportSettings.Id);
            if (executedBatches == null ||
                executedBatches.Count <= 0)
            {
                return true;
            }

            foreach (var currentBatch in batches)
            {
                if (!executedBatches.Exists(e => e.BatchId == currentBatch.DatabaseId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Treats the template as stale when any device's current configuration is absent from the
        /// template's data. A missing device list or a missing template counts as changed and
        /// returns true. A device whose configuration list comes back null is skipped, and devices
        /// for which GetCurrentConfiguration returns null add nothing.
        /// </summary>
        private bool HasDeviceConfigurationChanged()
        {
            var devices = DbAdapter.GetDevicesFromTemplate(DeviceTemplateId);
            if (devices == null ||
                devices.Count <= 0)
            {
                Logger.Error("FdmAutomaticExcelExportJob.HasDeviceConfigurationChanged devices == null.");
                return true;
            }

            var dictionary = new Dictionary<Device, List<FdmAutomaticConfigurartion>>();
            foreach (var device in devices)
            {
                var deviceConfigs = DbAdapter.GetDeviceConfigurationsFromDevice(device);
                if (deviceConfigs == null)
                {
                    Logger.Error("FdmAutomaticExcelExportJob.HasDeviceConfigurationChanged deviceConfigs == null.");
                    continue;
                }

                dictionary.Add(device, deviceConfigs);
            }

            var configurations = new List<FdmAutomaticConfigurartion>();
            foreach (var pair in dictionary)
            {
                var config = GetCurrentConfiguration(pair.Value);
                if (config != null)
                {
                    configurations.Add(config);
                }
            }

            var template = DbAdapter.GetTemplate(DeviceTemplateId);
            if (template == null)
            {
                Logger.Error("FdmAutomaticExcelExportJob.HasDeviceConfigurationChanged template == null.");
                return true;
            }

            foreach (var configuration in configurations)
            {
                // Compares database ids only. For example, template data referencing
                // configurations 10 and 11 against current configurations 10 and 12 returns true
                // because 12 has no match.
                if (!((List<ITemplateData>)template.TemplateData).Exists(d => d.ConfigurationDatabaseId == configuration.DatabaseId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds one success entry for a period. It lists the files ActionComplete recorded under
        /// the same key, or "No file exported." when none were recorded.
        /// </summary>
        private void LogSuccessful(DateTime startTime, DateTime stopTime)
        {
            string key = GetFileNameKey(startTime, stopTime);
            string fileNames = _exportedFiles.ContainsKey(key) ? _exportedFiles[key] : "No file exported.";
            var usrMsgToBeFormatted = Jalvirio.Fdm.Automatic.Resources.LogEntries.ExcelExportJobSuccesful;
            // Invariant culture keeps the formatting of the placeholders independent of the
            // service's locale.
            string logEntry = string.Format(CultureInfo.InvariantCulture, usrMsgToBeFormatted, DeviceTemplateName, fileNames, startTime.ToFullString(), stopTime.ToFullString());
            var entry = new LogEntry(logEntry, LogEntryType.Successful, Id, FireTime, null);
            LogEntries.Add(entry);
        }

        /// <summary>
        /// Unlike LogNoDataAvailable and LogError, this adds its entry even if others already
        /// exist. The period shown is recomputed from FireTime and the trigger settings, not taken
        /// from the periods Execute built.
        /// </summary>
        private void LogPathNotFound()
        {
            string path = string.IsNullOrEmpty(exportUncPath) ? exportSettings.FilePath : exportUncPath;
            DateTime startTime = triggerHelper.GetStartTime(FireTime, exportSettings.TimeSpan, exportSettings.TimeSpanType);
            DateTime stopTime = triggerHelper.GetStopTime(FireTime, exportSettings.TimeSpanType);
            var usrMsgToBeFormatted = Jalvirio.Fdm.Automatic.Resources.LogEntries.ExcelExportJobPathNotFound;
            string logEntry = string.Format(CultureInfo.InvariantCulture, usrMsgToBeFormatted, DeviceTemplateName, path, startTime.ToFullString(), stopTime.ToFullString());
            var remedy = Jalvirio.Fdm.Automatic.Resources.LogEntries.ExcelExportJobPathNotFoundRemedy;
            var entry = new LogEntry(logEntry, LogEntryType.Error, Id, FireTime, remedy);
            LogEntries.Add(entry);
        }

        private void LogNoDataAvailable()
        {
            // Only the first error entry of a run is kept: once any entry exists, this returns
            // without adding another. IsExecutable clears the list at its start, which re-arms
            // this guard.
            if (LogEntries.Count > 0)
            {
                return;
            }

            // Prefers the mapped UNC directory once Execute has set it, otherwise the configured
            // FilePath.
            string path = string.IsNullOrEmpty(exportUncPath) ? exportSettings.FilePath : exportUncPath;
            DateTime startTime = triggerHelper.GetStartTime(FireTime, exportSettings.TimeSpan, exportSettings.TimeSpanType);
            DateTime stopTime = triggerHelper.GetStopTime(FireTime, exportSettings.TimeSpanType);
            var usrMsgToBeFormatted = Jalvirio.Fdm.Automatic.Resources.LogEntries.ExcelExportJobNoDataAvailable;
            string logEntry = string.Format(CultureInfo.InvariantCulture, usrMsgToBeFormatted, DeviceTemplateName, path, startTime.ToFullString(), stopTime.ToFullString());
            var remedy = Jalvirio.Fdm.Automatic.Resources.LogEntries.ExcelExportJobNoDataAvailableRemedy;
            var entry = new LogEntry(logEntry, LogEntryType.Error, Id, FireTime, remedy);
            LogEntries.Add(entry);
        }

        private void LogError()
        {
            // Same first-entry-wins guard as LogNoDataAvailable, so ActionFailed cannot stack a
            // second error entry on an earlier one.
            if (LogEntries.Count > 0)
            {
                return;
            }

            string path = string.IsNullOrEmpty(exportUncPath) ? exportSettings.FilePath : exportUncPath;
            DateTime startTime = triggerHelper.GetStartTime(FireTime, exportSettings.TimeSpan, exportSettings.TimeSpanType);
            DateTime stopTime = triggerHelper.GetStopTime(FireTime, exportSettings.TimeSpanType);
            var usrMsgToBeFormatted = Jalvirio.Fdm.Automatic.Resources.LogEntries.ExcelExportJobError;
            string logEntry = string.Format(CultureInfo.InvariantCulture, usrMsgToBeFormatted, DeviceTemplateName, path, startTime.ToFullString(), stopTime.ToFullString());
            var remedy = Jalvirio.Fdm.Automatic.Resources.LogEntries.ExcelExportJobErrorRemedy;
            var entry = new LogEntry(logEntry, LogEntryType.Error, Id, FireTime, remedy);
            LogEntries.Add(entry);
        }

        #endregion

        #region overrides

        /// <summary>
        /// Releases all resources used from the job
        /// </summary>
        public override bool Release()
        {
            // Takes the same lock on the job object that IsExecutable and each export start in
            // Execute take, so releasing does not interleave with those steps.
            lock (this)
            {
                try
                {
                    base.Release();

                    // Unhooking the handlers stops further archive callbacks from changing this
                    // job's flags, entries or file map.
                    if (archivAccess != null)
                    {
                        archivAccess.ActionComplete -= ActionComplete;
                        archivAccess.ActionFailed -= ActionFailed;
                        archivAccess.OverrideExistingFile -= OverrideExistingFile;
                        archivAccess.ProgressInfo -= ProgressInfo;
                    }

                    if (_accessControlService != null)
                    {
                        _accessControlService.Dispose();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // On failure, adds the no-data entry if none exists yet and reports false.
                    LogNoDataAvailable();
                    Logger.Error(ex, "FdmAutomaticExcelExportJob.Release General Error.");
                    return false;
                }
            }
        }

        /// <summary>
        /// States whether the Xls export is executable.
        /// </summary>
        /// <remarks>If the Xls export has invalid settings than the Xls is not executable.</remarks>
        /// <returns>Executable Yes/No</returns>
        public override bool IsExecutable
        {
            get
            {
                lock (this)
                {
                    try
                    {
                        // Clears entries from any earlier check. Because LogNoDataAvailable and
                        // LogError add only when the list is empty, this lets the refusal reasons
                        // below be logged.
                        LogEntries.Clear();
                        // A job without settings, template or trigger is refused and recorded as
                        // SettingsInvalid.
                        if (exportSettings == null ||
                            exportSettings.Template == null ||
                            exportSettings.Trigger == null)
                        {
                            Logger.Error("FdmAutomaticExcelExportJob.IsExecutable Settings Invalid.");
                            UpdateExecutedJobHistory(AutomaticExecutedInfoKey.SettingsInvalid);
                            return false;
                        }

                        // When the template is stale, the job is reloaded from the database. If
                        // its stored template id differs, the job switches to that template id and
                        // name for the rest of this run.
                        bool hasDeviceConfigurationChanged = HasDeviceConfigurationChanged();
                        if (hasDeviceConfigurationChanged)
                        {
                            Logger.Warn(string.Format("The current Excel/ CSV job will be executed with a template (Name: {0}) which is out of date because of some device configuration changes. The template will be updated automatically. It is possible that not all values are exported. Please check this and maybe do a manually export. FireTime: {1}", DeviceTemplateName, FireTime.ToFullString()));
                            var exportJob = DbAdapter.GetAutomaticJobById<FdmDbAutomaticExcelExportJob>(exportSettings.Id);
                            if (exportJob != null &&
                                exportJob.DeviceTemplateId != exportSettings.DeviceTemplateId)
                            {
                                DeviceTemplateId = exportJob.DeviceTemplateId;
                                DeviceTemplateName = exportJob.DeviceTemplateName;
                            }
                        }

                        // Computed once and used by both checks below. Batch-triggered jobs and
                        // jobs whose template has batch settings both refuse to run without new
                        // batch values, each recorded with its own history key.
                        bool existsNewBatchTemplateValues = ExistsNewBatchTemplateValues(DeviceTemplateId);

                        //
                        // No Batch values
                        //
                        if (triggerHelper.IsBatchTriggered &&
                            !existsNewBatchTemplateValues)
                        {
                            LogNoDataAvailable();
                            Logger.Warn(string.Format("There are no batch values available in the database for the specified template. Therefore the Xls/Csv export can not be executed. Template: {0}", DeviceTemplateName));
                            UpdateExecutedJobHistory(AutomaticExecutedInfoKey.NoNewBatchValuesForTemplate);
                            return false;
                        }

                        //
                        // No Batch values and Batch configured
                        //
                        if (ExistsBatchSettings(DeviceTemplateId) &&
                            !existsNewBatchTemplateValues)
                        {
                            LogNoDataAvailable();
                            Logger.Warn(string.Format("There are no batch values available to export. Therefore the Xls/Csv export will not start. Template: {0}",
                                DeviceTemplateName));
                            UpdateExecutedJobHistory(AutomaticExecutedInfoKey.NoBatchValuesToExport);
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception makes the job not executable and is recorded as
                        // IsExecutableExceptionOccurred.
                        LogNoDataAvailable();
                        Logger.Error(string.Format("FdmAutomaticExcelExportJob.IsExecutable Error. Message: {0}", ex.Message));
                        UpdateExecutedJobHistory(AutomaticExecutedInfoKey.IsExecutableExceptionOccurred);
                        return false;
                    }
                    return true;
                }
            }
        }

        public override bool Execute()
        {
            // infoKey and historyId are passed to UpdateExecutedJobHistory in the finally block,
            // so every return path, early ones included, records whichever key was set last.
            // historyId is never changed from 0 here.
            AutomaticExecutedInfoKey infoKey = AutomaticExecutedInfoKey.None;
            int historyId = 0;
            try
            {
                //
                // Check if run is enabled
                //
                if (!exportSettings.Activ)
                {
                    //
                    // Xls/Csv Export Job Is Not Activ
                    //
                    Logger.Info(string.Format("Excel Export Job Is Not Activ. Id: {0}, FireTime: {1}, Template Id: {2}, Template Name: {3}",
                       Id, FireTime.ToFullString(), DeviceTemplateId, DeviceTemplateName));
                    // An inactive job still returns true, recorded as BatchNotActiv.
                    infoKey = AutomaticExecutedInfoKey.BatchNotActiv;
                    return true;
                }

                base.Execute();

                //
                // Analyse template
                //
                var template = DbAdapter.GetTemplate(DeviceTemplateId);
                if(template == null)
                {
                    //
                    // Template not found
                    //
                    LogNoDataAvailable();
                    Logger.Error(string.Format("Excel Export Job Template Not Found! Template Id: {0}, Template Name: {1},  FireTime: {2}",
                       DeviceTemplateId, DeviceTemplateName, FireTime.ToFullString()));
                    // A missing template is reported as SettingsInvalid, after the no-data entry.
                    infoKey = AutomaticExecutedInfoKey.SettingsInvalid;
                    return false;
                }

                // The helper is built from the UNC path, the file path and a security object on
                // the database adapter. The using block keeps it alive until every export and wait
                // below has finished.
                using (var pathHelper = new FdmAutomaticPathHelper(exportSettings.UNCPath, exportSettings.FilePath, new FdmAutomaticSecurity(DbAdapter)))
                {
                    // Stored in the field so the log methods report this mapped directory instead
                    // of the configured path.
                    exportUncPath = pathHelper.MappedPath;

                    //
                    // Directory available
                    //
                    if (!Directory.Exists(exportUncPath))
                    {
                        //
                        // File path not found
                        //
                        LogPathNotFound();
                        Logger.Error(string.Format("Xls/Csv Export Job Error. File path not found: {0}, FireTime: {1}. Please also check your network credentials. Device/ Template name: {2}",
                            exportUncPath, FireTime.ToFullString(), DeviceTemplateName));
                        infoKey = AutomaticExecutedInfoKey.DirectoryNotAvailable;
                        return false;
                    }

                    //
                    // Report periods
                    //
                    var dateTimePeriods = new List<IPeriod>();
                    // The executed-job record supplies the find-last-missed switch and, for
                    // time-based exports, the ticks of the last update.
                    var excutedJobs = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.ExcelExport);

                    //
                    // Batches
                    //
                    var batches = new List<IBatch>();
                    // In the batch branch, each period runs from one batch's start to its stop.
                    // batches[i] stays paired with dateTimePeriods[i] because both lists grow
                    // together.
                    if (ExistsBatchSettings(template))
                    {
                        //
                        // Batch values exists
                        //
                        var newBatches = DbAdapter.GetAllBatchesFromTemplate(template);
                        var executedBatches = DbAdapter.GetExecutedBatchJobsById(exportSettings.Id);

                        //
                        // Find last missed?
                        //
                        if (excutedJobs != null &&
                            excutedJobs.IsFindLastMissedActiv)
                        {
                            // With find-last-missed on, every batch not yet recorded for this job
                            // becomes a period, in the order the database returned them. They are
                            // recorded as executed inside the export loop.
                            foreach (var currentBatch in newBatches)
                            {
                                if (!executedBatches.Exists(b => b.BatchId == currentBatch.DatabaseId))
                                {
                                    dateTimePeriods.Add(new Period(currentBatch.StartTime, currentBatch.StopTime));
                                    batches.Add(currentBatch);
                                }
                            }
                        }
                        else
                        {
                            //
                            // Exclude batches
                            //
                            for (int i = 0; i < newBatches.Count; i++)
                            {
                                // Without find-last-missed, every current batch is recorded as
                                // executed first, so none is picked up by a later catch-up, and
                                // only the last batch in the list is exported. An empty list makes
                                // the index below throw, which ends in the outer catch with
                                // ExecuteError.
                                DbAdapter.InsertExecutedBatchJob(new AutomaticExecutedBatchJob
                                                                     {
                                                                         BatchId = newBatches[i].DatabaseId,
                                                                         JobId = exportSettings.Id
                                                                     });
                            }

                            //
                            // Use the last only if there are unhandled batches?
                            //
                            var currentBatch = newBatches[newBatches.Count - 1];
                            dateTimePeriods.Add(new Period(currentBatch.StartTime, currentBatch.StopTime));
                            batches.Add(currentBatch);
                        }
                    }
                    else
                    {
                        //
                        // No batch values
                        //
                        Action<IPeriod> debugLog = null;

                        //
                        // Add current period
                        //
                        var startTime = triggerHelper.GetStartTime(FireTime, exportSettings.TimeSpan, exportSettings.TimeSpanType);
                        var stopTime = triggerHelper.GetStopTime(FireTime, exportSettings.TimeSpanType);
                        // span is the length of the regular window and is passed to
                        // GetAllMissingExports.
                        var span = stopTime - startTime;

                        var specialLogTest = new StringBuilder();
                        Logger.Info("#### Logging");
                        // The "hh" specifier is the 12-hour clock, and these formats carry no
                        // AM/PM marker.
                        specialLogTest.Append(string.Format("# FireTime: {0}, NextFireTime: {1}, StartTime: {2}, StopTime: {3}, TimeSpan: {4}",
                                FireTime.ToString("yyyy-MM-dd hh:mm:ss"), NextFireTime.ToString("yyyy-MM-dd hh:mm:ss"),
                                startTime.ToString("yyyy-MM-dd hh:mm:ss"), stopTime.ToString("yyyy-MM-dd hh:mm:ss"),
                                span));

                        if (excutedJobs != null &&
                            excutedJobs.IsFindLastMissedActiv)
                        {
                            // Last holds a tick count, turned back into a DateTime here.
                            var lastUpdate = new DateTime(excutedJobs.Last);
                            specialLogTest.Append(string.Format(" LastUpdate: {0}", lastUpdate.ToString("yyyy-MM-dd hh:mm:ss")))
                                          .AppendLine();

                            // Catch-up runs only when the last export is judged unsuccessful and
                            // the file mode is not Override. In Override mode only the current
                            // window is exported.
                            if (!IsLastExportSucceeded(FireTime, NextFireTime, lastUpdate) && exportSettings.FileExportMode != ExportFileHandling.Override)
                            {
                                //
                                // Find missing exports
                                //
                                dateTimePeriods = GetAllMissingExports(FireTime, NextFireTime, lastUpdate, span);

                                specialLogTest.Append("# Missing Exports: ")
                                    .AppendLine();
                                dateTimePeriods.ForEach(
                                    p =>
                                      specialLogTest.Append(
                                     string.Format(" Start: {0}, Stop: {1}, Duration: {2}, Start Offset: {3}, Stop Offset: {4}, Range: {5} ",
                                      p.StartTime.ToString("yyyy-MM-dd hh:mm:ss"),
                                      p.StopTime.ToString("yyyy-MM-dd hh:mm:ss"),
                                      p.Duration,
                                      p.StartTimeOffset,
                                      p.StopTimeOffset,
                                      p.Range)));

                                //
                                // Logging
                                //
                                dateTimePeriods.ForEach(
                                    debugLog = p =>
                                    {
                                        // Runs once per missed window through the ForEach that
                                        // also stores it in debugLog, writing one info line with
                                        // times in US 12-hour format.
                                        string text = string.Format(
                                            "Excel/CSV export from {0} to {1} is missing and will now {2} be repeated. Template: {3}\n",
                                            p.StartTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")),
                                            p.StopTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")),
                                            FireTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")),
                                            DeviceTemplateName);
                                        Logger.Info(text);
                                    }
                                        );
                            }
                        }
                        specialLogTest.AppendLine();

                        // The current window is always added, so the time-based branch never ends
                        // with an empty list.
                        dateTimePeriods.Add(
                            new Period(
                                startTime,
                                stopTime
                                )
                            );

                        specialLogTest.Append(string.Format("# Final period. StartTime: {0}, StopTime: {1}",
                                startTime.ToString("yyyy-MM-dd hh:mm:ss"),
                                stopTime.ToString("yyyy-MM-dd hh:mm:ss")))
                                .AppendLine();
                        // The collected diagnostic text goes out as a single info entry.
                        Logger.Info(specialLogTest.ToString());
                    }

                    //
                    // Enough periods?
                    //
                    if (dateTimePeriods.Count <= 0)
                    {
                        //
                        // No values available. Maybe there was a configuration change?
                        //
                        LogNoDataAvailable();
                        // Only the batch branch with find-last-missed can reach this point, when
                        // every batch is already recorded. The other branches always add a period
                        // or throw.
                        Logger.Error(string.Format("Excel export error. There are no values available. Maybe there was a configuration change on the device! Template: {0}",
                            DeviceTemplateName));
                        infoKey = AutomaticExecutedInfoKey.NoValuesToExport;
                        return false;
                    }

                    //
                    // Export periods
                    //
                    FileExportMode exportMode = ToFdmExportMode(exportSettings.FileExportMode);
                    // CreateNew turns on AppendTimeStamp and Append turns on AppendToExistingFile;
                    // Override and None set neither. Data and Events are separate flag bits, so
                    // ExportValues holding both exports both.
                    var fileExportSettings = new ExportSettings
                    {
                        AppendTimeStamp = (exportMode == FileExportMode.CreateNew),
                        AppendToExistingFile = (exportMode == FileExportMode.Append),
                        ExportData = (this.exportSettings.ExportValues & Database.ExportTypes.Data) == Database.ExportTypes.Data,
                        ExportEvents = (this.exportSettings.ExportValues & Database.ExportTypes.Events) == Database.ExportTypes.Events,
                        ReportSelection = ReportSelectionType.CurrentValues,
                        UseEnergyMonitoringFormat = this.exportSettings.FileFormat == ExcelFormats.CSVEnergyMonitoring
                    };
                    // Every period targets the same file path under the mapped directory.
                    string absoluteFilePath = Path.Combine(exportUncPath, this.exportSettings.FileName);
                    for (int i = 0; i < dateTimePeriods.Count; i++)
                    {
                        //
                        // Check status
                        //
                        lock (this)
                        {
                            // The release check runs under the lock before each export starts. A
                            // job released between periods therefore stops before the next one and
                            // returns true with BatchReleased.
                            if (IsReleased)
                            {
                                //
                                // Xls/Csv Export Job Is Released
                                //
                                Logger.Info(string.Format("Excel Export Job Is Released. Id: {0}, FireTime: {1}, Template: {2}",
                                   Id, FireTime.ToFullString(), DeviceTemplateName));
                                infoKey = AutomaticExecutedInfoKey.BatchReleased;
                                return true;
                            }
                            // batches is empty for time-based exports, so batches[i] is read only
                            // in the batch branch, where both lists have the same length.
                            bool isBatch = batches.Count > 0;
                            if (isBatch)
                            {
                                // The batch is recorded as executed before its export starts, so
                                // find-last-missed does not select it again even if this export
                                // fails.
                                DbAdapter.InsertExecutedBatchJob(
                                    new AutomaticExecutedBatchJob
                                    {
                                        BatchId = batches[i].DatabaseId,
                                        JobId = this.exportSettings.Id
                                    });
                            }

                            // CSV and CSVEnergyMonitoring use the CSV exporter and Excel2003 the
                            // Excel exporter. Any other format throws, which the outer catch
                            // records as ExecuteError.
                            if (this.exportSettings.FileFormat == ExcelFormats.CSV ||
                                this.exportSettings.FileFormat == ExcelFormats.CSVEnergyMonitoring)
                            {
                                archivAccess.ExportToCsvAsynchronous(
                                    template, absoluteFilePath, dateTimePeriods[i].StartTime, dateTimePeriods[i].StopTime,
                                    fileExportSettings);
                            }
                            else if (this.exportSettings.FileFormat == ExcelFormats.Excel2003)
                            {
                                archivAccess.ExportToExcelAsynchronous(
                                    template, absoluteFilePath, dateTimePeriods[i].StartTime, dateTimePeriods[i].StopTime,
                                    fileExportSettings);
                            }
                            else
                            {
                                //
                                // Invalid Xls/CSV settings 
                                //
                                Logger.Fatal(string.Format("Excel Export Job Wrong file format. Id: {0}, FireTime: {1}, Template: {2}",
                                   Id, FireTime.ToFullString(), DeviceTemplateName));
                                throw new InvalidOperationException("Excel Export: Wrong file format.");
                            }
                        }


                        //
                        // Waiting for Excel export
                        //
                        if (!WaitForEvent())
                        {
                            // The wait above runs outside the lock, so Release is not blocked
                            // while an export is in progress. A failed wait marks the run failed,
                            // but the loop goes on with the next period. Its ExportOrCopyError key
                            // is later replaced by ExecutedWithErrors.
                            LogNoDataAvailable();
                            Logger.Error(string.Format("Error With Excel Export Job. ExportTo Error. Id: {0}, FireTime: {1}, Template: {2}",
                                   Id, FireTime.ToFullString(), DeviceTemplateName));
                            infoKey = AutomaticExecutedInfoKey.ExportOrCopyError;
                            IsExportErrorOccurred = true;
                        }

                        // Sleeps until just past the next full second. At millisecond 250 it
                        // sleeps 751 ms and wakes at about millisecond 1 of the following second,
                        // so each following export starts in a new second.
                        Thread.Sleep(1001 - DateTime.Now.Millisecond);
                    }

                    //
                    // Successful?
                    //
                    if (!IsExportErrorOccurred)
                    {
                        // One success entry per period, each naming the files recorded under that
                        // period's key.
                        foreach (var period in dateTimePeriods)
                        {
                            LogSuccessful(period.StartTime, period.StopTime);
                        }
                        Logger.Info(string.Format("Successfully executed Excel Export Job. Id: {0}, FireTime: {1}, Template: {2}",
                            Id, FireTime.ToFullString(), DeviceTemplateName));
                    }
                    else
                    {
                        Logger.Error(string.Format("Error With Excel Export Job. Id: {0}, FireTime: {1}, Template: {2}",
                            Id, FireTime.ToFullString(), DeviceTemplateName));
                        infoKey = AutomaticExecutedInfoKey.ExecutedWithErrors;
                    }
                    // Returns true only when no callback and no wait reported an error.
                    return IsExportErrorOccurred == false;
                }
            }
            catch (Exception ex)
            {
                // Covers exceptions from any step, including the format check and the batch
                // lookups. The method then falls through to return false.
                LogNoDataAvailable();
                Logger.Error(ex, string.Format("Error With Excel Export Job. Id: {0}, FireTime: {1}, Template: {2}, Message: {3}",
                      Id, FireTime.ToFullString(), DeviceTemplateName, ex));
                infoKey = AutomaticExecutedInfoKey.ExecuteError;
            }
            finally
            {
                // Disposed at the end of every Execute call that gets past the activity check, on
                // success and failure alike.
                topologyService.Dispose();
                UpdateExecutedJobHistory(historyId, infoKey);
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Identifies the job in log entries using the configured, unmapped file path.
        /// </summary>
        public override string GetLogEntryIdentity()
        {
            // Type: Xls export, Template: , File:

            return string.Format("Type: Xls export, Template: {0}, File: {1}",
                exportSettings.DeviceTemplateName,
                Path.Combine(exportSettings.FilePath, exportSettings.FileName));
        }

        public override string ToString()
        {
            // Includes the settings and the archive service through their own ToString output.
            return string.Format("{0}, ExportSettings: {1}, ArchivAccess: {2}, IsExportErrorOccurred: {3}",
                base.ToString(),
                exportSettings,
                archivAccess,
                IsExportErrorOccurred);
        }
    }
}
