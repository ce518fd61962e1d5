/*
 * Builds a measurements export table. For each selected channel it loads the analog or digital
 * measurements for the report period, extends the shared header with that channel's columns and
 * appends one data row per measurement. The header builders return an AppendInformation that tells
 * the row loop which columns the channel contributes and where they start, and GetReportData turns
 * each measurement into those cells. Header building and row filling share two maps. _channels
 * maps a column position to a channel already added. _autoRangeUnits holds the autorange unit of
 * the channel whose header was built last, so a channel's header must be built before its rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using AutoRanging;

using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.BusinessEntities.Tables;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Res = Jalvirio.Fdm.Common.Resources.Visualization.Resources;
using ResExport = Jalvirio.Fdm.Common.Resources.Export.Resources;

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    /// <summary>
    /// Report template for raw measurement values. The inherited flags for status, limit, split
    /// date and time, quoting, decimal comma, header and batch info decide which columns appear and
    /// how they are formatted.
    /// </summary>
    internal class MeasurementTemplate : BaseReportTemplate
    {
        /// <summary>
        /// Receives the database errors caught in GetResultTable, plus channel cast failures and
        /// failed autorange lookups from GetReportData.
        /// </summary>
        readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// Static, so all instances share it. It decides when two ChannelInfo entries count as the
        /// same channel, so a repeated channel reuses its earlier position instead of adding new
        /// header columns.
        /// </summary>
        private static readonly CombinableChannelInfoComparer ChannelComparer = new CombinableChannelInfoComparer();

        /// <summary>
        /// Maps a column index within the current channel's column list to the unit chosen by
        /// DetermineAutorangeUnit. ConfigAnalogTableHeader rebuilds it and GetReportData reads it,
        /// so it only ever describes the channel whose header was configured last.
        /// </summary>
        private readonly Dictionary<int, UnitId> _autoRangeUnits = new Dictionary<int, UnitId>();
        /// <summary>
        /// Channels already placed in the result table, keyed by the table's column count at
        /// registration plus the timestamp columns added with them. GetResultTable clears it at the
        /// start of each call.
        /// </summary>
        private readonly Dictionary<int, ChannelInfo> _channels = new Dictionary<int, ChannelInfo>();

        /// <summary>
        /// Kinds of cells a channel can contribute. The order of the list built in the header
        /// methods is the cell order in each data row.
        /// </summary>
        enum Column
        {
            TimeStampDateTime,
            TimeStampDate,
            TimeStampTime,
            Status,
            Limit,
            Value
        }

        /// <summary>
        /// Returned by the header builders. StartIndex is where the channel's cells begin in the
        /// table, and Columns is the list GetReportData walks; the row array length is ColumnCount
        /// minus StartIndex.
        /// </summary>
        private class AppendInformation
        {
            public AppendInformation(int startIndex, IList<Column> columns)
            {
                StartIndex = startIndex;
                Columns = columns;
            }

            public int StartIndex { get; private set; }
            public IList<Column> Columns { get; private set; }
        }

        public MeasurementTemplate(ExportService exportService, OptionSettings optionSetting, ExportSettings exportSettings) : base(exportService, optionSetting, exportSettings)
        {
        }
        
        /// <summary>
        /// Fixed template name, also used as the ToString result.
        /// </summary>
        public override string Name { get { return "Measurements"; } }
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Works channel by channel in SelectedChannels order: load the measurements, configure the
        /// header, then add the rows. A channel's header therefore exists before its rows are
        /// formatted. When ExportService.Cancel is set it returns the partial table. On a
        /// DatabaseException it logs the error, stores it in ErrorWhileExport and returns what was
        /// built so far instead of throwing.
        /// </summary>
        public override ResultTable GetResultTable(ReportInfo reportInfo)
        {
            ResultTable resultTable = new ResultTable(reportInfo);

            // Reset so that channel deduplication only spans this one table.
            _channels.Clear();

            // Fortschritt = 100% geteilt durch die Anzahl der Aufgaben
            float taskProgress = 1f / reportInfo.SelectedChannels.Count;
            // progress is the percentage already finished by earlier channels, and taskProgress is
            // each channel's share. For example, 4 channels give a share of 0.25 and progress
            // steps through 0, 25, 50 and 75.
            float progress = 0;

            try
            {
                foreach (SelectedChannel selectedChannel in reportInfo.SelectedChannels)
                {
                    ITemplateChannelData templateChannelData = selectedChannel.TemplateChannelData;
                    IDevice device = selectedChannel.Device;
                    IChannel channel = templateChannelData.Channel;

                    // IsAnalog decides both the query and the header builder. Only the analog path
                    // passes its measurements to the header, because autoranging needs them.
                    if (channel.IsAnalog)
                    {
                        // Period and BlobDecoder come from reportInfo, so every channel is read
                        // over the same time range.
                        DatabaseResultList<IAnalogMeasurement> measurements = reportInfo.DbAccessService.GetAnalogMeasurements(channel, reportInfo.Period, reportInfo.BlobDecoder);
                        // Takes the full measurement list, because an autorange Value column picks
                        // its unit from the value range of these measurements.
                        AppendInformation appendInfo = ConfigAnalogTableHeader(resultTable, selectedChannel, reportInfo.Configs, measurements.Results, reportInfo.MultipleDevicesSelected);
                        float completed = 0; // current progress

                        // Any timestamp with nonzero milliseconds switches the inherited precision
                        // flag on. This method only ever sets it to true, so one such measurement
                        // affects the precision for every row.
                        foreach (IAnalogMeasurement measurement in measurements.Results)
                        {
                            if (measurement.Timestamp.Millisecond != 0)
                            {
                                ShowTimestampsWith100MillisecondsPrecisision = true;
                            }
                        }

                        // Rows are appended in the order the database service returns the
                        // measurements.
                        foreach (var measurement in measurements.Results)
                        {
                            //Operation aborted
                            if (ExportService.Cancel) return resultTable;

                            // The array spans from the channel's start column to the current end
                            // of the table. GetReportData fills indices from 0 in Columns order,
                            // so any cells beyond Columns.Count stay null.
                            var data = new object[resultTable.ColumnCount - appendInfo.StartIndex];
                            data = GetReportData(appendInfo.Columns, data, measurement, channel, device, measurement.MeasurementType.IsChecksumInvalid());
                            resultTable.AddMeasurementDataRow(measurement, data, GetTimeValues(measurement.Timestamp));
                            
                            //Calculate progress
                            completed++;
                            // Example: channel 2 of 4 (progress 25, taskProgress 0.25) with 50 of
                            // 200 rows done gives 25 * 0.25 + 25 = 31.25 percent.
                            var currentProgress = (float)completed / (float)measurements.Results.Count * 100; 
                            currentProgress = (currentProgress * taskProgress) + progress;
                            SendProgressEvent(currentProgress);
                        }
                    }
                    else
                    {
                        // Mirrors the analog branch, but the header needs no measurements because
                        // digital values are never autoranged.
                        var measurements = reportInfo.DbAccessService.GetDigitalMeasurements(channel, reportInfo.Period, reportInfo.BlobDecoder);
                        AppendInformation appendInfo = ConfigDigitalTableHeader(resultTable, selectedChannel, reportInfo.Configs, reportInfo.MultipleDevicesSelected);
                        float completed = 0; // current progress

                        foreach (IDigitalMeasurement measurement in measurements.Results)
                        {
                            if (measurement.Timestamp.Millisecond != 0)
                            {
                                ShowTimestampsWith100MillisecondsPrecisision = true;
                            }
                        }

                        foreach (var measurement in measurements.Results)
                        {
                            //Operation aborted
                            if (ExportService.Cancel) return resultTable;

                            var data = new object[resultTable.ColumnCount - appendInfo.StartIndex];
                            data = GetReportData(appendInfo.Columns, data, measurement, channel, device, measurement.MeasurementType.IsChecksumInvalid());
                            resultTable.AddMeasurementDataRow(measurement, data, GetTimeValues(measurement.Timestamp));
                            
                            //Calculate progress
                            completed++;
                            var currentProgress = (float)completed / (float)measurements.Results.Count * 100;
                            currentProgress = (currentProgress * taskProgress) + progress;
                            SendProgressEvent(currentProgress);
                        }
                    }
                    // Adds the channel's full share even when it had no rows, so the next
                    // channel's progress events start from the right base.
                    progress += taskProgress * 100;
                }
            }
            catch (DatabaseException exc)
            {
                // Only database errors are caught here; any other exception propagates out of this
                // method.
                _logger.Error(exc);
                resultTable.ErrorWhileExport = exc;
            }

            return resultTable;
        }

        /// <summary>
        /// Supplies the header label for non-Value columns, since the header builders use the
        /// channel tag for Value instead. An enum value not listed yields an empty string.
        /// </summary>
        private static string GetColumnString(Column column)
        {
            switch (column)
            {
                case Column.TimeStampDateTime:
                    return Res.Str_Export_Header_TimeStamp;
                case Column.TimeStampDate:
                    return Res.Str_Export_Header_Date;
                case Column.TimeStampTime:
                    return Res.Str_Export_Header_Time;
                case Column.Status:
                    return Res.Str_Export_Header_Status;
                case Column.Limit:
                    return Res.Str_Limit;
                case Column.Value:
                    return Res.Str_Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Decides the analog channel's columns and header cells. Timestamp columns are added only
        /// for the very first channel (no header and no rows yet), Status and Limit follow the
        /// export flags, and Value is always last. A channel already in _channels gets its stored
        /// position back without touching the header or DataItems. Otherwise it is registered, its
        /// header cells are appended, and the table's previous column count is returned as its
        /// start index.
        /// </summary>
        private AppendInformation ConfigAnalogTableHeader(ResultTable resultTable, SelectedChannel selectedChannel, IEnumerable<IConfiguration> configurations, IList<IAnalogMeasurement> measurements, bool multipleDevicesSelected)
        {
            var channel = (IAnalogChannel)selectedChannel.TemplateChannelData.Channel;
            var device = selectedChannel.Device;

            var columns = new List<Column>();
            // Starts at the table's column count and below grows only by the timestamp columns,
            // not by Status or Limit. The result becomes this channel's key in _channels.
            int columnCountTmp = resultTable.ColumnCount;

            // For the first channel with split date and time this adds Date and Time, so
            // columnCountTmp becomes ColumnCount + 2; with a combined timestamp it becomes
            // ColumnCount + 1.
            if (resultTable.Header == null && resultTable.DataRows.Count == 0)
            {
                if (DateTimeToDifferentColumns)
                {
                    columns.Add(Column.TimeStampDate);
                    columnCountTmp++;
                    columns.Add(Column.TimeStampTime);
                    columnCountTmp++;
                }
                else
                {
                    columns.Add(Column.TimeStampDateTime);
                    columnCountTmp++;
                }
            }

            if (ExportStatusInformation)
            {
                columns.Add(Column.Status);
            }
            if (ExportLimitInformation)
            {
                columns.Add(Column.Limit);
            }
            //Value
            columns.Add(Column.Value);

            // Identity used for deduplication, built from the configuration, the channel and the
            // configuration tag and compared with ChannelComparer.
            var info = new ChannelInfo(selectedChannel.Configuration, channel, (AnalysisType)(-1), WizardChannelTypes.Measurement, selectedChannel.Configuration.Tag);
            foreach (var pair in _channels)
            {
                if (ChannelComparer.Equals(pair.Value, info))
                {
                    // Returns the position stored when the equal channel was registered. The
                    // header, DataItems and _autoRangeUnits are left as they are.
                    return new AppendInformation(pair.Key, columns);
                }
            }
            // Captured before any header change, so it marks where this channel's first cell lands
            // in each row.
            int columnCountSaveForChannel = resultTable.ColumnCount;
            _channels.Add(columnCountTmp, info);

            // Overwritten for each newly added channel, so it holds only the latest channel's
            // column kinds.
            resultTable.DataItems = columns.Cast<object>().ToArray();

            var headerValues1 = new List<object>();
            var headerValues2 = new List<object>();
            var headerValues3 = new List<object>();
            var headerValues4 = new List<object>();

            // The configuration line (header row 1) is built only for the first channel; later
            // channels only extend rows 2 to 4.
            if (resultTable.Header == null)
            {
                //Header1: Configurations
                var tags = configurations.Select(c => c.Tag).Distinct();
                // Each distinct configuration tag gets its own cell and passes through
                // ApplyInvertedCommas.
                foreach (string tag in tags)
                {
                    headerValues1.Add(ApplyInvertedCommas(GetDataObjectString(tag)));
                }
                // Only the first batch is described, placed after an empty separator cell.
                if (HeaderIncludesBatchInfo && Batches != null && Batches.Count > 0)
                {
                    headerValues1.Add(string.Empty);
                    var batchInfo = GetBatchInformation(Batches[0]);
                    headerValues1.Add(ApplyInvertedCommas(batchInfo));
                }
            }

            // Row 2 holds one label per column. The Value column gets the text from
            // GetFormattedChannelTag, which also receives multipleDevicesSelected, instead of a
            // generic label.
            foreach (var column in columns)
            {
                if (column.Equals(Column.Value))
                {
                    headerValues2.Add(GetFormattedChannelTag(device, channel.Tag, multipleDevicesSelected));
                }
                else
                {
                    headerValues2.Add(ApplyInvertedCommas(GetColumnString(column)));
                }
            }
            // Row 3 names the analog value type under the Value column and leaves every other cell
            // empty, so rows 2 to 4 stay the same width.
            foreach (var column in columns)
            {
                if (column.Equals(Column.Value))
                {
                    var valueType = TranslationHelper.GetAnalogChannelValueTypeName(channel.AnalogValueType);
                    headerValues3.Add(ApplyInvertedCommas(valueType));
                }
                else
                {
                    headerValues3.Add(string.Empty);
                }
            }
            // Row 4 carries the display unit. _autoRangeUnits is cleared on every pass, but Value
            // is the last column, so the entry added for it survives. That entry is keyed by its
            // index i in this channel's columns, the same index GetReportData uses.
            for (int i = 0; i < columns.Count; i++)
            {
                _autoRangeUnits.Clear();

                var column = columns[i];
                if (column.Equals(Column.Value))
                {
                    UnitId currentGuiUnitId = channel.GuiUnit;

                    if (channel.GuiUnit == UnitId.Autorange)
                    {
                        // Resolved once per channel from all its measurements, so every row of the
                        // channel is shown in the same unit.
                        currentGuiUnitId = DetermineAutorangeUnit(channel, measurements);
                        _autoRangeUnits.Add(i, currentGuiUnitId);
                    }

                    var convertedMeasurementUnit = ColumnFormatter.GetConvertedMeasurementUnit(channel, currentGuiUnitId);
                    headerValues4.Add(ApplyInvertedCommas(GetDataObjectString(convertedMeasurementUnit)));
                }
                else
                {
                    headerValues4.Add(string.Empty);
                }
            }
            // A new header gets row 1 only when GenerateHeader is set, so it has three or four
            // rows. The else branch addresses the last three rows counted from the end, which
            // works for both layouts.
            if (resultTable.Header == null)
            {
                var headerList = new List<object[]>();
                if (GenerateHeader)
                {
                    headerList.Add(headerValues1.ToArray());
                }
                headerList.Add(headerValues2.ToArray());
                headerList.Add(headerValues3.ToArray());
                headerList.Add(headerValues4.ToArray());
                resultTable.Header = headerList;
            }
            else
            {
                int headerCount = resultTable.Header.Count; // count while before additional edit
                // Existing cells come first and the new ones are appended, so a row [Time, A]
                // extended by [B] becomes [Time, A, B].
                headerValues2.InsertRange(0, resultTable.Header[headerCount - 3]);
                resultTable.Header[headerCount - 3] = headerValues2.ToArray();
                headerValues3.InsertRange(0, resultTable.Header[headerCount - 2]);
                resultTable.Header[headerCount - 2] = headerValues3.ToArray();
                headerValues4.InsertRange(0, resultTable.Header[headerCount - 1]);
                resultTable.Header[headerCount - 1] = headerValues4.ToArray();
            }

            return new AppendInformation(columnCountSaveForChannel, columns);
        }

        /// <summary>
        /// Picks one display unit for a whole autoranged channel. With no measurements it returns
        /// the standard unit. Otherwise it takes the middle of the smallest and largest value (2
        /// and 8 give 5), converts it from the standard unit into the channel's GUI unit, and uses
        /// the unit UnitConverter returns.
        /// </summary>
        private static UnitId DetermineAutorangeUnit(IAnalogChannel analogChannel, IList<IAnalogMeasurement> measurements)
        {
            if (measurements.Count == 0)
            {
                return analogChannel.StandardUnit;
            }

            // Starts at the opposite extremes so that the first measurement sets both the minimum
            // and the maximum.
            var minValue = float.MaxValue;
            var maxValue = float.MinValue;

            foreach (var measurement in measurements)
            {
                if (measurement.Value < minValue)
                {
                    minValue = measurement.Value;
                }
                if (maxValue < measurement.Value)
                {
                    maxValue = measurement.Value;
                }
            }

            var middleValue = (float)((minValue + maxValue) / 2d); // use double arithmetic to determine middleValue
            var localeConvention = new UnitValuePair(analogChannel.StandardUnit, middleValue);
            var converted = UnitConverter.Convert(localeConvention, analogChannel.GuiUnit);

            return converted.UnitId;
        }

        /// <summary>
        /// Digital counterpart of ConfigAnalogTableHeader: the same first-channel timestamp
        /// columns, deduplication and header merging. It has only a Value column, no autoranging,
        /// and takes the unit from channel.MeasurementUnit.
        /// </summary>
        private AppendInformation ConfigDigitalTableHeader(ResultTable resultTable, SelectedChannel selectedChannel, IEnumerable<IConfiguration> configurations, bool multipleDevicesSelected)
        {
            IChannel channel = selectedChannel.TemplateChannelData.Channel;
            IDevice device = selectedChannel.Device;

            int columnCountTmp = resultTable.ColumnCount;
            var columns = new List<Column>();

            if (resultTable.Header == null && resultTable.DataRows.Count == 0)
            {
                if (DateTimeToDifferentColumns)
                {
                    columns.Add(Column.TimeStampDate);
                    columnCountTmp++;
                    columns.Add(Column.TimeStampTime);
                    columnCountTmp++;
                }
                else
                {
                    columns.Add(Column.TimeStampDateTime);
                    columnCountTmp++;
                }
            }

            columns.Add(Column.Value);


            var info = new ChannelInfo(selectedChannel.Configuration, channel, (AnalysisType)(-1), WizardChannelTypes.Measurement, selectedChannel.Configuration.Tag);
            foreach (var pair in _channels)
            {
                if (ChannelComparer.Equals(pair.Value, info))
                {
                    return new AppendInformation(pair.Key, columns);
                }
            }
            int columnCountSaveForChannel = resultTable.ColumnCount;
            _channels.Add(columnCountTmp, info);

            resultTable.DataItems = columns.Cast<object>().ToArray();

            var headerValues1 = new List<object>();
            var headerValues2 = new List<object>();
            var headerValues3 = new List<object>();
            var headerValues4 = new List<object>();

            //Angaben des Konfigurationsblock
            if (resultTable.Header == null)
            {
                var tags = configurations.Select(c => c.Tag).Distinct();
                foreach (string tag in tags)
                {
                    headerValues1.Add(ApplyInvertedCommas(GetDataObjectString(tag)));
                }
                if (HeaderIncludesBatchInfo && Batches != null && Batches.Count > 0)
                {
                    headerValues1.Add(string.Empty);
                    var batchInfo = GetBatchInformation(Batches[0]);
                    headerValues1.Add(ApplyInvertedCommas(batchInfo));
                }
            }

            foreach (var column in columns)
            {
                if (column.Equals(Column.Value))
                {
                    headerValues2.Add(GetFormattedChannelTag(device, channel.Tag, multipleDevicesSelected));
                }
                else
                {
                    headerValues2.Add(ApplyInvertedCommas(GetColumnString(column)));
                }
            }
            //Angabe bei Wertetyp
            foreach (var column in columns)
            {
                if (column.Equals(Column.Value))
                {
                    // Requires the channel to implement IDigitalChannel. Otherwise the cast throws
                    // InvalidCastException, which GetResultTable does not catch.
                    var digitalChannel = (IDigitalChannel)channel;
                    var digitalChannelValueType = digitalChannel.DigitalValueType;
                    var valueType = TranslationHelper.GetDigitalChannelValueTypeName(digitalChannelValueType);
                    headerValues3.Add(ApplyInvertedCommas(valueType));
                }
                else
                {
                    headerValues3.Add(string.Empty);
                }
            }

            //Angaben der Einheit
            foreach (var column in columns)
            {
                if (column.Equals(Column.Value))
                {
                    // Digital channels show the channel's stored unit text without any conversion.
                    headerValues4.Add(GetDataObjectString(ApplyInvertedCommas(channel.MeasurementUnit)));
                }
                else
                {
                    headerValues4.Add(string.Empty);
                }
            }

            //Setzen des Headers
            if (resultTable.Header == null)
            {
                var headerList = new List<object[]>();
                if (GenerateHeader) headerList.Add(headerValues1.ToArray());
                headerList.Add(headerValues2.ToArray());
                headerList.Add(headerValues3.ToArray());
                headerList.Add(headerValues4.ToArray());
                resultTable.Header = headerList;
            }
            else
            {
                int headerCount = resultTable.Header.Count; //Anzahl des Headers vor der zusätzlichen Bearbeitung
                headerValues2.InsertRange(0, resultTable.Header[headerCount - 3]);
                resultTable.Header[headerCount - 3] = headerValues2.ToArray();
                headerValues3.InsertRange(0, resultTable.Header[headerCount - 2]);
                resultTable.Header[headerCount - 2] = headerValues3.ToArray();
                headerValues4.InsertRange(0, resultTable.Header[headerCount - 1]);
                resultTable.Header[headerCount - 1] = headerValues4.ToArray();
            }

            return new AppendInformation(columnCountSaveForChannel, columns);
        }

        /// <summary>
        /// Fills dataRow from index 0 in Columns order for one measurement and returns the same
        /// array. Timestamp cells work for any IMeasurement, while Status, Limit and Value come
        /// from the branch matching dataObject's type. A cell no branch writes stays null, for
        /// example Limit on a logbook device or any cell after a failed channel cast. An invalid
        /// checksum replaces status, limit and value texts with the manipulated-data text but
        /// leaves timestamps intact.
        /// </summary>
        private object[] GetReportData(IList<Column> columns, object[] dataRow, object dataObject, IChannel channel, IDevice device, bool isChecksumInvalid)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                var column = columns[i];

                //Ausgabe des Zeitstempels entweder DateTime, Date u. Time
                var measurement = dataObject as IMeasurement;
                // Timestamp cells end the iteration with continue, so the later branches only see
                // Status, Limit and Value.
                if (measurement != null)
                {
                    if (Equals(column, Column.TimeStampDateTime))
                    {
                        var dateTimeColumn = new DateTimeColumn
                                                 {
                                                     ColumnType = DateTimeEnum.DateTime,
                                                     DateTime = measurement.Timestamp
                                                 };
                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                        continue;
                    }
                    if (Equals(column, Column.TimeStampDate))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Date,
                            DateTime = measurement.Timestamp
                        };
                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                        continue;
                    }
                    if (Equals(column, Column.TimeStampTime))
                    {
                        var dateTimeColumn = new DateTimeColumn
                        {
                            ColumnType = DateTimeEnum.Time,
                            DateTime = measurement.Timestamp
                        };
                        dataRow.SetValue(GetDataObjectString(dateTimeColumn), i);
                        continue;
                    }
                }


                //Ausgabe der Analogen Messwerte
                var analogMeasurement = dataObject as IAnalogMeasurement;
                if (analogMeasurement != null)
                {
                    var analogChannel = channel as IAnalogChannel;
                    if (analogChannel == null)
                    {
                        _logger.Error("MeasurementTemplate::GetReportData:: Cannot convert analog channel: " + channel.Tag);
                        continue;
                    }
                    // Logbook support switches the status translation, suppresses the Limit cell,
                    // and routes Value through unit conversion instead of plain float formatting.
                    bool hasLogbook = DeviceInformation.SupportsLogbook(device);

                    if (Equals(column, Column.Status))
                    {
                        string state = hasLogbook ? TranslationHelper.GetProbenehmerState(analogMeasurement.State) : TranslationHelper.GetState(analogMeasurement.State);
                        if (isChecksumInvalid)
                        {
                            state = Res.Str_ManipulatedData;
                        }
                        // Appended after the checksum check, so a manipulated additional-hour row
                        // reads the manipulated text followed by the additional-hour note.
                        if (analogMeasurement.IsAdditionalHour)
                        {
                            state = state + ", " + Res.Str_AdditionalHour;
                        }
                        dataRow.SetValue(ApplyInvertedCommas(state), i);
                        continue;
                    }
                    if (Equals(column, Column.Limit))
                    {
                        // With a logbook the Limit column falls through without continue. No later
                        // branch writes a Limit cell, so it stays null.
                        if (!hasLogbook)
                        {
                            string limit = TranslationHelper.GetLimit(analogMeasurement.Limit);
                            if (isChecksumInvalid)
                            {
                                limit = Res.Str_ManipulatedData;
                            }
                            dataRow.SetValue(ApplyInvertedCommas(limit), i);
                            continue;
                        }
                    }
                    if (Equals(column, Column.Value))
                    {
                        if (!hasLogbook)
                        {
                            // Uses the channel precision and passes the decimal comma and quoting
                            // settings to the formatter, so this path adds no quotes of its own.
                            string value = MeasurementFormatter.ConvertFloat(analogMeasurement.Value, analogChannel.Precision, UseDecimalComma, ValuesInInvertedCommas);
                            if (isChecksumInvalid)
                            {
                                value = Res.Str_ManipulatedData;
                            }
                            dataRow.SetValue(value, i);
                        }
                        else
                        {
                            // apply unit conversations and autorange unit
                            string convertedValue;

                            if ((analogChannel.GuiUnit == UnitId.NoConversion))
                            {
                                // special use case: user settings -> 'alternate view number' -> 'not use units and prefixes'
                                convertedValue = UnitConverter.FormatValue(analogMeasurement.Value, analogChannel.GuiFormat);
                                // no units included - no conversion possible
                            }
                            else
                            {
                                // determine gui view unit for channel
                                var value = new UnitValuePair(analogChannel.StandardUnit, analogMeasurement.Value);

                                // Autorange is replaced by the unit ConfigAnalogTableHeader stored
                                // for this column index. On a failed lookup the error is logged
                                // and TryGetValue leaves guiUnit at default(UnitId), which is then
                                // used for the conversion.
                                UnitId guiUnit = analogChannel.GuiUnit;

                                if (guiUnit == UnitId.Autorange && !_autoRangeUnits.TryGetValue(i, out guiUnit))
                                {
                                    _logger.Error("MeasurementTemplate::GetReportData: Cannot determine autorange unit " + i);
                                }
                                UnitValuePair measurementInGuiUnit = UnitConverter.Convert(value, guiUnit);

                                // create string from unit measurement for export
                                var formattedValue = UnitConverter.FormatToDisplayValue(measurementInGuiUnit, analogChannel.StandardUnit, analogChannel.Scale, analogChannel.StandardFormat, analogChannel.GuiFormat);

                                // Applies the export's number separator setting to the formatted
                                // display text.
                                convertedValue = ApplyNumberSeparator(formattedValue);
                            }

                            if (ValuesInInvertedCommas)
                            {
                                convertedValue = string.Format(CultureInfo.InvariantCulture, "\"{0}\"", convertedValue);
                            }
                            // Checked last, so the manipulated text replaces the value even after
                            // quoting and is not itself quoted.
                            if (isChecksumInvalid)
                            {
                                convertedValue = Res.Str_ManipulatedData;
                            }
                            dataRow.SetValue(convertedValue, i);
                        }
                        continue;
                    }
                }

                //Ausgabe der Digitalen Messwerte
                var digitalMeasurement = dataObject as IDigitalMeasurement;
                // Digital rows only write the Value cell; their timestamp cells were already
                // handled above.
                if (digitalMeasurement != null)
                {
                    var digitalChannel = channel as IDigitalChannel;
                    if (digitalChannel == null)
                    {
                        _logger.Error("MeasurementTemplate::GetReportData:: Cannot convert digital channel: " + channel.Tag);
                        continue;
                    }
                    if (Equals(column, Column.Value))
                    {
                        string value = MeasurementFormatter.GetDigitalChannelValue(digitalChannel, digitalMeasurement.Value);
                        if (isChecksumInvalid)
                        {
                            value = Res.Str_ManipulatedData;
                        }
                        dataRow.SetValue(ApplyInvertedCommas(value), i);
                    }
                }
            }
            return dataRow;
        }

        /// <summary>
        /// Builds the batch description for header row 1 from the export resource template. A start
        /// or stop user that formats to null or empty is shown as "-". The template receives name,
        /// description, batch number, start and stop time, duration in days, hours and minutes, and
        /// both users, in that order.
        /// </summary>
        private static string GetBatchInformation(IBatch batch)
        {
            string startUser = MeasurementFormatter.GetBatchUser(batch.StartUserId, batch.StartUserName);
            string stopUser = MeasurementFormatter.GetBatchUser(batch.StopUserId, batch.StopUserName);

            if (string.IsNullOrEmpty(startUser))
            {
                startUser = "-";
            }
            if (string.IsNullOrEmpty(stopUser))
            {
                stopUser = "-";
            }

            string batchInfo = string.Format(CultureInfo.InvariantCulture, ResExport.BatchInformation,
                                             batch.Name,
                                             batch.Description,
                                             batch.BatchNumber,
                                             DateTimeFormatter.DateTimeFullString(batch.StartTime),
                                             DateTimeFormatter.DateTimeFullString(batch.StopTime),
                                             DateTimeFormatter.GetReportDuration(batch.TimePeriod, ReportDurationFormat.DayToHoursToMinutes),
                                             startUser,
                                             stopUser);

            return  batchInfo;
        }
    }
}
