/*
 * Builds an export table of device events, logbook entries, rain-water data and self-calibration
 * data for one report period. GetResultTable loads events through EventDataManager2.
 * ConfigResultTable then picks the columns from what the loaded events contain and from the
 * base-class export options, stores them as the table's DataItems, and builds the header rows.
 * Each event becomes one row through GetEventBindingReportData, which walks DataItems by index and
 * hands rain and calibration columns to two helpers. Progress is reported after each event, and a
 * set cancel flag stops the loop and returns the rows added so far.
 */
using System;
using System.Collections.Generic;

using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using BusinessEntitiesResources = Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources;
using VisualizationResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    internal class DeviceEventTemplate : BaseReportTemplate
    {
        /// <summary>
        /// Column identifiers stored in ResultTable.DataItems. Their order in the export comes from
        /// the order ConfigResultTable adds them, not from this declaration, and rows are filled by
        /// matching each entry with Equals.
        /// </summary>
        private enum Column
        {
            TimeStampDateTime,
            TimeStampDate,
            TimeStampTime,
            Status,
            DeviceName,
            Event,
            Logbook,
            EventAndLogbook,
            Category,
            LogbookType,
            CategoryOrLogbookType,
            UserName,
            RainStartTimeDateTime,
            RainStartTimeDate,
            RainStartTimeTime,
            RainDuration,
            RainMaxValue,
            RainQuantity,
            CalibrationSerialNumber,
            CalibrationReferenceTemperature,
            CalibrationMeasuredTemperature,
            CalibrationDeviation,
            CalibrationUncertainty,
            CalibrationLowerAllowedLimit,
            CalibrationUpperAllowedLimit,
            CalibrationUnit
        }

        /// <summary>
        /// Template name, also returned by ToString.
        /// </summary>
        public const string Name = "DeviceEvent";

        /// <summary>
        /// Only passes the services and settings to the base template; the column layout is decided
        /// later, per report, in ConfigResultTable.
        /// </summary>
        public DeviceEventTemplate(ExportService exportService, OptionSettings optionSetting, ExportSettings exportSettings)
            : base(exportService, optionSetting, exportSettings)
        {
            
        }

        public override string ToString()
        {
            return Name;
        }

        

        /// <summary>
        /// Loads the events for the report's configs and single period, fixes the column layout,
        /// then adds one row per event in the order of AllEvents. ConfigResultTable must run before
        /// the loop, because each row array is sized from DataItems.
        /// </summary>
        public override ResultTable GetResultTable(ReportInfo reportInfo)
        {
            ResultTable resultTable = new ResultTable(reportInfo);

            // InitOrUpdate has to run before LoadEvents, and both before ConfigResultTable,
            // because the Contains flags and AdditionalColumns it reads describe the loaded
            // events.
            var eventDataManager = new EventDataManager2(reportInfo.DatabaseService, null);
            eventDataManager.InitOrUpdate(reportInfo.Configs, new List<IPeriod> { reportInfo.Period });
            eventDataManager.LoadEvents();
            resultTable = ConfigResultTable(resultTable, reportInfo, eventDataManager);

            // Floats keep the division below from being integer division: after 3 of 4 events,
            // progress is 3 / 4 * 100 = 75. With no events the loop never runs, so progressTotal
            // is never divided by zero.
            float calcProgressStep = 0;
            float progressTotal = eventDataManager.AllEvents.Count;

            foreach (var eventBinding in eventDataManager.AllEvents)
            {
                // Cancelling returns the table with only the rows added so far, not an empty or
                // null table.
                if (ExportService.Cancel)
                {
                    return resultTable;
                }

                // Cells that no column branch fills stay null, such as a rain column for an event
                // without rain information.
                object[] row = new object[resultTable.DataItems.Length];
                row = GetEventBindingReportData(resultTable.DataItems, row, eventBinding);
                resultTable.AddEventBindingRow(eventBinding, row);

                calcProgressStep++;
                var progress = (calcProgressStep / progressTotal) * 100;
                SendProgressEvent(progress);
            }

            return resultTable;
        }


        /// <summary>
        /// Maps a column to its localized header text. Event and Logbook share the same header
        /// text, and the split rain start time columns join two resources with " - ". Any value not
        /// handled in the switch yields an empty string.
        /// </summary>
        private static string GetColumnString(Column column)
        {
            switch (column)
            {
                case Column.TimeStampDateTime:
                    return VisualizationResources.Str_Export_Header_TimeStamp;

                case Column.TimeStampDate:
                    return VisualizationResources.Str_Export_Header_Date;

                case Column.TimeStampTime:
                    return VisualizationResources.Str_Export_Header_Time;

                case Column.Status:
                    return VisualizationResources.Str_Export_Header_Status;

                case Column.DeviceName:
                    return VisualizationResources.Str_Export_Header_DeviceName;

                case Column.UserName:
                    return VisualizationResources.Str_Export_Header_UserName;

                case Column.Event:
                    return VisualizationResources.Str_Export_Header_Text;

                case Column.Logbook:
                    return VisualizationResources.Str_Export_Header_Text;

                case Column.EventAndLogbook:
                    return VisualizationResources.Str_Export_Header_LogbookAndEvent;

                case Column.Category:
                    return VisualizationResources.Str_Export_Header_Category;

                case Column.LogbookType:
                    return VisualizationResources.Str_Export_Header_Logbook;

                case Column.CategoryOrLogbookType:
                    return VisualizationResources.Str_Export_Header_CategoryAndLogbook;

                case Column.RainStartTimeDateTime:
                    return VisualizationResources.Str_Export_Header_RecordStart;

                case Column.RainStartTimeTime:
                    return VisualizationResources.Str_Export_Header_RecordStart + " - " + VisualizationResources.Str_Export_Header_Time;

                case Column.RainStartTimeDate:
                    return VisualizationResources.Str_Export_Header_RecordStart + " - " + VisualizationResources.Str_Export_Header_Date;

                case Column.RainDuration:
                    return VisualizationResources.Str_Export_Header_Duration;

                case Column.RainMaxValue:
                    return VisualizationResources.Str_Export_Header_Maximum;

                case Column.RainQuantity:
                    return VisualizationResources.Str_Export_Header_Quantity;

                case Column.CalibrationSerialNumber:
                    return BusinessEntitiesResources.Str_SelfCalibration_SerialNumber;

                case Column.CalibrationReferenceTemperature:
                    return BusinessEntitiesResources.Str_SelfCalibration_ReferenceTemperature;

                case Column.CalibrationMeasuredTemperature:
                    return BusinessEntitiesResources.Str_SelfCalibration_MeasuredTemperature;

                case Column.CalibrationDeviation:
                    return BusinessEntitiesResources.Str_SelfCalibration_Deviation;

                case Column.CalibrationUncertainty:
                    return BusinessEntitiesResources.Str_SelfCalibration_Uncertainty;

                case Column.CalibrationLowerAllowedLimit:
                    return BusinessEntitiesResources.Str_SelfCalibration_LowerAllowedDeviationLimit;

                case Column.CalibrationUpperAllowedLimit:
                    return BusinessEntitiesResources.Str_SelfCalibration_UpperAllowedDeviationLimit;

                case Column.CalibrationUnit:
                    return BusinessEntitiesResources.Str_SelfCalibration_Unit;
            }
            return string.Empty;
        }

        /// <summary>
        /// Decides the column set in a fixed order: timestamp cells, optional status, device name,
        /// optional user name, one category/text pair, then rain and calibration columns. For
        /// example, with split date and time, no status, no extra columns and only logbook entries,
        /// it gives Date, Time, DeviceName, LogbookType and Logbook, five columns.
        /// </summary>
        private ResultTable ConfigResultTable(ResultTable resultTable, ReportInfo reportInfo, EventDataManager2 eventDataManager)
        {
            var containsLogbook = eventDataManager.ContainsLogbook;
            var containsDeviceEvents = eventDataManager.ContainsDeviceEvents;
            var additionalEventColumns = eventDataManager.AdditionalColumns;
            var containsSelfCalibrationEvents = eventDataManager.ContainsSelfCalibrationEvents;

            var eventDataColumns = new List<object>();

            // The same option splits the rain start time further down, so both timestamp kinds are
            // either combined or split together.
            if (DateTimeToDifferentColumns)
            {
                eventDataColumns.Add(Column.TimeStampDate);
                eventDataColumns.Add(Column.TimeStampTime);
            }
            else
            {
                eventDataColumns.Add(Column.TimeStampDateTime);
            }

            if (ExportStatusInformation)
            {
                eventDataColumns.Add(Column.Status);
            }

            eventDataColumns.Add(Column.DeviceName);

            // AdditionalEventColumns is tested as a bit-flag set, so any combination of user and
            // rain columns can be on at once.
            if ((additionalEventColumns & AdditionalEventColumns.UserInformation) == AdditionalEventColumns.UserInformation)
            {
                eventDataColumns.Add(Column.UserName);
            }

            
            // Only one category/text pair is added: the combined pair when logbook entries and
            // device events are mixed, the logbook pair for logbook entries only, and the plain
            // event pair otherwise, including when there are no events.
            if (containsLogbook && containsDeviceEvents)
            {
                eventDataColumns.Add(Column.CategoryOrLogbookType);
                eventDataColumns.Add(Column.EventAndLogbook);
            }
            else if (containsLogbook)
            {
                eventDataColumns.Add(Column.LogbookType);
                eventDataColumns.Add(Column.Logbook);
            }
            else
            {
                eventDataColumns.Add(Column.Category);
                eventDataColumns.Add(Column.Event);
            }

            // Each rain column is added only when its flag is set for the loaded events. Rows for
            // events without rain information leave these cells null.
            if ((additionalEventColumns & AdditionalEventColumns.RainWaterStartTime) == AdditionalEventColumns.RainWaterStartTime)
            {
                if (DateTimeToDifferentColumns)
                {
                    eventDataColumns.Add(Column.RainStartTimeDate);
                    eventDataColumns.Add(Column.RainStartTimeTime);
                }
                else
                {
                    eventDataColumns.Add(Column.RainStartTimeDateTime);
                }
            }

            if ((additionalEventColumns & AdditionalEventColumns.RainWaterDuration) == AdditionalEventColumns.RainWaterDuration)
            {
                eventDataColumns.Add(Column.RainDuration);
            }

            if ((additionalEventColumns & AdditionalEventColumns.RainWaterMaxValue) == AdditionalEventColumns.RainWaterMaxValue)
            {
                eventDataColumns.Add(Column.RainMaxValue);
            }

            if ((additionalEventColumns & AdditionalEventColumns.RainWaterQuantity) == AdditionalEventColumns.RainWaterQuantity)
            {
                eventDataColumns.Add(Column.RainQuantity);
            }

            // Any self-calibration event adds all eight calibration columns at once, so every row
            // has the same width whatever its own event type.
            if (containsSelfCalibrationEvents)
            {
                eventDataColumns.Add(Column.CalibrationSerialNumber);
                eventDataColumns.Add(Column.CalibrationReferenceTemperature);
                eventDataColumns.Add(Column.CalibrationMeasuredTemperature);
                eventDataColumns.Add(Column.CalibrationDeviation);
                eventDataColumns.Add(Column.CalibrationUncertainty);
                eventDataColumns.Add(Column.CalibrationLowerAllowedLimit);
                eventDataColumns.Add(Column.CalibrationUpperAllowedLimit);
                eventDataColumns.Add(Column.CalibrationUnit);
            }

            // DataItems is the schema that GetEventBindingReportData walks by index, so the order
            // built above is the column order of every row.
            resultTable.DataItems = eventDataColumns.ToArray();

            // h1 gets one title cell per config tag and is only used when GenerateHeader is set;
            // h2 gets one title cell per column.
            var h1 = new List<object>();
            var h2 = new List<object>();

            // Zeilenüberschriften
            if (resultTable.Header == null)
            {
                // One config title per config, so h1's length follows the number of configs and
                // not the number of columns.
                foreach (var config in reportInfo.Configs)
                {
                    h1.Add(ApplyInvertedCommas(GetDataObjectString(config.Tag)));
                }

                // Each entry is cast back to Column; the list holds only Column values at this
                // point, so the cast cannot fail.
                foreach (var column in eventDataColumns)
                {
                    h2.Add(ApplyInvertedCommas(GetColumnString((Column)column)));
                }
            }

            // Überschrift und danach die Zeilen hinzufügen
            if (resultTable.Header == null)
            {
                // A new header is the optional config row followed by the column-title row, so the
                // column titles are always the last header row.
                var h = new List<object[]>();

                if (GenerateHeader)
                {
                    h.Add(h1.ToArray()); 
                }
                h.Add(h2.ToArray());

                resultTable.Header = h;
            }
            else
            {
                var indexRow = resultTable.Header.Count;

                h2.InsertRange(0, resultTable.Header[indexRow-1]);
                resultTable.Header[indexRow-1] = h2.ToArray();
            }

            return resultTable;
        }

      
        /// <summary>
        /// Fills dataRow in place, one cell per DataItems entry, and returns the same array. Each
        /// branch writes its cell and continues. Columns that match none of the fixed branches fall
        /// through to the rain helper and then the calibration helper, and are left unset when
        /// neither applies.
        /// </summary>
        private object[] GetEventBindingReportData(object[] columns, object[] dataRow, EventBinding2 eventBinding)
        {
            for (var index = 0; index < columns.Length; index++)
            {
                var column = columns.GetValue(index);
                // Entries that are not Column values are skipped, so their cells keep whatever the
                // row already holds.
                if (!(column is Column))
                {
                    continue;
                }

                #region TimeStamp
                // Timestamp cells always show the event time, even when the checksum is invalid;
                // only the other columns are masked.
                if (Equals(column, Column.TimeStampDateTime))
                {
                    var dateTimeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.DateTime, DateTime = eventBinding.TimeStamp.TimeStamp };
                    dataRow.SetValue(GetDataObjectString(dateTimeColumn), index);

                    continue;
                }

                if (Equals(column, Column.TimeStampDate))
                {
                    var dateTimeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.Date, DateTime = eventBinding.TimeStamp.TimeStamp };
                    dataRow.SetValue(GetDataObjectString(dateTimeColumn), index);

                    continue;
                }

                if (Equals(column, Column.TimeStampTime))
                {
                    var dateTimeColumn = new DateTimeColumn { ColumnType = DateTimeEnum.Time, DateTime = eventBinding.TimeStamp.TimeStamp };
                    dataRow.SetValue(GetDataObjectString(dateTimeColumn), index);

                    continue;
                }
                #endregion

                #region Status
                if (Equals(column, Column.Status))
                {
                    // Precedence: an invalid checksum marks the row as manipulated, then user
                    // comments are told apart from ordinary device events.
                    if (eventBinding.DataIntegrity.IsChecksumInvalid())
                    {
                        dataRow.SetValue(VisualizationResources.Str_ManipulatedData, index);
                    }
                    else if (eventBinding.Category == DeviceEventCategoryType.UserComment)
                    {
                        dataRow.SetValue(ApplyInvertedCommas(VisualizationResources.Str_Export_UserComment), index);
                    }
                    else
                    {
                        dataRow.SetValue(ApplyInvertedCommas(VisualizationResources.Str_Export_DeviceEvent), index);
                    }

                    continue;
                }
                #endregion

                #region DeviceName
                // The device name is replaced by the manipulated-data marker when the checksum
                // fails, so the row still shows that something was there.
                if (Equals(column, Column.DeviceName))
                {
                    var deviceName = eventBinding.DeviceName;
                    if (eventBinding.DataIntegrity.IsChecksumInvalid())
                    {
                        deviceName = VisualizationResources.Str_ManipulatedData;
                    }
                    dataRow.SetValue(ApplyInvertedCommas(deviceName), index);

                    continue;
                }
                #endregion

                #region Category
                // All three category variants show the same translated category name; only the
                // header text differs between them.
                if (Equals(column, Column.Category) || Equals(column, Column.CategoryOrLogbookType) || Equals(column, Column.LogbookType))
                {
                    string s = ApplyInvertedCommas(TranslationHelper.GetDeviceEventCategoryName(eventBinding.Category));

                    if (eventBinding.DataIntegrity.IsChecksumInvalid())
                    {
                        s = VisualizationResources.Str_ManipulatedData;
                    }

                    dataRow.SetValue(s, index);

                    continue;
                }
                #endregion

                #region Event / Logbook
                // The text is passed through ApplyInvertedCommas before GetDataObjectString, so
                // quoting is applied before the value is turned into its export form.
                if (Equals(column, Column.Event) || Equals(column, Column.EventAndLogbook) || Equals(column, Column.Logbook))
                {

                    // Events carrying calibration information export ShortText; all others export
                    // the full Text.
                    var s = eventBinding.CalibrationInfo != null ? eventBinding.ShortText : eventBinding.Text;

                    if (eventBinding.DataIntegrity.IsChecksumInvalid())
                    {
                        s = VisualizationResources.Str_ManipulatedData;
                    }
                    dataRow.SetValue(GetDataObjectString(ApplyInvertedCommas(s)), index);

                    continue;
                }
                #endregion

                #region UserName
                // The user name follows the same masking as the device name, but its value also
                // goes through GetDataObjectString after quoting.
                if (Equals(column, Column.UserName))
                {
                    var userName = eventBinding.UserName;
                    if (eventBinding.DataIntegrity.IsChecksumInvalid())
                    {
                        userName = VisualizationResources.Str_ManipulatedData;
                    }
                    dataRow.SetValue(GetDataObjectString(ApplyInvertedCommas(userName)), index);

                    continue;
                }
                #endregion

               
                // The rain helper returns null for non-rain columns, which lets the same column go
                // on to the calibration check.
                var rainWaterInformation = eventBinding.RainWaterInformation;
                if (rainWaterInformation != null)
                {
                    var rainWater = ProcessRainWaterColumns(eventBinding.DataIntegrity.IsChecksumInvalid(), column, rainWaterInformation);
                    if (rainWater != null)
                    {
                        dataRow.SetValue(rainWater, index);
                        continue;
                    }
                }

                // Calibration columns are only filled for events with calibration information; for
                // other events these cells stay null.
                var cal = eventBinding.CalibrationInfo;
                if (cal != null)
                {
                    var calibration = ProcessCalibrationInformation(eventBinding.DataIntegrity.IsChecksumInvalid(), column, cal);
                    if (calibration != null)
                    {
                        dataRow.SetValue(calibration, index);
                        continue;
                    }
                }
                
            }
            return dataRow;
        }

        /// <summary>
        /// Returns the cell value for one calibration column, or null when the column is not a
        /// calibration column, so the caller can leave the cell. Serial number and unit are quoted
        /// here. The numeric values get their quoting from the formatter's ValuesInInvertedCommas
        /// option instead.
        /// </summary>
        private object ProcessCalibrationInformation(bool isChecksumInvalid, object column, IAdditionalCalibrationInfo cal)
        {
            if (Equals(column, Column.CalibrationSerialNumber))
            {
                // The serial number is replaced by the marker before quoting, so the marker is
                // quoted too.
                var sn = isChecksumInvalid ? VisualizationResources.Str_ManipulatedData : cal.SerialNumber;
                return ApplyInvertedCommas(sn);
            }
            if (Equals(column, Column.CalibrationReferenceTemperature))
            {
                // Values are formatted with cal.Decimal places before the checksum is checked, and
                // the formatted text is dropped when the checksum is invalid.
                var sn = FormatCalibrationMeasurement(cal.ReferenceTemperatur, cal.Decimal);
                return isChecksumInvalid ? VisualizationResources.Str_ManipulatedData : sn;
            }
            if (Equals(column, Column.CalibrationMeasuredTemperature))
            {
                var sn = FormatCalibrationMeasurement(cal.MeasuredTemperatur, cal.Decimal);
                return isChecksumInvalid ? VisualizationResources.Str_ManipulatedData : sn;
            }
            if (Equals(column, Column.CalibrationDeviation))
            {
                var sn = FormatCalibrationMeasurement(cal.Deviation, cal.Decimal);

                return isChecksumInvalid ? VisualizationResources.Str_ManipulatedData : sn;
            }
            if (Equals(column, Column.CalibrationUncertainty))
            {
                var sn = FormatCalibrationMeasurement(cal.Uncertainty, cal.Decimal);
                return isChecksumInvalid ? VisualizationResources.Str_ManipulatedData : sn;
            }
            if (Equals(column, Column.CalibrationLowerAllowedLimit))
            {
                var sn = FormatCalibrationMeasurement(cal.LowerAllowedDeviationLimit, cal.Decimal);
                return isChecksumInvalid ? VisualizationResources.Str_ManipulatedData : sn;
            }
            if (Equals(column, Column.CalibrationUpperAllowedLimit))
            {
                var sn = FormatCalibrationMeasurement(cal.UpperAllowedDeviationLimit, cal.Decimal);
                return isChecksumInvalid ? VisualizationResources.Str_ManipulatedData : sn;
            }
            if (Equals(column, Column.CalibrationUnit))
            {
                // The unit is translated from the calibration's temperature unit, and the result
                // is quoted whether or not it was masked.
                var s = TranslationHelper.GetCalibrationUnit(cal.TemperatureUnit);
                var sn = isChecksumInvalid ? VisualizationResources.Str_ManipulatedData : s;
                return ApplyInvertedCommas(sn);
            }
            return null;
        }

        /// <summary>
        /// Applies the export-wide decimal comma and quoting options, so every calibration number
        /// follows the same format.
        /// </summary>
        private string FormatCalibrationMeasurement(float value, byte decimalPlaces)
        {
            return MeasurementFormatter.ConvertFloat(value, decimalPlaces, UseDecimalComma, ValuesInInvertedCommas);
        }

        /// <summary>
        /// Returns the cell for one rain column, or null for any other column so the caller can try
        /// the calibration helper. When a value is not available the cell is a quoted empty string,
        /// not null.
        /// </summary>
        private object ProcessRainWaterColumns(bool isChecksumInvalid, object column, IAdditionalEventInfo rainWaterInformation)
        {
            // Regenmengenmesser
            if (Equals(column, Column.RainStartTimeDateTime) || Equals(column, Column.RainStartTimeDate) || Equals(column, Column.RainStartTimeTime))
            {
                // A missing start time gives an empty cell even when the checksum is invalid,
                // because the checksum is only checked when a start time exists.
                if (rainWaterInformation.IsStartTimeAvailable)
                {
                    if (isChecksumInvalid)
                    {
                        return ApplyInvertedCommas(VisualizationResources.Str_ManipulatedData);
                    }

                    DateTimeEnum dateTimeEnum;
                    // The outer condition allows only the three start time columns, so the default
                    // case cannot be reached from GetEventBindingReportData.
                    switch ((Column)column)
                    {
                        case Column.RainStartTimeDateTime:
                            dateTimeEnum = DateTimeEnum.DateTime;
                            break;
                        case Column.RainStartTimeDate:
                            dateTimeEnum = DateTimeEnum.Date;
                            break;
                        case Column.RainStartTimeTime:
                            dateTimeEnum = DateTimeEnum.Time;
                            break;
                        default:
                            throw new InvalidOperationException();
                    }

                    // Uses the same DateTimeColumn formatting as the event timestamps, so rain
                    // start times match the timestamp cells.
                    var dateTimeColumn = new DateTimeColumn { ColumnType = dateTimeEnum, DateTime = rainWaterInformation.StartTime };
                    return GetDataObjectString(dateTimeColumn);
                    
                }
                return ApplyInvertedCommas(string.Empty);
            }

            if (Equals(column, Column.RainDuration))
            {
                // Duration is cast to double and formatted as an operational-hours string using
                // the TimeFormat export option.
                var val = rainWaterInformation.IsDurationAvailable
                        ? DateTimeFormatter.OperationalHoursString((double)rainWaterInformation.Duration, TimeFormat)
                        : string.Empty;
                if (isChecksumInvalid)
                {
                    val = VisualizationResources.Str_ManipulatedData;
                }
                return ApplyInvertedCommas(val);
            }

            if (Equals(column, Column.RainMaxValue))
            {
                // The peak value is formatted with its own dimension and the shared Precision of
                // the rain information.
                var val = rainWaterInformation.IsHighValueAvailable
                    ? ColumnFormatter.FormatMeasurement((double)rainWaterInformation.HighValue, rainWaterInformation.HighValueDimension, rainWaterInformation.Precision)
                    : string.Empty;
                if (isChecksumInvalid)
                {
                    val = VisualizationResources.Str_ManipulatedData;
                }
                return ApplyInvertedCommas(val);
            }

            if (Equals(column, Column.RainQuantity))
            {
                // Amount is passed without the cast used for HighValue and uses AmountDimension
                // with the same Precision.
                var val = rainWaterInformation.IsAmountAvailable
                    ? ColumnFormatter.FormatMeasurement(rainWaterInformation.Amount, rainWaterInformation.AmountDimension, rainWaterInformation.Precision)
                    : string.Empty;
                if (isChecksumInvalid)
                {
                    val = VisualizationResources.Str_ManipulatedData;
                }
                return ApplyInvertedCommas(val);
            }

            // Reached for every column outside the rain group, including the calibration columns.
            return null;
        }
    }
}
