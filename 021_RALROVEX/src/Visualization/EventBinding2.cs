/*
 * Turns either a device event or a logbook entry into one read-only record with the same time
 * stamp, category, text, user, status and integrity values, so callers can treat both sources
 * alike. Each constructor copies from its source once, and every setter is private, so nothing
 * changes afterwards. The device event path builds its text with GetDeviceEventText, which adds a
 * formatted calibration report when calibration info is present. The logbook path gets its
 * category from GetDeviceEventCategoryType, which uses the logbook type and, for program logbooks,
 * the program block type.
 */
using System;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.BusinessEntities;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    using Resources = Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources;
    /// <summary>
    /// Both constructors fill the shared properties, but only the device event constructor sets
    /// ShortText, RainWaterInformation and CalibrationInfo, so after the logbook constructor these
    /// stay null.
    /// </summary>
    public class EventBinding2
    {
        public EventBinding2(IDeviceEvent deviceEvent, long configurationDatabaseId, string deviceName)
        {
            if (deviceEvent == null)
                throw new ArgumentNullException("deviceEvent");

            ConfigurationDatabaseId = configurationDatabaseId;
            // The lowest bit of Flags marks an additional hour, for example Flags 3 or 1 gives
            // true and Flags 2 gives false.
            var isAdditionalHour = ((int)deviceEvent.Flags & 1) == 1;
            TimeStamp = new EventTimeStamp  
            { 
                DatabaseId = deviceEvent.DatabaseId, 
                EventType = DeviceEventType.DeviceEvent, 
                IsAdditionalHour = isAdditionalHour, 
                SequenceNumber = deviceEvent.SeqNumber, 
                TimeStamp = deviceEvent.TimeStamp
            };
            DeviceName = deviceName;
            Category = deviceEvent.EventCategory;
            // Text can hold several lines with the calibration report, while ShortText below
            // always keeps the plain event text.
            Text = GetDeviceEventText(deviceEvent);
            ShortText = deviceEvent.EventText;
            DataIntegrity = deviceEvent.DataIntegrity;

            // A user is shown only when user administration is on and a user id exists, otherwise
            // UserName is empty rather than null.
            if (deviceEvent.IsUserAdministrationEnabled && !string.IsNullOrEmpty(deviceEvent.UserId))
            {
                // A missing user name still keeps the id, so a null name with id "u7" yields "
                // (u7)".
                UserName = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", deviceEvent.UserName ?? string.Empty, deviceEvent.UserId);
            }
            else
            {
                UserName = string.Empty;
            }

            // The second bit marks an event saved later, for example Flags 2 or 3; otherwise
            // Status is not assigned here and keeps the enum's default value.
            if (((int)deviceEvent.Flags & 2) == 2)
                Status = EventBindingStatus.IsSavedLater;

            RainWaterInformation = deviceEvent.AdditionalEventInfo;
            CalibrationInfo = deviceEvent.AdditionalCalibrationInfo;
        }

        /// <summary>
        /// Logbook entries never mark an additional hour and always get status None, unlike device
        /// events, whose flags decide both.
        /// </summary>
        public EventBinding2(ILogbook logbook, long configurationDatabaseId, string deviceName)
        {
            if (logbook == null)
                throw new ArgumentNullException("logbook");

            ConfigurationDatabaseId = configurationDatabaseId;
            // Only program logbooks carry a sequence number, so every other logbook type gets 0
            // here.
            var sequenceNumber = 0;
            var programLogbook = logbook as IProgramLogbook;
            if (programLogbook != null)
                sequenceNumber = programLogbook.ProgramBlock.SequenceNumber;

            TimeStamp = new EventTimeStamp
            { 
                DatabaseId = logbook.DatabaseId, 
                EventType = DeviceEventType.Logbook, 
                IsAdditionalHour = false, 
                SequenceNumber = sequenceNumber, 
                TimeStamp = logbook.Timestamp
            };
            DeviceName = deviceName;
            Category = GetDeviceEventCategoryType(logbook);
            Text = logbook.Message;
            DataIntegrity = logbook.DataIntegrity;

            // These three type checks run in order and each match overwrites UserName, so if an
            // entry implemented more than one of these interfaces, the last match would win; an
            // entry matching none keeps the empty string.
            UserName = string.Empty;
            var operationLogbook = logbook as IOperationLogbook;
            if (operationLogbook != null)
                UserName = operationLogbook.ParameterBlock.UserName;

            var calibrationLogbook = logbook as ICalibrationLogbook;
            if (calibrationLogbook != null)
                UserName = calibrationLogbook.CalibrationBlock.UserName;

            var analyzerCalibrationLogbook = logbook as IAnalyzerCalibrationLogbook;
            if (analyzerCalibrationLogbook != null)
                UserName = analyzerCalibrationLogbook.BaseBlock.UserName;
            
            Status = EventBindingStatus.None;
        }

        public DataIntegrityType DataIntegrity { get; private set; }

        public EventTimeStamp TimeStamp { get; private set; }

        public string DeviceName { get; private set; }

        public DeviceEventCategoryType Category { get; private set; }

        public string Text { get; private set; }

        public string ShortText { get; private set; }

        public string UserName { get; private set; }

        public EventBindingStatus Status { get; private set; }

        public IAdditionalEventInfo RainWaterInformation { get; private set; }

        public IAdditionalCalibrationInfo CalibrationInfo { get; private set; }

        public long ConfigurationDatabaseId { get; private set; }

        /// <summary>
        /// Maps the logbook type to a display category, and any type not listed falls back to
        /// empty.
        /// </summary>
        private static DeviceEventCategoryType GetDeviceEventCategoryType(ILogbook logbook)
        {
            DeviceEventCategoryType result;
            switch (logbook.LogbookType)
            {
                case LogbookType.CalibrationLogbook:
                    result = DeviceEventCategoryType.set_calibration;
                    break;
                case LogbookType.VersionLogbook:
                    result = DeviceEventCategoryType.firmware_update;
                    break;
                case LogbookType.DiagnosticsLogbook:
                    result = DeviceEventCategoryType.malfunction;
                    break;
                case LogbookType.OperationLogbook:
                    result = DeviceEventCategoryType.operating_mode;
                    break;
                case LogbookType.PasswordChange:
                    result = DeviceEventCategoryType.set_parameter;
                    break;
                case LogbookType.ProgramLogbook:
                    // A program logbook is split further by its block type; the direct cast throws
                    // InvalidCastException if an entry reports ProgramLogbook but does not
                    // implement IProgramLogbook.
                    switch (((IProgramLogbook)logbook).ProgramBlock.BlockType)
                    {
                        case ProgramBlockType.Cooling:
                            result = DeviceEventCategoryType.start_cooling;
                            break;
                        case ProgramBlockType.EmptyStation:
                            result = DeviceEventCategoryType.empty_station;
                            break;
                        case ProgramBlockType.Filling:
                            result = DeviceEventCategoryType.start_filling;
                            break;
                        case ProgramBlockType.PreRinsing:
                            result = DeviceEventCategoryType.start_conditioning;
                            break;
                        case ProgramBlockType.Cleaning:
                            result = DeviceEventCategoryType.start_cleaning;
                            break;
                        case ProgramBlockType.Purge:
                            result = DeviceEventCategoryType.start_purge;
                            break;
                        case ProgramBlockType.RinseEmpty:
                            result = DeviceEventCategoryType.rinse_empty;
                            break;
                        case ProgramBlockType.Sampling:
                            result = DeviceEventCategoryType.start_sampling;
                            break;
                        // Block types without their own category, for example a block type added
                        // later, are shown as a generic program start.
                        default:
                            result = DeviceEventCategoryType.start_program;
                            break;
                    }
                    break;
                case LogbookType.StateChange:
                    result = DeviceEventCategoryType.digital_in_out;
                    break;
                case LogbookType.AnalyzerCalibrationLogbook:
                    result = DeviceEventCategoryType.analyzer_calibration;
                    break;
                default:
                    result = DeviceEventCategoryType.empty;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns the plain event text when there is no calibration info; otherwise it returns a
        /// report of one "label: value" line per item, led by the event text.
        /// </summary>
        private string GetDeviceEventText(IDeviceEvent deviceEvent)
        {
            var calibrationInfo = deviceEvent.AdditionalCalibrationInfo;
            if (calibrationInfo == null)
            {
                return deviceEvent.EventText;
            }
            var deviceEventText = new System.Text.StringBuilder();
            // AppendLine ends every line with the platform newline, so the result has one line per
            // item.
            deviceEventText.AppendLine(deviceEvent.EventText);
            deviceEventText.Append(Resources.Str_SelfCalibration_SerialNumber).Append(": ").AppendLine(calibrationInfo.SerialNumber);
            deviceEventText.Append(Resources.Str_SelfCalibration_DeviceName ).Append(": ").AppendLine(calibrationInfo.DeviceName);
            deviceEventText.Append(Resources.Str_SelfCalibration_OperatingHours).Append(": ").Append(calibrationInfo.OperationHour).Append(" ").AppendLine(Resources.Str_SelfCalibration_HoursUnit);
            // Every temperature value is formatted with the same number of decimals from
            // calibrationInfo.Decimal and followed by the unit from TranslationHelper.
            deviceEventText.Append(Resources.Str_SelfCalibration_ReferenceTemperature ).Append(": ").Append(MeasurementFormatter.ConvertFloat(calibrationInfo.ReferenceTemperatur, calibrationInfo.Decimal)).Append(" ").AppendLine(TranslationHelper.GetCalibrationUnit(calibrationInfo.TemperatureUnit));
            deviceEventText.Append(Resources.Str_SelfCalibration_MeasuredTemperature ).Append(": ").Append(MeasurementFormatter.ConvertFloat(calibrationInfo.MeasuredTemperatur, calibrationInfo.Decimal)).Append(" ").AppendLine(TranslationHelper.GetCalibrationUnit(calibrationInfo.TemperatureUnit));
            deviceEventText.Append(Resources.Str_SelfCalibration_Deviation).Append(": ").Append(MeasurementFormatter.ConvertFloat(calibrationInfo.Deviation, calibrationInfo.Decimal)).Append(" ").AppendLine(TranslationHelper.GetCalibrationUnit(calibrationInfo.TemperatureUnit));
            deviceEventText.Append(Resources.Str_SelfCalibration_Uncertainty).Append(": ").Append(MeasurementFormatter.ConvertFloat(calibrationInfo.Uncertainty, calibrationInfo.Decimal)).Append(" ").AppendLine(TranslationHelper.GetCalibrationUnit(calibrationInfo.TemperatureUnit));
            // The allowed deviation line shows the lower and then the upper limit, separated by a
            // space, before the unit.
            deviceEventText.Append(Resources.Str_SelfCalibration_MaxAllowedDeviation ).Append(": ").Append(MeasurementFormatter.ConvertFloat(calibrationInfo.LowerAllowedDeviationLimit, calibrationInfo.Decimal)).Append(" ").Append(MeasurementFormatter.ConvertFloat(calibrationInfo.UpperAllowedDeviationLimit, calibrationInfo.Decimal)).Append(" ").AppendLine(TranslationHelper.GetCalibrationUnit(calibrationInfo.TemperatureUnit));
            // The assessment has no unit, so the report ends with its translated text.
            deviceEventText.Append(Resources.Str_SelfCalibration_Assessment ).Append(": ").AppendLine(TranslationHelper.GetCalibrationAssessment(calibrationInfo.Assessment));

            return deviceEventText.ToString();
        }
    }
}
