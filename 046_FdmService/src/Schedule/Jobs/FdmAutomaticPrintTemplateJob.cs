/*
 * Runs one scheduled automatic job that prints a visualization template to a configured printer.
 * The constructor builds the access control, audit trail, topology and print services, subscribes
 * to print failures, and makes sure a serialized printer layout is stored. The scheduler asks
 * IsExecutable before it calls Execute; both lock the same instance. IsExecutable checks the
 * template against device configurations and batch data. Execute turns batches or a time window
 * into periods and prints each one, while the ActionFailed handler records the outcome in shared
 * fields. That outcome then decides whether a success entry or an error entry is added to
 * LogEntries.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.OptionService;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.PrintService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.TopologyService;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using System.Collections.Generic;
using System.Drawing.Printing;
using PrinterSettings = Jalvirio.Fdm.Common.BusinessEntities.PrinterSettings;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Web.Services.Protocols;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Shared.Serialization;
using System.Linq;
using Jalvirio.Fdm.Automatic.Resources;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
    /// <summary>
    /// Class which implements the printing Template target of the automatic mode.
    /// </summary>
    public sealed class FdmAutomaticPrintTemplateJob : FdmAutomaticExportJobBase
    {
        /// <summary>
        /// Available printer erros
        /// </summary>
        private enum PrinterError
        {
            /// <summary>
            /// Kinds of failure recorded for one run; None means nothing has been recorded yet, and
            /// only the first non-None value is kept.
            /// </summary>
            None = 0,
            Error = 1,
            NoDataAvailable = 2,
            TooManyDataAvailable = 3
        }

        /// <summary>
        /// PrintSettings to print the template
        /// </summary>
        private readonly FdmDbAutomaticPrintJob printSettings;

        /// <summary>
        /// OptionService Instance
        /// </summary>
        private readonly OptionService optionService;

        /// <summary>
        /// PrintService Instance
        /// </summary>
        private readonly PrintService printService;

        /// <summary>
        /// AuditTrail Instance
        /// </summary>
        private readonly AuditTrailService auditTrailService;

        /// <summary>
        /// AccessControlService instance
        /// </summary>
        private readonly IAccessControlService _accessControlService;

        /// <summary>
        /// Holds the first failure seen in this instance; SetPrinterError writes it and LogErrors
        /// reads it to choose the log text.
        /// </summary>
        private PrinterError _printerError = PrinterError.None;

        /// <summary>
        /// State of the print error
        /// </summary>
        private bool hasPrintSucceeded = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="FdmAutomaticPrintTemplateJob"/> class.
        /// </summary>
        /// <param name="settings">FdmDbAutomaticJobBase class instance</param>
        /// <param name="dbAdapter">FdmDatabaseAdapter class instance</param>
        /// <param name="startTime">datetime, which contains the time of the next fire event.</param>
        /// <param name="fireTime">datetime, which contains the time of the last and/or current fire time event</param>
        /// <param name="nextFireTime">datetime, which contains the time of the next fire event</param>
        /// <param name="previousFireTime">datetime, which contains the time of the next fire event or null</param>
        public FdmAutomaticPrintTemplateJob(FdmDbAutomaticJobBase settings, FdmDatabaseAdapter dbAdapter, DateTime startTime, DateTime fireTime, DateTime nextFireTime, DateTime? previousFireTime)
            : base(settings, dbAdapter, startTime, fireTime, nextFireTime, previousFireTime)
        {
            // Any settings object that is not an FdmDbAutomaticPrintJob becomes null here, and the
            // constructor then stops with an exception.
            printSettings = settings as FdmDbAutomaticPrintJob;

            if (printSettings == null)
            {
                throw Logger.Fatal(new Exception("FdmAutomaticPrintTemplateJob Invalid Arguments."));
            }

            // The services are created in dependency order: audit trail needs access control,
            // topology needs both, and the print service needs all of them.
            optionService = new OptionService();
            _accessControlService = new AutomaticAccessControlService(dbAdapter.Service, false);
            auditTrailService = new AuditTrailService(DbAdapter.Service, _accessControlService);
            TopologyService topologyService = new TopologyService(dbAdapter.Service, auditTrailService, _accessControlService);

            printService = new PrintService(DbAdapter.Service, optionService, _accessControlService, auditTrailService, topologyService);
            // Print results reach this job only through this event; Release removes the handler
            // again.
            printService.ActionFailed += ActionFailed;
            ErrorId = InterProcessErrorMessage.ErrorIds.PrintError;

            // Runs last because it reads and writes printSettings, which must already be assigned.
            UpdateToLayoutSaving();
        }

        /// <summary>
        /// Resolves a configured name to System.Drawing printer settings, or null when the name is
        /// empty or cannot be resolved.
        /// </summary>
        private System.Drawing.Printing.PrinterSettings GetPrinterSettings(string printerName)
        {
            if (string.IsNullOrEmpty(printerName))
            {
                return null;
            }

            // The comparison is an exact, case-sensitive match against the names of installed
            // printers.
            foreach (string name in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                if (!printerName.Equals(name))
                {
                    continue;
                }

                return new System.Drawing.Printing.PrinterSettings { PrinterName = name };
            }

            // A name that is not installed but starts with two backslashes is still accepted, for
            // example a network printer path, and is passed through unchanged.
            if (printerName.StartsWith(@"\\"))
            {
                return new System.Drawing.Printing.PrinterSettings { PrinterName = printerName };
            }

            return null;
        }

        /// <summary>
        /// Check if the current device template equals the saved device template.
        /// </summary>
        /// <returns></returns>
        private bool HasDeviceConfigurationChanged()
        {
            // Any failure to read devices or the template counts as a change, so the caller takes
            // the path that reloads the job settings.
            List<Device> devices = DbAdapter.GetDevicesFromTemplate(DeviceTemplateId);

            if (devices == null || devices.Count <= 0)
            {
                Logger.Error("FdmAutomaticPrintExportJob.HasDeviceConfigurationChanged devices == null.");
                return true;
            }

            Dictionary<Device, List<FdmAutomaticConfigurartion>> deviceConfigurations = new Dictionary<Device, List<FdmAutomaticConfigurartion>>();
            foreach (Device device in devices)
            {
                List<FdmAutomaticConfigurartion> deviceConfigs = DbAdapter.GetDeviceConfigurationsFromDevice(device);

                if (deviceConfigs == null)
                {
                    Logger.Error("FdmAutomaticPrintExportJob.HasDeviceConfigurationChanged deviceConfigs == null.");
                    // A device whose configuration list is null is skipped rather than counted as
                    // a change.
                    continue;
                }

                deviceConfigurations.Add(device, deviceConfigs);
            }
            
            List<FdmAutomaticConfigurartion> currentConfigurations = new List<FdmAutomaticConfigurartion>();
            foreach (KeyValuePair<Device, List<FdmAutomaticConfigurartion>> pair in deviceConfigurations)
            {
                // GetCurrentConfiguration chooses one configuration from each device's list; a
                // null result adds nothing to the comparison.
                FdmAutomaticConfigurartion configuration = GetCurrentConfiguration(pair.Value);
                if(configuration != null)
                {
                    currentConfigurations.Add(configuration);
                }
            }

            IVisualizationTemplate template = DbAdapter.GetTemplate(DeviceTemplateId);
            if (template == null)
            {
                Logger.Error("FdmAutomaticPrintExportJob.HasDeviceConfigurationChanged template == null.");
                return true;
            }

            // The template is out of date when any current configuration's database id is missing
            // from its template data. For example, current ids 5 and 9 against template ids 5 and
            // 7 return true when 9 is checked.
            foreach (FdmAutomaticConfigurartion configuration in currentConfigurations)
            {
                // We compare the templates with configurations by means of the database id
                if (!((List<ITemplateData>)template.TemplateData).Exists(d => d.ConfigurationDatabaseId == configuration.DatabaseId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Update item LayoutSettings, if it's empty
        /// </summary>
        private void UpdateToLayoutSaving()
        {
            // A layout that is already stored is never replaced, so later changes to the printer
            // name do not affect it.
            if (!String.IsNullOrEmpty(printSettings.LayoutSettings))
            {
                return;
            }

            if (String.IsNullOrEmpty(printSettings.PrinterName))
            {
                Logger.Error("Automatic print job: Update to layout saving fails because of unknown printer. Name: {0}. Please update the print settings.", printSettings.PrinterName);
                return;
            }

            // GetPrinterSettings can return null for an unknown printer; the wrapper is then
            // serialized with null Settings, and PrinterName later falls back to the configured
            // name.
            PrinterSettings settings = new PrinterSettings
            {
                Settings = GetPrinterSettings(printSettings.PrinterName)
            };

            MemoryStream stream = new MemoryStream();
            // The stream is written with format version 1.0, and PrinterName and Execute read it
            // back with SerializationReader.
            settings.Serialize(new SerializationWriter(stream, new Version(1, 0)));

            // Stored as Base64 text so the binary layout fits in the string LayoutSettings field;
            // it is decoded again with Convert.FromBase64String.
            printSettings.LayoutSettings = Convert.ToBase64String(stream.ToArray());
        }

        /// <summary>
        /// Set the printer error state
        /// </summary>
        /// <param name="printerError">PrinterError</param>
        private void SetPrinterError(PrinterError printerError)
        {
            // The first error wins. If NoDataAvailable is set and Error is reported later,
            // _printerError stays NoDataAvailable.
            if (_printerError != PrinterError.None)
            {
                return;
            }

            _printerError = printerError;
        }

        /// <summary>
        /// Log the current errors
        /// </summary>
        private void LogErrors()
        {
            // None has no case, so nothing is logged when no error was recorded.
            switch (_printerError)
            {
                case PrinterError.NoDataAvailable:
                    LogNoDataAvailable();
                    break;

                case PrinterError.Error:
                    LogPrinterError();
                    break;

                case PrinterError.TooManyDataAvailable:
                    LogTooManyDataAvailable();
                    break;
            }
        }

        #region Logging
        private void LogPrinterError()
        {
            // Every log entry shows the same window: the start is taken from FireTime and the
            // configured span, and the stop from FireTime and the span type.
            DateTime startTime = triggerHelper.GetStartTime(FireTime, printSettings.TimeSpan, printSettings.TimeSpanType);
            DateTime stopTime = triggerHelper.GetStopTime(FireTime, printSettings.TimeSpanType);

            // InvariantCulture keeps the formatting of the placeholders in the resource template
            // independent of the service's locale.
            String log = String.Format(CultureInfo.InvariantCulture, Resources.LogEntries.PrintTemplateJobPrinterError, PrinterName, DeviceTemplateName, startTime.ToFullString(), stopTime.ToFullString());
            // The entry is an error that carries a remedy text, and it is tied to this job's Id
            // and FireTime.
            LogEntry entry = new LogEntry(log, LogEntryType.Error, Id, FireTime, Resources.LogEntries.PrintTemplateJobPrinterErrorRemedy);

            LogEntries.Add(entry);
        }

        private void LogNoDataAvailable()
        {
            DateTime startTime = triggerHelper.GetStartTime(FireTime, printSettings.TimeSpan, printSettings.TimeSpanType);
            DateTime stopTime = triggerHelper.GetStopTime(FireTime, printSettings.TimeSpanType);

            String log = String.Format(CultureInfo.InvariantCulture, Resources.LogEntries.PrintTemplateJobNoDataAvailable, PrinterName, DeviceTemplateName, startTime.ToFullString(), stopTime.ToFullString());
            LogEntry entry = new LogEntry(log, LogEntryType.Error, Id, FireTime, Resources.LogEntries.PrintTemplateJobNoDataAvailableRemedy);

            LogEntries.Add(entry);
        }

        private void LogTooManyDataAvailable()
        {
            DateTime startTime = triggerHelper.GetStartTime(FireTime, printSettings.TimeSpan, printSettings.TimeSpanType);
            DateTime stopTime = triggerHelper.GetStopTime(FireTime, printSettings.TimeSpanType);

            String log = String.Format(CultureInfo.InvariantCulture, Resources.LogEntries.PrintTemplateJobTooManyDataAvailable, PrinterName, DeviceTemplateName, startTime.ToFullString(), stopTime.ToFullString());
            LogEntry entry = new LogEntry(log, LogEntryType.Error, Id, FireTime, Resources.LogEntries.PrintTemplateJobTooManyDataAvailableRemedy);

            LogEntries.Add(entry);
        }

        private void LogSuccessful()
        {
            DateTime startTime = triggerHelper.GetStartTime(FireTime, printSettings.TimeSpan, printSettings.TimeSpanType);
            DateTime stopTime = triggerHelper.GetStopTime(FireTime, printSettings.TimeSpanType);

            String log = String.Format(CultureInfo.InvariantCulture, Resources.LogEntries.PrintTemplateJobSuccessful, PrinterName, DeviceTemplateName, startTime.ToFullString(), stopTime.ToFullString());
            // A success entry passes null where the error entries pass a remedy text.
            LogEntry entry = new LogEntry(log, LogEntryType.Successful, Id, FireTime, null);

            LogEntries.Add(entry);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Decodes LayoutSettings again on every read and prefers the printer name stored in the
        /// layout over the one in the job settings.
        /// </summary>
        private string PrinterName
        {
            get
            {
                PrinterSettings printerSettings = new PrinterSettings();
                printerSettings.Deserialize(new SerializationReader(new MemoryStream(Convert.FromBase64String(printSettings.LayoutSettings))));

                return printerSettings.Settings != null ? 
                    printerSettings.Settings.PrinterName : printSettings.PrinterName;
            }
        }

        /// <summary>
        /// Determines, whether the job is executable or not.
        /// The service checks this before executing operator.
        /// </summary>
        public override bool IsExecutable
        {
            get
            {
                // Locks on the instance, which is also the lock that the Synchronized attribute on
                // Execute uses, so the check and the run never overlap on one job.
                lock (this)
                {
                    try
                    {
                        // Entries from an earlier check or run are cleared so that each evaluation
                        // starts with an empty log list.
                        LogEntries.Clear();

                        // Can never happen (Workaround for testing)
                        if (printSettings == null || printSettings.Template == null || printSettings.Trigger == null)
                        {
                            Logger.Error("FdmAutomaticPrintTemplateJob.IsExecutable Settings Invalid.");
                            UpdateExecutedJobHistory(AutomaticExecutedInfoKey.TemplateDeserializeError);

                            return false;
                        }

                        // A change only adds a warning; the job still runs, after switching to the
                        // template that is currently stored for the job if that template differs.
                        if (HasDeviceConfigurationChanged())
                        {
                            Logger.Warn(
                                $"The current Print job will be executed with a template (Name: {DeviceTemplateName}) " +
                                $"which is out of date because of some device configuration changes. The template will be updated automatically. It is possible" +
                                $" that not all values are exported. Please check this and maybe do a manualy export. FireTime: {FireTime.ToFullString()}");

                            // The job is read again from the database by Id to see whether its
                            // template was reassigned since this instance was built.
                            FdmDbAutomaticPrintJob actual = (FdmDbAutomaticPrintJob)DbAdapter.GetAutomaticJobById<FdmDbAutomaticPrintJob>(printSettings.Id);

                            if (actual != null && actual.DeviceTemplateId != printSettings.DeviceTemplateId)
                            {
                                // Both id and name are updated so that later loads and log
                                // messages refer to the same template.
                                DeviceTemplateId = actual.DeviceTemplateId;
                                DeviceTemplateName = actual.DeviceTemplateName;
                            }
                        }

                        // Read once and used by both batch checks below.
                        bool existsBatchDatas = ExistsNewBatchTemplateValues(DeviceTemplateId);

                        // A batch-triggered job with no new batch values is refused with the
                        // JobInvalidNoBatchDatas history key.
                        if (triggerHelper.IsBatchTriggered && !existsBatchDatas)
                        {
                            SetPrinterError(PrinterError.NoDataAvailable);
                            Logger.Warn($"There are no batch values available in the database for the specified template. Therefore the Print export can not be executed. Template: {DeviceTemplateName}");
                            UpdateExecutedJobHistory(AutomaticExecutedInfoKey.JobInvalidNoBatchDatas);

                            return false;
                        }

                        // A template that has batch settings but no new batch values is also
                        // refused, under the separate key NoNewBatchDatasAvailable.
                        if (ExistsBatchSettings(DeviceTemplateId) && !existsBatchDatas)
                        {
                            SetPrinterError(PrinterError.NoDataAvailable);
                            Logger.Warn($"There are no batch values available to export. Therefore the print output will not start. Template: {DeviceTemplateName}");
                            UpdateExecutedJobHistory(AutomaticExecutedInfoKey.NoNewBatchDatasAvailable);

                            return false;
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any exception during the check refuses execution and records a generic
                        // Error plus the PrintJobDepricated history key.
                        SetPrinterError(PrinterError.Error);
                        Logger.Error($"FdmAutomaticPrintTemplateJob.IsExecutable Error. Message: {exception.Message}");
                        UpdateExecutedJobHistory(AutomaticExecutedInfoKey.PrintJobDepricated);

                        return false;
                    }
                }

                return true;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Executes the actual print operation on the specified printer
        /// </summary>
        /// <returns>True if the job has been executed with success or a wanted state, otherwise FALSE</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool Execute()
        {
            // Each return path sets infoKey first, and the finally block writes it to the
            // execution history whether the method returns, fails or throws.
            AutomaticExecutedInfoKey infoKey = AutomaticExecutedInfoKey.Default;
            int executedJobId = 0;

            try
            {
                // An inactive job counts as a wanted state: it returns true without printing and
                // records JobIsInactiv.
                if (!printSettings.Activ)
                {
                    Logger.Info($"Print Template Job Is Not Activ. Id: {Id}, FireTime: {FireTime.ToFullString()}, Template Id:{DeviceTemplateId}, Template Name: {DeviceTemplateName}");

                    infoKey = AutomaticExecutedInfoKey.JobIsInactiv;
                    return true;
                }

                base.Execute();

                // The template is loaded again from the database using DeviceTemplateId, which
                // IsExecutable may have just changed.
                IVisualizationTemplate template = DbAdapter.GetTemplate(DeviceTemplateId);

                if (template == null)
                {
                    SetPrinterError(PrinterError.Error);
                    Logger.Error($"Print Job Template Not Found! Template Id: {DeviceTemplateId}, Template Name: {DeviceTemplateName},  FireTime: {FireTime.ToFullString()}");

                    infoKey = AutomaticExecutedInfoKey.TemplateDeserializeError;
                    return false;
                }

                PrinterSettings printerSettings = new PrinterSettings();
                // Applies the stored printer layout to the template, so printing uses the
                // serialized printer settings and not a printer looked up by name.
                printerSettings.Deserialize(new SerializationReader(new MemoryStream(Convert.FromBase64String(printSettings.LayoutSettings))));
                template.PrinterSetting = printerSettings;

                List<IPeriod> periods = new List<IPeriod>();
                List<IBatch> batches = new List<IBatch>();

                // With batch settings, the periods come from batch start and stop times; otherwise
                // one period is derived from the fire time.
                if (ExistsBatchSettings(template))
                {
                    List<IBatch> allBatches = DbAdapter.GetAllBatchesFromTemplate(template);
                    List<IAutomaticExecutedBatchJob> executedBatchJobs = DbAdapter.GetExecutedBatchJobsById(printSettings.Id);

                    IAutomaticExecutedJobs executedJobs = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.PrintTemplate);

                    // Missed-batch mode prints every batch that has no executed-batch record for
                    // this job, so batches skipped by earlier runs are caught up.
                    if (executedJobs != null && executedJobs.IsFindLastMissedActiv)
                    {
                        foreach (IBatch currentBatch in allBatches)
                        {
                            if (!executedBatchJobs.Exists(b => b.BatchId == currentBatch.DatabaseId))
                            {
                                periods.Add(new Period(currentBatch.StartTime, currentBatch.StopTime));
                                batches.Add(currentBatch);
                            }
                        }
                    }
                    else
                    {
                        // Without missed-batch mode, every existing batch is marked as executed
                        // and only the last batch in the list is printed.
                        for (int i = 0; i < allBatches.Count; i++)
                        {
                            DbAdapter.InsertExecutedBatchJob(new AutomaticExecutedBatchJob { BatchId = allBatches[i].DatabaseId, JobId = printSettings.Id });
                        }

                        IBatch batch = allBatches[allBatches.Count - 1];
                        periods.Add(new Period(batch.StartTime, batch.StopTime));
                        batches.Add(batch);
                    }
                }
                else
                {
                    // A time-triggered run prints one window. The start is taken from FireTime and
                    // the span settings, and the stop from FireTime and the span type.
                    DateTime startTime = triggerHelper.GetStartTime(FireTime, printSettings.TimeSpan, printSettings.TimeSpanType);
                    DateTime stopTime = triggerHelper.GetStopTime(FireTime, printSettings.TimeSpanType);

                    periods.Add(new Period(startTime, stopTime));
                }

                // Can only be reached in missed-batch mode when every batch is already recorded,
                // because the other paths always add one period.
                if (periods.Count <= 0)
                {
                    SetPrinterError(PrinterError.NoDataAvailable);
                    Logger.Error($"Print error. There are no values available. Maybe there was a configuration change on the device! Template: {DeviceTemplateName}");

                    infoKey = AutomaticExecutedInfoKey.NoDataAvailable;
                    return (hasPrintSucceeded = false);
                }

                for (int i = 0; i < periods.Count; i++)
                {
                    // When batches were chosen, periods and batches have the same index; otherwise
                    // the batches inside each period are asked from the database.
                    bool isBatch = batches.Count > 0;
                    List<IBatch> batch = isBatch ? new List<IBatch> { batches[i] } : DbAdapter.GetAllBatchesFromTemplate(template, periods[i]);
                    // All reports are printed with no preview dialog, because the job runs
                    // unattended.
                    OutputSettings printOutputSettings = new OutputSettings(batch) { ReportSelection = PrintServiceReportSelectionType.AllReports, ShowPreviewDialog = false };
                    // The batch is recorded as executed before printing, so a failed print is not
                    // picked up again by the missed-batch scan.
                    if (isBatch) DbAdapter.InsertExecutedBatchJob(new AutomaticExecutedBatchJob { BatchId = batches[i].DatabaseId, JobId = printSettings.Id }); 

                    // Print reports failures by raising ActionFailed, which can clear
                    // hasPrintSucceeded and set _printerError during this call.
                    printService.Print(template, periods[i].StartTime, periods[i].StopTime, printOutputSettings);
                }

                // The flag reflects every ActionFailed event raised during the loop above; one
                // failed period turns the whole run into an error.
                if (hasPrintSucceeded)
                {
                    LogSuccessful();
                }
                else
                {
                    // The log text follows the first recorded error kind, for example
                    // TooManyDataAvailable.
                    LogErrors();
                    Logger.Error($"Error with Print Template Job. Id: {Id}, FireTime: {FireTime.ToFullString()}, Template: {DeviceTemplateName}");

                    infoKey = AutomaticExecutedInfoKey.PrintError;
                }

                return hasPrintSucceeded;

            }
            catch (Exception exception)
            {
                // An unexpected exception always logs the generic printer error text, whatever
                // kind of error was recorded before it.
                LogPrinterError();

                Logger.Error(exception, $"Print Template Job Error. Id: {Id}, FireTime: {FireTime.ToFullString()}, Message: {exception}, Template: {DeviceTemplateName}");
                infoKey = AutomaticExecutedInfoKey.JobUnkowError;
            }
            finally
            {
                // executedJobId is never changed from 0 in this method, so the history is always
                // updated with 0 and the chosen key.
                UpdateExecutedJobHistory(executedJobId, infoKey);
            }

            return false;
        }

        /// <summary>
        /// Releases the used resources.
        /// </summary>
        /// <returns>True if successful, otherwise false</returns>
        public override bool Release()
        {
            // Takes the same instance lock as IsExecutable and Execute, so resources are not
            // released while a check or run holds it.
            lock (this)
            {
                try
                {
                    base.Release();

                    if (printService != null)
                    {
                        // Unsubscribing releases the print service's reference to this job through
                        // the event.
                        printService.ActionFailed -= ActionFailed;
                    }

                    // The access control service is created by this job, so the job disposes it
                    // here.
                    _accessControlService?.Dispose();

                    return true;
                }
                catch (Exception exception)
                {
                    Logger.Error(exception, $"FdmAutomaticPrintTemplateJob.Dispose General Error. FireTime: {FireTime.ToFullString()}");
                }
            }

            // Reached only when something in the cleanup threw.
            return false;
        }

        /// <summary>
        /// Create a identity string which uniquely defines the current print job.
        /// </summary>
        /// <returns>A unique string which contains information for all jobs.</returns>
        public override string GetLogEntryIdentity()
        {
            // Built from the configured template and printer names in the job settings, not from
            // the layout or from a template swapped in by IsExecutable.
            return $"Type: Printer export, Template: {printSettings.DeviceTemplateName}, Printer: {printSettings.PrinterName}";
        }

        /// <summary>
        /// ToString method overriden to add local information to the base output.
        /// </summary>
        /// <returns>(Optional Infomations of the base class + ) printSettings + printService</returns>
        public override string ToString()
        {
            return $"{base.ToString()}, PrintSettings: {printSettings}, PrintService: {printService}";
        }
        #endregion

        #region EventHandler

        /// <summary>
        /// Catch all errors from the print service.
        /// </summary>
        private void ActionFailed(object sender, PrintServiceEventArgs e)
        {
            // Once a failure has cleared the flag, later Success events cannot set it back to
            // true.
            if (hasPrintSucceeded)
            {
                hasPrintSucceeded = e.Status == PrintServiceStatus.Success;
            }

            // Each status maps to an error kind, and any status not listed is treated as a generic
            // Error.
            switch (e.Status)
            {
                case PrintServiceStatus.NoDataAvailable:
                    SetPrinterError(PrinterError.NoDataAvailable);
                    break;

                case PrintServiceStatus.TooManyDataAvailable:
                    SetPrinterError(PrinterError.TooManyDataAvailable);
                    break;

                case PrintServiceStatus.Success:
                    break;

                default:
                    SetPrinterError(PrinterError.Error);
                    break;
            }

            // This line writes at error level for every event, including ones whose status is
            // Success.
            Logger.Error("FdmAutomaticPrintTemplateJob.ActionFailed Error: " + e.Message);
        }
        #endregion
    }
}
