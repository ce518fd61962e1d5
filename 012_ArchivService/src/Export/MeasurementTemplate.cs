/*
 * Builds a measurement export table. For each selected channel it loads that channel's analog or
 * digital measurements for the report period. It then widens the table header with that channel's
 * value column and appends one data row per measurement, reporting progress as it goes.
 * GetResultTable drives the run, and a channel's header builder must run before its rows because
 * it sets the table's DataItems and records the autorange unit that GetReportData reads by column
 * index. Cancelling returns the partly filled table, and a DatabaseException is logged and stored
 * on the table instead of being thrown.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    /// <summary>
    /// Report template shown under the name Measurements. The header pass and the row pass of one
    /// run share state through the instance fields below.
    /// </summary>
    class EnergyMonitoringMeasurementTemplate : BaseReportTemplate
    {
        readonly EventLogger _logger = EventLogger.Instance;
        /// <summary>
        /// Maps a position in the current DataItems array to the unit picked for an autorange
        /// analog channel. It is written while the unit header row is built and read in
        /// GetReportData under the same index when values are formatted.
        /// </summary>
        readonly Dictionary<int, AutoRanging.UnitId> _autoRangeUnits = new Dictionary<int, AutoRanging.UnitId>();
        /// <summary>
        /// Channels whose header columns are already in the table, keyed by the column count before
        /// the channel was added, plus one when the date/time column came first. It is cleared at
        /// the start of each GetResultTable, so a channel gets its header columns at most once per
        /// run.
        /// </summary>
        readonly Dictionary<int, IChannel> _channels = new Dictionary<int, IChannel>();

        #region Constructor

        public EnergyMonitoringMeasurementTemplate(
            ExportService exportService, OptionSettings optionSetting, ExportSettings exportSettings)
       :base(exportService, optionSetting, exportSettings)
        {
            // Date/time cells use the date plus hours, minutes and seconds.
            TimeFormat = TimeFormatTypes.TimeDateHoursMinutesSeconds;
        }

        #endregion

        #region Implement BaseReportTemplate

        /// <summary>
        /// Fixed template name. ToString returns it too, so anything that shows the template as
        /// text shows the same label.
        /// </summary>
        public override string Name
        {
            get { return "Measurements"; }
        }
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Marker values stored in DataItems. GetReportData fills only the cells whose item is a
        /// Column and uses the member to choose between timestamp and value.
        /// </summary>
        enum Column
        {
            TimeStampDateTime,
            Value
        }

        /// <summary>
        /// Walks the selected channels in order: it fetches each channel's measurements, adds its
        /// header columns once and adds one row per measurement. The result is partial when the
        /// export is cancelled or a DatabaseException occurs; in the second case the exception is
        /// placed in ErrorWhileExport.
        /// </summary>
        public override ResultTable GetResultTable(ReportInfo reportInfo)
        {
            var resultTable = new ResultTable(reportInfo);
            
            // Clearing the map means channels registered in an earlier run can't stop this run
            // from creating their header columns.
            _channels.Clear();

            // Each channel gets an equal slice of the 0 to 100 progress range. With 4 channels
            // progressInfo is 0.25, so each channel moves overall progress by 25. With no channels
            // the float division gives infinity, but the loop never runs, so that value is never
            // used.
            float progressInfo = 1.0f / reportInfo.SelectedChannels.Count;
            float lastProgressInfo = 0;

            try
            {
                foreach (var selectedChannel in reportInfo.SelectedChannels)
                {
                    var templateChannelData = selectedChannel.TemplateChannelData;
                    var device = selectedChannel.Device;
                    var configTag = selectedChannel.Configuration.Tag;

                    var channel = templateChannelData.Channel;

                    // Analog and digital channels use different measurement queries and header
                    // builders but the same row loop.
                    if (channel.IsAnalog)
                    {
                        var measurements = reportInfo.DbAccessService.GetAnalogMeasurements(channel, reportInfo.Period, reportInfo.BlobDecoder);

                        // A channel without measurements adds neither header columns nor rows. Its
                        // progress slice is still counted at the end of the loop body.
                        if (0 < measurements.Results.Count)
                        {
                            // The header step must come before the rows. It replaces
                            // resultTable.DataItems with this channel's items and records any
                            // autorange unit. The count it returns is subtracted from the updated
                            // ColumnCount to size each row array.
                            var lengthBeforeDate =
                                ConfigAnalogTableHeader(
                                    resultTable, (IAnalogChannel) channel, configTag, reportInfo.Configs,
                                    measurements.Results);

                            var measureLine = 0.0f;
                            foreach (var t in measurements.Results)
                            {
                               // Cancellation is checked before every row. It returns the rows
                               // added so far, and the channel's final progress step never runs.
                               if (ExportService.Cancel)
                               {
                                  return resultTable;
                               }
                                // GetReportData writes each cell at the index of its item in
                                // DataItems. So index 0 holds the date/time for the first channel
                                // and the value for later channels.
                                var rowData = new object[resultTable.ColumnCount - lengthBeforeDate];
                                rowData = GetReportData(resultTable.DataItems, rowData, t, channel, device);
                                resultTable.AddMeasurementDataRow(t, rowData, GetTimeValues(t.Timestamp));
                                measureLine++;

                                // measureLine is a float, so the division keeps its fraction.
                                // Example: the second of 4 channels with 100 of 200 rows done
                                // gives 100/200*100 = 50, then 50*0.25 + 25 = 37.5.
                                float lastProgress = measureLine / measurements.Results.Count * 100f;
                                lastProgress = lastProgress * progressInfo + lastProgressInfo;

                                SendProgressEvent(lastProgress);
                            }
                        }
                    }
                    else
                    {
                        // The digital header builder takes no measurement list, because its unit
                        // cell is the channel's fixed MeasurementUnit and involves no autorange
                        // choice.
                        var measurements = reportInfo.DbAccessService.GetDigitalMeasurements(channel, reportInfo.Period, reportInfo.BlobDecoder);

                        if (0 < measurements.Results.Count)
                        {
                            var lengthBeforeDate = ConfigDigitalTableHeader(
                                resultTable, channel, configTag, reportInfo.Configs);

                            var measureLine = 0.0f;
                            foreach (var t in measurements.Results)
                            {
                               if (ExportService.Cancel)
                               {
                                  return resultTable;
                               }
                                var rowData = new object[resultTable.ColumnCount - lengthBeforeDate];
                                rowData = GetReportData(resultTable.DataItems, rowData, t, channel, device);
                                resultTable.AddMeasurementDataRow(t, rowData, GetTimeValues(t.Timestamp));
                                measureLine++;

                                float lastProgress = measureLine / measurements.Results.Count * 100f;
                                lastProgress = lastProgress * progressInfo + lastProgressInfo;

                                SendProgressEvent(lastProgress);
                            }
                        }
                    }
                    // Moves the base to the start of the next channel's slice. It runs even when
                    // the channel had no measurements, so the total still reaches 100 at the end.
                    lastProgressInfo += progressInfo * 100;
                }
            }
            catch (DatabaseException ex)
            {
                // Only DatabaseException is caught. Rows already added stay in the table, and the
                // caller reads the error from ErrorWhileExport.
                _logger.Error(ex);
                resultTable.ErrorWhileExport = ex;
            }
            return resultTable;
        }

        /// <summary>
        /// Header text for items other than the value column. In the header builders only the
        /// date/time item reaches this, because the value column is labelled with tags. Unknown
        /// members give an empty string.
        /// </summary>
        static string GetColumnString(Column column)
        {
            switch (column)
            {

                case Column.TimeStampDateTime: return "Date/Time";
                case Column.Value: return Resources.Visualization.Resources.Str_Value;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Adds one analog channel's columns to the table header and returns the offset used to
        /// size its rows. If the channel was already added in this run, it returns the stored key
        /// and changes nothing. Otherwise it appends cells to the plain, data type and unit header
        /// rows. The first call creates the header, with a configuration row on top when
        /// GenerateHeader is set.
        /// </summary>
        int ConfigAnalogTableHeader(
            ResultTable resultTable,
            IAnalogChannel channel, string deviceTag,
            IEnumerable<IConfiguration> configurations,
            IList<IAnalogMeasurement> measurements)
        {
            // A channel listed twice in one run reuses its first registration and gets no second
            // set of columns.
            foreach (var pair in _channels)
            {
                if (pair.Value.Equals(channel))
                {
                    return pair.Key;
                }
            }

            var previousColumnCount = resultTable.ColumnCount;

            var dataItems = new List<object>();

            // Only the channel that finds the table with no header and no rows gets the date/time
            // column. previousColumnCount is raised so the stored key counts that column; if
            // ColumnCount is 0, the key becomes 1.
            if (resultTable.Header == null && resultTable.DataRows.Count == 0)
            {
                dataItems.Add(Column.TimeStampDateTime);
                previousColumnCount++;
            }
            dataItems.Add(Column.Value);
            
            // Read before DataItems and Header are updated below.
            var lengthBeforeDate = resultTable.ColumnCount;

            _channels.Add(previousColumnCount,channel);

            // DataItems holds only this channel's one or two items, so GetReportData sees these
            // items and not every column in the table.
            resultTable.DataItems = dataItems.ToArray();

           var configHeaderRow = new List<object>();
            var plainHeaderRow = new List<object>();
            var dataTypeHeaderRow = new List<object>();
            var unitHeaderRow = new List<object>();

            // Configuration tags form a separate row only when the header is first created; later
            // channels don't extend that row.
            if (resultTable.Header == null)
            {
                foreach (var configuration in configurations)
                {
                    configHeaderRow.Add(ApplyInvertedCommas(GetDataObjectString(configuration.Tag)));
                }
            }

            foreach (var column in dataItems)
            {
                if (column.Equals(Column.Value))
                {
                    // The value column header joins the device tag and the channel tag; device D1
                    // and channel T1 give D1-T1.
                    var tag = string.Concat(deviceTag, "-", channel.Tag);
                    plainHeaderRow.Add(ApplyInvertedCommas(GetDataObjectString(tag)));
                }
                else
                {
                    plainHeaderRow.Add(ApplyInvertedCommas(GetColumnString((Column) column)));
                }
            }

            foreach (var item in dataItems)
            {
                if (item.Equals(Column.Value))
                {
                    // The value column gets the channel's value type name and other cells stay
                    // empty, keeping this row aligned with the plain header row.
                    var analogValueType = GetAnalogChannelValueTypeName(channel.AnalogValueType);
                    dataTypeHeaderRow.Add(ApplyInvertedCommas(analogValueType));
                }
                else
                {
                    dataTypeHeaderRow.Add(string.Empty);
                }
            }

            for (var i = 0; i < dataItems.Count; i++)
            {
                // Cleared on every pass, so only an entry made for the last item survives. Value
                // is always the last item added, so its autorange unit remains for GetReportData.
                _autoRangeUnits.Clear();

                var item = dataItems[i];
                if (item.Equals(Column.Value))
                {
                    var unit = channel.GuiUnit;

                    // An autorange channel has no fixed display unit. One is chosen from this
                    // channel's measurements and stored under the value column's index for the
                    // formatting step.
                    if (unit == AutoRanging.UnitId.Autorange)
                    {
                        unit = DetermineAutorangeUnit(channel, measurements);
                        _autoRangeUnits.Add(i, unit);
                    }

                    // The unit text comes from the channel and the unit chosen above, so an
                    // autorange column's header names the selected unit.
                    var convertedChannelUnit = ColumnFormatter.GetConvertedMeasurementUnit(channel, unit);
                    unitHeaderRow.Add(ApplyInvertedCommas(GetDataObjectString(convertedChannelUnit)));
                }
                else
                {
                    unitHeaderRow.Add(string.Empty);
                }
            }

            // A new header is ordered as: optional configuration row, plain tag row, data type
            // row, unit row. The else branch relies on the last three rows being in exactly this
            // order.
            if (resultTable.Header == null)
            {
               var header = new List<object[]>();

               if (GenerateHeader)
               {
                  header.Add(configHeaderRow.ToArray());
               }

                header.Add(plainHeaderRow.ToArray());
                header.Add(dataTypeHeaderRow.ToArray());
                header.Add(unitHeaderRow.ToArray());
                resultTable.Header = header;
            }
            else
            {
                // Existing cells are inserted before the new ones, so each channel's columns land
                // to the right of earlier channels. Ignoring quoting, plain row [Date/Time, D1-T1]
                // plus new [D1-T2] becomes [Date/Time, D1-T1, D1-T2]. The configuration row, if
                // present, is not extended.
                var headerRowCount = resultTable.Header.Count;
                plainHeaderRow.InsertRange(0, resultTable.Header[headerRowCount - 3]);
                resultTable.Header[headerRowCount - 3] = plainHeaderRow.ToArray();

                dataTypeHeaderRow.InsertRange(0, resultTable.Header[headerRowCount - 2]);
                resultTable.Header[headerRowCount - 2] = dataTypeHeaderRow.ToArray();

                unitHeaderRow.InsertRange(0, resultTable.Header[headerRowCount - 1]);
                resultTable.Header[headerRowCount - 1] = unitHeaderRow.ToArray();
            }
            return lengthBeforeDate;
        }

        /// <summary>
        /// Picks a display unit for an autorange channel. It takes the midpoint of the smallest and
        /// largest measurement, converts it from the standard unit and returns the unit the
        /// converter chose. With no measurements it falls back to the standard unit.
        /// </summary>
        static AutoRanging.UnitId DetermineAutorangeUnit(IAnalogChannel analogChannel, IList<IAnalogMeasurement> measurements)
        {
            if (measurements.Count == 0)
            {
                return analogChannel.StandardUnit;
            }

            // These start values ensure the first measurement replaces both bounds.
            var min = float.MaxValue;
            var max = float.MinValue;

            foreach (var analogMeasurement in measurements)
            {
                if (analogMeasurement.Value < min)
                {
                    min = analogMeasurement.Value;
                }

                if (max < analogMeasurement.Value)
                {
                    max = analogMeasurement.Value;
                }
            }

            // This is the midpoint of the range, not the mean of all values: for values 2, 10 and
            // 400 it gives 201, while the mean is about 137.
            var average = (float)((min + max)/2.0);
            var standardValue = new AutoRanging.UnitValuePair(analogChannel.StandardUnit, average);
            // ConfigAnalogTableHeader calls this only when GuiUnit is Autorange, so that is the
            // target here and the converter chooses the unit.
            var guiValue = AutoRanging.UnitConverter.Convert(standardValue, analogChannel.GuiUnit);

            return guiValue.UnitId;
        }

        /// <summary>
        /// Digital version of ConfigAnalogTableHeader, with the same repeat guard, return value and
        /// header merging. The data type comes from DigitalValueType and the unit cell is the
        /// channel's MeasurementUnit, with no autorange step.
        /// </summary>
        private int ConfigDigitalTableHeader(
            ResultTable resultTable,
            IChannel channel, string deviceTag,
            IEnumerable<IConfiguration> configurations)
        {
       foreach (var pair in _channels)
            {
                if (pair.Value.Equals(channel))
                {
                    return pair.Key;
                }
            }

            var previousColumnCount = resultTable.ColumnCount;

            var dataItems = new List<object>();

            // As in the analog builder, only the channel that finds the table with no header and
            // no rows gets the date/time column.
            if (resultTable.Header == null && resultTable.DataRows.Count == 0)
            {
                dataItems.Add(Column.TimeStampDateTime);
                previousColumnCount++;
            }
            dataItems.Add(Column.Value);

            var lengthBeforeDate = resultTable.ColumnCount;

            _channels.Add(previousColumnCount, channel);

            resultTable.DataItems = dataItems.ToArray();

            var configHeaderRow = new List<object>();
            var plainHeaderRow = new List<object>();
            var dataTypeHeaderRow = new List<object>();
            var unitHeaderRow = new List<object>();

            if (resultTable.Header == null)
            {
                foreach (var configuration in configurations)
                {
                    configHeaderRow.Add(ApplyInvertedCommas(GetDataObjectString(configuration.Tag)));
                }
            }

            foreach (var column in dataItems)
            {
                if (column.Equals(Column.Value))
                {
                    var tag = deviceTag + "-" + channel.Tag;
                    plainHeaderRow.Add(GetDataObjectString(ApplyInvertedCommas(tag)));
                }
                else
                {
                    plainHeaderRow.Add(ApplyInvertedCommas(GetColumnString((Column) column)));
                }
            }

            foreach (var item in dataItems)
            {
                if (item.Equals(Column.Value))
                {
                    // GetResultTable sends every non-analog channel here. The cast throws
                    // InvalidCastException for a channel that doesn't implement IDigitalChannel.
                    var analogValueType = GetDigitalChannelValueTypeName(
                        ((IDigitalChannel) channel).DigitalValueType);
                    dataTypeHeaderRow.Add(ApplyInvertedCommas(analogValueType));
                }
                else
                {
                    dataTypeHeaderRow.Add(string.Empty);
                }
            }

            foreach (var item in dataItems)
            {
                if (item.Equals(Column.Value))
                {
                    unitHeaderRow.Add(GetDataObjectString(ApplyInvertedCommas(channel.MeasurementUnit)));
                }
                else
                {
                    unitHeaderRow.Add(string.Empty);
                }
            }

            // Same header creation and right-side merge into the last three header rows as in the
            // analog builder.
            if (resultTable.Header == null)
            {
               var header = new List<object[]>();

               if (GenerateHeader)
               {
                  header.Add(configHeaderRow.ToArray());
               }

                header.Add(plainHeaderRow.ToArray());
                header.Add(dataTypeHeaderRow.ToArray());
                header.Add(unitHeaderRow.ToArray());
                resultTable.Header = header;
            }
            else
            {
                var headerRowCount = resultTable.Header.Count;
                plainHeaderRow.InsertRange(0, resultTable.Header[headerRowCount - 3]);
                resultTable.Header[headerRowCount - 3] = plainHeaderRow.ToArray();

                dataTypeHeaderRow.InsertRange(0, resultTable.Header[headerRowCount - 2]);
                resultTable.Header[headerRowCount - 2] = dataTypeHeaderRow.ToArray();

                unitHeaderRow.InsertRange(0, resultTable.Header[headerRowCount - 1]);
                resultTable.Header[headerRowCount - 1] = unitHeaderRow.ToArray();
            }
            return lengthBeforeDate;
        }

        /// <summary>
        /// Fills dataRow from one measurement, one cell per Column item at the same index it has in
        /// columns. Other items are skipped and their cells stay null. Each item is tried against
        /// three blocks in turn: timestamp for any IMeasurement, value for analog and value for
        /// digital. A channel of the wrong kind is logged and its cell skipped. The same array is
        /// returned.
        /// </summary>
        object[] GetReportData(object[] columns, object[] dataRow, object dataObject, IChannel channel, IDevice device)
        {
            for (int i = 0; i < columns.Length; i++)
            {
                var column = columns.GetValue(i);

               if (!(column is Column))
               {
                  continue;
               }


                {
                    var measurement = dataObject as IMeasurement;
                    if ( measurement != null)
                    {
                        if (column.Equals(Column.TimeStampDateTime))
                        {
                            // continue keeps the value blocks below from writing this cell as
                            // well.
                            dataRow.SetValue(ConvertDateTimeString(measurement.Timestamp), i);
                            continue;
                        }
                    }
                }

                {
                    var analogMeasurement = dataObject as IAnalogMeasurement;
                    if (null != analogMeasurement)
                    {
                        var analogChannel = channel as IAnalogChannel;
                        if (analogChannel == null)
                        {
                            _logger.Error(
                                string.Concat(
                                    "MeasurementTemplate::GetReportData:: Cannot convert analog channel: ", channel.Tag));
                            continue;
                        }

						// Logbook support decides the format. Without it the raw value is rounded
						// to the channel precision. With it the value goes through the unit
						// converter and the GUI formats.
						var isLogbook = DeviceInformation.SupportsLogbook(device);

                        if (column.Equals(Column.Value))
                        {
                           if (!isLogbook)
                           {
                              var value = MeasurementFormatter.ConvertFloat(analogMeasurement.Value, analogChannel.Precision);

                              // A measurement with an invalid checksum shows the manipulated-data
                              // text instead of its number. The logbook and digital paths do the
                              // same.
                              if (analogMeasurement.MeasurementType.IsChecksumInvalid())
                              {
                                 value = Resources.Visualization.Resources.Str_ManipulatedData;
                              }

                              dataRow.SetValue(value, i);
                              continue;
                           }

                           string convertedValue;
                           // NoConversion formats the stored value unchanged with GuiFormat and
                           // skips the number separator step.
                           if (analogChannel.GuiUnit == AutoRanging.UnitId.NoConversion)
                           {
                              convertedValue = AutoRanging.UnitConverter.FormatValue(analogMeasurement.Value, analogChannel.GuiFormat);
                           }
                           else
                           {
                              var standardValue = new AutoRanging.UnitValuePair(analogChannel.StandardUnit, analogMeasurement.Value);

                              var guiUnit = analogChannel.GuiUnit;
                              // For autorange the unit comes from the header pass under the same
                              // index i. If none is found, TryGetValue leaves guiUnit at the
                              // enum's default value, and after logging the conversion goes on
                              // with that value.
                              if (guiUnit == AutoRanging.UnitId.Autorange && !_autoRangeUnits.TryGetValue(i, out guiUnit))
                              {
                                 _logger.Error(string.Concat("MeasurementTemplate::GetReportData: Cannot determine autorange unit ", i));
                              }

                              var guiValue = AutoRanging.UnitConverter.Convert(standardValue, guiUnit);
                              var guiValueString = AutoRanging.UnitConverter.FormatToDisplayValue(guiValue, analogChannel.StandardUnit,
                                                                                                     analogChannel.Scale, analogChannel.StandardFormat, analogChannel.GuiFormat);
                              // The number separator is applied only on this converted path.
                              convertedValue = ApplyNumberSeparator(guiValueString);
                           }

                           if (analogMeasurement.MeasurementType.IsChecksumInvalid())
                           {
                              convertedValue = Resources.Visualization.Resources.Str_ManipulatedData;
                           }

                           dataRow.SetValue(convertedValue, i);
                           continue;
                        }
                    }
                }

                {
                    // Digital values are turned into text from the channel's settings, with no
                    // unit conversion. No continue is needed because this is the last block.
                    var digitalMeasurement = dataObject as IDigitalMeasurement;
                    if ( digitalMeasurement != null)
                    {
                        var digitalChannel = channel as IDigitalChannel;
                        if (digitalChannel == null)
                        {
                            _logger.Error(
                                string.Concat(
                                    "MeasurementTemplate::GetReportData:: Cannot convert digital channel: ", channel.Tag));
                            continue;
                        }

                        if (column.Equals(Column.Value))
                        {
                            var value = MeasurementFormatter.GetDigitalChannelValue(digitalChannel, digitalMeasurement.Value);

                            if (digitalMeasurement.MeasurementType.IsChecksumInvalid())
                            {
                                value = Resources.Visualization.Resources.Str_ManipulatedData;
                            }

                            dataRow.SetValue(value, i);
                        }
                    }
                }
            }
            return dataRow;
        }

        /// <summary>
        /// Header label for the analog value type. A value not listed here gives an empty string.
        /// </summary>
        static string GetAnalogChannelValueTypeName(AnalogChannelValueType type)
        {
            switch (type)
            {
                    case AnalogChannelValueType.Instantaneous:
                    return "Instantaneous";
                    case AnalogChannelValueType.Min:
                    return "Min";
                    case AnalogChannelValueType.Max:
                    return "Max";
                    case AnalogChannelValueType.Average:
                    return "Average";
                    case AnalogChannelValueType.Counter:
                    return "Counter";
                    case AnalogChannelValueType.InstantaneousAndCounter:
                    return "Instantaneous and Counter";
                    case AnalogChannelValueType.EnvelopeCurveMin:
                    return "Envelope curve min";
                    case AnalogChannelValueType.EnvelopeCurveMax:
                    return "Envelope curve max";
                    case AnalogChannelValueType.MathOff:
                    return "Math off";
                    case AnalogChannelValueType.MathAverage:
                    return "Math average";
                    case AnalogChannelValueType.MathCurrent:
                    return "Math current";
                    case AnalogChannelValueType.MathMin:
                    return "Math min";
                    case AnalogChannelValueType.MathMax:
                    return "Math max";
                    case AnalogChannelValueType.MathEnvelopeCurveMin:
                    return "Math envelope curve min";
                    case AnalogChannelValueType.MathDigitalCounter:
                    return "Math digital counter";
                    case AnalogChannelValueType.MathDigitalOperationTime:
                    return "Math digital operation time";
                    case AnalogChannelValueType.MathDigitalState:
                    return "Math digital state";
                    case AnalogChannelValueType.MathEnvelopeCurveMax:
                    return "Math envelope curve max";
                    case AnalogChannelValueType.DeficitCounter:
                    return "Deficit counter";
                    case AnalogChannelValueType.Power:
                    return "Power";
                    case AnalogChannelValueType.DischargeEnergy:
                    return "Discharging energy";
                    case AnalogChannelValueType.HeatCounter:
                    return "Heat counter";
                    case AnalogChannelValueType.ChargeEnergy:
                    return "Charging energy";
                    case AnalogChannelValueType.TemperatureCold:
                    return "Temperature cold";
                    case AnalogChannelValueType.TemperatureWarm:
                    return "Temperature warm";
                    case AnalogChannelValueType.VolumeOrMassCounter:
                    return "Volume/Mass counter";
                    case AnalogChannelValueType.VolumeFlow:
                    return "Volume flow";
                    case AnalogChannelValueType.Inactive:
                    return "Inactive";
                    default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Header label for the digital value type. Unlike the analog version, a value not listed
        /// here returns null, and that null goes to ApplyInvertedCommas in the data type row.
        /// </summary>
        static string GetDigitalChannelValueTypeName(DigitalChannelValueType type)
        {
            switch (type)
            {
                case DigitalChannelValueType.Off:
                    return "Off";
                case DigitalChannelValueType.ControlInput:
                return "Control input";
                case DigitalChannelValueType.OnOffEvent:
                return "On/Off event";
                case DigitalChannelValueType.PulseCounter:
                return "Pulse counter";
                case DigitalChannelValueType.OperationalTime:
                return "Operational time";
                case DigitalChannelValueType.EventAndOperationTime:
                return "Event and operation time";
                case DigitalChannelValueType.QuantityFromTime:
                return "Quantity from time";
                case DigitalChannelValueType.ProfibusDb:
                return "Profibus DB";
                case DigitalChannelValueType.MathDigitalState:
                return "Math digital state";
                case DigitalChannelValueType.MathDigitalCounter:
                return "Math digital counter";
                case DigitalChannelValueType.MathDigitalOperationTime:
                return "Math digital operation time";
                case DigitalChannelValueType.MathOff:
                return "Math off";
                default:
                return null;
            }
        }

        #endregion
    }
}
