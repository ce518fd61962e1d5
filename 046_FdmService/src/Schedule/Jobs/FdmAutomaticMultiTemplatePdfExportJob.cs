/*
 * Runs a scheduled export that renders one or more linked visualization templates into PDF files
 * through a print service, either for configured time windows or for recorded batches. The
 * constructor loads the job settings and templates and subscribes to the print service's Progress
 * and ActionFailed events. IsExecutable clears the log entries and decides whether a run may
 * start. Execute maps the target folder, builds the list of periods (with optional catch-up of
 * missed windows or batches), then starts one PDF per period and blocks until one of the two event
 * handlers sets AbortWaiting. Those handlers share IsExportErrorOccurred, LogEntries and
 * AbortWaiting with Execute, and Release removes the subscriptions and disposes the access control
 * service.
 */
#region [Using Directives]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using ExportFileHandling = Jalvirio.Fdm.Automatic.WindowsService.Database.ExportFileHandling;
using Jalvirio.Fdm.Automatic.WindowsService.Shared;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.OptionService;
using Jalvirio.Fdm.Common.PrintService;
using Jalvirio.Fdm.Common.TopologyService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Automatic.Resources;
using LogEntryResources = Jalvirio.Fdm.Automatic.Resources.LogEntries;
#endregion

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
    public class FdmAutomaticMultiTemplatePdfExportJob : FdmAutomaticExportJobBase
    {
        /// <summary>
        /// Full target path of every PDF that Execute requested in this instance; LogSuccessful
        /// writes one success entry per path.
        /// </summary>
        private readonly List<string> _fileNames = new List<string>();
        /// <summary>
        /// The constructor throws when the settings are not of this job's type, so after
        /// construction this field is non-null.
        /// </summary>
        private readonly FdmDbAutomaticMultiTemplatePdfExportJob _pdfExportSettings;
        private readonly OptionService _optionService;
        private readonly PrintService _printService;
        private readonly AuditTrailService _auditTrailService;
        private readonly IAccessControlService _accessControlService;
        /// <summary>
        /// Set by Execute from the path helper's mapped folder; while it is null or empty, the log
        /// helpers fall back to the configured FilePath, e.g. when logging from IsExecutable.
        /// </summary>
        private string _exportUncPath;
        /// <summary>
        /// Loaded once in the constructor; it is an empty list when LoadTemplates hit a database
        /// error, which IsExecutable treats as invalid settings and Execute as template not found.
        /// </summary>
        private readonly IList<ExportTemplate> _templates;

        /// <summary>
        /// Set by ActionFailed or by a failed wait in Execute; it decides whether Execute returns
        /// true and whether success entries are written.
        /// </summary>
        private bool IsExportErrorOccurred { get; set; }

        /// <summary>
        /// Pairs a loaded template with its name so warnings can name the template without
        /// reloading it.
        /// </summary>
        private class ExportTemplate
        {
            public ExportTemplate(Common.Interfaces.TemplateService.IVisualizationTemplate template, string name)
            {
                Template = template;
                Name = name;
            }
            public Common.Interfaces.TemplateService.IVisualizationTemplate Template { get; private set; }
            public string Name { get; private set; }
        }
        
        /// <summary>
        /// Services are built in dependency order: access control first, the audit trail on top of
        /// it, topology on both, and the print service on all of them. Templates are loaded last
        /// because LoadTemplates uses DbAdapter from the base constructor.
        /// </summary>
        public FdmAutomaticMultiTemplatePdfExportJob(FdmDbAutomaticJobBase settings, FdmDatabaseAdapter dbAdapter, DateTime startTime, DateTime fireTime, DateTime nextFireTime, DateTime? previousFireTime)
            : base(settings, dbAdapter, startTime, fireTime, nextFireTime, previousFireTime)
        {
            _pdfExportSettings = settings as FdmDbAutomaticMultiTemplatePdfExportJob;
            if (_pdfExportSettings.IsNull())
            {
                // Logger.Fatal returns the exception so it is logged and thrown in one statement;
                // settings of any other job type stop construction here.
                throw Logger.Fatal(new Exception("FdmAutomaticMultiTemplatePdfExportJob. Invalid Settings."));
            }
            _optionService = new OptionService();
            _accessControlService = new AutomaticAccessControlService(dbAdapter.Service, false);
            _auditTrailService = new AuditTrailService(dbAdapter.Service, _accessControlService);
            var topologyService = new TopologyService(dbAdapter.Service, _auditTrailService, _accessControlService);
            _printService = new PrintService(dbAdapter.Service, _optionService, _accessControlService, _auditTrailService, topologyService);
            // These handlers end the blocking wait in Execute; they are removed again in Release.
            _printService.ActionFailed += ActionFailed;
            _printService.Progress += Progress;
            ErrorId = InterProcessErrorMessage.ErrorIds.FailedToExportMultiTemplatePdfFile;
            _templates = LoadTemplates(_pdfExportSettings.Id);
        }
        /// <summary>
        /// A report of 100 or more means the PDF is finished, so AbortWaiting ends the wait in
        /// Execute; any lower value calls ResetWaitTime so the wait is extended while the print
        /// service keeps reporting.
        /// </summary>
        private void Progress(object sender, ProgressEventArgs e)
        {
            if (e.Progress >= 100)
            {
                AbortWaiting = true;
            }
            else
            {
                ResetWaitTime();
            }
        }
        /// <summary>
        /// Marks the run as failed, adds a log entry chosen by status and writes the time range to
        /// the error log so the export can be repeated by hand. The finally block sets AbortWaiting
        /// even when logging throws, so Execute's wait is always released.
        /// </summary>
        private void ActionFailed(object sender, PrintServiceEventArgs e)
        {
            try
            {
                IsExportErrorOccurred = true;

                // The range is computed only for the error message below.
                var startTime = triggerHelper.GetStartTime(FireTime, _pdfExportSettings.Timespan, _pdfExportSettings.TimeSpanType);
                var stopTime = triggerHelper.GetStopTime(FireTime, _pdfExportSettings.TimeSpanType);
                switch (e.Status)
                {
                    // LogTooManyDataAvailable has no guard on existing entries, so this status
                    // always adds its entry; every other status, unknown ones included, is logged
                    // as no data.
                    case PrintServiceStatus.FailToBuildPdfDocumentTooMuchdata:
                        LogTooManyDataAvailable();
                        break;
                    case PrintServiceStatus.NoDataAvailable:
                        LogNoDataAvailable();
                        break;
                    default:
                        LogNoDataAvailable();
                        break;
                }
                Logger.Error(string.Format("FdmAutomaticMultiTemplatePdfExportJob.ActionFailed Message: {0}, State: {1}. Maybe there are too many values to build the PDF file. Do manually export as Pdf from within the visualization: StartTime: {2}, StopTime: {3}", e.Message, e.Status, startTime.ToFullString(), stopTime.ToFullString()));
            }
            catch(Exception exc)
            {
                // If building the message fails, a no-data entry is still recorded before the
                // exception is logged.
                LogNoDataAvailable();
                Logger.Error(exc, "FdmAutomaticMultiTemplatePdfExportJob.ActionFailed Error");
            }
            finally
            {
                AbortWaiting = true;
            }
        }

        /// <summary>
        /// Maps the stored file handling setting to the print service's export mode; values not
        /// listed fall back to NoExport, the same as None.
        /// </summary>
        private FileExportMode ToFdmExportMode(ExportFileHandling exportFileMode)
        {
            switch (exportFileMode)
            {
                case ExportFileHandling.None:
                    return Common.Interfaces.Enums.FileExportMode.NoExport;
                case ExportFileHandling.New:
                    return Common.Interfaces.Enums.FileExportMode.CreateNew;
                case ExportFileHandling.Append:
                    return Common.Interfaces.Enums.FileExportMode.Append;
                case ExportFileHandling.Override:
                    return Common.Interfaces.Enums.FileExportMode.Override;
                default:
                    return Common.Interfaces.Enums.FileExportMode.NoExport;
            }
        }
        /// <summary>
        /// Only CreateNew changes the name: "Report.pdf" becomes "Report_yyyyMMdd-HHmmss.pdf"
        /// filled with the digits of start, hour in 24-hour form because DateTime.Hour is 0 to 23.
        /// Every other mode returns the configured name unchanged, so Append and Override always
        /// target the same file.
        /// </summary>
        private string GetFileName(string fileName, DateTime start, FileExportMode exportMode)
        {
            var fileExt = Path.GetExtension(fileName);
            var newFileName = Path.GetFileNameWithoutExtension(fileName);
            string appendix;
            switch (exportMode)
            {
                case FileExportMode.CreateNew:
                    appendix = string.Format(CultureInfo.InvariantCulture, "{0:0000}{1:00}{2:00}-{3:00}{4:00}{5:00}", start.Year, start.Month, start.Day, start.Hour, start.Minute, start.Second);
                    return string.Format("{0}_{1}{2}", newFileName, appendix, fileExt);
                default:
                    return fileName;
            }
        }
        private string GetBatchFileName(string fileName, DateTime start, FileExportMode exportMode, IBatch batch)
        {
            var fileExt = Path.GetExtension(fileName);
            var newFileName = Path.GetFileNameWithoutExtension(fileName);
            if (IsSpecialExternName(batch))
            {
                if (IsBatchKeyEnabled(_pdfExportSettings.Batchnaming, PdfBatchNamingKeys.Location) && !string.IsNullOrEmpty(batch.Description))
                {
                    newFileName = newFileName + "_" + ReplaceSpecialCharacters(batch.Description);
                }
                if (IsBatchKeyEnabled(_pdfExportSettings.Batchnaming, PdfBatchNamingKeys.AddBatchName) && !string.IsNullOrEmpty(batch.Name))
                {
                    newFileName = newFileName + "_" + ReplaceSpecialCharacters(batch.Name);
                }
                if (IsBatchKeyEnabled(_pdfExportSettings.Batchnaming, PdfBatchNamingKeys.AddBatchNumber) && !string.IsNullOrEmpty(batch.BatchNumber))
                {
                    // The batch number is appended as it is, without the character replacement
                    // used for description and name.
                    newFileName = newFileName + "_" + batch.BatchNumber;
                }
                // UseBatchTime wins over the CreateNew timestamp; with it the name depends only on
                // the batch, so the same batch always maps to the same file name in any mode.
                if (IsBatchKeyEnabled(_pdfExportSettings.Batchnaming, PdfBatchNamingKeys.UseBatchTime))
                {
                    newFileName = newFileName + "_" + string.Format(CultureInfo.InvariantCulture, "{0:0000}{1:00}{2:00}-{3:00}{4:00}{5:00}", batch.StartTime.Year, batch.StartTime.Month, batch.StartTime.Day, batch.StartTime.Hour, batch.StartTime.Minute, batch.StartTime.Second);
                }
                else if (exportMode == FileExportMode.CreateNew)
                {
                    newFileName = newFileName + "_" + string.Format(CultureInfo.InvariantCulture, "{0:0000}{1:00}{2:00}-{3:00}{4:00}{5:00}", start.Year, start.Month, start.Day, start.Hour, start.Minute, start.Second);
                }
                return newFileName + fileExt;
            }
            // Without a batch or without naming flags this behaves exactly like GetFileName.
            switch (exportMode)
            {
                case FileExportMode.CreateNew:
                    var appendix = string.Format(CultureInfo.InvariantCulture, "{0:0000}{1:00}{2:00}-{3:00}{4:00}{5:00}", start.Year, start.Month, start.Day, start.Hour, start.Minute, start.Second);
                    return string.Format("{0}_{1}{2}", newFileName, appendix, fileExt);
                default:
                    return fileName;
            }
        }
        /// <summary>
        /// Each character outside ASCII letters and digits becomes one underscore, so "A-B C" turns
        /// into "A_B_C" and a letter with an accent also becomes "_"; null or empty input is
        /// returned as is.
        /// </summary>
        private string ReplaceSpecialCharacters(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                return Regex.Replace(input, @"[^a-zA-Z0-9]", "_");
            }
            return input;
        }
        /// <summary>
        /// Any exception is logged and turned into false; the caller then adds a path-not-found
        /// entry.
        /// </summary>
        private bool TryToDelete(string filePath)
        {
            try
            {
                File.Delete(filePath);
                return true;
            }
            catch (Exception e)
            {
                Logger.Error("FdmAutomaticMultiTemplatePdfExportJob.TryToDelete Error. Message: {0}", e.Message);
            }
            return false;
        }
        /// <summary>
        /// Only logs a warning for each template whose device configuration changed; the job still
        /// runs with the loaded templates.
        /// </summary>
        private void UpdateChangedConfigurations()
        {
            foreach (var exportTemplate in _templates)
            {
                if (HasDeviceConfigurationChanged(exportTemplate.Template.Id))
                {
                    // The fire time is written in US 12-hour form with AM/PM.
                    Logger.Warn(string.Format("The current Multi Template Pdf Export job will be executed with a template (Name: {0}) which is out of date because of some device configuration changes. The template will be updated automatically. It is possible that not all values are exported. Please check this and maybe do a manually export. FireTime: {1}", exportTemplate.Name, FireTime.ToString("hh:mm:ss tt", new CultureInfo("en-US"))));
                }
            }
        }
        /// <summary>
        /// Loads the template's devices, takes the current configuration of each through
        /// GetCurrentConfiguration and reports a change as soon as one current configuration's
        /// DatabaseId is not referenced by the template data. No devices or a missing template also
        /// count as changed; devices whose configuration list is null are skipped.
        /// </summary>
        private bool HasDeviceConfigurationChanged(long templateId)
        {
            var devices = DbAdapter.GetDevicesFromTemplate(templateId);
            if (devices.IsNull() || devices.Count <= 0)
            {
                Logger.Error("FdmAutomaticMultiTemplatePdfExportJob.HasDeviceConfigurationChanged devices == null.");
                return true;
            }
            // Dictionary.Add throws on a repeated device key; IsExecutable's catch would then stop
            // the run.
            var deviceAndConfig = new Dictionary<Device, List<FdmAutomaticConfigurartion>>();
            foreach (var device in devices)
            {
                var deviceConfigs = DbAdapter.GetDeviceConfigurationsFromDevice(device);
                if (deviceConfigs.IsNull())
                {
                    Logger.Error("FdmAutomaticMultiTemplatePdfExportJob.HasDeviceConfigurationChanged deviceConfigs == null.");
                    continue;
                }
                deviceAndConfig.Add(device, deviceConfigs);
            }
            var allCurrentConfigurations = new List<FdmAutomaticConfigurartion>();
            foreach (var config in deviceAndConfig)
            {
                var result = GetCurrentConfiguration(config.Value);
                if (result.NotNull())
                {
                    allCurrentConfigurations.Add(result);
                }
            }
            var template = DbAdapter.GetTemplate(templateId);
            if (template.IsNull())
            {
                Logger.Error("FdmAutomaticPdfExportJob.HasDeviceConfigurationChanged template == null.");
                return true;
            }
            foreach(var configuration in allCurrentConfigurations)
            {
                // The cast needs TemplateData to be a List<ITemplateData> at runtime, otherwise it
                // throws InvalidCastException.
                if (!((List<ITemplateData>)template.TemplateData).Exists(d => d.ConfigurationDatabaseId == configuration.DatabaseId))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Writes one Successful entry per requested file; all entries carry the range computed
        /// from FireTime and the configured time span, also in batch mode.
        /// </summary>
        private void LogSuccessful()
        {
            var start = triggerHelper.GetStartTime(FireTime, _pdfExportSettings.Timespan, _pdfExportSettings.TimeSpanType);
            var stop = triggerHelper.GetStopTime(FireTime, _pdfExportSettings.TimeSpanType);
            foreach (var name in _fileNames)
            {
                var logMessage = string.Format(CultureInfo.InvariantCulture, LogEntryResources.PdfExportJobSuccessful, name, DeviceTemplateName, start.ToFullString(), stop.ToFullString());
                var log = new LogEntry(logMessage, LogEntryType.Successful, Id, FireTime);
                LogEntries.Add(log);
            }
        }
        /// <summary>
        /// Only the first error of a run is kept: once any entry exists this returns without adding
        /// one. IsExecutable clears the list at the start of each check.
        /// </summary>
        private void LogPathNotFound()
        {
            if (LogEntries.Count > 0)
            {
                return;
            }
            var start = triggerHelper.GetStartTime(FireTime, _pdfExportSettings.Timespan, _pdfExportSettings.TimeSpanType);
            var stop = triggerHelper.GetStopTime(FireTime, _pdfExportSettings.TimeSpanType);
            var path = string.IsNullOrEmpty(_exportUncPath) ? _pdfExportSettings.FilePath : _exportUncPath;
            var logMessage = string.Format(CultureInfo.InvariantCulture, LogEntryResources.PdfExportJobPathNotFound, DeviceTemplateName, path, start.ToFullString(), stop.ToFullString());
            var log = new LogEntry(logMessage, LogEntryType.Error, Id, FireTime, LogEntryResources.PdfExportJobPathNotFoundRemedy);
            LogEntries.Add(log);
        }
        /// <summary>
        /// Same guard as LogPathNotFound, so it never adds a second error entry.
        /// </summary>
        private void LogNoDataAvailable()
        {
            if (LogEntries.Count > 0)
            {
                return;
            }
            var path = string.IsNullOrEmpty(_exportUncPath) ? _pdfExportSettings.FilePath : _exportUncPath;
            var start = triggerHelper.GetStartTime(FireTime, _pdfExportSettings.Timespan, _pdfExportSettings.TimeSpanType);
            var stop = triggerHelper.GetStopTime(FireTime, _pdfExportSettings.TimeSpanType);
            var logMessage = string.Format(CultureInfo.InvariantCulture, LogEntryResources.PdfExportJobNoDataAvailable, DeviceTemplateName, path, start.ToFullString(), stop.ToFullString());
            var log = new LogEntry(logMessage, LogEntryType.Error, Id, FireTime, LogEntryResources.PdfExportJobNoDataAvailableRemedy);
            LogEntries.Add(log);
        }
        /// <summary>
        /// No guard here, so this entry is added even when another error was logged before.
        /// </summary>
        private void LogTooManyDataAvailable()
        {
            var path = string.IsNullOrEmpty(_exportUncPath) ? _pdfExportSettings.FilePath : _exportUncPath;
            var start = triggerHelper.GetStartTime(FireTime, _pdfExportSettings.Timespan, _pdfExportSettings.TimeSpanType);
            var stop = triggerHelper.GetStopTime(FireTime, _pdfExportSettings.TimeSpanType);
            var logMessage = string.Format(CultureInfo.InvariantCulture, LogEntryResources.PdfExportJobTooManyDataAvailable, DeviceTemplateName, path, start.ToFullString(), stop.ToFullString());
            var log = new LogEntry(logMessage, LogEntryType.Error, Id, FireTime, LogEntryResources.PdfExportJobTooManyDataAvailableRemedy);
            LogEntries.Add(log);
        }
        /// <summary>
        /// Takes the same lock as each export step in Execute, so releasing cannot interleave with
        /// starting a PDF; Execute checks IsReleased inside that lock before each period. On any
        /// exception a no-data entry is added and false is returned.
        /// </summary>
        public override bool Release()
        {
            lock (this)
            {
                try
                {
                    base.Release();
                    if (_printService != null)
                    {
                        _printService.ActionFailed -= ActionFailed;
                        _printService.Progress -= Progress;
                    }
                    if (_accessControlService != null)
                    {
                        _accessControlService.Dispose();
                    }
                    return true;
                }
                catch (Exception e)
                {
                    LogNoDataAvailable();
                    Logger.Error(e, "FdmAutomaticPdfExportJob.Release General Error.");
                    return false;
                }
            }
        }
        /// <summary>
        /// Clears LogEntries first so the one-entry guards of the log helpers start fresh for this
        /// run. Returns false and records a history key when settings, templates or trigger are
        /// missing, or when no new batch values exist for a batch trigger or batch settings. Any
        /// exception also yields false with the execution error key.
        /// </summary>
        public override bool IsExecutable
        {
            get
            {
                lock (this)
                {
                    try
                    {
                        LogEntries.Clear();
                        if (_pdfExportSettings == null || _templates.Count == 0 || _pdfExportSettings.Trigger == null)
                        {
                            Logger.Error("FdmAutomaticMultiTemplatePdfExportJob.IsExecutable Settings Invalid.");
                            UpdateExecutedJobHistory(AutomaticExecutedInfoKey.MultiTemplateExportJobSettingsInvalid);
                            return false;
                        }
                        // Only writes warnings; it does not decide whether the job runs.
                        UpdateChangedConfigurations();
                        // True as soon as any linked template reports new batch values.
                        var isNewValuesAvailable = ExistsNewBatchTemplateValues();
                        if (triggerHelper.IsBatchTriggered && !isNewValuesAvailable)
                        {
                            LogNoDataAvailable();
                            Logger.Warn(string.Format("There are no batch values available in the database for the specified template. Therefore the Multi Template Pdf export can not be executed. Template: {0}", DeviceTemplateName));
                            UpdateExecutedJobHistory(AutomaticExecutedInfoKey.NoBatchContentAvailableForMultiTemplatePdfExport);
                            return false;
                        }
                        // Also applies to jobs with a time trigger when any template has batch
                        // settings, because Execute then exports batches.
                        if (ExistsBatchSettings() && !isNewValuesAvailable)
                        {
                            LogNoDataAvailable();
                            Logger.Warn(string.Format("There are no batch values available to export. Therefore the Multi Template Pdf export will not start. Template: {0}", DeviceTemplateName));
                            UpdateExecutedJobHistory(AutomaticExecutedInfoKey.NoNewBatchContentAvailableForMultiTemplatePdfExport);
                            return false;
                        }
                    }
                    catch (Exception e)
                    {
                        LogNoDataAvailable();
                        Logger.Error(string.Format("FdmAutomaticPdfExportJob.IsExecutable Error. Message: {0}", e.Message));
                        UpdateExecutedJobHistory(AutomaticExecutedInfoKey.MultiTemplateExportJobExecutionError);
                        return false;
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns true without doing any work.
        /// </summary>
        public bool BeforeExecute()
        {
            return true;
        }
        /// <summary>
        /// Returns true without doing any work.
        /// </summary>
        public bool AfterExecute()
        {
            return true;
        }
        /// <summary>
        /// Builds the list of periods, then exports one PDF per period and waits for the print
        /// service after each. The finally block records historyExecutedInfo on every path, so each
        /// early return sets that key first; the warnings count passed there is always 0.
        /// </summary>
        public override bool Execute()
        {
            var historyExecutedInfo = AutomaticExecutedInfoKey.Ok;
            var historyWarningsChanged = 0;
            try
            {
                // An inactive job counts as success so the run is not reported as a failure.
                if (_pdfExportSettings.Activ == false)
                {
                    Logger.Info(string.Format("Pdf Export Job Is Not Activ. Id: {0}, FireTime: {1}, Template Id:{2}, Template Name:{3}", Id, FireTime.ToFullString(), DeviceTemplateId, DeviceTemplateName));
                    historyExecutedInfo = AutomaticExecutedInfoKey.MultiTemplateExportJobIsNotActive;
                    return true;
                }
                base.Execute();
                if (_templates.Count == 0)
                {
                    LogNoDataAvailable();
                    Logger.Error(string.Format("Pdf Export Job Template Not Found! Template Id: {0}, Template Name: {1}, FireTime: {2}", DeviceTemplateId, DeviceTemplateName, FireTime.ToFullString()));
                    historyExecutedInfo = AutomaticExecutedInfoKey.MultiTemplateExportJobTemplateNotFound;
                    return false;
                }
                // The mapped folder is only used inside this using block; every file is written
                // before the helper is disposed.
                using (var pathHelper = new FdmAutomaticPathHelper(_pdfExportSettings.UNCPath, _pdfExportSettings.FilePath, new FdmAutomaticSecurity(DbAdapter)))
                {
                    _exportUncPath = pathHelper.MappedPath;
                    if (!Directory.Exists(_exportUncPath))
                    {
                        LogPathNotFound();
                        Logger.Error(string.Format("Pdf Export Job Error. File path not found: {0}, FireTime: {1}.  Please also check your network credentials. Device/ Template name: {2}", _exportUncPath, FireTime.ToFullString(), DeviceTemplateName));
                        historyExecutedInfo = AutomaticExecutedInfoKey.MultiTemplateExportJobFilePathNotFound;
                        return false;
                    }
                    var periods = new List<IPeriod>();
                    // The executed-job record decides whether missed windows or batches are caught
                    // up.
                    var executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.MultiTemplatePdfExport);
                    var batches = new List<IBatch>();
                    // Batch mode: one period per exported batch, and batches stays index-aligned
                    // with periods.
                    if (ExistsBatchSettings())
                    {
                        var dbBatches = GetAllBatchesFromTemplates();
                        // Batches that this job has already recorded as executed.
                        var executedJobs = DbAdapter.GetExecutedBatchJobsById(_pdfExportSettings.Id);
                        if (executedJob != null && executedJob.IsFindLastMissedActiv)
                        {
                            // insert the new batches
                            foreach (var currentBatch in dbBatches)
                            {
                                // Each batch without an executed record is exported in this run,
                                // in the order the templates returned them.
                                if (!executedJobs.Exists(b => b.BatchId == currentBatch.DatabaseId))
                                {
                                    // add to THIS export
                                    periods.Add(new Period(currentBatch.StartTime, currentBatch.StopTime));
                                    batches.Add(currentBatch);
                                }
                            }
                        }
                        else
                        {
                            // single export on trigger event
                            for (var i = 0; i < dbBatches.Count; i++)
                            {
                                // Outside catch-up mode every current batch is recorded as
                                // executed, so later catch-up runs skip them.
                                DbAdapter.InsertExecutedBatchJob(new AutomaticExecutedBatchJob
                                    {
                                        BatchId = dbBatches[i].DatabaseId,
                                        JobId = _pdfExportSettings.Id
                                    });
                            }
                            // alternativ for better performance: add only the last batch for export
                            var batch = dbBatches[dbBatches.Count - 1];
                            periods.Add(new Period(batch.StartTime, batch.StopTime));
                            batches.Add(batch);
                        }
                    }
                    else
                    {
                        // configured an single export for one time range
                        var startTime = triggerHelper.GetStartTime(FireTime, _pdfExportSettings.Timespan, _pdfExportSettings.TimeSpanType);
                        // Time-range mode: the current window runs from the computed start to stop
                        // around FireTime.
                        var stopTime = triggerHelper.GetStopTime(FireTime, _pdfExportSettings.TimeSpanType);
                        // Length of one export window; missed windows are laid out with this step.
                        var periodTime = stopTime - startTime;
                        if (executedJob != null && executedJob.IsFindLastMissedActiv)
                        {
                            // The stored value is read as ticks, since the DateTime(long)
                            // constructor takes ticks.
                            var lastExport = new DateTime(executedJob.Last);
                            if (!IsLastExportSucceeded(FireTime, NextFireTime, lastExport))
                            {
                                // With Override every run writes the same file, so replayed
                                // windows would be deleted by the next one; catch-up is skipped in
                                // that mode.
                                if (_pdfExportSettings.FileExportMode != ExportFileHandling.Override)
                                {
                                    // The list is replaced by the missed windows; the current
                                    // window is appended below, so it is exported last.
                                    periods = GetAllMissingExports(FireTime, NextFireTime, lastExport, periodTime);
                                    periods.ForEach(p =>
                                        {
                                            // Times are written in US 12-hour form with AM/PM.
                                            var logPeriod = String.Format("Pdf export from {0} to {1} is missing and will now {2} be repeated. \n", p.StartTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")), p.StopTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")), FireTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")));
                                            Logger.Info(logPeriod);
                                        });
                                }
                            }
                        }
                        // Time-range mode always ends with at least this one period.
                        periods.Add(new Period(startTime, stopTime));
                    }
                    // Only catch-up batch mode can arrive here with no periods, when every batch
                    // is already recorded as executed.
                    if (periods.Count <= 0)
                    {
                        LogNoDataAvailable();
                        Logger.Error(string.Format("Pdf Export Job. There are no values to export. Path: {0}, FireTime: {1}, Template: {2}. Maybe there was a configuration change on the device or the template does not contain the batch information.", _exportUncPath, FireTime.ToFullString(), DeviceTemplateName));
                        historyExecutedInfo = AutomaticExecutedInfoKey.NoBatchContentAvailableForMultiTemplatePdfExport;
                        return false;
                    }
                    var exportMode = ToFdmExportMode(_pdfExportSettings.FileExportMode);
                    var printSettings = new PrinterSettings();
                    // LayoutSettings holds base64-encoded serialized printer settings; invalid
                    // base64 throws FormatException, which the outer catch handles.
                    printSettings.Deserialize(new Jalvirio.Shared.Serialization.SerializationReader(new MemoryStream(Convert.FromBase64String(_pdfExportSettings.LayoutSettings))));
                    foreach (var template in _templates)
                    {
                        // The same settings object is assigned to every template, so all PDFs
                        // share one layout.
                        template.Template.PdfSetting = printSettings;
                    }
                    for (int i = 0; i < periods.Count; i++)
                    {
                        // The lock covers only the start of each export; it is released before
                        // WaitForEvent so Release can run while a PDF is being built.
                        lock (this)
                        {
                            if (IsReleased)
                            {
                                Logger.Info(string.Format("Pdf Export Job Is Released. Id: {0}, FireTime: {1}, Template:{2}", Id, FireTime.ToFullString(), DeviceTemplateName));
                                historyExecutedInfo = AutomaticExecutedInfoKey.MultiTemplateExportJobIsReleased;
                                return true;
                            }
                            // In batch mode batches[i] belongs to periods[i]; otherwise the
                            // batches overlapping this period are gathered from all templates for
                            // the output settings.
                            var isBatch = batches.Count > 0;
                            var currentBatches = isBatch ? new List<IBatch> { batches[i] } : GetAllBatchesFromTemplate(periods[i]);
                            var options = new OutputSettings(currentBatches)
                            {
                                ReportSelection = Common.Interfaces.PrintService.PrintServiceReportSelectionType.Actual,
                                ShowPreviewDialog = false
                            };
                            // The timestamp comes from DateTime.Now, not from the period; the
                            // sleep at the end of the loop makes the next timestamp differ.
                            var newFileName = isBatch ? GetBatchFileName(_pdfExportSettings.FileName, DateTime.Now, exportMode, currentBatches[0]) : GetFileName(_pdfExportSettings.FileName, DateTime.Now, exportMode);
                            var localFilepath = Path.Combine(_exportUncPath, newFileName);
                            // An existing file is removed first; if deletion fails it is only
                            // logged and the export still starts.
                            if (exportMode == FileExportMode.Override)
                            {
                                DeleteFile(_exportUncPath, newFileName, isBatch, currentBatches);
                            }
                            if (isBatch)
                            {
                                //update the batch job for exported batch
                                DbAdapter.InsertExecutedBatchJob(new AutomaticExecutedBatchJob
                                    {
                                        BatchId = batches[i].DatabaseId,
                                        JobId = _pdfExportSettings.Id
                                    });
                            }
                            // Added before the result is known; LogSuccessful runs only when no
                            // period failed.
                            _fileNames.Add(localFilepath);
                            var templates = new List<IVisualizationTemplate>();
                            foreach (var template in _templates)
                            {
                                templates.Add(template.Template);
                            }
                            var periodsTemp = new List<IPeriod> { periods[i] };
                            // Every template goes into one PDF for this single period; the result
                            // arrives through the Progress or ActionFailed handler.
                            _printService.PrintToPdf(templates, periodsTemp, localFilepath, options);
                        }
                        // A failed wait marks the run as failed but the loop carries on with the
                        // next period.
                        if (!WaitForEvent())
                        {
                            LogNoDataAvailable();
                            Logger.Error(string.Format("Error With Multi Template Pdf Export Job. ExportTo Error. Id: {0}, FireTime: {1}, Template: {2}", Id, FireTime.ToFullString(), DeviceTemplateName));
                            historyExecutedInfo = AutomaticExecutedInfoKey.MultiTemplateExportJobCreatePdfExportFailed;
                            IsExportErrorOccurred = true;
                        }
                        // Sleeps until just past the next full second: at millisecond 300 it waits
                        // 701 ms. Millisecond is 0 to 999, so the sleep is 2 to 1001 ms, and
                        // second-resolution names of consecutive files differ.
                        Thread.Sleep(1001 - DateTime.Now.Millisecond);
                    }
                    // Success entries are written only when no period failed, whether through
                    // ActionFailed or a failed wait.
                    if (!IsExportErrorOccurred)
                    {
                        LogSuccessful();
                        Logger.Info(string.Format("Successfully executed Multi Template Pdf Export Job. Id: {0}, FireTime: {1}, Template: {2}", Id, FireTime.ToFullString(), DeviceTemplateName));
                    }
                    else
                    {
                        Logger.Error(string.Format("Error With Pdf Export Job. Id: {0}, FireTime: {1}, Template: {2}", Id, FireTime.ToFullString(), DeviceTemplateName));
                        historyExecutedInfo = AutomaticExecutedInfoKey.MultiTemplateExportJobFail;
                    }
                    return !IsExportErrorOccurred;
                }
            }
            catch (Exception e)
            {
                // Any exception ends the run with a no-data entry and the execution error key; the
                // method then returns false after the finally block.
                LogNoDataAvailable();
                Logger.Error(e, string.Format("Error With Multi Template Pdf Export Job. Id: {0}, FireTime: {1}, Template: {2}, Message: {3}", Id, FireTime.ToFullString(), DeviceTemplateName, e));
                historyExecutedInfo = AutomaticExecutedInfoKey.MultiTemplateExportJobExecutionError;
            }
            finally
            {
                // History is written exactly once per Execute call, including the early returns
                // inside try.
                UpdateExecutedJobHistory(historyWarningsChanged, historyExecutedInfo);
            }
            return false;
        }

        /// <summary>
        /// Uses the configured folder and file name, not the mapped path or the generated
        /// timestamped name.
        /// </summary>
        public override string GetLogEntryIdentity()
        {
            return string.Format("Type: Multi Template Pdf export, Template: {0}, File: {1}", _pdfExportSettings.DeviceTemplateName, Path.Combine(_pdfExportSettings.FilePath, _pdfExportSettings.FileName));
        }
        public override string ToString()
        {
            return string.Format("{0}, ExportSettings: {1}, ArchivAccess: {2}, IsExportErrorOccurred: {3}", base.ToString(), _pdfExportSettings, _printService, IsExportErrorOccurred);
        }
        /// <summary>
        /// Deletes the first file in the folder that matches the name; a failed delete adds a
        /// path-not-found entry, which the one-entry guard may skip.
        /// </summary>
        private void DeleteFile(string filePath, string fileName, bool isBatchTriggered, IList<IBatch> batches)
        {
            string foundFile;
            if (ExistsFile(fileName, filePath, isBatchTriggered, batches, out foundFile) && !TryToDelete(foundFile))
            {
                LogPathNotFound();
                Logger.Error(string.Format("Error With Multi Template Pdf Export Job. Can't delete file: {0}, FireTime: {1}", foundFile, FireTime.ToFullString()));
            }
        }
        /// <summary>
        /// The file name is used as a search pattern for Directory.GetFiles, so wildcards in it
        /// could match several files; only the first match is returned. Empty name or folder gives
        /// false with an empty path.
        /// </summary>
        private bool ExistsFile(string fileName, string path, bool isBatchTriggered, IList<IBatch> batches, out string filePath)
        {
            filePath = string.Empty;
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(path))
            {
                return false;
            }
            if (isBatchTriggered)
            {
                foreach (var file in Directory.GetFiles(path, fileName, SearchOption.TopDirectoryOnly))
                {
                    filePath = Path.Combine(path, file);
                    return true;
                }
                return false;
            }
            else
            {
                foreach (var file in Directory.GetFiles(path, fileName, SearchOption.TopDirectoryOnly))
                {
                    filePath = Path.Combine(path, file);
                    return true;
                }
            }
            return false;
        }
        private bool IsSpecialExternName(IBatch batch)
        {
            // True when a batch exists and any naming flag is set in Batchnaming.
            return batch.NotNull() && _pdfExportSettings.Batchnaming > 0;
        }
        private bool IsBatchKeyEnabled(int value, PdfBatchNamingKeys key)
        {
            // True only when all bits of key are set in value: value 5 with key 4 gives 4 == 4,
            // true, and with key 2 gives 0, false.
            return (value & (int)key) == (int)key;
        }
        /// <summary>
        /// True as soon as any linked template reports new batch values through the per-template
        /// overload.
        /// </summary>
        private bool ExistsNewBatchTemplateValues()
        {
            foreach (var template in _templates)
            {
                if (ExistsNewBatchTemplateValues(template.Template.Id))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True as soon as any linked template has batch settings.
        /// </summary>
        private bool ExistsBatchSettings()
        {
            foreach (var template in _templates)
            {
                if (ExistsBatchSettings(template.Template.Id))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Joins the batches of all templates in template order; no duplicates are removed.
        /// </summary>
        private IList<IBatch> GetAllBatchesFromTemplates()
        {
            var batches = new List<IBatch>();
            foreach (var template in _templates)
            {
                var templateBatches = DbAdapter.GetAllBatchesFromTemplate(template.Template);
                batches.AddRange(templateBatches);
            }
            return batches;
        }
        /// <summary>
        /// Same as GetAllBatchesFromTemplates but limited to batches within the given period.
        /// </summary>
        private IList<IBatch> GetAllBatchesFromTemplate(IPeriod period)
        {
            var batches = new List<IBatch>();
            foreach (var template in _templates)
            {
                var templateBatches = DbAdapter.GetAllBatchesFromTemplate(template.Template, period);
                batches.AddRange(templateBatches);
            }
            return batches;
        }
        /// <summary>
        /// Reloads each linked template in full by its id. Only database exceptions are caught and
        /// give an empty list; any other exception, such as a null template at template.Name,
        /// leaves the constructor.
        /// </summary>
        private IList<ExportTemplate> LoadTemplates(long jobId)
        {
            try
            {
                var values = new List<ExportTemplate>();
                var templates = DbAdapter.GetMultiTemplates(jobId);
                foreach (var multiTemplate in templates)
                {
                    var template = DbAdapter.GetTemplate(multiTemplate.Template.Id);
                    var templateName = template.Name;
                    values.Add(new ExportTemplate(template, templateName));
                }
                return values;
            }
            catch (Common.Interfaces.Exceptions.DatabaseException e)
            {
                Logger.Error(e, "FdmAutomaticMultiTemplatePdfExportJob.IsExecutable Settings Invalid.");
            }
            return new List<ExportTemplate>();
        }
    }
}
