/*
 * Builds an export table from stored channel reports. GetResultTable takes the combined channels
 * from the base template, gathers the analog or digital reports of all their channels, and adds
 * one data row per report. Before those rows, AnalogChannelReportResultTable or
 * DigitalChannelReportResultTable widens the shared header rows with the channel's columns and
 * replaces DataItems. GetReportData reads DataItems to place each value, so a channel's header
 * must be built before its rows. Apart from start and stop times, cells of reports with an invalid
 * device or report checksum become a fixed marker text, and cancellation or a DatabaseException
 * ends the run with the rows gathered so far.
 */
namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.BusinessEntities.Linq;
    using Jalvirio.Fdm.Common.BusinessEntities.Tables;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.ArchivService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Exceptions;
    using Jalvirio.Fdm.Common.Resources.Visualization;

    using Jalvirio.Shared.Logging;

    #endregion

    /// <summary>
    /// Channel report template that uses inherited members for channel selection, report retrieval,
    /// date conversion, quoting and progress events, and adds the column layout, header rows and
    /// cell formatting on top of them.
    /// </summary>
    internal class EnergyMonitoringChannelReportTemplate : BaseChannelReportTemplate
    {
        #region Constants and Fields

        /// <summary>
        /// Shared logger instance; used here only to record a DatabaseException caught in
        /// GetResultTable before it is attached to the result table.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// Unit written into the Quantity and Total Quantity header cells when a channel counts
        /// operation time; it matches the hours that OperationalHoursString produces from seconds.
        /// </summary>
        private const string OPERATION_COUNTER_UNIT = "h";

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Hands all services and settings to the base template unchanged.
        /// </summary>
        public EnergyMonitoringChannelReportTemplate(
            ExportService exportService,
            OptionSettings optionSetting,
            ExportSettings exportSettings)
            : base(exportService, optionSetting, exportSettings)
        {
            // Runs after the base constructor, so HourMinuteSecondTM replaces any TimeFormat the
            // base may have set.
            this.TimeFormat = TimeFormatTypes.HourMinuteSecondTM;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Fixed identifier of this template, also returned by ToString.
        /// </summary>
        public override string Name
        {
            get
            {
                return "ChannelReport";
            }
        }

        #endregion

        /// <summary>
        /// Returns Name, so converting the template to text yields "ChannelReport".
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        #region Methods

        /// <summary>
        /// Fills a new ResultTable for the given request. For each combined channel it gathers the
        /// reports of all its channels, extends the header, then formats and adds one row per
        /// report while raising progress events. Returns the table early, without an error, if the
        /// export service is cancelled. A DatabaseException is logged and stored in
        /// ErrorWhileExport, and rows added before it stay in the table; other exceptions are not
        /// caught here.
        /// </summary>
        public override ResultTable GetResultTable(ReportInfo reportInfo)
        {
            var resultTable = new ResultTable(reportInfo);
            // Stores the analysis type on the template before any data is read.
            this.ReportType = reportInfo.AnalysisType;

            try
            {
                IList<CombinedChannelInfo> combinedChannels = this.CreateCombinedChannels(reportInfo);
                // Share of total progress per combined channel, e.g. 4 channels give 0.25; with no
                // combined channels the float division yields infinity, but the loop below then
                // never runs, so the value is not used.
                float funcCallPercent = 1.0f / combinedChannels.Count;
                // Percentage already covered by finished combined channels.
                float globalProgress = 0;

                foreach (CombinedChannelInfo combinedChannel in combinedChannels)
                {
                    if (combinedChannel.IsAnalog)
                    {
                        // Reports of all channels in the combined channel go into one list, so the
                        // header is built once for them and progress is counted over their total.
                        IList<IAnalogChannelReport> chanelReportList = new List<IAnalogChannelReport>();

                        foreach (ChannelInfo channelInfo in combinedChannel.Channels)
                        {
                            DatabaseResultList<IAnalogChannelReport> anaReports =
                                this.GetAnalogChannelReports(
                                    reportInfo.DbAccessService,
                                    combinedChannel.Device,
                                    channelInfo,
                                    reportInfo.Period);

                            foreach (IAnalogChannelReport anaReport in anaReports.Results)
                            {
                                chanelReportList.Add(anaReport);
                            }
                        }

                        // Without reports no columns or rows are added for this combined channel,
                        // yet its share of progress is still added at the end of the outer loop.
                        if (chanelReportList.Count > 0)
                        {
                            // The counter mode of the first report decides whether the counter
                            // columns of the whole combined channel get the hour unit.
                            bool isOperationTimeCounter = chanelReportList[0].CounterMode == CounterType.OperationTime;
                            // Must run before the rows: it appends this channel's header cells and
                            // replaces DataItems with its columns, which GetReportData uses to
                            // fill each row.
                            resultTable = this.AnalogChannelReportResultTable(
                                resultTable,
                                combinedChannel,
                                reportInfo.Configs,
                                isOperationTimeCounter);
                            float funcPercent = 0.0f;

                            foreach (IAnalogChannelReport chanelReport in chanelReportList)
                            {
                                // Checked before every row; on cancel the partly filled table is
                                // returned without setting ErrorWhileExport.
                                if (this.ExportService.Cancel)
                                {
                                    return resultTable;
                                }

                                // A new row has one cell per entry in DataItems, i.e. only this
                                // combined channel's columns, plus start and stop time if this
                                // channel was the one that created the header.
                                var dataRow = new object[resultTable.DataItems.Length];

                                // A row counts as manipulated if either the device or this single
                                // report fails its checksum check.
                                bool isChecksumInvalid = combinedChannel.Device.DataIntegrity.IsChecksumInvalid()
                                    || chanelReport.DataIntegrity.IsChecksumInvalid();

                                dataRow = this.GetReportData(resultTable.DataItems, dataRow, chanelReport, isChecksumInvalid);
                                resultTable.AddReportDataRow(chanelReport, dataRow, this.GetStartStopTimeValues(chanelReport));

                                funcPercent++;
                                // Example: with 4 combined channels (share 0.25) and the second
                                // one under way (globalProgress 25), the 5th of 10 reports gives 5
                                // / 10 * 100 = 50, then 50 * 0.25 + 25 = 37.5 percent.
                                var percent = (funcPercent / chanelReportList.Count) * 100;
                                percent = (percent * funcCallPercent) + globalProgress;
                                this.SendProgressEvent(percent);
                            }
                        }
                    }
                    else
                    {
                        // Digital combined channels follow the same steps as the analog branch,
                        // only with digital reports and the digital header layout.
                        IList<IDigitalChannelReport> chanelReportList = new List<IDigitalChannelReport>();

                        foreach (ChannelInfo channelInfo in combinedChannel.Channels)
                        {
                            DatabaseResultList<IDigitalChannelReport> digReports =
                                this.GetDigitalChannelReports(
                                    reportInfo.DbAccessService,
                                    combinedChannel.Device,
                                    channelInfo,
                                    reportInfo.Period);

                            foreach (IDigitalChannelReport digReport in digReports.Results)
                            {
                                chanelReportList.Add(digReport);
                            }
                        }

                        if (0 < chanelReportList.Count)
                        {
                            // As in the analog branch, the first report's counter mode sets the
                            // unit of all counter columns of this combined channel.
                            bool isOperationTimeCounter =
                                chanelReportList[0].CounterMode == CounterType.OperationTime;
                            resultTable = this.DigitalChannelReportResultTable(
                                resultTable,
                                combinedChannel,
                                reportInfo.Configs,
                                isOperationTimeCounter);
                            float funcPercent = 0.0f;

                            foreach (IDigitalChannelReport chanelReport in chanelReportList)
                            {
                                if (this.ExportService.Cancel)
                                {
                                    return resultTable;
                                }

                                var dataRow = new object[resultTable.DataItems.Length];

                                bool isChecksumInvalid = combinedChannel.Device.DataIntegrity.IsChecksumInvalid()
                                    || chanelReport.DataIntegrity.IsChecksumInvalid();

                                // For digital reports only start/stop time and counter cells
                                // exist, since the digital layout has no minimum, maximum or
                                // average columns.
                                dataRow = this.GetReportData(resultTable.DataItems, dataRow, chanelReport, isChecksumInvalid);
                                resultTable.AddReportDataRow(chanelReport, dataRow, this.GetStartStopTimeValues(chanelReport));

                                funcPercent++;
                                var percent = (funcPercent / chanelReportList.Count) * 100;
                                percent = (percent * funcCallPercent) + globalProgress;
                                this.SendProgressEvent(percent);
                            }
                        }
                    }

                    // Adds this combined channel's full share, e.g. 0.25 * 100 = 25, so the next
                    // channel's progress starts where this one ended even if it had no reports.
                    globalProgress += (funcCallPercent * 100);
                }
            }
            catch (DatabaseException dbException)
            {
                // Logs the database failure; the table keeps the rows built so far and the error
                // reaches the caller through ErrorWhileExport.
                this._logger.Error(dbException);
                resultTable.ErrorWhileExport = dbException;
            }

            return resultTable;
        }

        /// <summary>
        /// Looks up the device node name through the topology service, using the configuration of
        /// the first channel in the combined channel; returns an empty string when there is no
        /// topology service or the lookup yields null.
        /// </summary>
        private string GetDeviceName(CombinedChannelInfo combinedChannelInfo)
        {
            string deviceName = null;
            ITopologyService topologyService = this.ExportService.TopologyService;

            if (topologyService != null)
            {
                IConfiguration firstChannelConfig = combinedChannelInfo.Channels.First().Configuration;
                IPlantNode firstChannelNode = topologyService.GetConfigurationNode(firstChannelConfig);
                deviceName = topologyService.GetDeviceNodeName(firstChannelNode, false);
            }
            return deviceName ?? string.Empty;
        }

        /// <summary>
        /// Maps a column to its header label; every Column value has a case, so the empty default
        /// only applies to values outside the enum.
        /// </summary>
        private static string GetColumnString(Column column)
        {
            switch (column)
            {
                case Column.StartTimeDateTime:
                    return "Start Time";
                case Column.StopTimeDateTime:
                    return "Stop Time";
                case Column.Min:
                    return "Minimum";
                case Column.MinTimeDateTime:
                    return "Min-Time";
                case Column.Max:
                    return "Maximum";
                case Column.MaxTimeDateTime:
                    return "Max-Time";
                case Column.Average:
                    return "Average";
                case Column.Quantity:
                    return "Quantity";
                case Column.TotalQuantity:
                    return "Total Quantity";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds or extends the header rows for an analog combined channel and replaces DataItems
        /// with its column order: start and stop time only when no header exists yet, then minimum
        /// with its time, maximum with its time, average, quantity and total quantity as selected.
        /// A header has an optional tags row followed by description, name and unit rows, and later
        /// calls widen only those last three.
        /// </summary>
        private ResultTable AnalogChannelReportResultTable(
            ResultTable resultTable,
            CombinedChannelInfo combinedChannelInfo,
            IEnumerable<IConfiguration> configurations,
            bool isOperationTimeCounter)
        {
            var headerTags = new List<object>();
            var headerColumns = new List<object>();
            var headerColumnDescription = new List<object>();
            var headerColumnNames = new List<object>();
            var headerMeasurementUnits = new List<object>();

            // Time columns are added only by the call that creates the header, so they appear once
            // at the left edge of the table.
            if (resultTable.Header == null)
            {
                headerColumns.Add(Column.StartTimeDateTime);
                headerColumns.Add(Column.StopTimeDateTime);
            }

            // add columns that are set to export
            if (combinedChannelInfo.IsMinSelected)
            {
                headerColumns.Add(Column.Min);
                headerColumns.Add(Column.MinTimeDateTime);
            }

            if (combinedChannelInfo.IsMaxSelected)
            {
                headerColumns.Add(Column.Max);
                headerColumns.Add(Column.MaxTimeDateTime);
            }

            if (combinedChannelInfo.IsAverageSelected)
            {
                headerColumns.Add(Column.Average);
            }

            if (combinedChannelInfo.IsCounterSelected)
            {
                headerColumns.Add(Column.Quantity);
            }

            if (combinedChannelInfo.IsTotalCounterSelected)
            {
                headerColumns.Add(Column.TotalQuantity);
            }

            // set the order of the data values
            resultTable.DataItems = headerColumns.ToArray();

            // now create the header for the client
            if (resultTable.Header == null)
            {
                // add "used configurations" for each channel to the header
                foreach (IConfiguration config in configurations)
                {
                    // The tags row lists every configuration passed in and is built only with a
                    // new header, never widened later.
                    headerTags.Add(this.ApplyInvertedCommas(this.GetDataObjectString(config.Tag)));
                }
            }

            foreach (object column in headerColumns)
            {
                if (column.Equals(Column.StartTimeDateTime))
                {
                    headerColumnDescription.Add(this.ApplyInvertedCommas(GetColumnString((Column)column)));
                }
                else if (column.Equals(Column.StopTimeDateTime))
                {
                    headerColumnDescription.Add(this.ApplyInvertedCommas(GetColumnString((Column)column)));
                }
                else
                {
                    // Every data column gets the same device-tag label, e.g. three selected values
                    // give three equal labels; GetDeviceName runs once per column, and an empty
                    // device name leaves the label starting with a hyphen.
                    string deviceName = this.GetDeviceName(combinedChannelInfo);

                    string channelName = deviceName + "-" + combinedChannelInfo.Tag;
                    headerColumnDescription.Add(this.GetDataObjectString(this.ApplyInvertedCommas(channelName)));
                }
            }

            // The name row is empty under the time columns and holds the value label, such as
            // Minimum or Total Quantity, under each data column.
            foreach (object column in headerColumns)
            {
                if (column.Equals(Column.StartTimeDateTime))
                {
                    headerColumnNames.Add(string.Empty);
                }
                else if (column.Equals(Column.StopTimeDateTime))
                {
                    headerColumnNames.Add(string.Empty);
                }
                else
                {
                    headerColumnNames.Add(this.ApplyInvertedCommas(GetColumnString((Column)column)));
                }
            }

            foreach (object column in headerColumns)
            {
                // Only minimum, maximum and average carry the channel's measurement unit;
                // Min-Time, Max-Time and the start and stop columns get an empty unit cell.
                if (column.Equals(Column.Min) || column.Equals(Column.Max) || column.Equals(Column.Average))
                {
                    headerMeasurementUnits.Add(
                        this.ApplyInvertedCommas(this.GetDataObjectString(combinedChannelInfo.MeasurementUnit)));
                }
                else if (column.Equals(Column.Quantity) || column.Equals(Column.TotalQuantity))
                {
                    if (isOperationTimeCounter)
                    {
                        headerMeasurementUnits.Add(this.ApplyInvertedCommas(OPERATION_COUNTER_UNIT));
                    }
                    else
                    {
                        // The counter unit is derived from the first channel alone, cast to the
                        // analog or digital interface according to its IsAnalog flag.
                        IChannel chan = combinedChannelInfo.Channels.First().Channel;
                        string measurementUnit = chan.IsAnalog
                            ? MeasurementFormatter.GetCounterMeasurementUnit(
                                (IAnalogChannel)chan)
                            : MeasurementFormatter.GetCounterMeasurementUnit(
                                (IDigitalChannel)chan);

                        headerMeasurementUnits.Add(this.ApplyInvertedCommas(measurementUnit));
                    }
                }
                else
                {
                    headerMeasurementUnits.Add(string.Empty);
                }
            }

            if (resultTable.Header == null)
            {
                var header = new List<object[]>();

                // The optional tags row comes first, so description, name and unit rows are always
                // the last three whether or not GenerateHeader is set; the branch below relies on
                // that.
                if (this.GenerateHeader)
                {
                    header.Add(headerTags.ToArray());
                }

                header.Add(headerColumnDescription.ToArray());
                header.Add(headerColumnNames.ToArray());
                header.Add(headerMeasurementUnits.ToArray());

                resultTable.Header = header;
            }
            else
            {
                // Existing cells are put in front of the new ones, so each further channel's
                // columns are added on the right. Example: a header of 5 columns (start, stop,
                // minimum, minimum time, average) and a next channel with only quantity gives rows
                // of 6 cells, while DataItems holds just the quantity column.
                int count = resultTable.Header.Count;
                headerColumnDescription.InsertRange(0, resultTable.Header[count - 3]);
                resultTable.Header[count - 3] = headerColumnDescription.ToArray();

                headerColumnNames.InsertRange(0, resultTable.Header[count - 2]);
                resultTable.Header[count - 2] = headerColumnNames.ToArray();

                headerMeasurementUnits.InsertRange(0, resultTable.Header[count - 1]);
                resultTable.Header[count - 1] = headerMeasurementUnits.ToArray();
            }

            return resultTable;
        }

        /// <summary>
        /// Digital counterpart of AnalogChannelReportResultTable with the same header rules,
        /// offering only quantity and total quantity besides the start and stop columns of a new
        /// header.
        /// </summary>
        private ResultTable DigitalChannelReportResultTable(
            ResultTable resultTable,
            CombinedChannelInfo combinedChannelInfo,
            IEnumerable<IConfiguration> configurations,
            bool isOperationTimeCounter)
        {
            var headerTags = new List<object>();
            var headerColumns = new List<object>();
            var headerColumnDescription = new List<object>();
            var headerColumnNames = new List<object>();
            var headerMeasurementUnits = new List<object>();

            if (resultTable.Header == null)
            {
                headerColumns.Add(Column.StartTimeDateTime);
                headerColumns.Add(Column.StopTimeDateTime);
            }
            
            // add columns that are set to export
            if (combinedChannelInfo.IsCounterSelected)
            {
                headerColumns.Add(Column.Quantity);
            }

            if (combinedChannelInfo.IsTotalCounterSelected)
            {
                headerColumns.Add(Column.TotalQuantity);
            }

            // set the order of the data values
            resultTable.DataItems = headerColumns.ToArray();

            // now create the header for the client
            if (resultTable.Header == null)
            {
                // add "used configurations" for each channel to the header
                foreach (IConfiguration config in configurations)
                {
                    headerTags.Add(this.ApplyInvertedCommas(this.GetDataObjectString(config.Tag)));
                }
            }

            foreach (object column in headerColumns)
            {
                if (column.Equals(Column.StartTimeDateTime))
                {
                    headerColumnDescription.Add(this.ApplyInvertedCommas(GetColumnString((Column)column)));
                }
                else if (column.Equals(Column.StopTimeDateTime))
                {
                    headerColumnDescription.Add(this.ApplyInvertedCommas(GetColumnString((Column)column)));
                }
                else
                {
                    string deviceName = this.GetDeviceName(combinedChannelInfo);

                    string channelName = deviceName + "-" + combinedChannelInfo.Tag;
                    headerColumnDescription.Add(this.ApplyInvertedCommas(this.GetDataObjectString(channelName)));
                }
            }

            foreach (object column in headerColumns)
            {
                if (column.Equals(Column.StartTimeDateTime))
                {
                    headerColumnNames.Add(string.Empty);
                }
                else if (column.Equals(Column.StopTimeDateTime))
                {
                    headerColumnNames.Add(string.Empty);
                }
                else
                {
                    headerColumnNames.Add(this.ApplyInvertedCommas(GetColumnString((Column)column)));
                }
            }

            // Counter columns get the hour unit in operation-time mode, otherwise the counter unit
            // of the first channel; start and stop columns get an empty unit cell.
            foreach (object column in headerColumns)
            {
                if (column.Equals(Column.Quantity) || column.Equals(Column.TotalQuantity))
                {
                    if (isOperationTimeCounter)
                    {
                        headerMeasurementUnits.Add(this.ApplyInvertedCommas(OPERATION_COUNTER_UNIT));
                    }
                    else
                    {
                        IChannel chan = combinedChannelInfo.Channels.First().Channel;
                        string measurementUnit = chan.IsAnalog
                            ? MeasurementFormatter.GetCounterMeasurementUnit(
                                (IAnalogChannel)chan)
                            : MeasurementFormatter.GetCounterMeasurementUnit(
                                (IDigitalChannel)chan);

                        headerMeasurementUnits.Add(this.ApplyInvertedCommas(measurementUnit));
                    }
                }
                else
                {
                    headerMeasurementUnits.Add(string.Empty);
                }
            }

            if (resultTable.Header == null)
            {
                var header = new List<object[]>();

                if (this.GenerateHeader)
                {
                    header.Add(headerTags.ToArray());
                }

                header.Add(headerColumnDescription.ToArray());
                header.Add(headerColumnNames.ToArray());
                header.Add(headerMeasurementUnits.ToArray());

                resultTable.Header = header;
            }
            else
            {
                // Same widening as in the analog layout: the last three header rows get their
                // existing cells in front of this channel's cells.
                int count = resultTable.Header.Count;
                headerColumnDescription.InsertRange(0, resultTable.Header[count - 3]);
                resultTable.Header[count - 3] = headerColumnDescription.ToArray();

                headerColumnNames.InsertRange(0, resultTable.Header[count - 2]);
                resultTable.Header[count - 2] = headerColumnNames.ToArray();

                headerMeasurementUnits.InsertRange(0, resultTable.Header[count - 1]);
                resultTable.Header[count - 1] = headerMeasurementUnits.ToArray();
            }

            return resultTable;
        }

        /// <summary>
        /// Fills dataRow in place and returns it, writing one formatted value per entry of columns
        /// at the same index; entries that are not Column values are skipped and stay null.
        /// Start/stop times and counters are written only when dataObject is an
        /// IDigitalChannelReport, while minimum, maximum, average and their times are written only
        /// when it is an IAnalogChannelReport. With isChecksumInvalid set, every written value
        /// except start and stop time is replaced by Resources.Str_ManipulatedData.
        /// </summary>
        private object[] GetReportData(object[] columns, object[] dataRow, object dataObject, bool isChecksumInvalid)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                object column = columns.GetValue(i);

                if (column is Column)
                {
                    // Both casts are tried on the same object; a report that implements both
                    // interfaces takes the analog counter formatting below.
                    var chanelReport = dataObject as IDigitalChannelReport;
                    var anaReport = dataObject as IAnalogChannelReport;

                    if (chanelReport != null)
                    {
                        // Each continue ends the work for this cell, so the analog checks further
                        // down are never reached for the columns handled in this block.
                        if (Equals(column, Column.StartTimeDateTime))
                        {
                            // Start and stop times are never replaced by the marker text, even
                            // when the checksum is invalid.
                            dataRow.SetValue(this.ConvertDateTimeString(chanelReport.StartTime), i);

                            continue;
                        }
                        else if (Equals(column, Column.StopTimeDateTime))
                        {
                            dataRow.SetValue(this.ConvertDateTimeString(chanelReport.StopTime), i);

                            continue;
                        }
                        else if (Equals(column, Column.Quantity))
                        {
                            // Analog counters are formatted from the report's counter with its
                            // precision, without decimal comma or inverted commas.
                            if (anaReport != null)
                            {
                                string counterString = MeasurementFormatter.ConvertDouble(
                                                                                anaReport.Counter,
                                                                                anaReport.Precision,
                                                                                useDecimalComma: false,
                                                                                addInvertedCommas: false);
                                // The value is formatted first and then discarded; the marker text
                                // takes its place in the cell.
                                if (isChecksumInvalid)
                                {
                                    counterString = Resources.Str_ManipulatedData;
                                }

                                dataRow.SetValue(counterString, i);
                                continue;
                            }

                            // Operation-time counters are treated as seconds and shown as hours,
                            // e.g. 5400 becomes 1.5000.
                            if (chanelReport.CounterMode == CounterType.OperationTime)
                            {
                                var operationalHours = OperationalHoursString(chanelReport.Counter);

                                if (isChecksumInvalid)
                                {
                                    operationalHours = Resources.Str_ManipulatedData;
                                }

                                dataRow.SetValue(operationalHours, i);
                                continue;
                            }
                            
                            // Other digital counters are formatted by MeasurementFormatter from
                            // the report itself together with its counter and precision.
                            var counter = MeasurementFormatter.GetDigitalChannelReportCounterValue(
                                                                                chanelReport,
                                                                                chanelReport.Counter,
                                                                                chanelReport.Precision,
                                                                                useDecimalComma: false,
                                                                                addInvertedCommas: false);
                            if (isChecksumInvalid)
                            {
                                counter = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(counter, i);

                            continue;
                        }
                        else if (Equals(column, Column.TotalQuantity))
                        {
                            if (anaReport != null)
                            {
                                string totalCounterString = MeasurementFormatter.ConvertDouble(
                                                                                anaReport.TotalCounter,
                                                                                anaReport.Precision,
                                                                                useDecimalComma: false,
                                                                                addInvertedCommas: false);
                                if (isChecksumInvalid)
                                {
                                    totalCounterString = Resources.Str_ManipulatedData;
                                }

                                dataRow.SetValue(totalCounterString, i);
                                continue;
                            }

                            // Total counters follow the same three cases as the quantity column:
                            // analog formatting, hours for operation time, or the digital
                            // formatter.
                            if (chanelReport.CounterMode == CounterType.OperationTime)
                            {
                                string operationalHours = OperationalHoursString(chanelReport.TotalCounter);

                                if (isChecksumInvalid)
                                {
                                    operationalHours = Resources.Str_ManipulatedData;
                                }

                                dataRow.SetValue(operationalHours, i);
                                continue;
                            }

                            string totalCounter = MeasurementFormatter.GetDigitalChannelReportCounterValue(
                                                                                chanelReport,
                                                                                chanelReport.TotalCounter,
                                                                                chanelReport.Precision,
                                                                                useDecimalComma: false,
                                                                                addInvertedCommas: false);
                            if (isChecksumInvalid)
                            {
                                totalCounter = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(totalCounter, i);

                            continue;
                        }
                    }

                    // Columns handled above never get here because of their continue; any column
                    // not matched below stays null in the row.
                    if (anaReport != null)
                    {
                        if (Equals(column, Column.Min))
                        {
                            string min = MeasurementFormatter.ConvertFloat(
                                                                anaReport.Min,
                                                                anaReport.Precision,
                                                                useDecimalComma: false,
                                                                addInvertedCommas: false);
                            if (isChecksumInvalid)
                            {
                                min = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(min, i);
                        }
                        else if (Equals(column, Column.MinTimeDateTime))
                        {
                            // Minimum and maximum times use the same date conversion as start and
                            // stop times but, unlike those, are replaced by the marker on a bad
                            // checksum.
                            string minTimeString = this.ConvertDateTimeString(anaReport.MinTimestamp);
                            if (isChecksumInvalid)
                            {
                                minTimeString = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(minTimeString, i);
                        }
                        else if (Equals(column, Column.Max))
                        {
                            // Maximum and average follow the template's UseDecimalComma and
                            // ValuesInInvertedCommas settings.
                            string max = MeasurementFormatter.ConvertFloat(
                                                                anaReport.Max,
                                                                anaReport.Precision,
                                                                useDecimalComma: this.UseDecimalComma,
                                                                addInvertedCommas: this.ValuesInInvertedCommas);
                            if (isChecksumInvalid)
                            {
                                max = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(max, i);
                        }
                        else if (Equals(column, Column.MaxTimeDateTime))
                        {
                            var maxTimestamp = this.ConvertDateTimeString(anaReport.MaxTimestamp);
                            if (isChecksumInvalid)
                            {
                                maxTimestamp = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(maxTimestamp, i);
                        }
                        else if (Equals(column, Column.Average))
                        {
                            string average = MeasurementFormatter.ConvertFloat(
                                                                anaReport.Average,
                                                                anaReport.Precision,
                                                                useDecimalComma: this.UseDecimalComma,
                                                                addInvertedCommas: this.ValuesInInvertedCommas);
                            if (isChecksumInvalid)
                            {
                                average = Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(average, i);
                        }
                    }
                }
            }

            return dataRow;
        }

        /// <summary>
        /// Converts seconds to hours with four decimals and invariant culture, so the separator is
        /// always a dot; e.g. 5400 / 3600.0 = 1.5, written as 1.5000.
        /// </summary>
        private static string OperationalHoursString(double operationalSeconds)
        {
            return (operationalSeconds / 3600.0).ToString("F4", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Column markers stored in DataItems; GetReportData matches each cell against these values
        /// and GetColumnString supplies their header labels.
        /// </summary>
        private enum Column
        {
            StartTimeDateTime,
            StopTimeDateTime,

            Min,
            MinTimeDateTime,

            Max,
            MaxTimeDateTime,

            Average,
            Quantity,
            TotalQuantity
        }

        #endregion
    }
}
