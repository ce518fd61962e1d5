/*
 * Creates CSV, Excel and binary export and import jobs and runs each one either on the calling
 * thread or on a new thread. For CSV and Excel exports, forwarding handlers sit on the job's four
 * events while Execute runs, so this service's subscribers see the job's progress, failure,
 * completion and file-override prompts. The internal Raise methods deliver these same events
 * through the SynchronizationContext captured at construction. They post every event except the
 * override prompt, which is sent and waited on so its answer can be returned. GrantAccessRights
 * assigns the current user to a device's plant node. Obsolete overloads either chain to another
 * overload or build an ExportSettings and a combined path, then run a job the same way.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

using Jalvirio.Fdm.Common.ArchivService.BinaryFile;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.ArchivService
{
    // Must not be sealed due to partial mock in test-code.
    public class ArchivService : IArchivService, IServiceBase
    {
        #region private member

        /// <summary>
        /// Captured once in the constructor so every Raise method marshals to the thread that
        /// created the service, if that thread had a context such as a UI thread. Otherwise the
        /// plain SynchronizationContext is used: its Post queues the delegate to the thread pool
        /// and its Send runs it inline on the calling thread.
        /// </summary>
        private readonly SynchronizationContext m_synchronizationContext;

        #endregion

        #region public events

        /// <summary>
        /// Raised with a progress value in two ways: by forwarding a CSV or Excel job's own
        /// ProgressInfo, or through RaiseProgressEvent, which posts it asynchronously.
        /// </summary>
        public event EventHandler<ArchivingProgressEventArgs> ProgressInfo;

        /// <summary>
        /// When raised through RaiseActionFailedEvent it carries only EventArgs.Empty; forwarded
        /// job events pass on whatever arguments the job supplied.
        /// </summary>
        public event EventHandler<EventArgs> ActionFailed;

        /// <summary>
        /// Delivers the result state and requested period, plus ResultInfo when the three-argument
        /// RaiseActionCompleteEvent overload is used.
        /// </summary>
        public event EventHandler<ArchivingCompleteEventArgs> ActionComplete;

        /// <summary>
        /// Works as a question to the subscriber: a handler sets DoWorkEventArgs.Result, and
        /// RaiseOverrideFileEvent reads it back as a boolean answer after the handler has run.
        /// </summary>
        public event DoWorkEventHandler OverrideExistingFile;

        #endregion //public events

        #region constructor

        public ArchivService(IOptionService optionService, IDatabaseService databaseService, ITopologyService topologyService,
                             IAuditTrailService auditTrailService, IAccessControlService accessControlService)
        {
            // The context must be taken here rather than at raise time, because worker threads
            // started by this class have no SynchronizationContext.Current of their own.
            m_synchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
            // None of the services is checked for null here. GrantAccessRights null-checks
            // TopologyService and AuditTrailService before using them, but calls
            // AccessControlService and DatabaseService directly.
            OptionService = optionService;
            DatabaseService = databaseService;
            TopologyService = topologyService;
            AuditTrailService = auditTrailService;
            AccessControlService = accessControlService;
        }

        #endregion

        #region public ExportToCsv

        /// <summary>
        /// Returns a fixed identifier string that is the same for every instance.
        /// </summary>
        public string Name
        {
            get
            {
                return "Jalvirio.Fdm.Common.ArchivService";
            }
        }

        public void ExportToCsv(IVisualizationTemplate visualizationTemplate, string fullFileName, DateTime beginTimestamp,
                                DateTime endTimestamp, ExportSettings exportSettings)
        {
            // ExportCsvJob takes this service before TopologyService, while ExportExcelJob takes
            // TopologyService first; keep each constructor's argument order when editing.
            var exportJob = new ExportCsvJob(visualizationTemplate, fullFileName, beginTimestamp, endTimestamp, OptionService,
                                             DatabaseService, this, TopologyService, exportSettings, AuditTrailService, AccessControlService);
            // The four forwarding handlers are attached before Execute so every event the job
            // raises while running reaches this service's subscribers. Execute runs on the
            // caller's thread, so the method returns only after the job has finished.
            exportJob.ActionComplete += OnActionComplete;
            exportJob.ActionFailed += OnActionFailed;
            exportJob.OverrideExistingFile += OnOverrideExistingFile;
            exportJob.ProgressInfo += OnProgressInfo;
            exportJob.Execute();
            // Detaching after Execute stops any later event from the job being forwarded. If
            // Execute throws, these lines are skipped and the exception reaches the caller.
            exportJob.ActionComplete -= OnActionComplete;
            exportJob.ActionFailed -= OnActionFailed;
            exportJob.OverrideExistingFile -= OnOverrideExistingFile;
            exportJob.ProgressInfo -= OnProgressInfo;
        }

        public IJobState ExportToCsvAsynchronous(IVisualizationTemplate visualizationTemplate, string fullFileName, DateTime beginTimestamp,
                                                 DateTime endTimestamp, ExportSettings exportSettings)
        {
            // The job is created on the calling thread and returned as the IJobState, so the
            // caller holds the same object the worker thread executes.
            var exportToCsvJob = new ExportCsvJob(visualizationTemplate, fullFileName, beginTimestamp, endTimestamp, OptionService,
                                                  DatabaseService, this, TopologyService, exportSettings, AuditTrailService, AccessControlService);

            var start =
                new ThreadStart(
                    () =>
                        {
                            // Subscription happens inside the thread body, so the handlers are
                            // attached only once the new thread runs. Forwarded events reach
                            // subscribers on whichever thread the job raises them, because the On
                            // handlers do not go through m_synchronizationContext.
                            exportToCsvJob.ActionComplete += OnActionComplete;
                            exportToCsvJob.ActionFailed += OnActionFailed;
                            exportToCsvJob.OverrideExistingFile += OnOverrideExistingFile;
                            exportToCsvJob.ProgressInfo += OnProgressInfo;

                            exportToCsvJob.Execute();

                            exportToCsvJob.ActionComplete -= OnActionComplete;
                            exportToCsvJob.ActionFailed -= OnActionFailed;
                            exportToCsvJob.OverrideExistingFile -= OnOverrideExistingFile;
                            exportToCsvJob.ProgressInfo -= OnProgressInfo;
                        });

            // A new thread does not take over its creator's culture, so both cultures are copied
            // to keep number and date formatting and translated text the same as the caller's. The
            // thread stays a foreground thread, so the process keeps running until the export
            // ends.
            var thread = new Thread(start)
                             {
                                 CurrentCulture = CultureInfo.CurrentCulture,
                                 CurrentUICulture = CultureInfo.CurrentUICulture,
                                 Name = "ExportToCsvAsynchronous"
                             };

            thread.Start();
            // Returned right after Start, before the job has necessarily begun running.
            return exportToCsvJob;
        }

        #endregion

        #region public ExportToExcel

        public void ExportToExcel(IVisualizationTemplate visualizationTemplate, string fullFileName, DateTime beginTimestamp,
                                  DateTime endTimestamp, ExportSettings exportSettings)
        {
            // Follows the same attach, execute and detach sequence as ExportToCsv, but with an
            // ExportExcelJob, whose constructor expects TopologyService before this service.
            var exportJob = new ExportExcelJob(visualizationTemplate, fullFileName, beginTimestamp, endTimestamp,
                                               OptionService, DatabaseService, TopologyService, this, exportSettings, AuditTrailService, AccessControlService);
            exportJob.ActionComplete += OnActionComplete;
            exportJob.ActionFailed += OnActionFailed;
            exportJob.OverrideExistingFile += OnOverrideExistingFile;
            exportJob.ProgressInfo += OnProgressInfo;
            exportJob.Execute();
            exportJob.ActionComplete -= OnActionComplete;
            exportJob.ActionFailed -= OnActionFailed;
            exportJob.OverrideExistingFile -= OnOverrideExistingFile;
            exportJob.ProgressInfo -= OnProgressInfo;
        }

        public IJobState ExportToExcelAsynchronous(IVisualizationTemplate visualizationTemplate, string fullFileName,
                                                   DateTime beginTimestamp, DateTime endTimestamp, ExportSettings exportSettings)
        {
            // Mirrors ExportToCsvAsynchronous with an Excel job; the thread is named
            // "ExportToXlsAsynchronous", the same name the obsolete Excel overload uses.
            var exportToExcelJob = new ExportExcelJob(visualizationTemplate, fullFileName, beginTimestamp, endTimestamp,
                                                      OptionService, DatabaseService, TopologyService, this, exportSettings, AuditTrailService, AccessControlService);

            var start =
                new ThreadStart(
                    () =>
                        {
                            exportToExcelJob.ActionComplete += OnActionComplete;
                            exportToExcelJob.ActionFailed += OnActionFailed;
                            exportToExcelJob.OverrideExistingFile += OnOverrideExistingFile;
                            exportToExcelJob.ProgressInfo += OnProgressInfo;

                            exportToExcelJob.Execute();

                            exportToExcelJob.ActionComplete -= OnActionComplete;
                            exportToExcelJob.ActionFailed -= OnActionFailed;
                            exportToExcelJob.OverrideExistingFile -= OnOverrideExistingFile;
                            exportToExcelJob.ProgressInfo -= OnProgressInfo;
                        });

            var thread = new Thread(start)
                             {
                                 CurrentCulture = CultureInfo.CurrentCulture,
                                 CurrentUICulture = CultureInfo.CurrentUICulture,
                                 Name = "ExportToXlsAsynchronous"
                             };

            thread.Start();
            return exportToExcelJob;
        }

        #endregion

        #region deprecated

        [Obsolete("This method is deprecated. Use ExportToCsv(IVisualizationTemplate, string, PlantNode, PlantNode, DateTime, DateTime, ExportSettings) instead.")]
        public void ExportToCsv(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, bool energyMonitoringFormat)
        {
            // Chains to the nine-parameter overload with ExportTypes.All, showTimeStamp true and
            // attachToExistingFile false.
            ExportToCsv(visualizationTemplate, fileName, dirName, beginTimestamp, endTimestamp, ExportTypes.All, true, false, energyMonitoringFormat);
        }

        [Obsolete("This method is deprecated. Use ExportToCsv(IVisualizationTemplate, string, PlantNode, PlantNode, DateTime, DateTime, ExportSettings) instead.")]
        public void ExportToCsv(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp,
                                DateTime endTimestamp, ExportTypes exportedData, bool showTimeStamp, bool attachToExistingFile, bool energyMonitoringFormat)
        {
            // ExportData and ExportEvents are each true only when every bit of
            // ExportTypes.Measurements or ExportTypes.Events, respectively, is set in
            // exportedData, compared as short values. ReportSelection is fixed to AllDevices, as
            // in every legacy overload.
            var exportSettings = new ExportSettings
                {
                    AppendTimeStamp = showTimeStamp,
                    AppendToExistingFile = attachToExistingFile,
                    ExportData = ((short)exportedData & (short)ExportTypes.Measurements) == (short)ExportTypes.Measurements,
                    ExportEvents = ((short)exportedData & (short)ExportTypes.Events) == (short)ExportTypes.Events,
                    ReportSelection = ReportSelectionType.AllDevices,
                    UseEnergyMonitoringFormat = energyMonitoringFormat
                };

            // Path.Combine joins directory and file name with a separator; for example, "exports"
            // and "day1.csv" give "exports\day1.csv" on Windows. If fileName is already a rooted
            // path, dirName is dropped.
            var fullFileName = System.IO.Path.Combine(dirName, fileName);

            var exportJob = new ExportCsvJob(visualizationTemplate, fullFileName, beginTimestamp, endTimestamp,
                                             OptionService, DatabaseService, this, TopologyService, exportSettings,
                                             AuditTrailService, AccessControlService);
            exportJob.ActionComplete += OnActionComplete;
            exportJob.ActionFailed += OnActionFailed;
            exportJob.OverrideExistingFile += OnOverrideExistingFile;
            exportJob.ProgressInfo += OnProgressInfo;
            exportJob.Execute();
            exportJob.ActionComplete -= OnActionComplete;
            exportJob.ActionFailed -= OnActionFailed;
            exportJob.OverrideExistingFile -= OnOverrideExistingFile;
            exportJob.ProgressInfo -= OnProgressInfo;
        }

        [Obsolete("This method is deprecated. Use ExportToCsv(IVisualizationTemplate, string, PlantNode, PlantNode, DateTime, DateTime, ExportSettings) instead.")]
        public void ExportToCsv(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, bool energyMonitoringFormat)
        {
            // Legacy overloads without timestamps export the whole range of
            // Period.AllDataAvailable, using its StartTime and StopTime as begin and end.
            var allDataAvailablePeriod = Interfaces.BusinessEntities.Period.AllDataAvailable;
            ExportToCsv(visualizationTemplate, fileName, dirName, allDataAvailablePeriod.StartTime, allDataAvailablePeriod.StopTime, energyMonitoringFormat);
        }

        #region Deprecated

        [Obsolete("This method is deprecated. Use ExportToCsvAsynchronous(IVisualizationTemplate, string, string, DateTime, DateTime, bool, bool, bool, bool, bool) instead.")]
        public IJobState ExportToCsvAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, bool energyMonitoringFormat)
        {
            // The chain runs in three steps. This six-parameter form passes exportData and
            // exportEvents as true, the eight-parameter form adds showTimeStamp true and
            // attachToExistingFile false, and the ten-parameter form builds the ExportSettings and
            // starts the thread.
            return ExportToCsvAsynchronous(visualizationTemplate, fileName, dirName, beginTimestamp, endTimestamp, true, true, energyMonitoringFormat);
        }

        [Obsolete("This method is deprecated. Use ExportToCsvAsynchronous(IVisualizationTemplate, string, string, DateTime, DateTime, bool, bool, bool, bool, bool) instead.")]
        public IJobState ExportToCsvAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, bool exportData, bool exportEvents, bool energyMonitoringFormat)
        {
            return ExportToCsvAsynchronous(visualizationTemplate, fileName, dirName, beginTimestamp, endTimestamp, exportData, exportEvents, true, false, energyMonitoringFormat);
        }
        #endregion

        [Obsolete("This method is deprecated. Use ExportToCsvAsynchronous(IVisualizationTemplate, string, PlantNode, PlantNode, DateTime, DateTime, ExportSettings) instead.")]
        public IJobState ExportToCsvAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, bool exportData, bool exportEvents, bool showTimeStamp, bool attachToExistingFile, bool energyMonitoringFormat)
        {
            // The data and event flags arrive here as separate booleans, so no ExportTypes bit
            // test is needed.
            var exportSettings = new ExportSettings
                {
                    AppendTimeStamp = showTimeStamp,
                    AppendToExistingFile = attachToExistingFile,
                    ExportData = exportData,
                    ExportEvents = exportEvents,
                    ReportSelection = ReportSelectionType.AllDevices,
                    UseEnergyMonitoringFormat = energyMonitoringFormat
                };

            var fullFileName = System.IO.Path.Combine(dirName, fileName);

            var exportToCsvJob = new ExportCsvJob(visualizationTemplate, fullFileName, beginTimestamp, endTimestamp,
                                                  OptionService, DatabaseService, this, TopologyService, exportSettings,
                                                  AuditTrailService, AccessControlService);

            // Uses the same thread body as the current asynchronous CSV export: attach inside the
            // thread, execute, then detach.
            var start =
                new ThreadStart(
                    () =>
                        {
                            exportToCsvJob.ActionComplete += OnActionComplete;
                            exportToCsvJob.ActionFailed += OnActionFailed;
                            exportToCsvJob.OverrideExistingFile += OnOverrideExistingFile;
                            exportToCsvJob.ProgressInfo += OnProgressInfo;

                            exportToCsvJob.Execute();

                            exportToCsvJob.ActionComplete -= OnActionComplete;
                            exportToCsvJob.ActionFailed -= OnActionFailed;
                            exportToCsvJob.OverrideExistingFile -= OnOverrideExistingFile;
                            exportToCsvJob.ProgressInfo -= OnProgressInfo;
                        });

            var thread = new Thread(start)
            {
                CurrentCulture = CultureInfo.CurrentCulture,
                CurrentUICulture = CultureInfo.CurrentUICulture,
                Name = "ExportToCsvAsynchronous"
            };

            thread.Start();
            return exportToCsvJob;
        }

        [Obsolete("This method is deprecated. Use ExportToCsvAsynchronous(IVisualizationTemplate, string, PlantNode, PlantNode, DateTime, DateTime, ExportSettings) instead.")]
        public IJobState ExportToCsvAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, bool energyMonitoringFormat)
        {
            var allDataAvailablePeriod = Interfaces.BusinessEntities.Period.AllDataAvailable;
            return ExportToCsvAsynchronous(visualizationTemplate, fileName, dirName, allDataAvailablePeriod.StartTime, allDataAvailablePeriod.StopTime, energyMonitoringFormat);
        }

        [Obsolete("This method is deprecated. Use ExportToExcel(IVisualizationTemplate, string, PlantNode, PlantNode, DateTime, DateTime, ExportSettings) instead.")]
        public void ExportToXls(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp)
        {
            // Chains with showTimeStamp true and attachToExistingFile false.
            ExportToXls(visualizationTemplate, fileName, dirName, beginTimestamp, endTimestamp, true, false);
        }

        [Obsolete("This method is deprecated. Use ExportToExcel(IVisualizationTemplate, string, PlantNode, PlantNode, DateTime, DateTime, ExportSettings) instead.")]
        public void ExportToXls(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp,
                                DateTime endTimestamp, bool showTimeStamp, bool attachToExistingFile)
        {
            // Legacy synchronous Excel exports set both data and events to true and never use the
            // energy monitoring format; only the timestamp and append flags come from the caller.
            var exportSettings = new ExportSettings
                {
                    AppendTimeStamp = showTimeStamp,
                    AppendToExistingFile = attachToExistingFile,
                    ExportData = true,
                    ExportEvents = true,
                    ReportSelection = ReportSelectionType.AllDevices,
                    UseEnergyMonitoringFormat = false
                };

            var fullFileName = System.IO.Path.Combine(dirName, fileName);

            // Builds the job with the Excel constructor's argument order, TopologyService before
            // this service, and runs it on the caller's thread.
            var exportJob = new ExportExcelJob(visualizationTemplate, fullFileName, beginTimestamp, endTimestamp,
                                               OptionService, DatabaseService, TopologyService, this, exportSettings, AuditTrailService, AccessControlService);
            exportJob.ActionComplete += OnActionComplete;
            exportJob.ActionFailed += OnActionFailed;
            exportJob.OverrideExistingFile += OnOverrideExistingFile;
            exportJob.ProgressInfo += OnProgressInfo;
            exportJob.Execute();
            exportJob.ActionComplete -= OnActionComplete;
            exportJob.ActionFailed -= OnActionFailed;
            exportJob.OverrideExistingFile -= OnOverrideExistingFile;
            exportJob.ProgressInfo -= OnProgressInfo;
        }

        [Obsolete("This method is deprecated. Use ExportToExcel(IVisualizationTemplate, string, PlantNode, PlantNode, DateTime, DateTime, ExportSettings) instead.")]
        public void ExportToXls(IVisualizationTemplate visualizationTemplate, string fileName, string dirName)
        {
            // Exports the whole Period.AllDataAvailable range with the default timestamp and
            // append flags of the five-parameter overload.
            var allDataAvailablePeriod = Interfaces.BusinessEntities.Period.AllDataAvailable;
            ExportToXls(visualizationTemplate, fileName, dirName, allDataAvailablePeriod.StartTime, allDataAvailablePeriod.StopTime);
        }

        [Obsolete("This method is deprecated. Use ExportToExcelAsynchronous(IVisualizationTemplate, string, string, DateTime, DateTime, bool, bool, bool, bool) instead.")]
        public IJobState ExportToXlsAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp)
        {
            // The chain runs in three steps. Five parameters set exportData and exportEvents true,
            // seven parameters add showTimeStamp true and attachToExistingFile false, and the
            // nine-parameter form builds the settings and starts the thread.
            return ExportToXlsAsynchronous(visualizationTemplate, fileName, dirName, beginTimestamp, endTimestamp, true, true);
        }

        [Obsolete("This method is deprecated. Use ExportToExcelAsynchronous(IVisualizationTemplate, string, string, DateTime, DateTime, bool, bool, bool, bool) instead.")]
        public IJobState ExportToXlsAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, bool exportData, bool exportEvents)
        {
            return ExportToXlsAsynchronous(visualizationTemplate, fileName, dirName, beginTimestamp, endTimestamp, exportData, exportEvents, true, false);
        }

        [Obsolete("This method is deprecated. Use ExportToExcelAsynchronous(IVisualizationTemplate, string, PlantNode, PlantNode, DateTime, DateTime, ExportSettings) instead.")]
        public IJobState ExportToXlsAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName, DateTime beginTimestamp, DateTime endTimestamp, bool exportData, bool exportEvents, bool showTimeStamp, bool attachToExistingFile)
        {
            // UseEnergyMonitoringFormat is fixed to false; the legacy Excel signatures have no
            // parameter for it.
            var exportSettings = new ExportSettings
                {
                    AppendTimeStamp = showTimeStamp,
                    AppendToExistingFile = attachToExistingFile,
                    ExportData = exportData,
                    ExportEvents = exportEvents,
                    ReportSelection = ReportSelectionType.AllDevices,
                    UseEnergyMonitoringFormat = false
                };

            var fullFileName = System.IO.Path.Combine(dirName, fileName);

            var exportToExcelJob = new ExportExcelJob(visualizationTemplate, fullFileName, beginTimestamp, endTimestamp,
                                                      OptionService, DatabaseService, TopologyService, this, exportSettings,
                                                      AuditTrailService, AccessControlService);

            // The thread body attaches the forwarding handlers, runs the Excel job and detaches
            // them, as in ExportToExcelAsynchronous.
            var start =
                new ThreadStart(
                    () =>
                        {
                            exportToExcelJob.ActionComplete += OnActionComplete;
                            exportToExcelJob.ActionFailed += OnActionFailed;
                            exportToExcelJob.OverrideExistingFile += OnOverrideExistingFile;
                            exportToExcelJob.ProgressInfo += OnProgressInfo;

                            exportToExcelJob.Execute();

                            exportToExcelJob.ActionComplete -= OnActionComplete;
                            exportToExcelJob.ActionFailed -= OnActionFailed;
                            exportToExcelJob.OverrideExistingFile -= OnOverrideExistingFile;
                            exportToExcelJob.ProgressInfo -= OnProgressInfo;
                        });

            var thread = new Thread(start)
                             {
                                 CurrentCulture = CultureInfo.CurrentCulture,
                                 CurrentUICulture = CultureInfo.CurrentUICulture,
                                 Name = "ExportToXlsAsynchronous"
                             };

            thread.Start();
            return exportToExcelJob;
        }

        [Obsolete("This method is deprecated. Use ExportToExcelAsynchronous(IVisualizationTemplate, string, PlantNode, PlantNode, DateTime, DateTime, ExportSettings) instead.")]
        public IJobState ExportToXlsAsynchronous(IVisualizationTemplate visualizationTemplate, string fileName, string dirName)
        {
            // Starts an asynchronous export over the whole Period.AllDataAvailable range, with
            // data and events both exported.
            var allDataAvailablePeriod = Interfaces.BusinessEntities.Period.AllDataAvailable;
            return ExportToXlsAsynchronous(visualizationTemplate, fileName, dirName, allDataAvailablePeriod.StartTime, allDataAvailablePeriod.StopTime);
        }

        [Obsolete("This method is deprecated. Use CancelExportToExcel instead.")]
        public void CancelExportToXls()
        {
        }

        [Obsolete("This method is deprecated. Use CancelExportToCsv instead.")]
        public void CancelExportToCsv()
        {
        }

        #endregion

        #region public ExportToBinary

        public void ExportToBinary(System.Collections.Generic.IList<IDevice> devices, string fileName, string dirName, DateTime beginTimestamp,
                                   DateTime endTimestamp, MaxFileSizeTypes maxFileSize, FileExportMode fileExportMode)
        {
            // A fresh BinaryFileExporter is created for each call and run on the caller's thread.
            // Unlike CSV and Excel, no job events are wired to this service's handlers here; the
            // exporter receives this service itself as an argument.
            var exporter = new BinaryFileExporter(DatabaseService, TopologyService, this, AuditTrailService);
            exporter.ExportToBinary(devices, fileName, dirName, beginTimestamp, endTimestamp, maxFileSize, fileExportMode);
        }

        #region Deprecated

        [Obsolete("This method is deprecated. Use ExportToBinary(IList<IDevice>, string, string, DateTime, DateTime, MaxFileSizeTypes, FileExportMode) instead.")]
        public void ExportToBinary(System.Collections.Generic.IList<IDevice> devices, string fileName, string dirName, MaxFileSizeTypes maxFileSize, FileExportMode fileExportMode)
        {
            // Exports the whole Period.AllDataAvailable range with the given file size limit and
            // mode.
            var allDataAvailablePeriod = Interfaces.BusinessEntities.Period.AllDataAvailable;
            ExportToBinary(devices, fileName, dirName, allDataAvailablePeriod.StartTime, allDataAvailablePeriod.StopTime, maxFileSize, fileExportMode);
        }
        #endregion

        public IJobState ExportToBinaryAsynchronous(System.Collections.Generic.IList<IDevice> devices, string fileName, string dirName,
                                                    DateTime beginTimestamp, DateTime endTimestamp, MaxFileSizeTypes maxFileSize,
                                                    FileExportMode fileExportMode)
        {
            // ExportBinaryJob takes the file name and directory separately instead of a combined
            // path, and receives this service directly; no handlers are attached.
            var exportBinaryFileJob = new ExportBinaryJob(devices, fileName, dirName, beginTimestamp, endTimestamp, maxFileSize,
                                                          fileExportMode, DatabaseService, this, TopologyService, AuditTrailService);

            // Execute is used directly as the thread body, so there is no attach and detach step
            // around it as in the CSV and Excel variants.
            var start = new ThreadStart(exportBinaryFileJob.Execute);

            // Cultures are copied for the same reason as for the other worker threads.
            var thread = new Thread(start)
                             {
                                 CurrentCulture = CultureInfo.CurrentCulture,
                                 CurrentUICulture = CultureInfo.CurrentUICulture,
                                 Name = "ExportToBinaryAsynchronous"
                             };

            thread.Start();
            // Returned at once as the caller's handle on the job now running on the worker thread.
            return exportBinaryFileJob;
        }

        #region Deprecated

        [Obsolete("This method is deprecated. Use ExportToBinaryAsynchronous(IList<IDevice>, string, string, DateTime, DateTime, MaxFileSizeTypes, FileExportMode) instead.")]
        public IJobState ExportToBinaryAsynchronous(System.Collections.Generic.IList<IDevice> devices, string fileName, string dirName, MaxFileSizeTypes maxFileSize, FileExportMode fileExportMode)
        {
            var allDataAvailablePeriod = Interfaces.BusinessEntities.Period.AllDataAvailable;
            return ExportToBinaryAsynchronous(devices, fileName, dirName, allDataAvailablePeriod.StartTime, allDataAvailablePeriod.StopTime, maxFileSize, fileExportMode);
        }
        #endregion

        [Obsolete("This method is deprecated. Use CancelExportToBinary instead.")]
        public void CancelExportToBinary()
        {
        }

        #endregion

        public void ImportFromCsv(IPlantNode topologyNode, string fullFileName)
        {
            // Runs on the calling thread. The job gets only the target node, the path and this
            // service, with no database or topology service from here.
            var csvJob = new ImportCsvJob(topologyNode, fullFileName, this);
            csvJob.Execute();
        }

        public void ImportFromCsvAsynchronous(IPlantNode topologyNode, string fullFileName)
        {
            var csvJob = new ImportCsvJob(topologyNode, fullFileName, this);
            // The method returns nothing, so the caller keeps no reference to the job or its
            // thread.
            var start = new ThreadStart(csvJob.Execute);

            var thread = new Thread(start)
                             {
                                 CurrentCulture = CultureInfo.CurrentCulture,
                                 CurrentUICulture = CultureInfo.CurrentUICulture,
                                 Name = "ImportFromCsvAsynchronous"
                             };

            thread.Start();
        }

        public void ImportFromXls(IPlantNode topologyNode, string fullFileName)
        {
            // Works like ImportFromCsv, but with an ImportExcelJob on the calling thread.
            var excelJob = new ImportExcelJob(topologyNode, fullFileName, this);
            excelJob.Execute();
        }

        public void ImportFromXlsAsynchronous(IPlantNode topologyNode, string fullFileName)
        {
            var excelJob = new ImportExcelJob(topologyNode, fullFileName, this);
            // Starts a foreground thread with the caller's cultures and keeps no reference to it
            // or to the job.
            var start = new ThreadStart(excelJob.Execute);

            var thread = new Thread(start)
                             {
                                 CurrentCulture = CultureInfo.CurrentCulture,
                                 CurrentUICulture = CultureInfo.CurrentUICulture,
                                 Name = "ImportFromXlsAsynchronous"
                             };

            thread.Start();
        }

        public void ImportFromBinary(string fullFileName)
        {
            // The binary import job, unlike the CSV and Excel imports, is given the database,
            // topology and access control services, but not the audit trail service.
            var import = new ImportBinaryJob(fullFileName, DatabaseService, this, TopologyService, AccessControlService);
            import.Execute();
        }

        public void ImportFromBinaryAsynchronous(string fullFileName)
        {
            var import = new ImportBinaryJob(fullFileName, DatabaseService, this, TopologyService, AccessControlService);
            // Uses the same pattern as ImportFromCsvAsynchronous: no return value and a foreground
            // thread with the caller's cultures.
            var start = new ThreadStart(import.Execute);

            var thread = new Thread(start)
                             {
                                 CurrentCulture = CultureInfo.CurrentCulture,
                                 CurrentUICulture = CultureInfo.CurrentUICulture,
                                 Name = "ImportFromBinaryAsynchronous"
                             };

            thread.Start();
        }

        #region private

        /// <summary>
        /// Set only in the constructor and passed on to each job; the private setter keeps it fixed
        /// for the life of the instance.
        /// </summary>
        internal IOptionService OptionService { get; private set; }

        internal IDatabaseService DatabaseService { get; private set; }

        internal ITopologyService TopologyService { get; private set; }

        internal IAuditTrailService AuditTrailService { get; private set; }

        internal IAccessControlService AccessControlService { get; private set; }

        // Mark as internal for testcase only.
        internal void RaiseProgressEvent(int progress)
        {
            // The delegate is copied to a local before the null check, so a subscriber removed on
            // another thread between check and call cannot cause a null invocation. The copy also
            // fixes the subscriber list at raise time, even though the handler runs later.
            var eventHandler = ProgressInfo;
            if (eventHandler != null)
            {
                var args = new ArchivingProgressEventArgs(progress);
                // Post returns without waiting, so subscribers may receive the progress value
                // after the caller has moved on. With a UI context the handler runs on the UI
                // thread; otherwise it runs on a thread-pool thread.
                m_synchronizationContext.Post(param => eventHandler(this, args), null);
            }
        }

        // Mark as internal for testcase only.
        internal void RaiseActionFailedEvent()
        {
            var eventHandler = ActionFailed;
            if (eventHandler != null)
            {
                // Also posted asynchronously; the failure notification carries no details.
                m_synchronizationContext.Post(param => eventHandler(this, EventArgs.Empty), null);
            }
        }

        // Mark as internal for testcase only.
        internal bool RaiseOverrideFileEvent()
        {
            // The subscriber list is copied at call time, as in the other Raise methods.
            var eventHandler = OverrideExistingFile;
            if (eventHandler != null)
            {
                var args = new DoWorkEventArgs(null);
                // Send is used instead of Post because the answer is needed before returning: it
                // blocks until the handler has run on the context's thread and had the chance to
                // set args.Result.
                m_synchronizationContext.Send(param => eventHandler(this, args), null);
                // A null Result means no handler gave an answer, so the method falls through to
                // the default.
                if (args.Result != null)
                {
                    // Result may be any convertible value: true or the string "True" gives true,
                    // while 0 or "false" gives false. A string other than true or false throws
                    // FormatException.
                    return Convert.ToBoolean(args.Result, CultureInfo.InvariantCulture);
                }
            }

            // With no subscriber or no answer, the result is true.
            return true;
        }

        // Mark as internal for testcase only.
        internal void RaiseActionCompleteEvent(ActivityResultState resultState, ResultInfo resultInfo, IPeriod requestedPeriod)
        {
            var eventHandler = ActionComplete;
            if (eventHandler != null)
            {
                // ResultInfo is set in the initializer, so it is in place before the post. The
                // two-argument overload below leaves it at whatever ArchivingCompleteEventArgs
                // sets by default.
                var args = new ArchivingCompleteEventArgs(resultState, requestedPeriod) { ResultInfo = resultInfo };
                // Posted like the other notifications, so subscribers run later on the captured
                // context.
                m_synchronizationContext.Post(param => eventHandler(this, args), null);
            }
        }

        // Mark as internal for testcase only.
        internal void RaiseActionCompleteEvent(ActivityResultState resultState, IPeriod requestedPeriod)
        {
            var eventHandler = ActionComplete;
            if (eventHandler != null)
            {
                var args = new ArchivingCompleteEventArgs(resultState, requestedPeriod);
                m_synchronizationContext.Post(param => eventHandler(this, args), null);
            }
        }

        // Mark as internal for testcase only.
        internal void GrantAccessRights(DeviceResult deviceResult, IDevice device, EventLogger logger)
        {
            // Nothing happens unless user administration is enabled and the current user holds
            // PermissionType.ConfigurationActive; both checks go to AccessControlService.
            if (AccessControlService.IsUserAdministrationEnabled &&
                AccessControlService.IsAllowed(PermissionType.ConfigurationActive))
            {
                // The current user is looked up by AccessControlService.UserId, and the display
                // text is built only if a user record is found.
                var user = AccessControlService.GetUserByUserId(AccessControlService.UserId);
                if (user != null)
                {
                    // The audit text has the form user id, then the role name in brackets, later
                    // followed by ": " and the node name. For example, id u17 with role name R and
                    // node A gives "u17 (R): A".
                    var currentUser = string.Format(
                        CultureInfo.InvariantCulture,
                        "{0} ({1})",
                        user.UserId,
                        BusinessEntities.Helper.TranslationHelper.GetUserRoleName(user.AccessRole));
                    // On SUCCESS the user is assigned to deviceResult.NewlyCreatedPlantNode
                    // without checking existing rights, and an audit event records this when an
                    // audit service exists.
                    if (deviceResult.Status == CreateDeviceStatus.SUCCESS)
                    {
                        DatabaseService.StructuralDatabaseLayer.AssignUserToTopology(user, deviceResult.NewlyCreatedPlantNode.DatabaseId);
                        if (AuditTrailService != null)
                        {
                            AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.GrantDeviceAccessRights, currentUser + ": " + deviceResult.NewlyCreatedPlantNode.Name);
                        }
                    }
                    else
                    {
                        // For any other status, the device's node is looked up through
                        // TopologyService; without a topology service this branch does nothing.
                        if (TopologyService != null)
                        {
                            var deviceNode = TopologyService.GetDeviceNode(device);
                            // Without a node there is nothing to assign, so the method logs a
                            // warning and returns.
                            if (deviceNode == null)
                            {
                                logger.Warn("DeviceAccessService.GrantAccessRights: User management is enabled and new device was created, however no plant node was found.");
                                return;
                            }

                            var userAccess = AccessControlService.GetUserAccessRights(user);
                            var isAllowed = false;
                            // A null rights list counts as access already granted, so no
                            // assignment is made. Otherwise the node ids are scanned one by one
                            // for the device node's DatabaseId.
                            if (userAccess == null)
                            {
                                isAllowed = true;
                            }
                            else
                            {
                                foreach (var node in userAccess)
                                {
                                    if (node == deviceNode.DatabaseId)
                                    {
                                        isAllowed = true;
                                        break;
                                    }
                                }
                            }

                            // Only a user whose rights list lacks the device node is assigned to
                            // it and audited.
                            if (!isAllowed)
                            {
                                DatabaseService.StructuralDatabaseLayer.AssignUserToTopology(user, deviceNode.DatabaseId);
                                if (AuditTrailService != null)
                                {
                                    AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.GrantDeviceAccessRights, currentUser + ": " + deviceNode.Name);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reached when GetUserByUserId returns null for the current user id; nothing
                    // is assigned.
                    logger.Warn("ArchivService.GrantAccessRights: User management is enabled and new device was created, however it was not possible to assign the current user.");
                }
            }
        }

        /// <summary>
        /// Each On handler passes a job's event straight on to this service's subscribers, with the
        /// job as sender. It calls them directly, not through m_synchronizationContext, so they run
        /// on whatever thread the job raised the event.
        /// </summary>
        private void OnProgressInfo(object sender, ArchivingProgressEventArgs args)
        {
            var eventHandler = ProgressInfo;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Forwards the job's failure with the job's own arguments, unlike RaiseActionFailedEvent,
        /// which always sends EventArgs.Empty.
        /// </summary>
        private void OnActionFailed(object sender, EventArgs args)
        {
            var eventHandler = ActionFailed;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Forwards the job's completion arguments unchanged, including any ResultInfo the job set.
        /// </summary>
        private void OnActionComplete(object sender, ArchivingCompleteEventArgs args)
        {
            var eventHandler = ActionComplete;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        /// <summary>
        /// Forwards the override prompt with the same DoWorkEventArgs object, so a Result set by a
        /// subscriber is visible to the job once the handler chain returns.
        /// </summary>
        private void OnOverrideExistingFile(object sender, DoWorkEventArgs args)
        {
            var eventHandler = OverrideExistingFile;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
            }
        }

        #endregion
    }
}
