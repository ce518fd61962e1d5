/*
 * Builds a channel report export as one ResultTable. For each combined channel it reads batches,
 * analog or digital channel reports, external water reports and waste water reports from the
 * measurement database layer, then reads alarm reports for each combined limit. Each group is
 * appended to the table as a column section. A section builder picks its Column values, stores
 * them in DataItems and merges header rows 2 to 4 into the existing header. A matching data method
 * then fills one object array per report, keyed by those Column values. Cancellation is checked
 * before each row, and progress is sent per row as a share of the current channel's chunk.
 */
namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.BusinessEntities.Linq;
    using Jalvirio.Fdm.Common.BusinessEntities.Tables;
    using Jalvirio.Fdm.Common.Interfaces.ArchivService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Exceptions;
    using Jalvirio.Shared.Logging;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using BusinessEntitiesResources = Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources;
    using Resources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;
    using SharedResources = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

    /// <summary>
    /// Implements the report template configuration for channel reports.
    /// </summary>
    internal class ChannelReportTemplate : BaseChannelReportTemplate
    {
        /// <summary>
        /// The precision for seepage values.
        /// </summary>
        private const int SEEPAGE_PRECISION = 1;

        /// <summary>
        /// The precision for min and max values on waste water.
        /// </summary>
        private const int WASTE_WATER_MIN_MAX_PRECISION = 1;

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// Single values, that represent the columns of a report.
        /// </summary>
        /// <remarks>
        /// When changing or extending this enumeration you need to add respective values to the methods
        /// "public override ResultTable GetResultTable(ReportInfo reportInfo)" and
        /// "private static string GetColumnString(Column column)"
        /// </remarks>
        private enum Column
        {
            /// <summary>
            /// The start time (date and time).
            /// </summary>
            StartTimeDateTime,

            /// <summary>
            /// The start time (date).
            /// </summary>
            StartTimeDate,

            /// <summary>
            /// The start time (time).
            /// </summary>
            StartTimeTime,

            /// <summary>
            /// The stop time (date and time).
            /// </summary>
            StopTimeDateTime,

            /// <summary>
            /// The stop time  (date).
            /// </summary>
            StopTimeDate,

            /// <summary>
            /// The stop time (time).
            /// </summary>
            StopTimeTime,

            /// <summary>
            /// The duration.
            /// </summary>
            Duration,

            /// <summary>
            /// The batch name.
            /// </summary>
            BatchName,

            /// <summary>
            /// The batch number.
            /// </summary>
            BatchNumber,

            /// <summary>
            /// The minimum value.
            /// </summary>
            Min,

            /// <summary>
            /// The time stamp of the minimum value (date and time).
            /// </summary>
            MinTimeDateTime,

            /// <summary>
            /// The time stamp of the minimum value (date).
            /// </summary>
            MinTimeDate,

            /// <summary>
            /// The time stamp of the minimum value (time).
            /// </summary>
            MinTimeTime,

            /// <summary>
            /// The maximum value.
            /// </summary>
            Max,

            /// <summary>
            /// The time stamp of the maximum value (date and time).
            /// </summary>
            MaxTimeDateTime,

            /// <summary>
            /// The time stamp of the maximum value (date).
            /// </summary>
            MaxTimeDate,

            /// <summary>
            /// The time stamp of the maximum value (time).
            /// </summary>
            MaxTimeTime,

            /// <summary>
            /// The average value.
            /// </summary>
            Average,

            /// <summary>
            /// The alarm limit of the measurement value.
            /// </summary>
            ValueLimit,

            /// <summary>
            /// The measurement value state.
            /// </summary>
            ValueState,

            /// <summary>
            /// The display mode for the measurement values.
            /// </summary>
            ValueMode,

            /// <summary>
            /// The counter value.
            /// </summary>
            Counter,

            /// <summary>
            /// The total counter value.
            /// </summary>
            TotalCounter,

            /// <summary>
            /// The counter alarm limit.
            /// </summary>
            CounterLimit,

            /// <summary>
            /// The counter state.
            /// </summary>
            CounterState,

            /// <summary>
            /// The number of alarm events during an alarm period.
            /// </summary>
            AlarmReportQuantity,

            /// <summary>
            /// The (cumulated) duration of all invalid data periods within an alarm period.
            /// </summary>
            AlarmReportLimitDuration,

            /// <summary>
            /// External water report state.
            /// </summary>
            ExternalWaterReportStatus,

            /// <summary>
            /// External water quantity (usually seepage quantity).
            /// </summary>
            ExternalWaterReportQuantity,

            /// <summary>
            /// Waste water report minimum value.
            /// </summary>
            WasteWaterReportMin,

            /// <summary>
            /// The time stamp of the waste water minimum value (date and time).
            /// </summary>
            WasteWaterReportMinTimeDateTime,

            /// <summary>
            /// The time stamp of the waste water minimum value (date).
            /// </summary>
            WasteWaterReportMinTimeDate,

            /// <summary>
            /// The time stamp of the waste water minimum value (time).
            /// </summary>
            WasteWaterReportMinTimeTime,

            /// <summary>
            /// Waste water report maximum value.
            /// </summary>
            WasteWaterReportMax,

            /// <summary>
            /// The time stamp of the waste water maximum value (date and time).
            /// </summary>
            WasteWaterReportMaxTimeDateTime,

            /// <summary>
            /// The time stamp of the waste water maximum value (date).
            /// </summary>
            WasteWaterReportMaxTimeDate,

            /// <summary>
            /// The time stamp of the waste water maximum value (time).
            /// </summary>
            WasteWaterReportMaxTimeTime,

            /// <summary>
            /// Waste water report status.
            /// </summary>
            WasteWaterReportState,

            /// <summary>
            /// External batch description
            /// </summary>
            ExternalBatchDescription,

            /// <summary>
            /// External batch name.
            /// </summary>
            ExternalBatchName,

            /// <summary>
            /// External batch number.
            /// </summary>
            ExternalBatchNumber,

            /// <summary>
            /// External batch started by.
            /// </summary>
            ExternalBatchStartedBy,

            /// <summary>
            /// External batch stopped by.
            /// </summary>
            ExternalBatchStoppedBy
        }

        /// <summary>
        /// Chunk size in percent of whole 100% that this models represents from the whole export
        /// </summary>
        private float _progressChunkSize;

        /// <summary>
        /// Current start position inside a chunk
        /// </summary>
        private float _progressCurrentStartPosition;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelReportTemplate"/> class.
        /// </summary>
        /// <param name="exportService">
        /// The export service.
        /// </param>
        /// <param name="optionSetting">
        /// The global settings for the export: e.g. show column header, expand batch columns.
        /// </param>
        /// <param name="exportSettings">
        /// The export Settings.
        /// </param>
        public ChannelReportTemplate(ExportService exportService, OptionSettings optionSetting, ExportSettings exportSettings)
        : base(exportService, optionSetting, exportSettings)
        {
        }

        /// <summary>
        /// Gets the name of the template.
        /// </summary>
        public override string Name
        {
            get
            {
                // Fixed identifier of this template. ToString returns the same text, so the
                // template shows under this name wherever it is turned into a string.
                return "ChannelReport";
            }
        }

        /// <summary>
        /// Returns the channel report as string.
        /// </summary>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Gets the the result table using the current configuration and the <paramref name="reportInfo"/> as parameters.
        /// </summary>
        /// <param name="reportInfo">
        /// Contains the type of report (analysis, manual analysis etc.), the periods and the configurations upon which the report is based.
        /// </param>
        /// <returns>
        /// The result table.
        /// </returns>
        public override ResultTable GetResultTable(ReportInfo reportInfo)
        {
            // The table is created once and passed by reference through every section builder.
            // Each builder mutates it and returns the same instance, so all channel sections and
            // all limit sections end up as columns of this single table.
            var resultTable = new ResultTable(reportInfo);

            // Stores the request's analysis type on the template instance before any section is
            // read. It is overwritten on every call to GetResultTable.
            this.ReportType = reportInfo.AnalysisType;

            // Only DatabaseException is caught. A database failure stops both loops, but the table
            // with the columns and rows already added is still returned, carrying the exception in
            // ErrorWhileExport. Any other exception type propagates to the caller unchanged.
            try
            {
                // create the combined channel infos from the configurations.
                IList<CombinedChannelInfo> combinedChannelInfos = this.CreateCombinedChannels(reportInfo);

                // Progress is tracked in percent. The start position marks where the current
                // combined channel's share of the 0 to 100 range begins.
                this._progressCurrentStartPosition = 0f;
                // Each combined channel gets an equal share of the progress range, stored as a
                // fraction. Example with 4 combined channels: the chunk size is 0.25, and the
                // start positions are 0, 25, 50 and 75. Rows of the second channel therefore
                // report between 25 and 50 percent.
                this._progressChunkSize = (1f / combinedChannelInfos.Count);

                // go through all channel combinations and insert columns.
                foreach (CombinedChannelInfo combinedChannelInfo in combinedChannelInfos)
                {
                    // Checked before each combined channel. Breaking keeps the sections already
                    // built. Control still reaches the limit loop, whose own check stops it at
                    // once if the flag is still set.
                    if (this.ExportService.Cancel)
                    {
                        break;
                    }

                    // Passed by ref because the section builders reassign resultTable. The call
                    // can return early on cancellation, after only part of its rows were added.
                    this.InsertChannelColumns(combinedChannelInfo, reportInfo, ref resultTable);

                    // Moves the start to the next chunk, converting the fraction to percent. For
                    // example, 0.25 * 100 adds 25, so the next channel's row progress begins where
                    // this channel's ended.
                    this._progressCurrentStartPosition += (this._progressChunkSize * 100f);
                }

                // create the combined limit infos from the configurations.
                IList<CombinedLimitInfo> combinedLimitInfos = this.CreateCombinedLimits(reportInfo);

                // go through all limit combinations.
                foreach (CombinedLimitInfo combinedLimitInfo in combinedLimitInfos)
                {
                    // Limits are processed only after every combined channel. Because the header
                    // merge appends new cells after the existing ones, alarm sections appear to
                    // the right of all channel sections.
                    if (this.ExportService.Cancel)
                    {
                        // Leaves the limit loop, keeping alarm sections built so far.
                        // GetResultTable then returns the table normally.
                        break;
                    }

                    // read alarm reports
                    this.InsertAlarmColumns(combinedLimitInfo, reportInfo, ref resultTable);
                }
            }
            catch (DatabaseException exception)
            {
                // The exception is logged and then kept on the table, so the caller receives a
                // partial table together with the error instead of a thrown exception.
                this._logger.Error(exception);
                resultTable.ErrorWhileExport = exception;
            }

            // Also returned after cancellation, holding every section and row completed up to that
            // point.
            return resultTable;
        }

        /// <summary>
        /// Inserts a channel's columns into a result table.
        /// </summary>
        /// <param name="combinedChannelInfo">
        /// Fields: measurementValue, counter and limit.
        /// </param>
        /// <param name="reportInfo">
        /// Contains the type of report (analysis, manual analysis etc.), the periods and the configurations upon which the report is based.
        /// </param>
        /// <param name="resultTable">
        /// The result table.
        /// </param>
        private void InsertChannelColumns(CombinedChannelInfo combinedChannelInfo, ReportInfo reportInfo, ref ResultTable resultTable)
        {
            // Appends one combined channel's sections in a fixed order: external batches, then
            // analog or digital channel reports, then external water reports, then waste water
            // reports. A section is skipped when its flag is off or its queries return nothing. A
            // cancellation return inside any section also skips all later sections of this
            // channel. The configurations are collected here for the batch lookup only.
            IEnumerable<IConfiguration> configurations = combinedChannelInfo.Channels.Select(c => c.Configuration).ToList();

            // Batches of all configurations are collected before any column is added. This lets
            // the optional user columns be decided once over the whole batch set.
            if (combinedChannelInfo.ShowExternalBatchColumns)
            {
                var batches = new List<IBatch>();

                // Get all batches for each of the configurations
                foreach (IConfiguration configuration in configurations)
                {
                    // GetBatchReports returns only batches of non-group batch settings that match
                    // the report's analysis type and lie entirely inside the requested period.
                    DatabaseResultList<IBatch> batchDatabaseResultList = GetBatchReports(
                        reportInfo.DbAccessService,
                        configuration,
                        reportInfo.Period,
                        reportInfo.AnalysisType);

                    // Results are appended in configuration order. No deduplication is done here,
                    // so a batch returned for two configurations is added twice.
                    batches.AddRange(batchDatabaseResultList.Results);
                }

                // Add columns for batches that are read only
                if (batches.Count > 0)
                {
                    // If at least one batch carries any user id or user name, the started-by and
                    // stopped-by columns are added for all batches in this section.
                    bool addUserColumns = ContainsUserNames(batches);

                    // Uses all configurations of the report (reportInfo.Configs), not only this
                    // channel's. These feed the tag header row, which is written only when the
                    // table has no header yet.
                    resultTable = this.ExternalBatchReportResultTable(resultTable, reportInfo.Configs, addUserColumns);

                    foreach (IBatch batch in batches)
                    {
                        if (this.ExportService.Cancel)
                        {
                            return;
                        }

                        // The row is sized to DataItems, which now holds only this section's
                        // columns. Cell i of the row belongs to DataItems[i].
                        var result = new object[resultTable.DataItems.Length];

                        result = this.GetExternalBatchReportData(resultTable.DataItems, result, batch);

                        // Start and stop values for the row are passed separately, through
                        // GetStartStopTimeValues, alongside the formatted cell array.
                        resultTable.AddReportDataRow(batch, result, GetStartStopTimeValues(batch));
                    }
                }
            }

            // A combined channel is handled either wholly as analog or wholly as digital. The flag
            // selects the report query, the column builder and the counter formatting used.
            if (combinedChannelInfo.IsAnalog)
            {
                // Get all analog channel reports for the combined channel for the given period
                var analogChannelReports = new List<IAnalogChannelReport>();

                foreach (ChannelInfo channelInfo in combinedChannelInfo.Channels)
                {
                    // Reports of every channel in the combination are gathered into one list, in
                    // channel order, so they all share one column section and one set of header
                    // cells.
                    DatabaseResultList<IAnalogChannelReport> channelReports = GetAnalogChannelReports(
                        reportInfo.DbAccessService,
                        combinedChannelInfo.Device,
                        channelInfo,
                        reportInfo.Period);

                    analogChannelReports.AddRange(channelReports.Results);
                }

                // With no reports the analog section is skipped entirely: no columns, no header
                // cells, no rows and no progress events. The later external water and waste water
                // sections still run.
                if (0 < analogChannelReports.Count)
                {
                    // Get the counter measurement unit based on the properties of the report
                    string counterMeasurementUnit = this.CounterMeasurementUnit(analogChannelReports[0]);

                    // The builder sets DataItems to the analog columns and extends the header.
                    // multipleDevicesSelected only affects how the channel tag is formatted in
                    // header row 2.
                    resultTable = this.AnalogChannelReportResultTable(
                        resultTable,
                        combinedChannelInfo,
                        reportInfo.Configs,
                        counterMeasurementUnit,
                        reportInfo.MultipleDevicesSelected);

                    // Counts rows written in this section for progress. It is a float so that
                    // index / Count below is not integer division.
                    float index = 0;

                    foreach (IAnalogChannelReport channelReport in analogChannelReports)
                    {
                        if (this.ExportService.Cancel)
                        {
                            return;
                        }

                        var result = new object[resultTable.DataItems.Length];

                        // A row is treated as manipulated if either the device or the individual
                        // report fails its checksum check. The result is computed once per row and
                        // passed to GetReportData, not rechecked per cell.
                        bool isChecksumInvalid = combinedChannelInfo.Device.DataIntegrity.IsChecksumInvalid()
                                                 || channelReport.DataIntegrity.IsChecksumInvalid();

                        // Fills the cells for the Column values in DataItems. Columns the method
                        // does not handle for this report type keep the array's initial null.
                        result = this.GetReportData(resultTable.DataItems, result, channelReport, combinedChannelInfo, isChecksumInvalid);

                        resultTable.AddReportDataRow(channelReport, result, GetStartStopTimeValues(channelReport));


                        index++;
                        // Example: 10 reports, the 4th row just written, chunk 0.25, start 25. 4 /
                        // 10 * 100 = 40, and 40 * 0.25 + 25 = 35 percent overall.
                        float completness = (index / analogChannelReports.Count) * 100f;

                        completness = (completness * this._progressChunkSize) + this._progressCurrentStartPosition;

                        // Progress is sent after every row, so the number of events equals the
                        // number of rows written.
                        SendProgressEvent(completness);
                    }
                }
            }
            else
            {
                // Get all digital channel reports for the combined channel for the given period
                var digitalChannelReports = new List<IDigitalChannelReport>();
                // Same flow as the analog branch, but with the digital report query and the
                // digital column builder. The digital section has only counter-related value
                // columns, with no batch, min, max or average columns.
                foreach (ChannelInfo channelInfo in combinedChannelInfo.Channels)
                {
                    DatabaseResultList<IDigitalChannelReport> channelReports = GetDigitalChannelReports(
                        reportInfo.DbAccessService,
                        combinedChannelInfo.Device,
                        channelInfo,
                        reportInfo.Period);

                    digitalChannelReports.AddRange(channelReports.Results);
                }

                // With no digital reports nothing is added and no progress is sent for this
                // channel.
                if (0 < digitalChannelReports.Count)
                {
                    // Get the counter measurement unit based on the properties of the report
                    string counterMeasurementUnit = this.CounterMeasurementUnit(digitalChannelReports[0]);

                    resultTable = this.DigitalChannelReportResultTable(
                        resultTable,
                        combinedChannelInfo,
                        reportInfo.Configs,
                        counterMeasurementUnit,
                        reportInfo.MultipleDevicesSelected);

                    float index = 0;

                    foreach (IDigitalChannelReport channelReport in digitalChannelReports)
                    {
                        if (this.ExportService.Cancel)
                        {
                            return;
                        }

                        var result = new object[resultTable.DataItems.Length];

                        // Same rule as for analog rows: either the device checksum or the report's
                        // own checksum marks every affected cell as manipulated.
                        bool isChecksumInvalid = combinedChannelInfo.Device.DataIntegrity.IsChecksumInvalid()
                                                 || channelReport.DataIntegrity.IsChecksumInvalid();

                        result = this.GetReportData(resultTable.DataItems, result, channelReport, combinedChannelInfo, isChecksumInvalid);

                        resultTable.AddReportDataRow(channelReport, result, GetStartStopTimeValues(channelReport));

                        index++;

                        float completness = (index / digitalChannelReports.Count) * 100f;
                        // Same progress formula as the analog branch. The row fraction is scaled
                        // into this channel's chunk and offset by its start position.
                        completness = (completness * this._progressChunkSize) + this._progressCurrentStartPosition;

                        SendProgressEvent(completness);
                    }
                }
            }

            // External water reports are queried per channel with the channel's own AnalysisType,
            // not the report's. The channel report queries above take no analysis type at all.
            if (combinedChannelInfo.ShowExternalWaterReportColumns) // test on config
            {
                // Get all external water reports
                var externalWaterReports = new List<IExternalWaterReport>();
                foreach (ChannelInfo channelInfo in combinedChannelInfo.Channels)
                {
                    DatabaseResultList<IExternalWaterReport> waterReport = GetExternalWaterReports(
                        reportInfo.DbAccessService,
                        channelInfo.Channel,
                        reportInfo.Period,
                        channelInfo.AnalysisType);

                    // The Results of every channel are concatenated. The result flag returned by
                    // GetExternalWaterReports is not inspected here.
                    externalWaterReports.AddRange(waterReport.Results);
                }

                // Added only when at least one report exists. Its columns are the quantity and an
                // optional status, without start, stop or duration columns, even when this is the
                // table's first section.
                if (externalWaterReports.Count > 0)
                {
                    resultTable = this.ExternalWaterReportResultTable(
                        resultTable,
                        combinedChannelInfo,
                        reportInfo.MultipleDevicesSelected);

                    foreach (var waterReport in externalWaterReports)
                    {
                        if (this.ExportService.Cancel)
                        {
                            return;
                        }

                        var result = new object[resultTable.DataItems.Length];

                        // Integrity is checked inside GetExternalReportData from the water
                        // report's own checksum only. The device checksum is not consulted for
                        // these rows.
                        result = this.GetExternalReportData(resultTable.DataItems, result, waterReport);

                        resultTable.AddReportDataRow(
                            waterReport,
                            result,
                            GetStartStopTimeValues(waterReport));
                    }
                }
            }

            // Mirrors the external water section, using waste water queries. Its columns are min
            // and max, each with its timestamp column or columns, plus an optional state.
            if (combinedChannelInfo.ShowWasteWaterReportColumns) // test on config
            {
                // Get all waste water reports
                var wasteWaterReports = new List<IWasteWaterReport>();
                foreach (ChannelInfo channelInfo in combinedChannelInfo.Channels)
                {
                    DatabaseResultList<IWasteWaterReport> waterReport = GetWasteWaterReports(
                        reportInfo.DbAccessService,
                        channelInfo.Channel,
                        reportInfo.Period,
                        channelInfo.AnalysisType);

                    // As for external water, the Results of every channel are concatenated without
                    // deduplication.
                    wasteWaterReports.AddRange(waterReport.Results);
                }

                if (wasteWaterReports.Count > 0)
                {
                    resultTable = this.WasteWaterReportResultTable(
                        resultTable,
                        combinedChannelInfo,
                        reportInfo.MultipleDevicesSelected);

                    foreach (IWasteWaterReport waterReport in wasteWaterReports)
                    {
                        if (this.ExportService.Cancel)
                        {
                            return;
                        }

                        var result = new object[resultTable.DataItems.Length];

                        // Integrity is checked inside GetWasteWaterReportData from this report's
                        // checksum only, not the device's.
                        result = this.GetWasteWaterReportData(resultTable.DataItems, result, waterReport);

                        resultTable.AddReportDataRow(
                            waterReport,
                            result,
                            GetStartStopTimeValues(waterReport));
                    }
                }
            }
        }

        /// <summary>
        /// Returns true at the first batch that has any of the four user fields non-empty. An empty
        /// batch sequence returns false, so no user columns are added.
        /// </summary>
        private static bool ContainsUserNames(IEnumerable<IBatch> batches)
        {
            foreach (IBatch batch in batches)
            {
                if (!string.IsNullOrEmpty(batch.StartUserId) || !string.IsNullOrEmpty(batch.StartUserName)
                    || !string.IsNullOrEmpty(batch.StopUserId) || !string.IsNullOrEmpty(batch.StopUserName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Inserts the alarm columns for alarm report template.
        /// </summary>
        /// <param name="combineLimitInfo">
        /// The combine limit info.
        /// </param>
        /// <param name="reportInfo">
        /// The report info.
        /// </param>
        /// <param name="resultTable">
        /// The result table.
        /// </param>
        private void InsertAlarmColumns(CombinedLimitInfo combineLimitInfo, ReportInfo reportInfo, ref ResultTable resultTable)
        {
            // Get all alarm reports for the combined limits
            IList<IAlarmReport> alarmReports = GetAlarmReports(
                 reportInfo.DbAccessService,
                 combineLimitInfo,
                 reportInfo.Period);

            // if no alarms, create empty resultTable //
            if (alarmReports.Count == 0)
            {
                // Returns without touching the table, so a limit with no alarm reports adds no
                // columns, no header cells and no progress events.
                return;
            }

            // Each limit with alarms adds its quantity and duration columns after all earlier
            // sections. Row 2 labels them with the limit description.
            resultTable = this.AlarmReportResultTable(resultTable, reportInfo, combineLimitInfo);

            // Progress uses the same chunk formula as the channel sections, with the chunk size
            // and start position as the channel loop left them.
            float index = 0;

            foreach (IAlarmReport alarmReport in alarmReports)
            {
                if (this.ExportService.Cancel)
                {
                    return;
                }

                var result = new object[resultTable.DataItems.Length];

                // The report's analysis type is passed so the duration column can use the
                // day-based format for external analyses.
                result = this.GetAlarmReportData(resultTable.DataItems, result, alarmReport, reportInfo.AnalysisType);

                resultTable.AddReportDataRow(alarmReport, result, GetStartStopTimeValues(alarmReport));


                index++;
                float completness = (index / alarmReports.Count) * 100f;

                completness = (completness * this._progressChunkSize) + this._progressCurrentStartPosition;
                SendProgressEvent(completness);

            }
        }

        /// <summary>
        /// Gets the column header string for a given column as if it were exported to excel.
        /// </summary>
        /// <param name="column">
        /// The column which needs to be converted into a string representation.
        /// </param>
        /// <returns>
        /// The column name as string.
        /// </returns>
        private static string GetColumnString(Column column)
        {
            // Maps a Column to its header text. Several values share a label: the date-time and
            // time-only variants of start, stop, min and max return the same text, and the batch
            // and external batch name and number columns map to the same headers. Any value not
            // listed returns an empty string rather than throwing.
            switch (column)
            {
                case Column.StartTimeDateTime:
                    return Resources.Str_StartTime;
                case Column.StartTimeDate:
                    return Resources.Str_StartDate;
                case Column.StartTimeTime:
                    return Resources.Str_StartTime;
                case Column.StopTimeDateTime:
                    return Resources.Str_StopTime;
                case Column.StopTimeDate:
                    return Resources.Str_StopDate;
                case Column.StopTimeTime:
                    return Resources.Str_StopTime;
                case Column.Duration:
                    return Resources.Str_Batch_Header_Duration;
                case Column.BatchName:
                case Column.ExternalBatchName:
                    return Resources.Str_Batch_Header_BatchName;
                case Column.BatchNumber:
                case Column.ExternalBatchNumber:
                    return Resources.Str_Batch_Header_BatchNumber;
                case Column.ExternalBatchDescription:
                    return Resources.Str_Batch_Header_Description;
                case Column.ExternalBatchStartedBy:
                    return Resources.Str_StartedBy;
                case Column.ExternalBatchStoppedBy:
                    return Resources.Str_StoppedBy;
                case Column.Min:
                    return SharedResources.Str_Min;
                case Column.MinTimeDateTime:
                    return Resources.Str_MinTimestamp;
                case Column.MinTimeDate:
                    return Resources.Str_MinDate;
                case Column.MinTimeTime:
                    return Resources.Str_MinTimestamp;
                case Column.Max:
                    return SharedResources.Str_Max;
                case Column.MaxTimeDateTime:
                    return Resources.Str_MaxTimestamp;
                case Column.MaxTimeDate:
                    return Resources.Str_MaxDate;
                case Column.MaxTimeTime:
                    return Resources.Str_MaxTimestamp;
                case Column.Average:
                    return SharedResources.Str_Average;
                case Column.ValueLimit:
                    return Resources.Str_Limit;
                case Column.CounterLimit:
                    // Composite label: the counter text, a hyphen, then the limit text. The
                    // counter state label below follows the same pattern with the status text.
                    return SharedResources.Str_Counter + "-" + Resources.Str_Limit;
                case Column.ValueState:
                    return Resources.Str_Export_Header_Status;
                case Column.CounterState:
                    return SharedResources.Str_Counter + "-" + Resources.Str_Export_Header_Status;
                case Column.ValueMode:
                    return Resources.Str_Mode;
                case Column.Counter:
                    return SharedResources.Str_Counter;
                case Column.TotalCounter:
                    return Resources.Str_TotalCounter;
                case Column.AlarmReportQuantity:
                    return BusinessEntitiesResources.Str_Quantity;
                case Column.AlarmReportLimitDuration:
                    return BusinessEntitiesResources.Str_Duration;
                case Column.ExternalWaterReportStatus:
                    // The seepage text and the status text are joined with a space. The plain
                    // quantity column below uses only the seepage text.
                    return BusinessEntitiesResources.Str_Seepage + " " + Resources.Str_Export_Header_Status;
                case Column.ExternalWaterReportQuantity:
                    return BusinessEntitiesResources.Str_Seepage;
                case Column.WasteWaterReportMin:
                    return BusinessEntitiesResources.Str_QuantityMinValue;
                case Column.WasteWaterReportMinTimeDateTime:
                    return BusinessEntitiesResources.Str_QuantityMinTime;
                case Column.WasteWaterReportMinTimeDate:
                    return BusinessEntitiesResources.Str_QuantityMinDate;
                case Column.WasteWaterReportMinTimeTime:
                    return BusinessEntitiesResources.Str_QuantityMinTime;
                case Column.WasteWaterReportMax:
                    return BusinessEntitiesResources.Str_QuantityMaxValue;
                case Column.WasteWaterReportMaxTimeDateTime:
                    return BusinessEntitiesResources.Str_QuantityMaxTime;
                case Column.WasteWaterReportMaxTimeDate:
                    return BusinessEntitiesResources.Str_QuantityMaxDate;
                case Column.WasteWaterReportMaxTimeTime:
                    return BusinessEntitiesResources.Str_QuantityMaxTime;
                case Column.WasteWaterReportState:
                    // Joins the quantity text and the status text with a space, the same pattern
                    // used for the seepage status label.
                    return BusinessEntitiesResources.Str_Quantity + " " + Resources.Str_Export_Header_Status;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the result table from the info for analog channel report readings.
        /// Adds two header rows.
        /// </summary>
        /// <param name="resultTable">The result table to work on.</param>
        /// <param name="combinedChannelInfo">
        /// Fields: measurementValue, counter and limit.
        /// </param>
        /// <param name="configurations">The list of configurations used. Is used for getting the all the different measurement tags.</param>
        /// <param name="counterMeasurementUnit">
        /// The unit of measurement for measurement values.
        /// </param>
        /// <param name="multipleDevicesSelected">Designate multiple device export.</param>
        /// <returns>
        /// The <see cref="ResultTable"/>.
        /// </returns>
        private ResultTable AnalogChannelReportResultTable(
            ResultTable resultTable,
            CombinedChannelInfo combinedChannelInfo,
            IEnumerable<IConfiguration> configurations,
            string counterMeasurementUnit,
            bool multipleDevicesSelected)
        {
            // Data columns
            var dataItems = new List<object>();

            // Add column for start time if this is the first channel info import
            if (resultTable.Header == null)
            {
                // Builds the analog section in two passes. First the ordered Column list is built
                // and stored as DataItems. Then header rows 2 to 4 are filled from that same list,
                // one cell per column, so data and header stay aligned. Start, stop and duration
                // are added only while the table has no header, which means only for the first
                // section of the whole export; later sections place their columns after those.
                // With date and time split, each timestamp takes two columns instead of one.
                if (this.DateTimeToDifferentColumns)
                {
                    dataItems.Add(Column.StartTimeDate);
                    dataItems.Add(Column.StartTimeTime);
                }
                else
                {
                    dataItems.Add(Column.StartTimeDateTime);
                }

                if (this.DateTimeToDifferentColumns)
                {
                    dataItems.Add(Column.StopTimeDate);
                    dataItems.Add(Column.StopTimeTime);
                }
                else
                {
                    dataItems.Add(Column.StopTimeDateTime);
                }

                dataItems.Add(Column.Duration);
            }

            // Batch name and number come from each analog report's own batch information. They are
            // unrelated to the external batch section.
            if (combinedChannelInfo.ShowBatchColumns)
            {
                dataItems.Add(Column.BatchName);
                dataItems.Add(Column.BatchNumber);
            }

            // Example with split date and time on the first section, min and average selected,
            // limit export on, status export off and no counters: StartDate, StartTime, StopDate,
            // StopTime, Duration, Min, MinDate, MinTime, Average and ValueLimit, which gives 10
            // columns.
            if (combinedChannelInfo.IsMinSelected)
            {
                dataItems.Add(Column.Min);

                if (this.DateTimeToDifferentColumns)
                {
                    dataItems.Add(Column.MinTimeDate);
                    dataItems.Add(Column.MinTimeTime);
                }
                else
                {
                    dataItems.Add(Column.MinTimeDateTime);
                }
            }

            if (combinedChannelInfo.IsMaxSelected)
            {
                dataItems.Add(Column.Max);

                if (this.DateTimeToDifferentColumns)
                {
                    dataItems.Add(Column.MaxTimeDate);
                    dataItems.Add(Column.MaxTimeTime);
                }
                else
                {
                    dataItems.Add(Column.MaxTimeDateTime);
                }
            }

            if (combinedChannelInfo.IsAverageSelected)
            {
                dataItems.Add(Column.Average);
            }

            // The value limit and value state columns are added only if at least one of min, max
            // or average is selected. A counter-only selection gets just the counter limit and
            // counter state.
            bool hasChannelValues = combinedChannelInfo.IsMinSelected ||
                                    combinedChannelInfo.IsMaxSelected ||
                                    combinedChannelInfo.IsAverageSelected;

            if (this.ExportLimitInformation)
            {
                if (hasChannelValues)
                {
                    dataItems.Add(Column.ValueLimit);
                }
            }

            if (this.ExportStatusInformation)
            {
                if (hasChannelValues)
                {
                    dataItems.Add(Column.ValueState);
                }
            }

            // Counter limit and counter state depend only on the counter selection and the export
            // options, not on whether any value columns exist.
            if (combinedChannelInfo.IsCounterSelected)
            {
                dataItems.Add(Column.Counter);

                if (this.ExportLimitInformation)
                {
                    dataItems.Add(Column.CounterLimit);
                }

                if (this.ExportStatusInformation)
                {
                    dataItems.Add(Column.CounterState);
                }
            }

            if (combinedChannelInfo.IsTotalCounterSelected)
            {
                dataItems.Add(Column.TotalCounter);
            }

            // DataItems is replaced, not extended. It describes only this section's columns and
            // sizes the row arrays built for this section.
            resultTable.DataItems = dataItems.ToArray();

            // Header columns
            var headerChannel1List = new List<object>();
            // Header layout: row 1 holds the configuration tags (only when GenerateHeader is set),
            // row 2 the time and batch labels or the channel tag, row 3 the value column names,
            // and row 4 the units.
            var headerChannel2List = new List<object>();
            var headerChannel3List = new List<object>();
            var headerChannel4List = new List<object>();

            if (resultTable.Header == null)
            {
                // Add the document name only if header hasn't already been made.
                IEnumerable<string> tags = configurations.Select(c => c.Tag).Distinct();
                // Tags are taken from the configurations through Distinct. They are written only
                // when the table has no header yet, which is the same condition under which the
                // tag row is added below.
                foreach (string tag in tags)
                {
                    headerChannel1List.Add(this.ApplyInvertedCommas(GetDataObjectString(tag)));
                }
            }

            // Row 2 names the time, duration and batch columns directly. Every other column gets
            // the formatted channel tag, so each value column carries the name of its channel.
            foreach (Column column in dataItems)
            {
                if (column.Equals(Column.StartTimeDateTime) ||
                    column.Equals(Column.StartTimeDate) ||
                    column.Equals(Column.StartTimeTime))
                {
                    headerChannel2List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
                else if (column.Equals(Column.StopTimeDateTime) ||
                    column.Equals(Column.StopTimeDate) ||
                    column.Equals(Column.StopTimeTime))
                {
                    headerChannel2List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
                else if (column.Equals(Column.Duration))
                {
                    headerChannel2List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
                else if (column.Equals(Column.BatchName) || column.Equals(Column.BatchNumber))
                {
                    headerChannel2List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
                else
                {
                    // The same channel tag is repeated over each value column of the section. The
                    // device part of the tag depends on multipleDevicesSelected.
                    headerChannel2List.Add(GetFormattedChannelTag(combinedChannelInfo.Device, combinedChannelInfo.Tag, multipleDevicesSelected));
                }
            }

            // Row 3 is blank under time, duration and batch columns, because their names are
            // already in row 2. Value columns get their own name here, under the channel tag.
            foreach (Column column in dataItems)
            {
                if (column.Equals(Column.StartTimeDateTime) ||
                    column.Equals(Column.StartTimeDate) ||
                    column.Equals(Column.StartTimeTime))
                {
                    headerChannel3List.Add(string.Empty);
                }
                else if (column.Equals(Column.StopTimeDateTime) ||
                    column.Equals(Column.StopTimeDate) ||
                    column.Equals(Column.StopTimeTime))
                {
                    headerChannel3List.Add(string.Empty);
                }
                else if (column.Equals(Column.Duration))
                {
                    headerChannel3List.Add(string.Empty);
                }
                else if (column.Equals(Column.BatchName) || column.Equals(Column.BatchNumber))
                {
                    headerChannel3List.Add(string.Empty);
                }
                else
                {
                    headerChannel3List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
            }

            // Row 4 holds units. Min, max and average show the channel's measurement unit,
            // counters show the counter unit from the first report, and all other columns stay
            // blank.
            foreach (object column in dataItems)
            {
                if (column.Equals(Column.Min) || column.Equals(Column.Max) || column.Equals(Column.Average))
                {
                    headerChannel4List.Add(this.ApplyInvertedCommas(GetDataObjectString(combinedChannelInfo.MeasurementUnit)));
                }
                else if (column.Equals(Column.Counter) || column.Equals(Column.TotalCounter))
                {
                    headerChannel4List.Add(this.ApplyInvertedCommas(counterMeasurementUnit));
                }
                else
                {
                    headerChannel4List.Add(string.Empty);
                }
            }

            // The first section creates the header list. Later sections find it set and only
            // extend rows 2 to 4.
            if (resultTable.Header == null)
            {
                var headerList = new List<object[]>();

                if (this.GenerateHeader)
                {
                    // The tag row exists only when GenerateHeader is set, and later sections never
                    // extend it. It can therefore have fewer cells than rows 2 to 4.
                    headerList.Add(headerChannel1List.ToArray());
                }

                headerList.Add(headerChannel2List.ToArray());
                headerList.Add(headerChannel3List.ToArray());
                headerList.Add(headerChannel4List.ToArray());

                resultTable.Header = headerList;
            }
            else
            {
                // Rows 2 to 4 are always the last three entries, whether or not the tag row
                // exists, so they are found from the end of the list.
                var index = resultTable.Header.Count;

                // InsertRange(0, old) puts the existing cells first, so the new section's cells
                // end up after them. Example: an old row with 7 cells plus 3 new cells gives 10
                // cells with the new ones at positions 7 to 9.
                headerChannel2List.InsertRange(0, resultTable.Header[index - 3]);
                resultTable.Header[index - 3] = headerChannel2List.ToArray();

                headerChannel3List.InsertRange(0, resultTable.Header[index - 2]);
                resultTable.Header[index - 2] = headerChannel3List.ToArray();

                headerChannel4List.InsertRange(0, resultTable.Header[index - 1]);
                resultTable.Header[index - 1] = headerChannel4List.ToArray();
            }

            return resultTable;
        }

        /// <summary>
        /// Gets the result table from the info for digital channel report readings.
        /// Adds two header rows.
        /// </summary>
        /// <param name="resultTable">The result table to work on.</param>
        /// <param name="combinedChannelInfo">
        /// Fields: measurementValue, counter and limit.
        /// </param>
        /// <param name="configurations">The list of configurations used. Is used for getting the all the different measurement tags.</param>
        /// <param name="counterMeasurementUnit">
        /// The unit of measurement for measurement values.
        /// </param>
        /// <param name="multipleDevicesSelected">Designate multiple device export.</param>
        /// <returns>
        /// The <see cref="ResultTable"/>.
        /// </returns>
        private ResultTable DigitalChannelReportResultTable(
            ResultTable resultTable,
            CombinedChannelInfo combinedChannelInfo,
            IEnumerable<IConfiguration> configurations,
            string counterMeasurementUnit,
            bool multipleDevicesSelected)
        {
            // Data columns
            var dataItems = new List<object>();

            // Add column for start time if this is the first channel info import
            if (resultTable.Header == null)
            {
                // Same layout rules as the analog builder. The value columns are only the counter,
                // with its optional limit and state, and the total counter. Start, stop and
                // duration are again added only when the table has no header yet.
                if (this.DateTimeToDifferentColumns)
                {
                    dataItems.Add(Column.StartTimeDate);
                    dataItems.Add(Column.StartTimeTime);
                }
                else
                {
                    dataItems.Add(Column.StartTimeDateTime);
                }

                if (this.DateTimeToDifferentColumns)
                {
                    dataItems.Add(Column.StopTimeDate);
                    dataItems.Add(Column.StopTimeTime);
                }
                else
                {
                    dataItems.Add(Column.StopTimeDateTime);
                }

                dataItems.Add(Column.Duration);
            }

            // Example on a later section with counter, limit export and total counter selected:
            // Counter, CounterLimit and TotalCounter, which gives 3 columns after the existing
            // ones.
            if (combinedChannelInfo.IsCounterSelected)
            {
                dataItems.Add(Column.Counter);

                if (this.ExportLimitInformation)
                {
                    dataItems.Add(Column.CounterLimit);
                }

                if (this.ExportStatusInformation)
                {
                    dataItems.Add(Column.CounterState);
                }
            }

            if (combinedChannelInfo.IsTotalCounterSelected)
            {
                dataItems.Add(Column.TotalCounter);
            }

            // Replaces DataItems with only the digital columns, which size each digital row's
            // array.
            resultTable.DataItems = dataItems.ToArray();

            // Header columns
            var headerChannel1List = new List<object>();
            var headerChannel2List = new List<object>();
            var headerChannel3List = new List<object>();
            var headerChannel4List = new List<object>();

            if (resultTable.Header == null)
            {
                // Add the document name only if header hasn't already been made.
                IEnumerable<string> tags = configurations.Select(c => c.Tag).Distinct();
                // Same tag row source as in the analog builder, written only for the first
                // section.
                foreach (string tag in tags)
                {
                    headerChannel1List.Add(this.ApplyInvertedCommas(GetDataObjectString(tag)));
                }
            }

            foreach (Column column in dataItems)
            {
                if (column.Equals(Column.StartTimeDateTime) ||
                    column.Equals(Column.StartTimeDate) ||
                    column.Equals(Column.StartTimeTime))
                {
                    headerChannel2List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
                else if (column.Equals(Column.StopTimeDateTime) ||
                    column.Equals(Column.StopTimeDate) ||
                    column.Equals(Column.StopTimeTime))
                {
                    headerChannel2List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
                else if (column.Equals(Column.Duration))
                {
                    headerChannel2List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
                else if (column.Equals(Column.BatchName) || column.Equals(Column.BatchNumber))
                {
                    headerChannel2List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
                else
                {
                    // Every counter column carries the channel tag in row 2.
                    headerChannel2List.Add(GetFormattedChannelTag(combinedChannelInfo.Device, combinedChannelInfo.Tag, multipleDevicesSelected));
                }
            }

            foreach (Column column in dataItems)
            {
                if (column.Equals(Column.StartTimeDateTime) ||
                    column.Equals(Column.StartTimeDate) ||
                    column.Equals(Column.StartTimeTime))
                {
                    headerChannel3List.Add(string.Empty);
                }
                else if (column.Equals(Column.StopTimeDateTime) ||
                    column.Equals(Column.StopTimeDate) ||
                    column.Equals(Column.StopTimeTime))
                {
                    headerChannel3List.Add(string.Empty);
                }
                else if (column.Equals(Column.Duration))
                {
                    headerChannel3List.Add(string.Empty);
                }
                else if (column.Equals(Column.BatchName) || column.Equals(Column.BatchNumber))
                {
                    headerChannel3List.Add(string.Empty);
                }
                else
                {
                    // Counter, counter limit, counter state and total counter get their names in
                    // row 3. The time and duration columns stay blank here.
                    headerChannel3List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
            }

            // Only the counter and total counter columns show a unit. Limit and state columns stay
            // blank in row 4.
            foreach (object column in dataItems)
            {
                if (column.Equals(Column.Counter) || column.Equals(Column.TotalCounter))
                {
                    headerChannel4List.Add(this.ApplyInvertedCommas(counterMeasurementUnit));
                }
                else
                {
                    headerChannel4List.Add(string.Empty);
                }
            }

            if (resultTable.Header == null)
            {
                var headerList = new List<object[]>();

                if (this.GenerateHeader)
                {
                    headerList.Add(headerChannel1List.ToArray());
                }

                headerList.Add(headerChannel2List.ToArray());
                headerList.Add(headerChannel3List.ToArray());
                headerList.Add(headerChannel4List.ToArray());

                resultTable.Header = headerList;
            }
            else
            {
                // Rows 2 to 4 are found from the end of the header list and extended by putting
                // the existing cells first.
                var index = resultTable.Header.Count;

                headerChannel2List.InsertRange(0, resultTable.Header[index - 3]);
                resultTable.Header[index - 3] = headerChannel2List.ToArray();

                headerChannel3List.InsertRange(0, resultTable.Header[index - 2]);
                resultTable.Header[index - 2] = headerChannel3List.ToArray();

                headerChannel4List.InsertRange(0, resultTable.Header[index - 1]);
                resultTable.Header[index - 1] = headerChannel4List.ToArray();
            }

            return resultTable;
        }

        /// <summary>
        /// Gets the result table from the info for analog external water report readings.
        /// Adds two header rows.
        /// </summary>
        /// <param name="resultTable">The result table to work on.</param>
        /// <param name="combinedChannelInfo">
        /// Fields: measurementValue, counter and limit.
        /// </param>
        /// <param name="multipleDevicesSelected">Designate multiple device export.</param>
        /// <returns>
        /// The <see cref="ResultTable"/>.
        /// </returns>
        private ResultTable ExternalWaterReportResultTable(
            ResultTable resultTable,
            CombinedChannelInfo combinedChannelInfo,
            bool multipleDevicesSelected)
        {
            // Data columns
            var dataItems = new List<object> { Column.ExternalWaterReportQuantity }; // always export quantity

            // Quantity is the first column. The status column follows only when status export is
            // on, so the section has one or two columns.
            if (this.ExportStatusInformation)
            {
                dataItems.Add(Column.ExternalWaterReportStatus);
            }

            resultTable.DataItems = dataItems.ToArray();

            // Header columns
            var headerChannel1List = new List<object>();
            var headerChannel2List = new List<object>();
            var headerChannel3List = new List<object>();
            var headerChannel4List = new List<object>();

            // Row 2 repeats the channel tag over each column of this section.
            for (int i = 0; i < dataItems.Count; i++)
            {
                headerChannel2List.Add(GetFormattedChannelTag(
                    combinedChannelInfo.Device,
                    combinedChannelInfo.Tag,
                    multipleDevicesSelected));
            }

            // Both water columns take their label from GetColumnString. The labels here are not
            // passed through ApplyInvertedCommas.
            foreach (Column column in dataItems)
            {
                if (column.Equals(Column.ExternalWaterReportStatus) || column.Equals(Column.ExternalWaterReportQuantity))
                {
                    headerChannel3List.Add(GetColumnString(column));
                }
                else
                {
                    headerChannel3List.Add(string.Empty);
                }
            }

            foreach (object column in dataItems)
            {
                if (column.Equals(Column.ExternalWaterReportQuantity))
                {
                    // The unit is taken from the first channel of the combination, which is
                    // non-empty here because the reports were found by iterating it. An analog
                    // integration channel shows its integration dimension; otherwise the channel's
                    // measurement unit is used.
                    IChannel channel = combinedChannelInfo.Channels.First().Channel;

                    IAnalogChannel analogChannel = channel as IAnalogChannel;
                    if (analogChannel != null)
                    {
                        headerChannel4List.Add(analogChannel.IsIntegration
                            ? analogChannel.IntegrationDimension
                            : analogChannel.MeasurementUnit);
                    }

                    IDigitalChannel digitalChannel = channel as IDigitalChannel;
                    if (digitalChannel != null)
                    {
                        headerChannel4List.Add(digitalChannel.MeasurementUnit);
                    }
                }
                else
                {
                    headerChannel4List.Add(string.Empty);
                }
            }

            // If this is the first section, the header is created here. The tag row, when
            // GenerateHeader is set, is empty, because this builder never fills it.
            if (resultTable.Header == null)
            {
                var headerList = new List<object[]>();
                if (this.GenerateHeader)
                {
                    headerList.Add(headerChannel1List.ToArray());
                }

                headerList.Add(headerChannel2List.ToArray());
                headerList.Add(headerChannel3List.ToArray());
                headerList.Add(headerChannel4List.ToArray());

                resultTable.Header = headerList;
            }
            else
            {
                // Merges into the last three header rows exactly as the channel builders do, with
                // existing cells first.
                int index = resultTable.Header.Count;

                headerChannel2List.InsertRange(0, resultTable.Header[index - 3]);
                resultTable.Header[index - 3] = headerChannel2List.ToArray();

                headerChannel3List.InsertRange(0, resultTable.Header[index - 2]);
                resultTable.Header[index - 2] = headerChannel3List.ToArray();

                headerChannel4List.InsertRange(0, resultTable.Header[index - 1]);
                resultTable.Header[index - 1] = headerChannel4List.ToArray();
            }

            return resultTable;
        }

        /// <summary>
        /// Gets the result table from the info for external batch report readings.
        /// Adds two header rows.
        /// </summary>
        /// <param name="resultTable">The result table to work on.</param>
        /// <param name="configurations">The configurations.</param>
        /// <param name="addUserColumns">Whether the batch user columns should be included.</param>
        /// <returns>
        /// The <see cref="ResultTable"/>.
        /// </returns>
        private ResultTable ExternalBatchReportResultTable(ResultTable resultTable, IEnumerable<IConfiguration> configurations, bool addUserColumns)
        {
            // Data columns
            var dataItems = new List<object>();

            // Add column for start time if this is the first channel info import
            if (resultTable.Header == null)
            {
                // The batch section uses the shared start, stop and duration columns only when it
                // is the first section. After that it always adds description, name and number,
                // plus started-by and stopped-by when user data exists.
                if (this.DateTimeToDifferentColumns)
                {
                    dataItems.Add(Column.StartTimeDate);
                    dataItems.Add(Column.StartTimeTime);
                }
                else
                {
                    dataItems.Add(Column.StartTimeDateTime);
                }

                if (this.DateTimeToDifferentColumns)
                {
                    dataItems.Add(Column.StopTimeDate);
                    dataItems.Add(Column.StopTimeTime);
                }
                else
                {
                    dataItems.Add(Column.StopTimeDateTime);
                }

                dataItems.Add(Column.Duration);
            }

            // Add batch columns
            dataItems.Add(Column.ExternalBatchDescription);
            // Name and number share their header text with the analog batch columns, through
            // GetColumnString.
            dataItems.Add(Column.ExternalBatchName);
            dataItems.Add(Column.ExternalBatchNumber);

            // Add batch user columns (if user presence if detected)
            if (addUserColumns)
            {
                dataItems.Add(Column.ExternalBatchStartedBy);
                dataItems.Add(Column.ExternalBatchStoppedBy);
            }

            resultTable.DataItems = dataItems.ToArray();

            // Header columns
            var headerChannel1List = new List<object>();
            var headerChannel2List = new List<object>();
            var headerChannel3List = new List<object>();
            var headerChannel4List = new List<object>();

            if (resultTable.Header == null)
            {
                // Add the document name only if header hasn't already been made.
                IEnumerable<string> tags = configurations.Select(c => c.Tag).Distinct();
                // Tags come from the configurations passed in, which are all of the report's
                // configurations for this section.
                foreach (string tag in tags)
                {
                    headerChannel1List.Add(this.ApplyInvertedCommas(GetDataObjectString(tag)));
                }
            }

            foreach (Column column in dataItems)
            {
                // Unlike the channel sections, every batch column is labelled directly in row 2,
                // so rows 3 and 4 stay entirely blank.
                if (column.Equals(Column.StartTimeDateTime) ||
                    column.Equals(Column.StartTimeDate) ||
                    column.Equals(Column.StartTimeTime))
                {
                    headerChannel2List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
                else if (column.Equals(Column.StopTimeDateTime) ||
                    column.Equals(Column.StopTimeDate) ||
                    column.Equals(Column.StopTimeTime))
                {
                    headerChannel2List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
                else if (column.Equals(Column.Duration))
                {
                    headerChannel2List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
                else if (column.Equals(Column.ExternalBatchDescription) || column.Equals(Column.ExternalBatchNumber)
                     || column.Equals(Column.ExternalBatchName) || column.Equals(Column.ExternalBatchStartedBy)
                     || column.Equals(Column.ExternalBatchStoppedBy))
                {
                    headerChannel2List.Add(this.ApplyInvertedCommas(GetColumnString(column)));
                }
            }

            // One blank cell per column keeps rows 3 and 4 the same length as row 2 for this
            // section.
            for (int i = 0; i < dataItems.Count; i++)
            {
                headerChannel3List.Add(string.Empty);
            }

            for (int i = 0; i < dataItems.Count; i++)
            {
                headerChannel4List.Add(string.Empty);
            }

            if (resultTable.Header == null)
            {
                var headerList = new List<object[]>();
                if (this.GenerateHeader)
                {
                    headerList.Add(headerChannel1List.ToArray());
                }

                headerList.Add(headerChannel2List.ToArray());
                headerList.Add(headerChannel3List.ToArray());
                headerList.Add(headerChannel4List.ToArray());

                resultTable.Header = headerList;
            }
            else
            {
                // Merges into the last three header rows with existing cells first, the same as
                // the other builders.
                var index = resultTable.Header.Count;

                headerChannel2List.InsertRange(0, resultTable.Header[index - 3]);
                resultTable.Header[index - 3] = headerChannel2List.ToArray();

                headerChannel3List.InsertRange(0, resultTable.Header[index - 2]);
                resultTable.Header[index - 2] = headerChannel3List.ToArray();

                headerChannel4List.InsertRange(0, resultTable.Header[index - 1]);
                resultTable.Header[index - 1] = headerChannel4List.ToArray();
            }

            return resultTable;
        }

        /// <summary>
        /// Gets the result table from the info for waste water report readings.
        /// Adds two header rows.
        /// </summary>
        /// <param name="resultTable">The result table to work on.</param>
        /// <param name="combinedChannelInfo">
        /// Fields: measurementValue, counter and limit.
        /// </param>
        /// <param name="multipleDevicesSelected">Designate multiple device export.</param>
        /// <returns>
        /// The <see cref="ResultTable"/>.
        /// </returns>
        private ResultTable WasteWaterReportResultTable(
            ResultTable resultTable,
            CombinedChannelInfo combinedChannelInfo,
            bool multipleDevicesSelected)
        {
            // Data columns
            var dataItems = new List<object> { Column.WasteWaterReportMin };

            // Column order is min, its timestamp column or columns, max, its timestamp column or
            // columns, then the optional state. Example with split date and time and status export
            // on: Min, MinDate, MinTime, Max, MaxDate, MaxTime and State, which gives 7 columns.
            if (this.DateTimeToDifferentColumns)
            {
                dataItems.Add(Column.WasteWaterReportMinTimeDate);
                dataItems.Add(Column.WasteWaterReportMinTimeTime);
            }
            else
            {
                dataItems.Add(Column.WasteWaterReportMinTimeDateTime);
            }

            dataItems.Add(Column.WasteWaterReportMax);

            if (this.DateTimeToDifferentColumns)
            {
                dataItems.Add(Column.WasteWaterReportMaxTimeDate);
                dataItems.Add(Column.WasteWaterReportMaxTimeTime);
            }
            else
            {
                dataItems.Add(Column.WasteWaterReportMaxTimeDateTime);
            }

            if (this.ExportStatusInformation)
            {
                dataItems.Add(Column.WasteWaterReportState);
            }

            // Replaces DataItems with only the waste water columns. Start, stop and duration are
            // not added here even for the first section.
            resultTable.DataItems = dataItems.ToArray();

            // Header columns
            var headerChannel1List = new List<object>();
            var headerChannel2List = new List<object>();
            var headerChannel3List = new List<object>();
            var headerChannel4List = new List<object>();

            // Row 2 repeats the channel tag over every waste water column.
            for (int i = 0; i < dataItems.Count; i++)
            {
                headerChannel2List.Add(GetFormattedChannelTag(
                    combinedChannelInfo.Device,
                    combinedChannelInfo.Tag,
                    multipleDevicesSelected));
            }

            foreach (Column column in dataItems)
            {
                // Every waste water column, including timestamps and state, gets its label in row
                // 3.
                headerChannel3List.Add(GetColumnString(column));
            }

            foreach (var column in dataItems)
            {
                // Only the min and max value columns show a unit, taken from the first channel in
                // the same way as the external water quantity.
                if (column.Equals(Column.WasteWaterReportMin) || column.Equals(Column.WasteWaterReportMax))
                {
                    IChannel channel = combinedChannelInfo.Channels.First().Channel;

                    IAnalogChannel analogChannel = channel as IAnalogChannel;
                    if (analogChannel != null)
                    {
                        headerChannel4List.Add(analogChannel.IsIntegration
                            ? analogChannel.IntegrationDimension
                            : analogChannel.MeasurementUnit);
                    }

                    IDigitalChannel digitalChannel = channel as IDigitalChannel;
                    if (digitalChannel != null)
                    {
                        headerChannel4List.Add(digitalChannel.MeasurementUnit);
                    }
                }
                else
                {
                    headerChannel4List.Add(string.Empty);
                }
            }

            if (resultTable.Header == null)
            {
                var headerList = new List<object[]>();
                if (this.GenerateHeader)
                {
                    headerList.Add(headerChannel1List.ToArray());
                }

                headerList.Add(headerChannel2List.ToArray());
                headerList.Add(headerChannel3List.ToArray());
                headerList.Add(headerChannel4List.ToArray());

                resultTable.Header = headerList;
            }
            else
            {
                // Merges into the last three header rows with existing cells first.
                int index = resultTable.Header.Count;

                headerChannel2List.InsertRange(0, resultTable.Header[index - 3]);
                resultTable.Header[index - 3] = headerChannel2List.ToArray();

                headerChannel3List.InsertRange(0, resultTable.Header[index - 2]);
                resultTable.Header[index - 2] = headerChannel3List.ToArray();

                headerChannel4List.InsertRange(0, resultTable.Header[index - 1]);
                resultTable.Header[index - 1] = headerChannel4List.ToArray();
            }

            return resultTable;
        }

        /// <summary>
        /// Gets the result table from the info for alarm report readings.
        /// Adds one header row.
        /// </summary>
        /// <param name="resultTable">The result table to work on.</param>
        /// <param name="combinedLimitInfo">Alarm information.</param>
        /// <param name="reportInfo">
        /// The report Info.
        /// </param>
        /// <returns>The <see cref="ResultTable"/>.</returns>
        private ResultTable AlarmReportResultTable(
            ResultTable resultTable,
            ReportInfo reportInfo,
            CombinedLimitInfo combinedLimitInfo)
        {
            // Data columns
            var dataItems = new List<object>();

            // Add column for start time if this is the first channel info import
            if (resultTable.Header == null)
            {
                // The alarm section uses the shared start, stop and duration columns only when no
                // header exists yet. Otherwise it adds just the quantity and limit duration
                // columns.
                if (this.DateTimeToDifferentColumns)
                {
                    dataItems.Add(Column.StartTimeDate);
                    dataItems.Add(Column.StartTimeTime);
                }
                else
                {
                    dataItems.Add(Column.StartTimeDateTime);
                }

                if (this.DateTimeToDifferentColumns)
                {
                    dataItems.Add(Column.StopTimeDate);
                    dataItems.Add(Column.StopTimeTime);
                }
                else
                {
                    dataItems.Add(Column.StopTimeDateTime);
                }

                dataItems.Add(Column.Duration);
            }

            dataItems.Add(Column.AlarmReportQuantity);
            dataItems.Add(Column.AlarmReportLimitDuration);

            resultTable.DataItems = dataItems.ToArray();

            // Header columns
            var headerChannel1List = new List<object>();
            var headerChannel2List = new List<object>();
            var headerChannel3List = new List<object>();
            var headerChannel4List = new List<object>();

            if (resultTable.Header == null)
            {
                // Add the document name only if header hasn't already been made.
                IEnumerable<string> tags = reportInfo.Configs.Select(c => c.Tag).Distinct();
                foreach (string tag in tags)
                {
                    headerChannel1List.Add(this.ApplyInvertedCommas(GetDataObjectString(tag)));
                }
            }

            foreach (Column column in dataItems)
            {
                if (column.Equals(Column.AlarmReportQuantity) || column.Equals(Column.AlarmReportLimitDuration))
                {
                    // Both alarm value columns carry the limit combination's description in row 2.
                    // A null description becomes an empty cell.
                    headerChannel2List.Add(combinedLimitInfo.Description ?? string.Empty);
                }
                else
                {
                    // Time and duration columns get their labels in row 2, and those labels are
                    // not quoted.
                    headerChannel2List.Add(GetColumnString(column));
                }
            }

            foreach (Column column in dataItems)
            {
                if (column.Equals(Column.AlarmReportQuantity) || column.Equals(Column.AlarmReportLimitDuration))
                {
                    // Row 3 names the quantity and duration columns under the limit description.
                    // Time columns stay blank.
                    headerChannel3List.Add(GetColumnString(column));
                }
                else
                {
                    headerChannel3List.Add(string.Empty);
                }
            }

            // Alarm columns have no unit, so row 4 is blank across the section.
            for (int i = 0; i < dataItems.Count; i++)
            {
                headerChannel4List.Add(string.Empty);
            }

            if (resultTable.Header == null)
            {
                var headerList = new List<object[]>();
                if (this.GenerateHeader)
                {
                    headerList.Add(headerChannel1List.ToArray());
                }

                headerList.Add(headerChannel2List.ToArray());
                headerList.Add(headerChannel3List.ToArray());
                headerList.Add(headerChannel4List.ToArray());

                resultTable.Header = headerList;
            }
            else
            {
                // Merges into the last three header rows with existing cells first.
                var index = resultTable.Header.Count;

                headerChannel2List.InsertRange(0, resultTable.Header[index - 3]);
                resultTable.Header[index - 3] = headerChannel2List.ToArray();

                headerChannel3List.InsertRange(0, resultTable.Header[index - 2]);
                resultTable.Header[index - 2] = headerChannel3List.ToArray();

                headerChannel4List.InsertRange(0, resultTable.Header[index - 1]);
                resultTable.Header[index - 1] = headerChannel4List.ToArray();
            }

            return resultTable;
        }

        /// <summary>
        /// Gets the data for a given analog channel report for a given set of columns.
        /// </summary>
        /// <param name="columns">
        /// The columns.
        /// </param>
        /// <param name="dataRow">
        /// The data row.
        /// </param>
        /// <param name="dataObject">The channel report.</param>
        /// <param name="combinedChannelInfo">Used for some measurement values.</param>
        /// <param name="isChecksumInvalid">Whether the checksum is invalid.</param>
        /// <returns>An array of object[] wich contains the requested edited data for the export</returns>
        private object[] GetReportData(object[] columns, object[] dataRow, object dataObject, CombinedChannelInfo combinedChannelInfo, bool isChecksumInvalid)
        {
            // Walks DataItems in order and writes each recognised Column's formatted value into
            // the same index of dataRow. Positions it does not handle keep the value they had,
            // which is null for a fresh row. Digital handling is tried first, and each match there
            // ends with continue. Numbers use the report's own precision plus the template's
            // decimal-comma and inverted-comma settings. When isChecksumInvalid is set, value
            // cells are replaced by the manipulated-data text.
            for (var i = 0; i < columns.Length; i++)
            {
                object data = columns.GetValue(i);

                // Non-Column entries are skipped. The section builders in this class put only
                // Column values into DataItems.
                if (data is Column)
                {
                    // Both casts are made once per cell. At most one of them is non-null for a
                    // report that implements only one of the two interfaces.
                    var digitalReport = dataObject as IDigitalChannelReport;
                    var analogReport = dataObject as IAnalogChannelReport;

                    if (digitalReport != null)
                    {
                        // Timestamps are wrapped in DateTimeColumn so GetDataObjectString can
                        // render the date, the time or both. Start and stop cells are not replaced
                        // when the checksum is invalid.
                        if (Equals(data, Column.StartTimeDateTime))
                        {
                            var dateTimeColumn = new DateTimeColumn
                            {
                                ColumnType = DateTimeEnum.DateTime,
                                DateTime = digitalReport.StartTime
                            };

                            dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                            continue;
                        }

                        if (Equals(data, Column.StartTimeDate))
                        {
                            var dateTimeColumn = new DateTimeColumn
                            {
                                ColumnType = DateTimeEnum.Date,
                                DateTime = digitalReport.StartTime
                            };

                            dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                            continue;
                        }

                        if (Equals(data, Column.StartTimeTime))
                        {
                            var dateTimeColumn = new DateTimeColumn
                            {
                                ColumnType = DateTimeEnum.Time,
                                DateTime = digitalReport.StartTime
                            };

                            dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                            continue;
                        }

                        if (Equals(data, Column.StopTimeDateTime))
                        {
                            var dateTimeColumn = new DateTimeColumn
                            {
                                ColumnType = DateTimeEnum.DateTime,
                                DateTime = digitalReport.StopTime
                            };

                            dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                            continue;
                        }

                        if (Equals(data, Column.StopTimeDate))
                        {
                            var dateTimeColumn = new DateTimeColumn
                            {
                                ColumnType = DateTimeEnum.Date,
                                DateTime = digitalReport.StopTime
                            };

                            dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                            continue;
                        }

                        if (Equals(data, Column.StopTimeTime))
                        {
                            var dateTimeColumn = new DateTimeColumn
                            {
                                ColumnType = DateTimeEnum.Time,
                                DateTime = digitalReport.StopTime
                            };

                            dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                            continue;
                        }

                        if (Equals(data, Column.Duration))
                        {
                            // The duration format depends on the combined channel's analysis type:
                            // external analyses use days, hours and minutes, and all others use
                            // hours and minutes.
                            bool isExternalReport = AnalyisTypeCheck.IsExternal(combinedChannelInfo.AnalysisType);
                            ReportDurationFormat format = isExternalReport ? ReportDurationFormat.DayToHoursToMinutes : ReportDurationFormat.HoursToMinutes;
                            var dataValue = DateTimeFormatter.GetReportDuration(digitalReport.TimePeriod, format);

                            // If file integrity is compromised we need to update the value of the report
                            if (isChecksumInvalid)
                            {
                                // Replaces the formatted duration before quoting, so the
                                // manipulated-data text also gets inverted commas when that
                                // setting is on.
                                dataValue = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                            continue;
                        }

                        if (Equals(data, Column.Counter))
                        {
                            if (analogReport != null)
                            {
                                string dataValue = MeasurementFormatter.ConvertDouble(analogReport.Counter, analogReport.Precision, this.UseDecimalComma, this.ValuesInInvertedCommas);

                                // If file integrity is compromised we need to update the value of the report
                                if (isChecksumInvalid)
                                {
                                    dataValue = Resources.Str_ManipulatedData;
                                }

                                dataRow.SetValue(dataValue, i);
                            }
                            else
                            {
                                // An operational-hours counter is rendered as a duration in the
                                // configured TimeFormat and then quoted with ApplyInvertedCommas.
                                // Other counter modes go through the digital counter formatter,
                                // which receives the inverted-comma setting itself, so the cell is
                                // not quoted a second time here.
                                if (digitalReport.CounterMode == CounterType.OperationalHours)
                                {
                                    string dataValue = DateTimeFormatter.OperationalHoursString(digitalReport.Counter, this.TimeFormat);

                                    // If file integrity is compromised we need to update the value of the report
                                    if (isChecksumInvalid)
                                    {
                                        dataValue = Resources.Str_ManipulatedData;
                                    }

                                    dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                                }
                                else
                                {
                                    string dataValue = MeasurementFormatter.GetDigitalChannelReportCounterValue(
                                        digitalReport,
                                        digitalReport.Counter,
                                        digitalReport.Precision,
                                        this.UseDecimalComma,
                                        this.ValuesInInvertedCommas);

                                    // If file integrity is compromised we need to update the value of the report
                                    if (isChecksumInvalid)
                                    {
                                        dataValue = Resources.Str_ManipulatedData;
                                    }

                                    dataRow.SetValue(dataValue, i);
                                }
                            }

                            continue;
                        }

                        if (Equals(data, Column.TotalCounter))
                        {
                            if (analogReport != null)
                            {
                                string dataValue = MeasurementFormatter.ConvertDouble(analogReport.TotalCounter, analogReport.Precision, this.UseDecimalComma, this.ValuesInInvertedCommas);

                                // If file integrity is compromised we need to update the value of the report
                                if (isChecksumInvalid)
                                {
                                    dataValue = Resources.Str_ManipulatedData;
                                }

                                dataRow.SetValue(dataValue, i);
                            }
                            else
                            {
                                // Total counter follows the same three formatting paths as the
                                // counter cell above, using the TotalCounter values.
                                if (digitalReport.CounterMode == CounterType.OperationalHours)
                                {
                                    string dataValue = DateTimeFormatter.OperationalHoursString(digitalReport.TotalCounter, this.TimeFormat);

                                    // If file integrity is compromised we need to update the value of the report
                                    if (isChecksumInvalid)
                                    {
                                        dataValue = Resources.Str_ManipulatedData;
                                    }

                                    dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                                }
                                else
                                {
                                    string dataValue = MeasurementFormatter.GetDigitalChannelReportCounterValue(
                                        digitalReport,
                                        digitalReport.TotalCounter,
                                        digitalReport.Precision,
                                        this.UseDecimalComma,
                                        this.ValuesInInvertedCommas);

                                    // If file integrity is compromised we need to update the value of the report
                                    if (isChecksumInvalid)
                                    {
                                        dataValue = Resources.Str_ManipulatedData;
                                    }

                                    dataRow.SetValue(dataValue, i);
                                }
                            }

                            continue;
                        }
                    }

                    // Analog cells: batch name and number are written only when batch information
                    // exists, otherwise the cell stays null. Min, max and average use ConvertFloat
                    // with the report's precision. Limit, state and mode go through their
                    // translation helpers.
                    if (analogReport != null)
                    {
                        if (Equals(data, Column.BatchName) && analogReport.BatchInformation != null)
                        {
                            string dataValue = analogReport.BatchInformation.BatchName;

                            // If file integrity is compromised we need to update the value of the report
                            if (isChecksumInvalid)
                            {
                                dataValue = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                        }

                        if (Equals(data, Column.BatchNumber) && analogReport.BatchInformation != null)
                        {
                            // Formatted with the invariant culture, so the batch number text does
                            // not depend on the current culture or the decimal-comma setting.
                            string dataValue = analogReport.BatchInformation.BatchNumber.ToString(CultureInfo.InvariantCulture);

                            // If file integrity is compromised we need to update the value of the report
                            if (isChecksumInvalid)
                            {
                                dataValue = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                        }

                        if (Equals(data, Column.Min))
                        {
                            var dataValue = MeasurementFormatter.ConvertFloat(analogReport.Min, analogReport.Precision, this.UseDecimalComma, this.ValuesInInvertedCommas);

                            // If file integrity is compromised we need to update the value of the report
                            if (isChecksumInvalid)
                            {
                                dataValue = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(dataValue, i);
                            continue;
                        }

                        if (Equals(data, Column.MinTimeDateTime))
                        {
                            // For timestamp cells the integrity check comes first, so a flagged
                            // report shows the manipulated-data text in place of the date. The
                            // text is not quoted.
                            if (isChecksumInvalid)
                            {
                                dataRow.SetValue(Resources.Str_ManipulatedData, i);
                                continue;
                            }

                            var dateTimeColumn = new DateTimeColumn
                            {
                                ColumnType = DateTimeEnum.DateTime,
                                DateTime = analogReport.MinTimestamp
                            };

                            dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                            continue;
                        }

                        if (Equals(data, Column.MinTimeDate))
                        {
                            if (isChecksumInvalid)
                            {
                                dataRow.SetValue(Resources.Str_ManipulatedData, i);
                                continue;
                            }

                            var dateTimeColumn = new DateTimeColumn
                            {
                                ColumnType = DateTimeEnum.Date,
                                DateTime = analogReport.MinTimestamp
                            };

                            dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                            continue;
                        }

                        if (Equals(data, Column.MinTimeTime))
                        {
                            if (isChecksumInvalid)
                            {
                                dataRow.SetValue(Resources.Str_ManipulatedData, i);
                                continue;
                            }

                            var dateTimeColumn = new DateTimeColumn
                            {
                                ColumnType = DateTimeEnum.Time,
                                DateTime = analogReport.MinTimestamp
                            };

                            dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                            continue;
                        }

                        if (Equals(data, Column.Max))
                        {
                            var dataValue = MeasurementFormatter.ConvertFloat(analogReport.Max, analogReport.Precision, this.UseDecimalComma, this.ValuesInInvertedCommas);

                            // If file integrity is compromised we need to update the value of the report
                            if (isChecksumInvalid)
                            {
                                dataValue = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(dataValue, i);
                            continue;
                        }

                        if (Equals(data, Column.MaxTimeDateTime))
                        {
                            if (isChecksumInvalid)
                            {
                                dataRow.SetValue(Resources.Str_ManipulatedData, i);
                                continue;
                            }

                            var dateTimeColumn = new DateTimeColumn
                            {
                                ColumnType = DateTimeEnum.DateTime,
                                DateTime = analogReport.MaxTimestamp
                            };

                            dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                            continue;
                        }

                        if (Equals(data, Column.MaxTimeDate))
                        {
                            if (isChecksumInvalid)
                            {
                                dataRow.SetValue(Resources.Str_ManipulatedData, i);
                                continue;
                            }

                            var dateTimeColumn = new DateTimeColumn
                            {
                                ColumnType = DateTimeEnum.Date,
                                DateTime = analogReport.MaxTimestamp
                            };

                            dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                            continue;
                        }

                        if (Equals(data, Column.MaxTimeTime))
                        {
                            if (isChecksumInvalid)
                            {
                                dataRow.SetValue(Resources.Str_ManipulatedData, i);
                                continue;
                            }

                            var dateTimeColumn = new DateTimeColumn
                            {
                                ColumnType = DateTimeEnum.Time,
                                DateTime = analogReport.MaxTimestamp
                            };

                            dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                            continue;
                        }

                        if (Equals(data, Column.Average))
                        {
                            string dataValue = MeasurementFormatter.ConvertFloat(analogReport.Average, analogReport.Precision, this.UseDecimalComma, this.ValuesInInvertedCommas);

                            // If file integrity is compromised we need to update the value of the report
                            if (isChecksumInvalid)
                            {
                                dataValue = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(dataValue, i);
                            continue;
                        }

                        if (Equals(data, Column.ValueLimit))
                        {
                            // TranslationHelper turns the stored limit into display text. The cell
                            // is then quoted, unlike the numeric min, max and average cells.
                            var dataValue = TranslationHelper.GetLimit(analogReport.ValueLimit);

                            // If file integrity is compromised we need to update the value of the report
                            if (isChecksumInvalid)
                            {
                                dataValue = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                            continue;
                        }

                        if (Equals(data, Column.CounterLimit))
                        {
                            var dataValue = TranslationHelper.GetLimit(analogReport.CounterLimit);

                            // If file integrity is compromised we need to update the value of the report
                            if (isChecksumInvalid)
                            {
                                dataValue = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                            continue;
                        }

                        if (Equals(data, Column.ValueState))
                        {
                            var dataValue = TranslationHelper.GetState(analogReport.ValueState);

                            // If file integrity is compromised we need to update the value of the report
                            if (isChecksumInvalid)
                            {
                                dataValue = Resources.Str_ManipulatedData;
                            }

                            // The additional-hour suffix is appended after any replacement. A
                            // flagged report in an additional hour therefore reads as the
                            // manipulated-data text, a comma and the additional-hour text.
                            if (analogReport.IsAdditionalHour)
                            {
                                dataValue += ", " + Resources.Str_AdditionalHour;
                            }

                            dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                            continue;
                        }

                        if (Equals(data, Column.CounterState))
                        {
                            var dataValue = TranslationHelper.GetState(analogReport.CounterState);

                            // If file integrity is compromised we need to update the value of the report
                            if (isChecksumInvalid)
                            {
                                dataValue = Resources.Str_ManipulatedData;
                            }

                            if (analogReport.IsAdditionalHour)
                            {
                                dataValue += ", " + Resources.Str_AdditionalHour;
                            }

                            dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                            continue;
                        }

                        if (Equals(data, Column.ValueMode))
                        {
                            // The analog value mode is written without ApplyInvertedCommas, while
                            // the digital branch below quotes its counter mode.
                            var dataValue = GetDataObjectString(analogReport.ValueMode);

                            // If file integrity is compromised we need to update the value of the report
                            if (isChecksumInvalid)
                            {
                                dataValue = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(dataValue, i);
                        }
                    }
                    else
                    {
                        // Reached only for a report that is not analog. Limit, state and mode
                        // checks have no continue, but at most one of them can match a given
                        // column.
                        if (digitalReport != null)
                        {
                            if (Equals(data, Column.CounterLimit))
                            {
                                var dataValue = TranslationHelper.GetLimit(digitalReport.CounterLimit);

                                // If file integrity is compromised we need to update the value of the report
                                if (isChecksumInvalid)
                                {
                                    dataValue = Resources.Str_ManipulatedData;
                                }

                                dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                            }

                            if (Equals(data, Column.CounterState))
                            {
                                var dataValue = TranslationHelper.GetState(digitalReport.CounterState);

                                // If file integrity is compromised we need to update the value of the report
                                if (isChecksumInvalid)
                                {
                                    dataValue = Resources.Str_ManipulatedData;
                                }

                                if (digitalReport.IsAdditionalHour)
                                {
                                    dataValue += ", " + Resources.Str_AdditionalHour;
                                }

                                dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                            }

                            if (Equals(data, Column.ValueMode))
                            {
                                var dataValue = GetDataObjectString(digitalReport.CounterMode);

                                // If file integrity is compromised we need to update the value of the report
                                if (isChecksumInvalid)
                                {
                                    dataValue = Resources.Str_ManipulatedData;
                                }

                                dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                            }
                        }
                    }
                }
            }

            return dataRow;
        }


        /// <summary>
        /// Gets the export data for a given external water report for a given set of columns.
        /// </summary>
        /// <param name="columns">
        /// The columns.
        /// </param>
        /// <param name="dataRow">
        /// The data row.
        /// </param>
        /// <param name="externalWaterReport">
        /// The channel readings.
        /// </param>
        /// <returns>
        /// An array of object[] wich contains the requested edited data for the export
        /// </returns>
        private object[] GetExternalReportData(object[] columns, object[] dataRow, IExternalWaterReport externalWaterReport)
        {
            // Fills quantity and status cells for one external water report. Integrity is judged
            // from this report's own checksum, because no device-level flag is passed in.
            for (var i = 0; i < columns.Length; i++)
            {
                object data = columns.GetValue(i);

                if (data is Column)
                {
                    if (Equals(data, Column.ExternalWaterReportStatus))
                    {
                        // The status text is built first and may be replaced and suffixed. It then
                        // passes through GetDataObjectString and ApplyInvertedCommas.
                        var dataValue = TranslationHelper.GetState(externalWaterReport.State);

                        // If file integrity is compromised we need to update the value of the report
                        if (externalWaterReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        if (externalWaterReport.IsAdditionalHour)
                        {
                            dataValue += ", " + Resources.Str_AdditionalHour;
                        }

                        dataRow.SetValue(this.ApplyInvertedCommas(GetDataObjectString(dataValue)), i);
                        continue;
                    }

                    if (Equals(data, Column.ExternalWaterReportQuantity))
                    {
                        // Quantity uses the fixed SEEPAGE_PRECISION of 1 regardless of the
                        // channel's precision, together with the template's decimal-comma and
                        // inverted-comma settings.
                        var dataValue = MeasurementFormatter.ConvertDouble(externalWaterReport.Amount, SEEPAGE_PRECISION, this.UseDecimalComma, this.ValuesInInvertedCommas);

                        // If file integrity is compromised we need to update the value of the report
                        if (externalWaterReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        dataRow.SetValue(dataValue, i);
                    }
                }
            }

            return dataRow;
        }

        /// <summary>
        /// Gets the export data for a given batch report for a given set of columns.
        /// </summary>
        /// <param name="columns">
        /// The columns.
        /// </param>
        /// <param name="dataRow">
        /// The data row.
        /// </param>
        /// <param name="batch">
        /// The batch.
        /// </param>
        /// <returns>
        /// An array of object[] which contains the requested edited data for the export.
        /// </returns>
        private object[] GetExternalBatchReportData(object[] columns, object[] dataRow, IBatch batch)
        {
            // Fills one batch row. Start and stop cells are never replaced. Every other cell is
            // replaced by the manipulated-data text when the batch's own checksum is invalid. Each
            // column matches exactly one branch of the else-if chain.
            for (var i = 0; i < columns.Length; i++)
            {
                object data = columns.GetValue(i);

                if (data is Column)
                {
                    if (Equals(data, Column.StartTimeDateTime))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.DateTime,
                            DateTime = batch.StartTime
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                    }
                    else if (Equals(data, Column.StartTimeDate))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Date,
                            DateTime = batch.StartTime
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                    }
                    else if (Equals(data, Column.StartTimeTime))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Time,
                            DateTime = batch.StartTime
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                    }
                    else if (Equals(data, Column.StopTimeDateTime))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.DateTime,
                            DateTime = batch.StopTime
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                    }
                    else if (Equals(data, Column.StopTimeDate))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Date,
                            DateTime = batch.StopTime
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                    }
                    else if (Equals(data, Column.StopTimeTime))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Time,
                            DateTime = batch.StopTime
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                    }
                    else if (Equals(data, Column.Duration))
                    {
                        // Batch durations always use the days, hours and minutes format,
                        // independent of the analysis type.
                        var format = ReportDurationFormat.DayToHoursToMinutes;
                        string dataValue = DateTimeFormatter.GetReportDuration(batch.TimePeriod, format);

                        // If file integrity is compromised we need to update the value of the report
                        if (batch.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                    }
                    else if (Equals(data, Column.ExternalBatchDescription))
                    {
                        string dataValue = batch.Description;

                        // If file integrity is compromised we need to update the value of the report
                        if (batch.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                    }
                    else if (Equals(data, Column.ExternalBatchName))
                    {
                        string dataValue = batch.Name;

                        // If file integrity is compromised we need to update the value of the report
                        if (batch.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                    }
                    else if (Equals(data, Column.ExternalBatchNumber))
                    {
                        string dataValue = batch.BatchNumber;

                        // If file integrity is compromised we need to update the value of the report
                        if (batch.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                    }
                    else if (Equals(data, Column.ExternalBatchStartedBy))
                    {
                        // GetBatchUser combines the start user id and name into one cell. The
                        // stopped-by cell below does the same with the stop user fields.
                        string dataValue = MeasurementFormatter.GetBatchUser(batch.StartUserId, batch.StartUserName);

                        // If file integrity is compromised we need to update the value of the report
                        if (batch.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                    }
                    else if (Equals(data, Column.ExternalBatchStoppedBy))
                    {
                        string dataValue = MeasurementFormatter.GetBatchUser(batch.StopUserId, batch.StopUserName);

                        // If file integrity is compromised we need to update the value of the report
                        if (batch.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                    }
                }
            }

            return dataRow;
        }

        /// <summary>
        /// Gets the export data for a given waste water report for a given set of columns.
        /// </summary>
        /// <param name="columns">
        /// The columns.
        /// </param>
        /// <param name="dataRow">
        /// The data row.
        /// </param>
        /// <param name="wasteWaterReport">
        /// The waste water report reading.
        /// </param>
        /// <returns>
        /// An array of object[] which contains the requested edited data for the export.
        /// </returns>
        private object[] GetWasteWaterReportData(object[] columns, object[] dataRow, IWasteWaterReport wasteWaterReport)
        {
            // Fills one waste water row. Min and max use the fixed WASTE_WATER_MIN_MAX_PRECISION
            // of 1. Every cell, including timestamps, is replaced when the report's own checksum
            // is invalid.
            for (var i = 0; i < columns.Length; i++)
            {
                object data = columns.GetValue(i);

                if (data is Column)
                {
                    if (Equals(data, Column.WasteWaterReportMin))
                    {
                        var dataValue = MeasurementFormatter.ConvertDouble(wasteWaterReport.Min, WASTE_WATER_MIN_MAX_PRECISION, this.UseDecimalComma, this.ValuesInInvertedCommas);

                        // If file integrity is compromised we need to update the value of the report
                        if (wasteWaterReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        dataRow.SetValue(dataValue, i);
                        continue;
                    }

                    if (Equals(data, Column.WasteWaterReportMinTimeDate))
                    {
                        // The check runs before formatting, so a flagged report gets the
                        // manipulated-data text in place of the timestamp.
                        if (wasteWaterReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataRow.SetValue(Resources.Str_ManipulatedData, i);
                            continue;
                        }

                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Date,
                            DateTime = wasteWaterReport.MinTimestamp
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                        continue;
                    }

                    if (Equals(data, Column.WasteWaterReportMinTimeTime))
                    {
                        if (wasteWaterReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataRow.SetValue(Resources.Str_ManipulatedData, i);
                            continue;
                        }

                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Time,
                            DateTime = wasteWaterReport.MinTimestamp
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                        continue;
                    }

                    if (Equals(data, Column.WasteWaterReportMinTimeDateTime))
                    {
                        if (wasteWaterReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataRow.SetValue(Resources.Str_ManipulatedData, i);
                            continue;
                        }

                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.DateTime,
                            DateTime = wasteWaterReport.MinTimestamp
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                        continue;
                    }

                    if (Equals(data, Column.WasteWaterReportMax))
                    {
                        var dataValue = MeasurementFormatter.ConvertDouble(wasteWaterReport.Max, WASTE_WATER_MIN_MAX_PRECISION, this.UseDecimalComma, this.ValuesInInvertedCommas);

                        // If file integrity is compromised we need to update the value of the report
                        if (wasteWaterReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        dataRow.SetValue(dataValue, i);
                        continue;
                    }

                    if (Equals(data, Column.WasteWaterReportMaxTimeDate))
                    {
                        if (wasteWaterReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataRow.SetValue(Resources.Str_ManipulatedData, i);
                            continue;
                        }

                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Date,
                            DateTime = wasteWaterReport.MaxTimestamp
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                        continue;
                    }

                    if (Equals(data, Column.WasteWaterReportMaxTimeTime))
                    {
                        if (wasteWaterReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataRow.SetValue(Resources.Str_ManipulatedData, i);
                            continue;
                        }

                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Time,
                            DateTime = wasteWaterReport.MaxTimestamp
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                        continue;
                    }

                    if (Equals(data, Column.WasteWaterReportMaxTimeDateTime))
                    {
                        if (wasteWaterReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataRow.SetValue(Resources.Str_ManipulatedData, i);
                            continue;
                        }

                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.DateTime,
                            DateTime = wasteWaterReport.MaxTimestamp
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                        continue;
                    }

                    if (Equals(data, Column.WasteWaterReportState))
                    {
                        string dataValue = TranslationHelper.GetState(wasteWaterReport.State);

                        // If file integrity is compromised we need to update the value of the report
                        if (wasteWaterReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        if (wasteWaterReport.IsAdditionalHour)
                        {
                            dataValue += ", " + Resources.Str_AdditionalHour;
                        }

                        // The state text goes through GetDataObjectString without
                        // ApplyInvertedCommas, unlike the external water status cell.
                        dataRow.SetValue(GetDataObjectString(dataValue), i);
                    }
                }
            }

            return dataRow;
        }

        /// <summary>
        /// Gets the export data for a given alarm report for a given set of columns.
        /// </summary>
        /// <param name="columns">
        /// The columns.
        /// </param>
        /// <param name="dataRow">
        /// The data row.
        /// </param>
        /// <param name="alarmReport">
        /// The alarm report.
        /// </param>
        /// <param name="analysisType">
        /// The analysis Type.
        /// </param>
        /// <returns>
        /// An array of object[] which contains the requested edited data for the export.
        /// </returns>
        private object[] GetAlarmReportData(object[] columns, object[] dataRow, IAlarmReport alarmReport, AnalysisType analysisType)
        {
            // Fills one alarm row: start, stop, duration, number of failures and failure duration.
            // Only the alarm report's own checksum is checked, and start and stop cells are never
            // replaced.
            for (var i = 0; i < columns.Length; i++)
            {
                object data = columns.GetValue(i);

                if (data is Column)
                {
                    if (Equals(data, Column.StartTimeDateTime))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.DateTime,
                            DateTime = alarmReport.StartTime
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                    }
                    else if (Equals(data, Column.StartTimeDate))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Date,
                            DateTime = alarmReport.StartTime
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                    }
                    else if (Equals(data, Column.StartTimeTime))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Time,
                            DateTime = alarmReport.StartTime
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                    }
                    else if (Equals(data, Column.StopTimeDateTime))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.DateTime,
                            DateTime = alarmReport.StopTime
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                    }
                    else if (Equals(data, Column.StopTimeDate))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Date,
                            DateTime = alarmReport.StopTime
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                    }
                    else if (Equals(data, Column.StopTimeTime))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Time,
                            DateTime = alarmReport.StopTime
                        };

                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                    }
                    else if (Equals(data, Column.Duration))
                    {
                        // As for channel rows, external analyses format the duration in days,
                        // hours and minutes, and all others in hours and minutes.
                        bool isExternalReport = AnalyisTypeCheck.IsExternal(analysisType);
                        ReportDurationFormat format = isExternalReport ? ReportDurationFormat.DayToHoursToMinutes : ReportDurationFormat.HoursToMinutes;
                        var dataValue = DateTimeFormatter.GetReportDuration(alarmReport.TimePeriod, format);

                        // If file integrity is compromised we need to update the value of the report
                        if (alarmReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                    }
                    else if (Equals(data, Column.AlarmReportQuantity))
                    {
                        // The failure count is formatted with precision 0, so it is written
                        // without decimal places.
                        var dataValue = MeasurementFormatter.ConvertDouble(alarmReport.FailureCount, 0, this.UseDecimalComma, this.ValuesInInvertedCommas);

                        // If file integrity is compromised we need to update the value of the report
                        if (alarmReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        dataRow.SetValue(dataValue, i);
                    }
                    else if (Equals(data, Column.AlarmReportLimitDuration))
                    {
                        // The failure duration is rendered in the configured TimeFormat and
                        // quoted. It is the same formatter used for operational-hours counters.
                        var dataValue = DateTimeFormatter.OperationalHoursString(alarmReport.FailureDuration, this.TimeFormat);

                        // If file integrity is compromised we need to update the value of the report
                        if (alarmReport.DataIntegrity.IsChecksumInvalid())
                        {
                            dataValue = Resources.Str_ManipulatedData;
                        }

                        dataRow.SetValue(this.ApplyInvertedCommas(dataValue), i);
                    }
                }
            }

            return dataRow;
        }

        private static DatabaseResultList<IExternalWaterReport> GetExternalWaterReports(
            IMeasurementDatabaseLayer measurementDatabaseLayer,
            IChannel channel,
            IPeriod period,
            AnalysisType analysisType)
        {
            // Without a database layer an empty list is returned with false as its second
            // constructor argument. The caller only reads Results, so the section is simply
            // skipped.
            if (measurementDatabaseLayer == null)
            {
                return new DatabaseResultList<IExternalWaterReport>(new List<IExternalWaterReport>(0), false);
            }

            // The result is passed through unchanged. Callers read its Results directly.
            DatabaseResultList<IExternalWaterReport> report = measurementDatabaseLayer.GetExternalWaterReports(channel, period, analysisType);

            return report;
        }

        private static DatabaseResultList<IBatch> GetBatchReports(
         IMeasurementDatabaseLayer measurementDatabaseLayer,
         IConfiguration configuration,
         IPeriod period,
         AnalysisType analysisType)
        {
            // A missing database layer or configuration yields an empty list, here with true as
            // the second constructor argument, unlike the other query helpers.
            if (measurementDatabaseLayer == null || configuration == null)
            {
                return new DatabaseResultList<IBatch>(new List<IBatch>(0), true);
            }

            var batches = new List<IBatch>();

            // Batches are gathered across all batch settings of the configuration, in setting
            // order.
            foreach (IBatchSetting batchsetting in configuration.BatchSettings)

            {
                // Group settings are skipped, so only batches of individual batch settings are
                // read.
                if (!batchsetting.IsGroupSetting)
                {
                    // Get batches
                    DatabaseResultList<IBatch> batchList = measurementDatabaseLayer.GetBatches(batchsetting.DatabaseId);
                    // A null Results list is skipped, so that setting contributes no batches and
                    // no exception is raised.
                    if (batchList.Results != null)
                    {
                        foreach (IBatch batch in batchList.Results)
                        {
                            // A batch is kept only if it lies fully inside the period. Example:
                            // with a period of 08:00 to 16:00, a batch from 09:00 to 10:00 is
                            // kept, but one from 07:30 to 09:00 is dropped because it starts
                            // before the period.
                            if (batch.AnalysisKind == analysisType &&
                            period.StartTime <= batch.StartTime && batch.StopTime <= period.StopTime)
                            {
                                batches.Add(batch);
                            }
                        }
                    }
                }
            }

            return new DatabaseResultList<IBatch>(batches, true);
        }

        private static DatabaseResultList<IWasteWaterReport> GetWasteWaterReports(
            IMeasurementDatabaseLayer measurementDatabaseLayer,
            IChannel channel,
            IPeriod period,
            AnalysisType analysisType)
        {
            // Same null pattern as the external water query: no layer gives an empty list flagged
            // false.
            if (measurementDatabaseLayer == null)
            {
                return new DatabaseResultList<IWasteWaterReport>(new List<IWasteWaterReport>(0), false);
            }

            // Like the external water query, the result is returned as is, and the caller
            // concatenates its Results.
            DatabaseResultList<IWasteWaterReport> report = measurementDatabaseLayer.GetWasteWaterReports(channel, period, analysisType);

            return report;
        }

        private static IList<IAlarmReport> GetAlarmReports(IMeasurementDatabaseLayer measurementDatabaseLayer, CombinedLimitInfo combinedLimitInfo, IPeriod period)
        {
            // Returns a plain list with no result flag. A missing layer yields an empty list, so
            // InsertAlarmColumns adds nothing.
            var alarmreports = new List<IAlarmReport>();

            if (measurementDatabaseLayer == null)
            {
                return alarmreports;
            }

            // Alarm reports of every limit in the combination are concatenated in LimitInfoList
            // order, each queried with its own configuration and analysis type.
            foreach (LimitInfo limitInfo in combinedLimitInfo.LimitInfoList)
            { 
                DatabaseResultList<IAlarmReport> resultAlarmReport = measurementDatabaseLayer.GetAlarmReports(
                         limitInfo.Configuration,
                         period,
                         limitInfo.AnalysisType);

                // A null result or null Results is skipped rather than treated as an error, so
                // that limit simply contributes no rows.
                if (resultAlarmReport != null && resultAlarmReport.Results != null)
                {
                    alarmreports.AddRange(resultAlarmReport.Results);
                }
           }
       
            return alarmreports;
        }

        private string CounterMeasurementUnit(IReportBase report)
        {
            var analogReport = report as IAnalogChannelReport;
            // An integration counter takes its unit from the channel through MeasurementFormatter.
            // The cast assumes an analog report's channel is an analog channel.
            if (analogReport != null && analogReport.CounterMode == CounterType.Integration)
            {
                return MeasurementFormatter.GetCounterMeasurementUnit((IAnalogChannel)analogReport.Channel);
            }

            var digitalReport = report as IDigitalChannelReport;
            if (digitalReport != null && digitalReport.CounterMode == CounterType.Integration)
            {
                return MeasurementFormatter.GetCounterMeasurementUnit((IDigitalChannel)digitalReport.Channel);
            }

            // Any non-integration counter is shown as a time value, so its unit follows
            // TimeFormat. Example: a digital operational-hours counter with DaysOnly gives "d",
            // while the colon-separated format gives an empty unit. Formats not listed also give
            // an empty unit.
            switch (this.TimeFormat)
            {
                case TimeFormatTypes.HoursAndMinutesAndSeconds:
                    return "h";
                case TimeFormatTypes.HoursAndMinutesAndSecondsColonSeparated:
                    return string.Empty;
                case TimeFormatTypes.HoursOnly:
                    return "h";
                case TimeFormatTypes.DaysOnly:
                    return "d";
                case TimeFormatTypes.Seconds:
                    return "s";
                default:
                    return string.Empty;
            }
        }
    }
}
