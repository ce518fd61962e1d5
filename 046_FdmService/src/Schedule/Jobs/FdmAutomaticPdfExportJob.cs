/*
 * Runs one scheduled PDF export for a device template: it checks whether the job can run, works
 * out which time periods or batches to export, and asks a print service to write one PDF per
 * period into a mapped export folder. The class is a job on top of FdmAutomaticExportJobBase and
 * uses that base's trigger helper, log entry list, wait handling and executed-job history. The
 * expected order is IsExecutable, then Execute, then Release; AfterExecute only adds a warning.
 * During Execute each PrintToPdf call is followed by a wait that the print service's Progress and
 * ActionFailed events end.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text.RegularExpressions;
    using Jalvirio.Fdm.Automatic.InterProcessCommunication;
    using Jalvirio.Fdm.Automatic.Resources;
    using Jalvirio.Fdm.Automatic.WindowsService.Database;
    using ExportFileHandling = Jalvirio.Fdm.Automatic.WindowsService.Database.ExportFileHandling;
    using Jalvirio.Fdm.Automatic.WindowsService.Shared;
    using Jalvirio.Fdm.Common.AccessControlService;
    using Jalvirio.Fdm.Common.AuditTrailService;
    using Jalvirio.Fdm.Common.BusinessEntities;
    using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Fdm.Common.OptionService;
    using Jalvirio.Fdm.Common.PrintService;
    using Jalvirio.Fdm.Common.TopologyService;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;

    using dbAutoExportJob = Jalvirio.Fdm.Automatic.WindowsService.Database.FdmDbAutomaticPdfExportJob;
    using dbjob = Jalvirio.Fdm.Automatic.WindowsService.Database.FdmDbAutomaticJobBase;
    using LogEntryTexts = Jalvirio.Fdm.Automatic.Resources.LogEntries;
    using OutputSettings = Jalvirio.Fdm.Common.Interfaces.PrintService.OutputSettings;
    using PrintServiceReportSelectionType = Jalvirio.Fdm.Common.Interfaces.PrintService.PrintServiceReportSelectionType;

    /// <summary>
    /// The fdm automatic pdf export job.
    /// </summary>
    public sealed class FdmAutomaticPdfExportJob : FdmAutomaticExportJobBase
    {
        /// <summary>
        /// The same settings object the base receives, cast to the PDF job type; the constructor
        /// refuses any other type, so the rest of the class can treat this field as non-null.
        /// </summary>
        private readonly dbAutoExportJob pdfExportSettings;

        /// <summary>
        /// Created in the constructor and passed into the PrintService.
        /// </summary>
        private readonly OptionService optionService;

        /// <summary>
        /// Raises the Progress and ActionFailed events handled below; they are subscribed in the
        /// constructor and unsubscribed in Release.
        /// </summary>
        private readonly PrintService printService;

        /// <summary>
        /// Built on the same access control service and shared by the topology and print services.
        /// </summary>
        private readonly AuditTrailService auditTrailService;

        /// <summary>
        /// Built with the database adapter's service and shared by the other services; Release
        /// disposes it.
        /// </summary>
        private readonly IAccessControlService _accessControlService;

        /// <summary>
        /// The mapped export folder, set in Execute inside the path helper's using block; the log
        /// helpers fall back to pdfExportSettings.FilePath while it is still null or empty.
        /// </summary>
        private string exportUncPath;

        /// <summary>
        /// Full paths of the PDFs Execute asks for, one per exported period, added before each
        /// print; LogSuccessful writes one success entry per name.
        /// </summary>
        private readonly IList<string> _fileNames = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FdmAutomaticPdfExportJob"/> class.
        /// </summary>
        /// <param name="settings">
        /// The settings.
        /// </param>
        /// <param name="dbAdapter">
        /// The database adapter.
        /// </param>
        /// <param name="startTime">
        /// The start time.
        /// </param>
        /// <param name="fireTime">
        /// The fire time.
        /// </param>
        /// <param name="nextFireTime">
        /// The next fire time.
        /// </param>
        /// <param name="previousFireTime">
        /// The previous fire time.
        /// </param>
        public FdmAutomaticPdfExportJob(dbjob settings, FdmDatabaseAdapter dbAdapter, DateTime startTime, DateTime fireTime, DateTime nextFireTime, DateTime? previousFireTime)
            : base(settings, dbAdapter, startTime, fireTime, nextFireTime, previousFireTime)
        {
            // A failed cast gives null rather than an exception, so the null check below is what
            // enforces the settings type.
            pdfExportSettings = settings as dbAutoExportJob;
            if (pdfExportSettings == null)
            {
                // Logger.Fatal's result is thrown, so constructing the job fails outright when the
                // settings are not PDF export settings.
                throw Logger.Fatal(new Exception("FdmAutomaticPdfExportJob. Invalid Settings."));
            }

            // Services are created in dependency order: access control first, then audit trail on
            // it, topology on both, and finally the print service on all of them.
            optionService = new OptionService();

            _accessControlService = new AutomaticAccessControlService(dbAdapter.Service, false);
            auditTrailService = new AuditTrailService(dbAdapter.Service, _accessControlService);
            var topologyService = new TopologyService(dbAdapter.Service, auditTrailService, _accessControlService);
            printService = new PrintService(dbAdapter.Service, optionService, _accessControlService, auditTrailService, topologyService);
            // These handlers end or extend the wait in Execute; Release removes them again so the
            // print service no longer calls back into a released job.
            printService.ActionFailed += ActionFailed;
            printService.Progress += Progress;
            // Marks any inter-process error reported for this job as a failed PDF report export.
            ErrorId = InterProcessErrorMessage.ErrorIds.PdfReportExportFailed;
        }

        #region Progress / ActionFailed / Properties

        /// <summary>
        /// The progress.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Progress(object sender, ProgressEventArgs e)
        {
            // A report of 100 or more sets AbortWaiting so the wait after PrintToPdf can end; any
            // lower value calls ResetWaitTime instead.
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
        /// The action failed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ActionFailed(object sender, PrintServiceEventArgs e)
        {
            // Handles a print failure: marks the run as failed, records one log entry chosen by
            // status, writes the time window to the service log and always ends the current wait.
            try
            {
                // Set first, so the run counts as failed even if building the log message below
                // throws.
                IsExportErrorOccurred = true;
                // The window is only used for the log text; it is the window derived from
                // FireTime, not necessarily the period that failed.
                var from = triggerHelper.GetStartTime(FireTime, pdfExportSettings.Timespan, pdfExportSettings.TimeSpanType);
                var to = triggerHelper.GetStopTime(FireTime, pdfExportSettings.TimeSpanType);
                // TooManyValuesFound gets its own entry; NoValuesFound and every other status
                // share the no-data entry.
                switch (e.Status)
                {
                    case PrintServiceStatus.TooManyValuesFound:
                        LogTooManyDataAvailable();
                        break;
                    case PrintServiceStatus.NoValuesFound:
                        LogNoDataAvailable();
                        break;
                    default:
                        LogNoDataAvailable();
                        break;
                }

                Logger.Error(
                    string.Format(
                        "FdmAutomaticPdfExportJob.ActionFailed Message: {0}, State: {1}. " + "Maybe there are too many values to build the PDF file. " + "Do manually export as Pdf from within the visualization: StartTime: {2}, StopTime: {3}",
                        e.Message,
                        e.Status,
                        from.ToFullString(),
                        to.ToFullString()));
            }
            catch (Exception exception)
            {
                // If computing the window or logging throws, a no-data entry is still recorded,
                // unless an entry already exists.
                LogNoDataAvailable();
                Logger.Error(exception, "FdmAutomaticPdfExportJob.ActionFailed Error");
            }
            finally
            {
                // In finally so the wait in Execute ends on both the normal and the exception
                // path.
                AbortWaiting = true;
            }
        }

        /// <summary>
        /// Set by ActionFailed and by a failed wait in Execute; it decides Execute's return value
        /// and whether success entries are written.
        /// </summary>
        private bool IsExportErrorOccurred { get; set; }

        #endregion

        #region Help

        /// <summary>
        /// The to Fdm export mode.
        /// </summary>
        /// <param name="exportFileMode">
        /// The export file mode.
        /// </param>
        /// <returns>
        /// The Fdm.Common.Interfaces.Enums.<see cref="FileExportMode"/>.
        /// </returns>
        private FileExportMode ToFdmExportMode(ExportFileHandling exportFileMode)
        {
            // Maps the stored file handling setting onto the print layer's mode; any value not
            // listed maps to None.
            switch (exportFileMode)
            {
                case ExportFileHandling.None:
                    return FileExportMode.None;
                case ExportFileHandling.New:
                    return FileExportMode.CreateNew;
                case ExportFileHandling.Append:
                    return FileExportMode.Append;
                case ExportFileHandling.Override:
                    return FileExportMode.Override;
                default:
                    return FileExportMode.None;
            }
        }

        /// <summary>
        /// The get file name.
        /// </summary>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <param name="start">
        /// The start.
        /// </param>
        /// <param name="exportMode">
        /// The export mode.
        /// </param>
        /// <returns>
        /// The System.String.
        /// </returns>
        private string GetFileName(string fileName, DateTime start, FileExportMode exportMode)
        {
            // Only CreateNew changes the name: the file name gets an underscore and a timestamp
            // from start. For example report.pdf becomes report_YYYYMMDD-HHMMSS.pdf. Other modes
            // return the name unchanged.
            var extension = Path.GetExtension(fileName);
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
            string dateString;
            switch (exportMode)
            {
                case FileExportMode.CreateNew:
                    // Invariant culture and zero-padded fields give fixed-width,
                    // culture-independent stamps such as 0905 for five past nine; the format has
                    // no milliseconds, so two names made in the same second are identical.
                    dateString = string.Format(CultureInfo.InvariantCulture, "{0:0000}{1:00}{2:00}-{3:00}{4:00}{5:00}", start.Year, start.Month, start.Day, start.Hour, start.Minute, start.Second);
                    return string.Format("{0}_{1}{2}", fileNameWithoutExtension, dateString, extension);
                default:
                    return fileName;
            }
        }

        /// <summary>
        /// The get file name.
        /// </summary>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        /// <param name="start">
        /// The start.
        /// </param>
        /// <param name="exportMode">
        /// The Export Mode.
        /// </param>
        /// <param name="batch">
        /// The batch.
        /// </param>
        /// <returns>
        /// The System.String.
        /// </returns>
        private string GetBatchFileName(string fileName, DateTime start, FileExportMode exportMode, IBatch batch)
        {
            // Builds a file name for one batch. With a batch and a positive naming mask, parts are
            // appended in a fixed order: description, name, batch number, then a timestamp.
            // Otherwise it behaves like GetFileName.
            var extension = Path.GetExtension(fileName);
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);

            // For example, report.pdf with AddBatchName and AddBatchNumber set, batch name Lot A
            // and number 17, and neither UseBatchTime nor CreateNew, becomes report_Lot_A_17.pdf.
            if (IsSpecialExternName(batch))
            {
                // Empty or null parts are skipped, so no double underscore appears for a missing
                // description or name.
                if (IsBatchKeyEnabled(pdfExportSettings.Batchnaming, PdfBatchNamingKeys.AddBatchDesc) && !string.IsNullOrEmpty(batch.Description))
                {
                    fileNameWithoutExtension = fileNameWithoutExtension + "_" + ReplaceSpecialCharacters(batch.Description);
                }

                if (IsBatchKeyEnabled(pdfExportSettings.Batchnaming, PdfBatchNamingKeys.AddBatchName) && !string.IsNullOrEmpty(batch.Name))
                {
                    fileNameWithoutExtension = fileNameWithoutExtension + "_" + ReplaceSpecialCharacters(batch.Name);
                }

                if (IsBatchKeyEnabled(pdfExportSettings.Batchnaming, PdfBatchNamingKeys.AddBatchNumber) && !string.IsNullOrEmpty(batch.BatchNumber))
                {
                    // Unlike description and name, the batch number is appended without replacing
                    // special characters.
                    fileNameWithoutExtension = fileNameWithoutExtension + "_" + batch.BatchNumber;
                }

                // The batch's own start time takes precedence; the start argument is used only
                // when UseBatchTime is off and the mode is CreateNew, so the name never gets two
                // timestamps.
                if (IsBatchKeyEnabled(pdfExportSettings.Batchnaming, PdfBatchNamingKeys.UseBatchTime))
                {
                    fileNameWithoutExtension = fileNameWithoutExtension + "_" + string.Format(
                        CultureInfo.InvariantCulture,
                        "{0:0000}{1:00}{2:00}-{3:00}{4:00}{5:00}",
                        batch.StartTime.Year, batch.StartTime.Month, batch.StartTime.Day,
                        batch.StartTime.Hour, batch.StartTime.Minute, batch.StartTime.Second);
                }
                else if (exportMode == FileExportMode.CreateNew)
                {
                    fileNameWithoutExtension = fileNameWithoutExtension + "_" + string.Format(
                        CultureInfo.InvariantCulture,
                        "{0:0000}{1:00}{2:00}-{3:00}{4:00}{5:00}",
                        start.Year, start.Month, start.Day,
                        start.Hour, start.Minute, start.Second);
                }

                return fileNameWithoutExtension + extension;
            }

            // With no batch or no naming mask: CreateNew appends the start timestamp and every
            // other mode keeps the configured name.
            switch (exportMode)
            {
                case FileExportMode.CreateNew:
                    {
                        var dateString = string.Format(CultureInfo.InvariantCulture, "{0:0000}{1:00}{2:00}-{3:00}{4:00}{5:00}", start.Year, start.Month, start.Day, start.Hour, start.Minute, start.Second);
                        return string.Format("{0}_{1}{2}", fileNameWithoutExtension, dateString, extension);
                    }
            }

            return fileName;
        }

        /// <summary>
        /// Replaces all special characters with an underscore.
        /// </summary>
        /// <param name="input">
        /// The string input.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private string ReplaceSpecialCharacters(string input)
        {
            // Every character outside ASCII letters and digits becomes one underscore, so "Mix-1
            // ü" becomes "Mix_1__". Null and empty input are returned as they are.
            if (!string.IsNullOrEmpty(input))
            {
                return Regex.Replace(input, "[^a-zA-Z0-9]", "_");
            }

            return input;
        }

        /// <summary>
        /// The try to delete file.
        /// </summary>
        /// <param name="filePath">
        /// The file path.
        /// </param>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        private bool TryToDelete(string filePath)
        {
            // Returns false instead of throwing, so a failed delete does not stop the export.
            // File.Delete does not throw when the file simply does not exist.
            try
            {
                File.Delete(filePath);
                return true;
            }
            catch (Exception exception)
            {
                Logger.Error("FdmAutomaticPdfExportJob.TryToDelete Error. Message: {0}", exception.Message);
            }

            return false;
        }

        /// <summary>
        /// The has device configuration changed.
        /// </summary>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        private bool HasDeviceConfigurationChanged()
        {
            // get currently configs
            var devices = DbAdapter.GetDevicesFromTemplate(DeviceTemplateId);
            // Missing devices are treated as a change, so the caller warns and reloads the job
            // instead of trusting the template.
            if (devices == null || devices.Count <= 0)
            {
                Logger.Error("FdmAutomaticPdfExportJob.HasDeviceConfigurationChanged devices == null.");

                // can't compare, something is wrong
                return true;
            }

            // Devices whose configuration list is null are skipped; they do not count as a change.
            var deviceToConfigs = new Dictionary<Device, List<FdmAutomaticConfigurartion>>();
            foreach (var device in devices)
            {
                var deviceConfigs = DbAdapter.GetDeviceConfigurationsFromDevice(device);
                if (deviceConfigs == null)
                {
                    Logger.Error("FdmAutomaticPdfExportJob.HasDeviceConfigurationChanged deviceConfigs == null.");
                    continue;
                }

                deviceToConfigs.Add(device, deviceConfigs);
            }

            // GetCurrentConfiguration picks one configuration per device; devices for which it
            // returns null are left out of the comparison.
            var configColl = new List<FdmAutomaticConfigurartion>();
            foreach (var deviceToConfig in deviceToConfigs)
            {
                var config = GetCurrentConfiguration(deviceToConfig.Value);
                if (config != null)
                {
                    configColl.Add(config);
                }
            }

            // check if new configs have changed
            var template = DbAdapter.GetTemplate(DeviceTemplateId);
            // A missing template is also reported as a change.
            if (template == null)
            {
                Logger.Error("FdmAutomaticPdfExportJob.HasDeviceConfigurationChanged template == null.");

                // can't compare, something has been changed
                return true;
            }

            // True if any current configuration's DatabaseId is not referenced by a template data
            // entry's ConfigurationDatabaseId; the template data must be a List for the cast to
            // succeed.
            return configColl.Exists(configuration => !((List<ITemplateData>)template.TemplateData).Exists(d => d.ConfigurationDatabaseId == configuration.DatabaseId));
        }

        /// <summary>
        /// The log successful.
        /// </summary>
        private void LogSuccessful()
        {
            // Each entry carries the window derived from FireTime, even when a file covered a
            // missed period or a batch.
            var from = triggerHelper.GetStartTime(FireTime, pdfExportSettings.Timespan, pdfExportSettings.TimeSpanType);
            var to = triggerHelper.GetStopTime(FireTime, pdfExportSettings.TimeSpanType);

            // One success entry per requested file, so a run that exported three periods records
            // three entries.
            foreach (var fileName in _fileNames)
            {
                var logMessage = string.Format(CultureInfo.InvariantCulture, LogEntryTexts.PdfExportJobSuccessful, fileName, DeviceTemplateName, from.ToFullString(), to.ToFullString());
                var logEntry = new LogEntry(logMessage, LogEntryType.Successful, Id, FireTime, null);
                LogEntries.Add(logEntry);
            }
        }

        /// <summary>
        /// Log message if pdf path not found
        /// </summary>
        private void LogPathNotFound()
        {
            // Only the first error of a run is recorded: if any entry already exists, this one is
            // dropped. IsExecutable clears the list at the start of a run.
            if (LogEntries.Count > 0)
            {
                return;
            }
            
            var from = triggerHelper.GetStartTime(FireTime, pdfExportSettings.Timespan, pdfExportSettings.TimeSpanType);
            var to = triggerHelper.GetStopTime(FireTime, pdfExportSettings.TimeSpanType);
            // Prefers the mapped UNC path from Execute and falls back to the configured FilePath
            // before mapping has happened.
            var path = string.IsNullOrEmpty(exportUncPath) ? pdfExportSettings.FilePath : exportUncPath;
            var logMessage = string.Format(CultureInfo.InvariantCulture, LogEntryTexts.PdfExportJobPathNotFound, DeviceTemplateName, path, from.ToFullString(), to.ToFullString());
            var logEntry = new LogEntry(logMessage, LogEntryType.Error, Id, FireTime, LogEntryTexts.PdfExportJobPathNotFoundRemedy);
            LogEntries.Add(logEntry);
        }

        /// <summary>
        /// Log message if there are no values for export found
        /// </summary>
        private void LogNoDataAvailable()
        {
            // Same first-entry-wins guard as LogPathNotFound, so the many catch blocks that call
            // this cannot stack entries on top of a more specific error.
            if (LogEntries.Count > 0)
            {
                return;
            }

            var path = string.IsNullOrEmpty(exportUncPath) ? pdfExportSettings.FilePath : exportUncPath;
            var from = triggerHelper.GetStartTime(FireTime, pdfExportSettings.Timespan, pdfExportSettings.TimeSpanType);
            var to = triggerHelper.GetStopTime(FireTime, pdfExportSettings.TimeSpanType);
            var logMessage = string.Format(CultureInfo.InvariantCulture, LogEntryTexts.PdfExportJobNoDataAvailable, DeviceTemplateName, path, from.ToFullString(), to.ToFullString());
            var logEntry = new LogEntry(logMessage, LogEntryType.Error, Id, FireTime, LogEntryTexts.PdfExportJobNoDataAvailableRemedy);
            LogEntries.Add(logEntry);
        }

        /// <summary>
        /// Log message if there are too many values for export found
        /// </summary>
        private void LogTooManyDataAvailable()
        {
            // No guard on existing entries here, so a too-many-values entry is added even after
            // another error entry.
            var path = string.IsNullOrEmpty(exportUncPath) ? pdfExportSettings.FilePath : exportUncPath;
            var from = triggerHelper.GetStartTime(FireTime, pdfExportSettings.Timespan, pdfExportSettings.TimeSpanType);
            var to = triggerHelper.GetStopTime(FireTime, pdfExportSettings.TimeSpanType);
            var logMessage = string.Format(CultureInfo.InvariantCulture, LogEntryTexts.PdfExportJobTooManyDataAvailable, DeviceTemplateName, path, from.ToFullString(), to.ToFullString());
            var logEntry = new LogEntry(logMessage, LogEntryType.Error, Id, FireTime, LogEntryTexts.PdfExportJobTooManyDataAvailableRemedy);
            LogEntries.Add(logEntry);
        }

        /// <summary>
        /// The release.
        /// </summary>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public override bool Release()
        {
            // Takes the same lock as the export loop, so release waits for any period currently
            // being started and the loop then sees IsReleased.
            lock (this)
            {
                try
                {
                    // The base release runs first; if it or anything after it throws, a no-data
                    // entry is logged and false is returned.
                    base.Release();

                    // Unsubscribes the handlers added in the constructor so later print events do
                    // not reach this job.
                    if (printService != null)
                    {
                        printService.ActionFailed -= ActionFailed;
                        printService.Progress -= Progress;
                    }

                    if (_accessControlService != null)
                    {
                        _accessControlService.Dispose();
                    }

                    return true;
                }
                catch (Exception exception)
                {
                    LogNoDataAvailable();
                    Logger.Error(exception, "FdmAutomaticPdfExportJob.Release General Error.");
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Pre-run check: returns false, logs and records a history key for invalid settings or
        /// missing batch data. It also reloads the template id and name when device configurations
        /// have changed.
        /// </summary>
        public override bool IsExecutable
        {
            get
            {
                // Shares the lock used by Release and the export loop.
                lock (this)
                {
                    try
                    {
                        // clear the Logentries list
                        LogEntries.Clear();

                        // Missing template or trigger is recorded as TemplateNotFound.
                        if (pdfExportSettings == null || pdfExportSettings.Template == null || pdfExportSettings.Trigger == null)
                        {
                            Logger.Error("FdmAutomaticPdfExportJob.IsExecutable Settings Invalid.");
                            UpdateExecutedJobHistory(AutomaticExecutedInfoKey.TemplateNotFound);
                            return false;
                        }

                        // device configuration changed
                        if (HasDeviceConfigurationChanged())
                        {
                            // The warning's time uses a fixed en-US 12-hour format so it reads the
                            // same whatever the service's culture is.
                            Logger.Warn(string.Format("The current Pdf job will be executed with a template (Name: {0}) which is out of date because of some device configuration changes. The template will be updated automatically. It is possible that not all values are exported. Please check this and maybe do a manually export. FireTime: {1}", DeviceTemplateName, FireTime.ToString("hh:mm:ss tt", new CultureInfo("en-US"))));
                            
                            // Rereads the job from the database and adopts its template id and
                            // name only if they differ from the settings loaded at construction;
                            // later steps then use the newer template.
                            var job = DbAdapter.GetAutomaticJobById<dbAutoExportJob>(pdfExportSettings.Id);
                            if (job != null && job.DeviceTemplateId != pdfExportSettings.DeviceTemplateId)
                            {
                                DeviceTemplateId = job.DeviceTemplateId;
                                DeviceTemplateName = job.DeviceTemplateName;
                            }
                        }

                        // check batch settings
                        var isBatchValueAvailable = ExistsNewBatchTemplateValues(DeviceTemplateId);
                        // A batch-triggered job with no new batch values cannot produce a report,
                        // so it stops before Execute.
                        if (triggerHelper.IsBatchTriggered && !isBatchValueAvailable)
                        {
                            LogNoDataAvailable();
                            Logger.Warn(string.Format("There are no batch values available in the database for the specified template. Therefore the Pdf export can not be executed. Template: {0}", DeviceTemplateName));
                            UpdateExecutedJobHistory(AutomaticExecutedInfoKey.BatchIsNotAvailable);
                            return false;
                        }

                        // nothing new, and no export in this timespan
                        if (ExistsBatchSettings(DeviceTemplateId) && !isBatchValueAvailable)
                        {
                            // Also stops time-triggered jobs whose template has batch settings but
                            // no new batch values.
                            LogNoDataAvailable();
                            Logger.Warn(string.Format("There are no batch values available to export. Therefore the Pdf export will not start. Template: {0}", DeviceTemplateName));
                            UpdateExecutedJobHistory(AutomaticExecutedInfoKey.NoBatchValueIsAvailableToExport);
                            return false;
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any exception counts as not executable and is recorded under
                        // NetworkProblemWithTheExportPath.
                        LogNoDataAvailable();
                        Logger.Error(string.Format("FdmAutomaticPdfExportJob.IsExecutable Error. Message: {0}", exception.Message));
                        UpdateExecutedJobHistory(AutomaticExecutedInfoKey.NetworkProblemWithTheExportPath);
                        return false;
                    }
                }

                // Reached only when no check returned false.
                return true;
            }
        }

        /// <summary>
        /// The before execute.
        /// </summary>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public bool BeforeExecute()
        {
            // Has no checks and always returns true.
            return true;
        }

        /// <summary>
        /// The after execute.
        /// </summary>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public bool AfterExecute()
        {
            // Repeats the configuration check after a run and only logs a warning; it returns
            // false only if the check throws.
            try
            {
                if (HasDeviceConfigurationChanged())
                {
                    Logger.Warn(string.Format("The current Pdf job will be executed with a template (Name: {0}) which is out of date because of some device configuration changes. The template will be updated automatically. FireTime: {1}", DeviceTemplateName, FireTime.ToFullString()));
                }

                return true;
            }
            catch (Exception exception)
            {
                LogNoDataAvailable();
                Logger.Error(exception, string.Format("Error with pdf export job. BeforeExecute. Id: {0}, FireTime: {1}, Template:{2}, Message: {3}", Id, FireTime.ToFullString(), DeviceTemplateId, exception));
            }

            return false;
        }

        /// <summary>
        /// The execute.
        /// </summary>
        /// <returns>
        /// The System.Boolean.
        /// </returns>
        public override bool Execute()
        {
            // Starts as success and is overwritten on every other exit path; the finally block
            // writes whatever value it holds last.
            var jobStatus = AutomaticExecutedInfoKey.LastJobOfJobWasSucceeded;
            var resultCode = 0;

            try
            {
                // An inactive job returns true without exporting, and the history records
                // JobIsInactiv.
                if (pdfExportSettings.Activ == false)
                {
                    Logger.Info(string.Format("Pdf Export Job Is Not Activ. Id: {0}, FireTime: {1}, Template Id:{2}, Template Name:{3}", Id, FireTime.ToFullString(), DeviceTemplateId, DeviceTemplateName));
                    jobStatus = AutomaticExecutedInfoKey.JobIsInactiv;
                    return true;
                }

                // The base part runs before the template is loaded, and only for active jobs.
                base.Execute();

                var template = DbAdapter.GetTemplate(DeviceTemplateId);
                if (template == null)
                {
                    LogNoDataAvailable();
                    Logger.Error(string.Format("Pdf Export Job Template Not Found! Template Id: {0}, Template Name: {1}, FireTime: {2}", DeviceTemplateId, DeviceTemplateName, FireTime.ToFullString()));
                    jobStatus = AutomaticExecutedInfoKey.TemplateNotFound;
                    return false;
                }

                // The helper maps the UNC path with credentials from the database; the mapped path
                // is only used inside this using block, and the field keeps it for the log
                // helpers.
                using (var unc = new FdmAutomaticPathHelper(pdfExportSettings.UNCPath, pdfExportSettings.FilePath, new FdmAutomaticSecurity(DbAdapter)))
                {
                    exportUncPath = unc.MappedPath;
                    // A missing folder ends the run before any period is computed or any file is
                    // deleted.
                    if (!Directory.Exists(exportUncPath))
                    {
                        LogPathNotFound();
                        Logger.Error(string.Format("Pdf Export Job Error. File path not found: {0}, FireTime: {1}.  Please also check your network credentials. Device/ Template name: {2}", exportUncPath, FireTime.ToFullString(), DeviceTemplateName));
                        jobStatus = AutomaticExecutedInfoKey.ErrorFilePathNotFoundError;
                        return false;
                    }

                    // periods holds what to export; in batch mode batchIds grows alongside it, so
                    // index i of both refers to the same batch.
                    var periods = new List<IPeriod>();
                    var executedJobs = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.PdfExport);
                    var batchIds = new List<IBatch>();

                    // Batch mode exports whole batches; otherwise the window comes from the
                    // trigger and FireTime.
                    if (ExistsBatchSettings(template))
                    {
                        var batches = DbAdapter.GetAllBatchesFromTemplate(template);
                        var batchJobs = DbAdapter.GetExecutedBatchJobsById(pdfExportSettings.Id);

                        // missing batch export if FindLastMissedActiv was choosen
                        if (executedJobs != null && executedJobs.IsFindLastMissedActiv)
                        {
                            foreach (var currentBatch in batches)
                            {
                                // With missed-export recovery on, every batch that has no
                                // executed-batch record for this job is queued, oldest to newest
                                // as the adapter returns them.
                                if (batchJobs.Exists(b => b.BatchId == currentBatch.DatabaseId))
                                {
                                    continue;
                                }

                                periods.Add(new Period(currentBatch.StartTime, currentBatch.StopTime));
                                batchIds.Add(currentBatch);
                            }
                        }
                        else
                        {
                            // Without recovery, every batch is marked as executed and only the
                            // last one is queued, so earlier batches are never exported by a later
                            // run.
                            for (var i = 0; i < batches.Count; i++)
                            {
                                DbAdapter.InsertExecutedBatchJob(new AutomaticExecutedBatchJob {
                                    BatchId = batches[i].DatabaseId,
                                    JobId = pdfExportSettings.Id
                                });
                            }

                            // The last element of the adapter's list is treated as the newest
                            // batch.
                            var lastBatch = batches[batches.Count - 1];
                            periods.Add(new Period(lastBatch.StartTime, lastBatch.StopTime));
                            batchIds.Add(lastBatch);
                        }
                    }
                    else
                    {
                        var from = triggerHelper.GetStartTime(FireTime, pdfExportSettings.Timespan, pdfExportSettings.TimeSpanType);
                        var to = triggerHelper.GetStopTime(FireTime, pdfExportSettings.TimeSpanType);
                        // Length of one export window, used to cut the missed time range into
                        // periods of the same length.
                        var timespan = to - from;

                        if (executedJobs != null && executedJobs.IsFindLastMissedActiv)
                        {
                            // The executed-job record stores its last run as ticks, hence the long
                            // constructor.
                            var previousFireTime = new DateTime(executedJobs.Last);
                            if (!IsLastExportSucceeded(FireTime, NextFireTime, previousFireTime))
                            {
                                // In Override mode missed periods are not rebuilt; only the
                                // current window below is exported.
                                if (pdfExportSettings.FileExportMode != ExportFileHandling.Override)
                                {
                                    // Replaces the empty list with the missed windows; the current
                                    // window is appended after them, so missed exports run first.
                                    periods = GetAllMissingExports(FireTime, NextFireTime, previousFireTime, timespan);
                                    periods.ForEach(p => {
                                        string logMessage = string.Format("Pdf export from {0} to {1} is missing and will now {2} be repeated. \n", p.StartTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")), p.StopTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")), FireTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")));
                                        Logger.Info(logMessage);
                                    });
                                }
                            }
                        }

                        // The current window is always exported in time mode, whatever the
                        // recovery branch did.
                        periods.Add(new Period(from, to));
                    }

                    // Reached in batch mode when every batch already has an executed record.
                    if (periods.Count <= 0)
                    {
                        LogNoDataAvailable();
                        Logger.Error(string.Format("Pdf Export Job. There are no values to export. Path: {0}, FireTime: {1}, Template: {2}. Maybe there was a configuration change on the device or the template does not contain the batch information.", exportUncPath, FireTime.ToFullString(), DeviceTemplateName));
                        jobStatus = AutomaticExecutedInfoKey.NoValuesToExport;
                        return false;
                    }

                    // Computed once for all periods; it controls naming and whether an existing
                    // file is deleted.
                    var exportMode = ToFdmExportMode(pdfExportSettings.FileExportMode);

                    // Pfd Einstellungen aus der Datenbank an das Template übergeben
                    var settings = new PrinterSettings();
                    // The PDF layout is stored as Base64 in the settings; malformed data throws
                    // here and the run ends as JobAborted.
                    settings.Deserialize(new Jalvirio.Shared.Serialization.SerializationReader(new MemoryStream(Convert.FromBase64String(pdfExportSettings.LayoutSettings))));
                    template.PdfSetting = settings;                                                         

                    // One PDF per period, run one after another; a failed period is logged and the
                    // loop goes on with the next one.
                    for (var i = 0; i < periods.Count; i++)
                    {
                        // Held while one period is started, so Release cannot run between the
                        // IsReleased check and the PrintToPdf call.
                        lock (this)
                        {
                            // A released job stops before the next period and still returns true,
                            // with the history set to JobIsReleased.
                            if (IsReleased)
                            {
                                Logger.Info(string.Format("Pdf Export Job Is Released. Id: {0}, FireTime: {1}, Template:{2}", Id, FireTime.ToFullString(), DeviceTemplateName));
                                jobStatus = AutomaticExecutedInfoKey.JobIsReleased;
                                return true;
                            }

                            // Any queued batch means batch mode for every period; in time mode the
                            // batches that fall in the period are looked up.
                            var isBatchTriggered = batchIds.Count > 0;
                            var currentBatches = isBatchTriggered ? new List<IBatch> { batchIds[i] } : DbAdapter.GetAllBatchesFromTemplate(template, periods[i]);
                            
                            var outputSettings = new OutputSettings(currentBatches) { ReportSelection = PrintServiceReportSelectionType.AllRelevant, ShowPreviewDialog = false };
                            // Names use the current time, not the period's start, so missed
                            // periods exported in one run differ only by the one-second pause at
                            // the end of the loop.
                            var fileName = isBatchTriggered ? GetBatchFileName(pdfExportSettings.FileName, DateTime.Now, exportMode, currentBatches[0]) : GetFileName(pdfExportSettings.FileName, DateTime.Now, exportMode);
                            var pdfFileName = Path.Combine(exportUncPath, fileName);
                            
                            // In Override mode an existing file with the same name is deleted
                            // first; if deletion fails the print still runs.
                            if (exportMode == FileExportMode.Override)
                            {
                                DeleteFile(exportUncPath, fileName, isBatchTriggered, currentBatches);
                            }

                            // automatic jobHistory
                            if (isBatchTriggered)
                            {
                                // The batch is marked as executed before printing, so a failed
                                // print does not cause this batch to be retried by recovery.
                                DbAdapter.InsertExecutedBatchJob(new AutomaticExecutedBatchJob {
                                    BatchId = batchIds[i].DatabaseId,
                                    JobId = pdfExportSettings.Id
                                });
                            }
                            // Recorded before printing, so LogSuccessful lists the file even if
                            // this call is the one whose wait fails later in the run.
                            _fileNames.Add(pdfFileName);

                            var templates = new List<IVisualizationTemplate> { template };
                            var periodsForExport = new List<IPeriod> { periods[i] };
                            // The call returns before the PDF is done; completion or failure
                            // arrives through the Progress and ActionFailed events.
                            printService.PrintToPdf((IEnumerable<IVisualizationTemplate>)templates, periodsForExport, pdfFileName, outputSettings);
                        }

                        // The wait runs outside the lock, so Release can take it meanwhile; a
                        // false result marks the run as failed without ending the loop.
                        if (!WaitForEvent())
                        {
                            LogNoDataAvailable();
                            Logger.Error(string.Format("Error With Pdf Export Job. ExportTo Error. Id: {0}, FireTime: {1}, Template: {2}", Id, FireTime.ToFullString(), DeviceTemplateName));
                            jobStatus = AutomaticExecutedInfoKey.PrintServiceFatalError;
                            IsExportErrorOccurred = true;
                        }

                        // to have some difference between pdf files
                        System.Threading.Thread.Sleep(1001 - DateTime.Now.Millisecond); 
                    }

                    // Success entries are written only if no period failed, whether the failure
                    // came through the wait or through ActionFailed.
                    if (!IsExportErrorOccurred)
                    {
                        LogSuccessful();
                        Logger.Info(string.Format("Successfully executed Pdf Export Job. Id: {0}, FireTime: {1}, Template: {2}", Id, FireTime.ToFullString(), DeviceTemplateName));
                    }
                    else
                    {
                        Logger.Error(string.Format("Error With Pdf Export Job. Id: {0}, FireTime: {1}, Template: {2}", Id, FireTime.ToFullString(), DeviceTemplateName));
                        jobStatus = AutomaticExecutedInfoKey.ErrorExportingPdf;
                    }

                    // Returns from inside the using block, so the mapped path is released before
                    // the finally block writes the history.
                    return !IsExportErrorOccurred;
                }
            }
            catch (Exception exception)
            {
                // Any exception, for example from the database or the layout data, ends the run as
                // JobAborted.
                LogNoDataAvailable();
                Logger.Error(exception, string.Format("Error With Pdf Export Job. Id: {0}, FireTime: {1}, Template: {2}, Message: {3}", Id, FireTime.ToFullString(), DeviceTemplateName, exception));
                jobStatus = AutomaticExecutedInfoKey.JobAborted;
            }
            finally
            {
                // Runs on every exit, including the early returns, so each run leaves exactly one
                // history update with the last jobStatus.
                UpdateExecutedJobHistory(resultCode, jobStatus);
            }
            
            return false;
        }

        /// <summary>
        /// The get log entry identity.
        /// </summary>
        /// <returns>
        /// The System.String.
        /// </returns>
        public override string GetLogEntryIdentity()
        {
            // Uses the configured FilePath, not the mapped UNC path.
            return string.Format("Type: Pdf export, Template: {0}, File: {1}", pdfExportSettings.DeviceTemplateName, Path.Combine(pdfExportSettings.FilePath, pdfExportSettings.FileName));
        }
        
        public override string ToString()
        {
            // The value labelled ArchivAccess is the print service instance.
            return string.Format("{0}, ExportSettings: {1}, ArchivAccess: {2}, IsExportErrorOccurred: {3}", base.ToString(), pdfExportSettings, printService, IsExportErrorOccurred);
        }

        /// <summary>
        /// Removes an existing file of that name before an Override export; a failed delete adds a
        /// path-not-found entry (if none exists yet) and an error log line.
        /// </summary>
        private void DeleteFile(string filePath, string fileName, bool isBatchTriggered, List<IBatch> batches)
        {
            string file;
            if (ExistsFile(fileName, filePath, isBatchTriggered, batches, out file))
            {
                if (!TryToDelete(file))
                {
                    LogPathNotFound();
                    Logger.Error(string.Format("Error With Pdf Export Job. Can't delete file: {0}, FireTime: {1}", file, FireTime.ToFullString()));
                }
            }
        }

        /// <summary>
        /// Returns the first file in the top folder that matches fileName as a search pattern, with
        /// its full path in filePath. Empty name or path gives false and an empty filePath.
        /// </summary>
        private bool ExistsFile(string fileName, string path, bool isBatchTriggered, List<IBatch> batches, out string filePath)
        {
            filePath = string.Empty;

            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(path))
            {
                return false;
            }

            if (isBatchTriggered)
            {
                // Directory.GetFiles throws if the folder is missing; Execute catches this and
                // ends the run as JobAborted.
                var fileNames = Directory.GetFiles(path, fileName, SearchOption.TopDirectoryOnly);
                foreach (var name in fileNames)
                {
                    filePath = Path.Combine(path, name);
                    return true;
                }
            }
            else
            {
                var fileNames = Directory.GetFiles(path, fileName, SearchOption.TopDirectoryOnly);
                foreach (var name in fileNames)
                {
                    filePath = Path.Combine(path, name);
                    return true;
                }
            }

            return false;
        }

        private bool IsSpecialExternName(Common.Interfaces.BusinessEntities.IBatch batch)
        {
            // Special batch naming needs both a batch and a positive naming mask; zero or a
            // negative value keeps the timestamp-only naming.
            return batch != null && pdfExportSettings.Batchnaming > 0;
        }

        private bool IsBatchKeyEnabled(int value, PdfBatchNamingKeys key)
        {
            // All bits of the key must be set: for a mask of 5 (binary 101), a key worth 4 gives
            // true and a key worth 2 gives false.
            return (value & (int)key) == (int)key;
        }
    }
}
