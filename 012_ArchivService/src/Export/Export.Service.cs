/*
 * Exports the stored data of a visualization template for a time range into CSV or Excel files, in
 * chunks sized so that each database retrieval stays within a memory budget. ExportToCsv and
 * ExportToXls first copy the format options into the shared _optionSettings. They then clip the
 * range with GetTemplateRange and loop: CalculateNextStopTime picks each chunk's end,
 * GetExportData turns the chunk into ResultTables through report templates, and a writer object
 * appends them to the file. Errors travel through the ErrorWhileExport property rather than as
 * return values, and Cancel is polled between steps. Progress, cancel, failure and completion are
 * reported only through the events; neither export method clears Cancel, ErrorWhileExport or
 * _previousProgress first, so a reused instance starts from their old values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    /// <summary>
    /// One instance holds per-export state (option settings, cancel flag, last error, last progress
    /// value), so it serves one export at a time; the report templates and writers are given this
    /// instance as a constructor argument.
    /// </summary>
    internal class ExportService
    {
        #region delegate

        #region Events

        /// <summary>
        /// Carries an integer percentage; RaiseProgressEvent drops repeats of the last value and
        /// never reports less than 1.
        /// </summary>
        public event EventHandler<ArchivingProgressEventArgs> ProgressInfo;

        /// <summary>
        /// Raised with empty arguments when a chunk cannot be read or written; not raised for a
        /// DataManipulationException, because GetExportData has already raised ActionComplete with
        /// ExceptionOccurred in that case.
        /// </summary>
        public event EventHandler<EventArgs> ActionFailed;

        public event EventHandler<ArchivingCompleteEventArgs> ActionComplete;

        /// <summary>
        /// A handler receives the file name as DoWorkEventArgs.Argument and answers through Result;
        /// see RaiseOverrideFileEvent for how the answer is read.
        /// </summary>
        public event DoWorkEventHandler OverrideExistingFile;

        #endregion

        #region Methods

        internal void RaiseActionFailedEvent()
        {
            if (ActionFailed != null)
                ActionFailed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true when there is no subscriber or when the handler leaves Result null, so
        /// overwriting is the default. Otherwise Result goes through Convert.ToBoolean, so true,
        /// "True" or a non-zero number give true, and a value that cannot be converted throws.
        /// </summary>
        internal bool RaiseOverrideFileEvent(string fileName)
        {
            if (OverrideExistingFile != null)
            {
                DoWorkEventArgs doArgs = new DoWorkEventArgs(fileName);
                OverrideExistingFile(this, doArgs);
                if (doArgs.Result != null)
                {
                    return Convert.ToBoolean(doArgs.Result);
                }
            }

            return true;
        }

        /// <summary>
        /// Reports a cancellation as ActionComplete with state Success and ResultInfo Canceled, and
        /// with a null file list, so a subscriber must check ResultInfo to tell a cancel from a
        /// real success.
        /// </summary>
        internal void RaiseActionCanceled(IPeriod requestedPeriod = null)
        {
            EventHandler<ArchivingCompleteEventArgs> handler = ActionComplete;
            if (handler == null)
                return;

            var args = new ArchivingCompleteEventArgs(ActivityResultState.Success, requestedPeriod, null) { ResultInfo = ResultInfo.Canceled };
            handler(this, args);
        }

        /// <summary>
        /// Single place where the final outcome of ExportToCsv or ExportToXls is published; the
        /// handler is copied to a local first so a subscriber leaving between the check and the
        /// call cannot cause a null invocation.
        /// </summary>
        private void RaiseActionCompleteEvent(ActivityResultState state, ResultInfo resultInfo, IPeriod requestedPeriod, IEnumerable<string> fileNames)
        {
            EventHandler<ArchivingCompleteEventArgs> handler = ActionComplete;
            if (handler != null)
            {
                ArchivingCompleteEventArgs args = new ArchivingCompleteEventArgs(state, requestedPeriod, fileNames) { ResultInfo = resultInfo };
                handler(this, args);
            }
        }

        /// <summary>
        /// Deduplicates by value: for example, the chunk mapping may produce 36, 36, 37, and only
        /// 36 and 37 are sent. Because _previousProgress starts at 0, a first call with 0 is
        /// swallowed; Math.Max lifts any other value below 1 to 1.
        /// </summary>
        private void RaiseProgressEvent(int progress)
        {
            if (progress == _previousProgress)
            {
                return;
            }

            _previousProgress = progress;
            EventHandler<ArchivingProgressEventArgs> handler = ProgressInfo;
            if (handler != null)
            {
                handler(this, new ArchivingProgressEventArgs(Math.Max(progress, 1)));
            }
        }

        #endregion Methods

        #endregion delegate

        /// <summary>
        /// Share of a chunk's progress span given to the database retrieval; the writer gets the
        /// rest. For a chunk covering 20 to 40 percent, retrieval reports 20 to 36 and writing
        /// reports 36 to 40.
        /// </summary>
        private const float CHUNK_SIZE_RETRIEVE_DATA_FROM_DATABASE = 0.8f;

        /// <summary>
        /// The option service may be null; then the export methods leave _optionSettings as it was.
        /// </summary>
        private readonly Jalvirio.Fdm.Common.Interfaces.OptionService.IOptionService _optionService;
        private readonly Jalvirio.Fdm.Common.Interfaces.DatabaseService.IDatabaseService _databaseService;
        private readonly Jalvirio.Fdm.Common.Interfaces.ITopologyService _topologyService;
        private readonly Jalvirio.Fdm.Common.Interfaces.AuditTrailService.IAuditTrailService _auditTrailService;
        private readonly Jalvirio.Fdm.Common.Interfaces.AccessControlService.IAccessControlService _accessControlService;
        private readonly Jalvirio.Fdm.Common.BusinessEntities.Templates.TemplateHelper _templateHelper;
        /// <summary>
        /// Shared by every report template and writer of this instance and overwritten at the start
        /// of each export, so settings from one format can remain in fields the other format does
        /// not set.
        /// </summary>
        private readonly OptionSettings _optionSettings = new OptionSettings();
        private readonly EventLogger _logger = EventLogger.Instance;

        #region Const

        /// <summary>
        /// Maximum # measurement values to retrieve via GetBinaryMeasurements (archive) or select from (RRD) at a time
        /// </summary>
        private const int MAX_ALLOWED_DATA_IN_MAIN_MEMORY = 3000000;
        /// <summary>
        /// Converts a value count into megabytes for the MemoryFailPoint probe in
        /// CalculateNextStopTime: 3,000,000 values / 4500 gives 666 MB (integer division).
        /// </summary>
        private const int MEASUREMENTS_PER_MEGABYTE = 4500;

        #endregion Const

        #region Members

        /// <summary>
        /// Backing field for Cancel; read after every retrieval, per device and per report in
        /// GetExportData.
        /// </summary>
        private bool _exportCanceled;
        /// <summary>
        /// Last percentage sent by RaiseProgressEvent; compared against each new value to skip
        /// repeats.
        /// </summary>
        private int _previousProgress;

        #endregion Members

        /// <summary>
        /// The template helper is built over the same database service, so invalid configurations
        /// are filtered against the same data source the export later reads.
        /// </summary>
        public ExportService(Jalvirio.Fdm.Common.Interfaces.DatabaseService.IDatabaseService databaseService, Jalvirio.Fdm.Common.Interfaces.OptionService.IOptionService optionService, Jalvirio.Fdm.Common.Interfaces.ITopologyService topologyService, Jalvirio.Fdm.Common.Interfaces.AuditTrailService.IAuditTrailService auditTrailService, Jalvirio.Fdm.Common.Interfaces.AccessControlService.IAccessControlService accessControlService)
        {
            _auditTrailService = auditTrailService;
            _databaseService = databaseService;
            _optionService = optionService;
            _topologyService = topologyService;
            _accessControlService = accessControlService;
            _templateHelper = new Jalvirio.Fdm.Common.BusinessEntities.Templates.TemplateHelper(_databaseService);
        }

        #region Properties

        /// <summary>
        /// Setting it only raises the flag; running work stops at the next check, which then
        /// returns an empty result or raises the cancel event. Only setting it to true is logged.
        /// </summary>
        internal bool Cancel
        {
            get
            {
                return _exportCanceled;
            }
            set
            {
                _exportCanceled = value;
                if (_exportCanceled)
                {
                    _logger.Info("Export Canceled.");
                }
            }
        }

        /// <summary>
        /// Shared error channel: GetExportData, GetDeviceFromDatabase and result tables store
        /// exceptions here, and the export loops check it after retrieval and again after writing
        /// to decide whether to stop.
        /// </summary>
        internal Exception ErrorWhileExport { get; set; }

        /// <summary>
        /// Read-only access to the topology service passed to the constructor.
        /// </summary>
        internal Jalvirio.Fdm.Common.Interfaces.ITopologyService TopologyService
        {
            get { return _topologyService; }
        }

        #endregion

        #region Export

        /// <summary>
        /// Writes the template's data between begin and end to a CSV file, chunk by chunk, and
        /// finishes with exactly one of these events: cancel, failure or ActionComplete. The Energy
        /// Monitoring format replaces the user's CSV options with a fixed layout and turns off
        /// event export.
        /// </summary>
        internal void ExportToCsv(Jalvirio.Fdm.Common.Interfaces.TemplateService.IVisualizationTemplate visualizationTemplate, string fullFileName, DateTime begin, DateTime end, Jalvirio.Fdm.Common.Interfaces.ArchivService.ExportSettings exportSettings)
        {
            // Works on a clone so that forcing ExportEvents off for Energy Monitoring does not
            // change the caller's settings object.
            Jalvirio.Fdm.Common.Interfaces.ArchivService.ExportSettings exportSettingsClone = (Jalvirio.Fdm.Common.Interfaces.ArchivService.ExportSettings)exportSettings.Clone();
            IVisualizationTemplate template = _templateHelper.RemoveInvalidConfigurations(visualizationTemplate);

            // Set Standard-Export Options
            if (_optionService != null)
            {
                // For Energy Monitoring Format not visible options are false
                if (exportSettingsClone.UseEnergyMonitoringFormat)
                {
                    // Fixed layout for Energy Monitoring: no header, status or limit columns, a
                    // single timestamp column, '.' as decimal mark, ',' as separator and no
                    // quoting. Turning ExportEvents off also keeps GetExportData from adding the
                    // DeviceEvent report.
                    _optionSettings.GenerateHeader = false;
                    _optionSettings.ExportStatusInformation = false;
                    _optionSettings.ExportLimitInformation = false;
                    _optionSettings.DateTimeToDifferentColumns = false;
                    _optionSettings.TimeFormat = TimeFormatTypes.TIME_STAMP;
                    _optionSettings.UseCommaDigit = false;
                    _optionSettings.UseInvertedCommaValues = false;

                    _optionSettings.TextInInvertedCommas = false;
                    _optionSettings.ColumnSeperator = ColumnSeparatorTypes.Comma; // For '.DAT' files separator must be set for ','
                    exportSettingsClone.ExportEvents = false; // For Energy Monitoring Format no events should be exported
                }
                else
                {
                    _optionSettings.GenerateHeader = _optionService.CsvExportOptions.GenerateHeader;
                    _optionSettings.ExportStatusInformation = _optionService.CsvExportOptions.ExportStatusInformation;
                    _optionSettings.ExportLimitInformation = _optionService.CsvExportOptions.ExportLimitInformation;
                    _optionSettings.DateTimeToDifferentColumns = _optionService.CsvExportOptions.DateTimeToDifferentColumns;
                    _optionSettings.TimeFormat = _optionService.CsvExportOptions.TimeFormat;
                    // The option stores a decimal character type, while the writers expect a flag;
                    // only the Comma type turns it on.
                    _optionSettings.UseCommaDigit = (_optionService.CsvExportOptions.DecimalCharacter == DecimalCharacterTypes.Comma);
                    _optionSettings.UseInvertedCommaValues = _optionService.CsvExportOptions.ValuesInInvertedCommas;
                    _optionSettings.TextInInvertedCommas = _optionService.CsvExportOptions.TextInInvertedCommas;
                    _optionSettings.ColumnSeperator = _optionService.CsvExportOptions.ColumnSeparator;
                }
            }

            // Sends 1 percent before the database work begins; later repeats of 1 are dropped by
            // RaiseProgressEvent.
            RaiseProgressEvent(1);
            // Narrows the requested range to the stored data of the template's configurations, so
            // chunking and progress are based on the time that actually holds data.
            IPeriod templateRange = GetTemplateRange(template, begin, end);
            DateTime internBegin = templateRange.StartTime;
            // First chunk end; equals the range stop when all data fits in memory, which makes the
            // loop run once.
            DateTime internEnd = CalculateNextStopTime(internBegin, templateRange.StopTime, template, exportSettings);
            // The first write honors the caller's append choice; after the first pass this becomes
            // true so that later chunks continue the same output.
            var insertLineFeed = exportSettingsClone.AppendToExistingFile;
            bool ready = false;

            var hasData = false;
            // Taken once so every chunk passes the same creation date to the report templates.
            DateTime creationDate = DateTime.Now;
            List<string> createdFiles = new List<string>();
            do
            {
                // Keeps a chunk from reaching past the range; this clamp also makes the equality
                // test that ends the loop possible.
                if(templateRange.StopTime < internEnd)
                {
                    internEnd = templateRange.StopTime;
                }
                // Progress is the chunk's position within the range, in OLE Automation days.
                // Example: range of 10 days, chunk from day 2 to day 4, gives start 20, stop 40
                // and reduced stop 20 + 20 * 0.8 = 36.
                double totalTimespan = templateRange.StopTime.ToOADate() - templateRange.StartTime.ToOADate();

                double position = internBegin.ToOADate() - templateRange.StartTime.ToOADate();
                double progressStartPosition = position / totalTimespan * 100D;
                position = internEnd.ToOADate() - templateRange.StartTime.ToOADate();
                double progressStopPosition = position / totalTimespan * 100.0D;
                double progressStopPositionReduced = progressStartPosition + (((progressStopPosition - progressStartPosition) * CHUNK_SIZE_RETRIEVE_DATA_FROM_DATABASE));
                // The true flag marks a CSV export, which GetExportData needs in order to apply
                // the Energy Monitoring report types.
                List<ResultTable> dataList = GetExportData(template, creationDate, fullFileName, internBegin, internEnd, exportSettingsClone, true, progressStartPosition, progressStopPositionReduced);

                // Cancel is checked right after retrieval, so a cancel raised during the database
                // work skips writing this chunk.
                if (Cancel)
                {
                    RaiseActionCanceled(new Period(begin, end));
                    return;
                }

                // For a DataManipulationException, GetExportData has already raised ActionComplete
                // with ExceptionOccurred, so ActionFailed is not raised as well; any other stored
                // error is reported as a failure.
                if (ErrorWhileExport != null)
                {
                    _logger.Error(ErrorWhileExport);
                    if (!(ErrorWhileExport is DataManipulationException))
                        RaiseActionFailedEvent();
                    return;
                }

                try
                {
                    // A chunk with no tables writes nothing but still moves the loop forward;
                    // hasData records whether any chunk produced output.
                    if (dataList.Count > 0)
                    {
                        hasData = true;

                        // Export
                        ExportCsvData export = new ExportCsvData(_optionService, _optionSettings, this);

                        // Gültiger Link für die Weiterleitung der Progress von ExportCsvData
                        // Wird benötigt, da die Progress Werte der Datenbankabfrage einen bestimmten Bereich einnehmen können (progressStopPositionReduced)
                        EventHandler<ArchivingProgressEventArgs> handler = (sender, args) =>
                        {
                            // Maps the writer's 0 to 100 into the rest of the chunk's span.
                            // Example: reduced stop 36, stop 40, writer at 50 gives 36 + 4 / 100 *
                            // 50 = 38.
                            var returnValue = args.Progress;
                            var newReturnValue = progressStopPositionReduced + (progressStopPosition - progressStopPositionReduced) / 100 * returnValue;
                            RaiseProgressEvent((int)newReturnValue);
                        };

                        // The handler is attached only for this write and removed right after it.
                        export.Progress += handler;
                        export.WriteDataToFile(dataList, exportSettingsClone.AppendTimeStamp, insertLineFeed);
                        export.Progress -= handler;
                        // Stops at the first write error without raising ActionComplete; files
                        // written by earlier chunks remain on disk and are not reported.
                        if (ErrorWhileExport != null)
                        {
                            _logger.Error(ErrorWhileExport);
                            RaiseActionFailedEvent();
                            return;
                        }

                        // Collects the names of every file written so far; ActionComplete passes
                        // the list on.
                        createdFiles.AddRange(export.CreatedFiles);
                    }

                    // The loop ends only once a chunk has reached the range stop exactly; errors,
                    // exceptions and cancel leave through the returns above.
                    if (templateRange.StopTime == internEnd)
                    {
                        ready = true;
                    }
                }
                catch (Exception error)
                {
                    RaiseActionFailedEvent();
                    _logger.Error(error);
                    return;
                }

                // From the second chunk on, output is always appended, whatever the caller chose
                // for the first write.
                insertLineFeed = true;

                // Report templates start the next chunk at the previous end, since report
                // intervals join each other. Other templates start 10 ms later, so the value at
                // the boundary timestamp, which ended the previous chunk, is not read again.
                internBegin = (template.IsReportTemplate) ? internEnd : internEnd.AddMilliseconds(10);
                // The next stop is computed from the previous chunk end, and the clamp at the top
                // of the loop then bounds it by the range stop.
                internEnd = CalculateNextStopTime(internEnd, templateRange.StopTime, template, exportSettings);

                // Forces a collection between chunks so that the tables of the last chunk can be
                // freed before the next large retrieval.
                GC.Collect();
            } while (!ready);

            // Chooses Success when any chunk wrote data and NoData otherwise; both pass the file
            // list, which is empty in the NoData case.
            if (hasData)
            {
                RaiseActionCompleteEvent(ActivityResultState.Success, ResultInfo.DataExportedSuccessFull, new Period(begin, end), createdFiles);
            }
            else
            {
                RaiseActionCompleteEvent(ActivityResultState.NoData, ResultInfo.NoDataAreAvailableForTheCurrentExportInterval, new Period(begin, end), createdFiles);
            }

            // An audit entry is written only when user administration is enabled; otherwise the
            // export leaves no audit trace.
            if ((_auditTrailService != null) && (_accessControlService != null) && (_accessControlService.UserAdministrationSettings != null) && (_accessControlService.UserAdministrationSettings.Enabled))
                _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.DataExportCsv, fullFileName);
        }

        /// <summary>
        /// Same chunked loop as ExportToCsv, but it writes through ExportXlsData, takes the Excel
        /// options, passes false for csvExport and always turns off the Energy Monitoring format,
        /// so device events can be exported.
        /// </summary>
        internal void ExportToXls(IVisualizationTemplate visualizationTemplate, string fullFileName, DateTime begin, DateTime end, Jalvirio.Fdm.Common.Interfaces.ArchivService.ExportSettings exportSettings)
        {
            Jalvirio.Fdm.Common.Interfaces.ArchivService.ExportSettings exportSettingsClone = (Jalvirio.Fdm.Common.Interfaces.ArchivService.ExportSettings)exportSettings.Clone();

            // Set Excel-Export Options
            exportSettingsClone.UseEnergyMonitoringFormat = false; // Excel is not affected by Energy Monitoring => reset it

            // Invalid configurations are removed before the range and chunks are computed, so they
            // add neither time range nor channels.
            IVisualizationTemplate template = _templateHelper.RemoveInvalidConfigurations(visualizationTemplate);
            // Decimal mark and quoting are fixed off for Excel; ColumnSeperator is not assigned,
            // so it keeps whatever the last export stored in _optionSettings.
            if (_optionService != null)
            {
                _optionSettings.GenerateHeader = _optionService.ExcelExportOptions.GenerateHeader;
                _optionSettings.ExportStatusInformation = _optionService.ExcelExportOptions.ExportStatusInformation;
                _optionSettings.ExportLimitInformation = _optionService.ExcelExportOptions.ExportLimitInformation;
                _optionSettings.DateTimeToDifferentColumns = _optionService.ExcelExportOptions.DateTimeToDifferentColumns;
                _optionSettings.TimeFormat = _optionService.ExcelExportOptions.TimeFormat;
                _optionSettings.UseCommaDigit = false;
                _optionSettings.UseInvertedCommaValues = false;

                _optionSettings.TextInInvertedCommas = false;
            }
            // Progress and range set-up match ExportToCsv; see the comments there for the worked
            // percentages.
            RaiseProgressEvent(1);
            IPeriod templateRange = GetTemplateRange(template, begin, end);
            DateTime internBegin = templateRange.StartTime;
            DateTime internEnd = CalculateNextStopTime(internBegin, templateRange.StopTime, template, exportSettings);

            // The first write honors the caller's append choice; every later chunk appends.
            bool insertLineFeed = exportSettingsClone.AppendToExistingFile;
            bool ready = false;

            bool hasData = false;
            DateTime creationDate = DateTime.Now;
            List<string> createdFiles = new List<string>();

            do
            {
                if (templateRange.StopTime < internEnd)
                {
                    internEnd = templateRange.StopTime;
                }
                double totalTimespan = templateRange.StopTime.ToOADate() - templateRange.StartTime.ToOADate();

                double position = internBegin.ToOADate() - templateRange.StartTime.ToOADate();
                double progressStartPosition = position / totalTimespan * 100D;
                position = internEnd.ToOADate() - templateRange.StartTime.ToOADate();
                double progressStopPosition = position / totalTimespan * 100.0D;
                double progressStopPositionReduced = progressStartPosition + (((progressStopPosition - progressStartPosition) * CHUNK_SIZE_RETRIEVE_DATA_FROM_DATABASE));
                // Passing false makes GetExportData ignore UseEnergyMonitoringFormat and include
                // DeviceEvent whenever ExportEvents is set.
                List<ResultTable> dataList = GetExportData(template, creationDate, fullFileName, internBegin, internEnd, exportSettingsClone, false, progressStartPosition, progressStopPositionReduced);

                if (Cancel)
                {
                    RaiseActionCanceled(new Period(begin, end));
                    return;
                }

                // As in the CSV path, a DataManipulationException has already been reported as
                // ActionComplete with ExceptionOccurred, so ActionFailed is raised only for other
                // errors.
                if (ErrorWhileExport != null)
                {
                    _logger.Error(ErrorWhileExport);
                    if (!(ErrorWhileExport is DataManipulationException))
                        RaiseActionFailedEvent();
                    return;
                }

                try
                {
                    if (dataList.Count > 0)
                    {
                        hasData = true;

                        // Export
                        ExportXlsData export = new ExportXlsData(_optionService, this);

                        // Gültiger Link für die Weiterleitung der Progress von ExportXlsData
                        // Wird benötigt, da die Progress Werte der Datenbankabfrage einen bestimmten Bereich einnehmen können (progressStopPositionReduced)
                        EventHandler<ArchivingProgressEventArgs> handler = (sender, args) =>
                        {
                            // Maps the writer's 0 to 100 into the part of the chunk's span left
                            // after retrieval, as in the CSV loop.
                            var returnValue = args.Progress;
                            var newReturnValue = progressStopPositionReduced + (progressStopPosition - progressStopPositionReduced) / 100 * returnValue;
                            RaiseProgressEvent((int)newReturnValue);
                        };

                        export.Progress += handler;
                        export.WriteDataToFile(dataList, exportSettingsClone.AppendTimeStamp, insertLineFeed);
                        export.Progress -= handler;
                        if (ErrorWhileExport != null)
                        {
                            _logger.Error(ErrorWhileExport);
                            RaiseActionFailedEvent();
                            return;
                        }

                        createdFiles.AddRange(export.CreatedFiles);
                    }

                    // Equality with the range stop, made possible by the clamp at the top of the
                    // loop, ends the chunking.
                    if (templateRange.StopTime == internEnd)
                    {
                        ready = true;
                    }
                }
                catch (Exception error)
                {
                    RaiseActionFailedEvent();
                    _logger.Error(error);
                    return;
                }

                insertLineFeed = true;

                // The next chunk begins at the previous end for reports, or 10 ms after it for
                // other templates.
                internBegin = (template.IsReportTemplate) ? internEnd : internEnd.AddMilliseconds(10);
                // Here the next stop is computed from the new chunk begin, which for non-report
                // templates lies 10 ms after the previous end.
                internEnd = CalculateNextStopTime(internBegin, templateRange.StopTime, template, exportSettings);

                GC.Collect();
            } while (!ready);

            if (hasData)
            {
                RaiseActionCompleteEvent(ActivityResultState.Success, ResultInfo.DataExportedSuccessFull, new Period(begin, end), createdFiles);
            }
            else
            {
                RaiseActionCompleteEvent(ActivityResultState.NoData, ResultInfo.NoDataAreAvailableForTheCurrentExportInterval, new Period(begin, end), createdFiles);
            }

            // Audit entry only when user administration is enabled.
            if ((_auditTrailService != null) && (_accessControlService != null) && (_accessControlService.UserAdministrationSettings != null) && (_accessControlService.UserAdministrationSettings.Enabled))
                _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.DataExportCsv, fullFileName);
        }

        /// <summary>
        /// Builds the result tables for one chunk. It checks its preconditions, picks the report
        /// types, then for each report loads the devices and configurations, collects the selected
        /// channels and lets the report template query the data. Failures are not thrown: they are
        /// stored in ErrorWhileExport, and the method returns an empty or partial list.
        /// </summary>
        private List<ResultTable> GetExportData(IVisualizationTemplate template, DateTime creationDate, string fullFileName, DateTime begin, DateTime end, Jalvirio.Fdm.Common.Interfaces.ArchivService.ExportSettings exportSettings, bool csvExport, double progressStartPosition, double progressStopPosition)
        {
            IPeriod requestedPeriod = new Period(begin, end);

            // Each failed precondition stores an error and returns an empty list; the export loop
            // then sees ErrorWhileExport and stops.
            if (_databaseService.MeasurementDatabaseLayer == null)
            {
                ErrorWhileExport = new InvalidOperationException("MeasurementDatabaseLayer is null.");
                _logger.Error(ErrorWhileExport);
                return new List<ResultTable>();
            }
            if ((template.TemplateData == null) || (template.TemplateData.Count == 0))
            {
                ErrorWhileExport = new ArgumentException("TemplateData is null or empty.", "template");
                _logger.Error(ErrorWhileExport);
                return new List<ResultTable>();
            }
            if (string.IsNullOrEmpty(fullFileName))
            {
                ErrorWhileExport = new ArgumentException("FileName is null or empty.", "fullFileName");
                _logger.Error(ErrorWhileExport);
                return new List<ResultTable>();
            }

            // For Energy Monitoring Format there is no "Device and event" Report needed
            // For Energy Monitoring Format there is one more report
            List<ExportReportType> reports = new List<ExportReportType>();
            // Report choice: an Instantaneous template gives Measurement and any other type gives
            // ChannelReport, each replaced by its Energy Monitoring variant only for CSV with that
            // format. Example: CSV, normal format, data and events gives [ChannelReport,
            // DeviceEvent].
            if (template.TemplateType == AnalysisType.Instantaneous)
            {
                if (exportSettings.ExportData)
                {
                    if (csvExport && exportSettings.UseEnergyMonitoringFormat)
                    {
                        reports.Add(ExportReportType.EnergyMonitoringMeasurement);
                    }
                    else
                    {
                        reports.Add(ExportReportType.Measurement);
                    }
                } 
            }
            else
            {
                if (exportSettings.ExportData)
                {
                    if (csvExport && exportSettings.UseEnergyMonitoringFormat)
                    {
                        reports.Add(ExportReportType.EnergyMonitoringChannelReport);
                    }
                    else
                    {
                        reports.Add(ExportReportType.ChannelReport);
                    }
                } 
            }

            // Device events are never exported in the CSV Energy Monitoring format; Excel calls
            // always pass this test because csvExport is false.
            if (exportSettings.ExportEvents)
            {
                if ((!csvExport) || (!exportSettings.UseEnergyMonitoringFormat))
                {
                    reports.Add(ExportReportType.DeviceEvent);
                }
            }

            // One ReportInfo is shared by all reports of the chunk; ReportTemplate, Configs,
            // TemplateChannels and selected channels are set again for each report type.
            ReportInfo reportInfo = new ReportInfo
                                        {
                                            DatabaseStructuralLayer = _databaseService.StructuralDatabaseLayer,
                                            DbAccessService = _databaseService.MeasurementDatabaseLayer,
                                            DatabaseService = _databaseService,
                                            Period = requestedPeriod,
                                            TemplateData = template.TemplateData,
                                            FileName = fullFileName,
                                            CreationDate = creationDate,
                                            BlobDecoder = new global::Jalvirio.Fdm.Common.BusinessEntities.DataConversion.BlobDecoder()
                                        };

            List<ResultTable> resultTables = new List<ResultTable>();

            // Progress per percent of one report. Example: start 20, stop 36 and two reports give
            // 16 / 100 / 2 = 0.08; the first report at 50 percent reports 20 + 50 * 0.08 = 24, and
            // the second report starts at 28.
            double progressChunkSize = (progressStopPosition - progressStartPosition) / 100;

            // Die ChunkSize der Reports richtet sich nach der Anzahl der Reports
            // D.h. nur wenn es mehrere Reports gibt, wird die ChunkSize entsprechend verkleinert
            // Dies ist bei normalen Messwert- oder Kanalreports allerdings nicht der Fall
            if (reports.Count > 0)
            {
                progressChunkSize /= reports.Count;
            }

            foreach (ExportReportType reportType in reports)
            {
                // Each report type has its own template class; all of them get this service, the
                // shared option settings and the chunk's export settings.
                if (reportType.Equals(ExportReportType.ChannelReport))
                {
                    reportInfo.ReportTemplate = new ChannelReportTemplate(this, _optionSettings, exportSettings);
                }
                else if (reportType.Equals(ExportReportType.Measurement))
                {
                    reportInfo.ReportTemplate = new MeasurementTemplate(this, _optionSettings, exportSettings);
                }
                else if (reportType.Equals(ExportReportType.DeviceEvent))
                {
                    reportInfo.ReportTemplate = new DeviceEventTemplate(this, _optionSettings, exportSettings);
                }
                else if (reportType.Equals(ExportReportType.EnergyMonitoringMeasurement))
                {
                    reportInfo.ReportTemplate = new EnergyMonitoringMeasurementTemplate(this, _optionSettings, exportSettings);
                }
                else if (reportType.Equals(ExportReportType.EnergyMonitoringChannelReport))
                {
                    reportInfo.ReportTemplate = new EnergyMonitoringChannelReportTemplate(this, _optionSettings, exportSettings);
                }

                if (reportInfo.ReportTemplate != null)
                {
                    // configIds needed (not saved in ReportInfo)
                    var tpls = new Dictionary<long, List<ITemplateData>>();
                    // Groups the template entries by device so that each device is loaded from the
                    // database once per report, however many configurations of it are selected.
                    foreach (ITemplateData templateData in reportInfo.TemplateData)
                    {
                        if (!tpls.ContainsKey(templateData.DeviceDatabaseId))
                        {
                            tpls.Add(templateData.DeviceDatabaseId, new List<ITemplateData>() { templateData });
                        }
                        else
                        {
                            tpls[templateData.DeviceDatabaseId].Add(templateData);
                        }
                    }

                    var configList = new List<IConfiguration>();
                    var templateChannelList = new List<ITemplateChannelData>();
                    var selectedChannelList = new List<SelectedChannel>();
                    // Devices and configurations are loaded again for every report type of the
                    // chunk.
                    foreach (long deviceDatabaseId in tpls.Keys)
                    {
                        // On cancel, an empty list is returned even if earlier reports already
                        // produced tables; the caller then raises the cancel event.
                        if (Cancel)
                        {
                            return new List<ResultTable>(0);
                        }

                        // A null device means GetDeviceFromDatabase has stored an error; the whole
                        // chunk is dropped so the caller can report it.
                        var device = GetDeviceFromDatabase(deviceDatabaseId);
                        if (device == null)
                        {
                            return new List<ResultTable>(0);
                        }

                        foreach (ITemplateData templateData in tpls[deviceDatabaseId])
                        {
                            // A configuration that the device no longer has is skipped without an
                            // error, so its channels are left out of the export.
                            IConfiguration configuration = GetConfigurationFromDevice(device, templateData.ConfigurationDatabaseId);
                            if (configuration != null)
                            {
                                IPlantNode configurationNode = _topologyService.GetConfigurationNode(configuration);
                                // Tag receives the node name from the topology service; in the CSV
                                // Energy Monitoring format the call passes an extra false
                                // argument.
                                if (csvExport && exportSettings.UseEnergyMonitoringFormat)
                                {
                                    configuration.Tag = _topologyService.GetDeviceNodeName(configurationNode, false);
                                }
                                else
                                {
                                    configuration.Tag = _topologyService.GetDeviceNodeName(configurationNode);
                                }

                                // Fills three lists for the template: the template's channel
                                // entries, the configurations and one SelectedChannel per channel
                                // that also records its device and configuration.
                                templateChannelList.AddRange(templateData.ChannelData);
                                configList.Add(configuration);
                                foreach (ITemplateChannelData channelTemplateData in templateData.ChannelData)
                                {
                                    var selChan = new SelectedChannel(channelTemplateData, device, configuration);
                                    selectedChannelList.Add(selChan);
                                }
                            }
                        }
                    }

                    reportInfo.Configs = configList;
                    reportInfo.TemplateChannels = templateChannelList;
                    reportInfo.AddSelectedChannels(selectedChannelList);

                    // Tells the report template whether it handles instantaneous values or a
                    // report type.
                    reportInfo.AnalysisType = template.TemplateType;

                    ResultTable resultTable;
                    try
                    {
                        // Copies the offset into a local declared inside this block, so each
                        // report's handler keeps its own start after progressStartPosition
                        // advances at the end of the iteration.
                        double startPosition = progressStartPosition;
                        EventHandler<ProgressEventArgs> handler = (sender, progressEventArgs) =>
                        {
                            var reportProgress = progressEventArgs.Progress * progressChunkSize + startPosition;
                            RaiseProgressEvent((int)reportProgress);
                        };

                        reportInfo.ReportTemplate.Progress += handler;
                        resultTable = reportInfo.ReportTemplate.GetResultTable(reportInfo);
                        reportInfo.ReportTemplate.Progress -= handler;
                    }
                    catch (DataManipulationException error)
                    {
                        ErrorWhileExport = error;
                        EventHandler<ArchivingCompleteEventArgs> handler = ActionComplete;
                        if (handler != null)
                        {
                            ArchivingCompleteEventArgs args = new ArchivingCompleteEventArgs(ActivityResultState.ExceptionOccurred, new Period(begin, end), null) { ResultInfo = ResultInfo.ExportActionFailed }; 
                            handler(this, args);
                        }
                        return resultTables;
                    }

                    // A cancel during the query drops every table of this chunk.
                    if (Cancel) return new List<ResultTable>(0);

                    // A table without rows is dropped silently. A table with rows and its own
                    // error is logged and not added; its error goes to ErrorWhileExport, the
                    // remaining reports still run, and the export loop stops once this method
                    // returns.
                    if (0 < resultTable.DataRows.Count)
                    {
                        if (resultTable.ErrorWhileExport == null)
                        {
                            resultTables.Add(resultTable);
                        }
                        else
                        {
                            _logger.Error(resultTable.ErrorWhileExport);
                            ErrorWhileExport = resultTable.ErrorWhileExport;
                        }
                    }
                } // if(reportInfo.ReportTemplate != null)

                // Moves the start to the next report's share: 0.08 * 100 = 8 percentage points in
                // the example above.
                progressStartPosition += progressChunkSize * 100;
            } // foreach (ExportReportType reportType in reports)

            return resultTables;
        }

        /// <summary>
        /// Returns null in two cases: when no database layer is available and when the structural
        /// layer throws a DatabaseException. In both it stores the error in ErrorWhileExport; other
        /// exception types propagate.
        /// </summary>
        private IDevice GetDeviceFromDatabase(long deviceDatabaseId)
        {
            if (!_databaseService.IsDatabaseLayerAvailable)
            {
                ErrorWhileExport = new ArgumentException("No database layer available!");
                return null;
            }

            try
            {
                var result = _databaseService.StructuralDatabaseLayer.GetDevice(deviceDatabaseId);
                IDevice device = result.Result;
                return device;
            }
            catch (DatabaseException error)
            {
                ErrorWhileExport = error;
                return null;
            }
        }

        /// <summary>
        /// Linear search by DatabaseId across the device's configurations; returns the first match,
        /// or null when none matches.
        /// </summary>
        private static IConfiguration GetConfigurationFromDevice(IDevice device, long configurationDatabaseId)
        {
            foreach (IConfiguration configuration in device.Configurations)
            {
                if (configuration.DatabaseId == configurationDatabaseId)
                {
                    return configuration;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the union of the stored data periods of the template's configurations, clipped
        /// to begin and end. Example: begin 0, end 100, stored periods 20 to 50 and 40 to 150 give
        /// 20 to 100. Without a database layer, the requested period is returned unchanged.
        /// </summary>
        private IPeriod GetTemplateRange(IVisualizationTemplate template, DateTime begin, DateTime end)
        {
            if (!_databaseService.IsDatabaseLayerAvailable)
            {
                return new Period(begin, end);
            }

            // Starts inverted, with start at end and stop at begin, so any stored period widens
            // it. If no configuration reports a period, it stays inverted, and
            // CalculateNextStopTime then returns the stop at once, so the export loop makes a
            // single pass.
            Period range = new Period(end, begin);
            foreach (ITemplateData templateData in template.TemplateData)
            {
                // Only the DatabaseId is set, which is what GetConfigurationRange receives to
                // identify the configuration.
                IConfiguration configuration = new global::Jalvirio.Fdm.Common.BusinessEntities.Configuration { DatabaseId = templateData.ConfigurationDatabaseId };

                var structuralLayer = _databaseService.StructuralDatabaseLayer;
                var availableDataPeriod = structuralLayer.GetConfigurationRange(configuration);

                if (availableDataPeriod != null)
                {
                    if (availableDataPeriod.StartTime < range.StartTime)
                    {
                        range.StartTime = availableDataPeriod.StartTime;
                    }

                    if (range.StopTime < availableDataPeriod.StopTime)
                    {
                        range.StopTime = availableDataPeriod.StopTime;
                    }
                }
            }

            if (range.StartTime < begin)
            {
                range.StartTime = begin;
            }

            if (end < range.StopTime)
            {
                range.StopTime = end;
            }

            return range;
        }

        /// <summary>
        /// Chooses the end of the next chunk. It finds the channel with the most stored values in
        /// the period, computes a per-channel value budget that fits memory, and, if that channel
        /// exceeds the budget, asks the database for the first budget-many values and ends the
        /// chunk at the last one. Example: 12 channels give 3,000,000 / 12 = 250,000 values each.
        /// </summary>
        private DateTime CalculateNextStopTime(DateTime startTime, DateTime stopTime, IVisualizationTemplate visualizationTemplate, Jalvirio.Fdm.Common.Interfaces.ArchivService.ExportSettings exportSettings)
        {
            // An empty or inverted period has no values to split, so it forms the last chunk.
            if (startTime >= stopTime)
            {
                return stopTime;
            }

            long maxNumberOfValues = 0;
            int numberOflanelsInTemplateData = 0;

            IChannel channelWithMostValues = null;
            var analysisType = default(AnalysisType);
            long configurationId = -1;

            var period = new Period(startTime, stopTime);

            try
            {
                // Find channel with highest timely resolution (=> highest number values)
                foreach (ITemplateData templateData in visualizationTemplate.TemplateData)
                {
                    foreach (ITemplateChannelData channelData in templateData.ChannelData)
                    {
                        // Instantaneous entries are sized by stored measurements; other analysis
                        // types are sized by stored reports of that configuration, and only then
                        // is the configuration id kept for the later report query.
                        if (templateData.AnalysisType == AnalysisType.Instantaneous)
                        {
                            var availableMeasurementsPeriod = _databaseService.MeasurementDatabaseLayer.GetAvailableMeasurementsPeriod(channelData.Channel, period);
                            if (availableMeasurementsPeriod != null)
                            {
                                if (availableMeasurementsPeriod.MeasurementCount > maxNumberOfValues)
                                {
                                    maxNumberOfValues = availableMeasurementsPeriod.MeasurementCount;
                                    channelWithMostValues = channelData.Channel;
                                    analysisType = AnalysisType.Instantaneous;
                                }
                            }
                        }
                        else
                        {
                            var availableReportsPeriod = _databaseService.MeasurementDatabaseLayer.GetAvailableReportsPeriod(templateData.ConfigurationDatabaseId, channelData.Channel, period);
                            if (availableReportsPeriod != null)
                            {
                                if (availableReportsPeriod.MeasurementCount > maxNumberOfValues)
                                {
                                    maxNumberOfValues = availableReportsPeriod.MeasurementCount;
                                    channelWithMostValues = channelData.Channel;
                                    analysisType = templateData.AnalysisType;
                                    configurationId = templateData.ConfigurationDatabaseId;
                                }
                            }
                        }

                        // Counts every channel entry, including those with no values, so the
                        // budget per channel shrinks with the template's size, not with its data.
                        numberOflanelsInTemplateData++;
                    }
                }

                // With no values in any channel, the whole period is one chunk.
                if ((channelWithMostValues == null) || (numberOflanelsInTemplateData == 0))
                {
                    return stopTime;
                }

                // Determine MAX_ALLOWED_DATA_IN_MAIN_MEMORY size data set
                int maxNumberOfValuesToRetrieveFromDatabase = MAX_ALLOWED_DATA_IN_MAIN_MEMORY / numberOflanelsInTemplateData;
                bool enoughMemory = false;

                do
                {
                    try
                    {
                        // Integer arithmetic: 250,000 * 12 / 4500 = 666 MB. Each halving after a
                        // failed probe halves this, for example to 333 MB.
                        int requiredMegabytes = maxNumberOfValuesToRetrieveFromDatabase * numberOflanelsInTemplateData / MEASUREMENTS_PER_MEGABYTE;

                        // Check memory with MemoryFailPoint only for larger data sets
                        if (requiredMegabytes > 16 && maxNumberOfValuesToRetrieveFromDatabase > 100)
                        {
                            // MemoryFailPoint throws InsufficientMemoryException when the
                            // requested megabytes are not likely to be available; the empty block
                            // releases the reservation at once, so it only serves as a probe.
                            using (new System.Runtime.MemoryFailPoint(requiredMegabytes))
                            {
                            }
                        }

                        enoughMemory = true;
                    }
                    catch (InsufficientMemoryException)
                    {
                        maxNumberOfValuesToRetrieveFromDatabase /= 2;
                    }
                } while (!enoughMemory);

                // If even the busiest channel fits the budget, the rest of the period is one
                // chunk; reaching the budget exactly still leads to a split.
                if (maxNumberOfValues < maxNumberOfValuesToRetrieveFromDatabase)
                {
                    return stopTime;
                }

                DateTime nextStopTime = stopTime;
                // The limited query returns values in time order, so the last one gives the latest
                // timestamp that still fits; if the query returns nothing, the chunk extends to
                // stopTime.
                if (analysisType == AnalysisType.Instantaneous)
                {
                    if (channelWithMostValues.IsAnalog)
                    {
                        var resultList = _databaseService.MeasurementDatabaseLayer.GetAnalogMeasurements(channelWithMostValues, period, maxNumberOfValuesToRetrieveFromDatabase);
                        if ((resultList != null) && (resultList.Results.Count > 0))
                        {
                            var newStopTime = resultList.Results[resultList.Results.Count - 1];
                            nextStopTime = newStopTime.Timestamp;
                        }
                    }
                    else
                    {
                        var resultList = _databaseService.MeasurementDatabaseLayer.GetDigitalMeasurements(channelWithMostValues, period, maxNumberOfValuesToRetrieveFromDatabase);
                        if ((resultList != null) && (resultList.Results.Count > 0))
                        {
                            var newStopTime = resultList.Results[resultList.Results.Count - 1];
                            nextStopTime = newStopTime.Timestamp;
                        }
                    } // if(channelWithMostValues.IsAnalog) 
                }
                else
                {
                    // In case of a report export, the only unfiltered reports shall be exported.
                    var onlyUnfilteredReports = exportSettings.ReportSelection == Jalvirio.Fdm.Common.Interfaces.ArchivService.ReportSelectionType.ONLY_BASE_REPORTS;

                    // Report results end the chunk at the StopTime of the last report returned,
                    // not at a measurement timestamp.
                    if (channelWithMostValues.IsAnalog)
                    {
                        var resultList = _databaseService.MeasurementDatabaseLayer.GetAnalogChannelReports(channelWithMostValues, configurationId, period, analysisType, onlyUnfilteredReports, maxNumberOfValuesToRetrieveFromDatabase);
                        if ((resultList != null) && (resultList.Results.Count > 0))
                        {
                            var newStopTime = resultList.Results[resultList.Results.Count - 1];
                            nextStopTime = newStopTime.StopTime;
                        }
                    }
                    else
                    {
                        var resultList = _databaseService.MeasurementDatabaseLayer.GetDigitalChannelReports(channelWithMostValues, configurationId, period, analysisType, onlyUnfilteredReports, maxNumberOfValuesToRetrieveFromDatabase);
                        if ((resultList != null) && (resultList.Results.Count > 0))
                        {
                            var newStopTime = resultList.Results[resultList.Results.Count - 1];
                            nextStopTime = newStopTime.StopTime;
                        }
                    } // if(channelWithMostValues.IsAnalog)
                }

                // Ensure nextStopTime isn't out of requested period.
                if (nextStopTime > stopTime)
                {
                    nextStopTime = stopTime;
                }

                return nextStopTime;
            }
            catch (DatabaseException error)
            {
                _logger.Error(error);
            }

            return stopTime;
        }

        /// <summary>
        /// Report kinds that GetExportData can run for a chunk; each one maps to its own report
        /// template class.
        /// </summary>
        private enum ExportReportType
        {
            ChannelReport,
            DeviceEvent,
            Measurement,
            EnergyMonitoringChannelReport,
            EnergyMonitoringMeasurement
        }

        #endregion
    }
}
