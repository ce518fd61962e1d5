/*
 * Turns messages received through the device access layer into the business objects the rest of
 * the application works with. MapDeviceEvent copies the common fields of an IDeviceMessage into a
 * DeviceEvent. It then tests the message against several concrete message types and, for each
 * match, sets flags, picks one of three numeric category tables and attaches storm-water or
 * calibration details built by the private helpers. MapLogbook instead inspects the base block of
 * a ProbenehmerLogbookMessage and wraps it in the matching logbook entity. Everything is static;
 * the only shared state is the logger, which gets a warning for each unmapped category code and an
 * error for each unmapped logbook block.
 */
namespace Jalvirio.Fdm.Common.DeviceAccessService
{
    using System.Globalization;
    using BusinessEntities;
    using Resources;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer.Configuration;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Messages;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Messages;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Messages;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;
    using Jalvirio.DeviceAccess.Connection.Shared.Messages;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Shared.Logging;

    /// <summary>
    /// Static helper with no instance state: callers invoke its methods directly, each successful
    /// call builds fresh result objects, and concurrent calls share nothing but the logger.
    /// </summary>
    internal static class DeviceEventConversion
    {
        /// <summary>
        /// Instance of EventLogger.
        /// </summary>
        private static readonly EventLogger s_logger = EventLogger.Instance;

        /// <summary>
        /// Converts a device access message into the device event used for the internal business logic.
        /// </summary>
        /// <param name="message">Message received from the device.</param>
        /// <returns>Device event for the business logic.</returns>
        internal static DeviceEvent MapDeviceEvent(IDeviceMessage message)
        {
            // Every event starts as original data with no flags set. The message Id is narrowed to
            // a byte, so in an unchecked context only its low eight bits survive; for example, an
            // Id of 300 is stored as 44.
            DeviceEvent deviceEvent = new DeviceEvent
            {
                DataIntegrity = DataIntegrityType.OriginalData,
                TimeStamp = message.TimeStamp,
                TimeStampOffset = message.TimeUTCOffset,
                SeqNumber = (byte)message.Id,
                EventText = message.Text,
                Flags = 0
            };

            // User id and name are copied only when the device reports user administration as
            // enabled. Otherwise they keep the DeviceEvent defaults and the
            // UserAdministrationAvailable flag stays clear.
            if (message.IsUserAdministrationEnabled)
            {
                deviceEvent.UserId = message.UserId;
                deviceEvent.UserName = message.UserName;
                // Flags are combined with bitwise OR, so each later step adds its bit without
                // clearing bits set earlier.
                deviceEvent.Flags |= DeviceEventTypes.UserAdministrationAvailable;
            }

            // Data manager messages use their own category table, and every other message type
            // falls into the recorder branch.
            DataManagerCompactMessage dataManagerMessage = message as DataManagerCompactMessage;
            if (dataManagerMessage != null)
            {
                deviceEvent.EventCategory = MapDataManagerEventCategoryType(dataManagerMessage.Category);

                // On a data manager message, IsHour25 is recorded as HourTwentyFourReached;
                // recorder text messages get the same flag further below.
                if (dataManagerMessage.IsHour25)
                {
                    deviceEvent.Flags |= DeviceEventTypes.HourTwentyFourReached;
                }
            }
            else
            {
                // The generic recorder table is applied first as a fallback. The RSG45 and RSG35
                // text checks then overwrite it with the RSG table, whose codes mean different
                // things: code 13, for example, is RainBasedMeasurementStop in the generic table
                // but Unknown in the RSG table.
                deviceEvent.EventCategory = MapRecorderEventCategoryType(message.Category);

                // These two checks are independent ifs, not else-ifs, and a message matching
                // either of them ends up with the RSG mapping.
                MemographM_RSG45TextMessage rsgMessage = message as MemographM_RSG45TextMessage;
                if (rsgMessage != null)
                {
                    deviceEvent.EventCategory = MapRecorderEventCategoryTypeRsg(rsgMessage.Category);
                }

                EcographT_RSG35TextMessage ecoMessage = message as EcographT_RSG35TextMessage;
                if (ecoMessage != null)
                {
                    deviceEvent.EventCategory = MapRecorderEventCategoryTypeRsg(ecoMessage.Category);
                }
            }

            // RecorderTextMessage is tested against the original message whichever branch ran
            // above, so its flags are ORed in on top of any already set.
            RecorderTextMessage textMessage = message as RecorderTextMessage;

            if (textMessage != null)
            {
                if (textMessage.IsHour25)
                {
                    // If a message also matched the data manager check, setting the same bit again
                    // changes nothing.
                    deviceEvent.Flags |= DeviceEventTypes.HourTwentyFourReached;
                }

                // IsSavedLater is recorded as the DeviceDisconnected flag.
                if (textMessage.IsSavedLater)
                {
                    deviceEvent.Flags |= DeviceEventTypes.DeviceDisconnected;
                }
            }

            // The cast is from textMessage rather than message. When the message is not a
            // RecorderTextMessage, textMessage is null, the as yields null, and no storm-water
            // info is attached.
            MemographMRUEBMessage ruebMessage = textMessage as MemographMRUEBMessage;

            if (ruebMessage != null)
            {
                // The overload is chosen from the static type, so this call uses the
                // MemographMRUEBMessage version, which leaves StartTimeOffset unset.
                deviceEvent.AdditionalEventInfo = CreateAdditionalEventInfo(ruebMessage);
            }

            // If a message matched both storm-water checks, this block replaces the
            // AdditionalEventInfo built just above.
            MemographM_RSG45RUEBMessage rsgRuebMessage = textMessage as MemographM_RSG45RUEBMessage;

            if (rsgRuebMessage != null)
            {
                deviceEvent.AdditionalEventInfo = CreateAdditionalEventInfo(rsgRuebMessage);
                // Category is set again here, after the earlier RSG45 text check, so for this
                // message type the RSG table decides whatever the generic table chose before.
                deviceEvent.EventCategory = MapRecorderEventCategoryTypeRsg(rsgRuebMessage.Category);
            }

            // Calibration messages are tested against the original message. Category and
            // calibration details are set after all other steps, so this category is the one
            // returned.
            MemographM_RSG45CalibrationMessage calibrationMessage = message as MemographM_RSG45CalibrationMessage;

            if (calibrationMessage != null)
            {
                deviceEvent.EventCategory = MapRecorderEventCategoryTypeRsg(calibrationMessage.Category);
                deviceEvent.AdditionalCalibrationInfo = CreateAdditionalCalibrationInfo(calibrationMessage);
            }

            // The result is never null. Unknown category codes have already been logged and turned
            // into Normal by the table methods.
            return deviceEvent;
        }
       

        /// <summary>
        /// Maps device logbook blocks to application object.
        /// </summary>
        /// <param name="logbookMessage">Device logbook blocks.</param>
        /// <returns>Instance of ILogbook, using respective considered device type,
        /// or null if mapping wasn't possible.</returns>
        internal static Interfaces.BusinessEntities.Probenehmer.ILogbook MapLogbook(ProbenehmerLogbookMessage logbookMessage)
        {
            // Check if deviceBaseBlock is a HW block
            IHwBlock hardwareBaseBlock = logbookMessage.BaseBlock as IHwBlock;
            // Block types are tried in a fixed order and the first match wins, so a block
            // implementing several of these interfaces becomes the earliest listed logbook; note
            // that IAnalyzerCalBaseBlock is tested before ICalBaseBlock. A null logbookMessage
            // throws here when BaseBlock is read.
            if (null != hardwareBaseBlock)
            {
                // Each entity receives the block's timestamp and daylight-saving flag alongside
                // the block itself.
                return new BusinessEntities.Probenehmer.HardwareLogbook(hardwareBaseBlock.TimeStamp, hardwareBaseBlock.DaylightSavingTime, hardwareBaseBlock);
            }

            // Check if deviceBaseBlock is a Version block
            IVerBlock versionBaseBlock = logbookMessage.BaseBlock as IVerBlock;
            if (null != versionBaseBlock)
            {
                return new BusinessEntities.Probenehmer.VersionLogbook(versionBaseBlock.TimeStamp, versionBaseBlock.DaylightSavingTime, versionBaseBlock);
            }

            // Check if deviceBaseBlock is a Analysator Event block
            IAnalysatorEventBlock analysatorEventBaseBlock = logbookMessage.BaseBlock as IAnalysatorEventBlock;
            if (null != analysatorEventBaseBlock)
            {
                return new BusinessEntities.Probenehmer.AnalysatorEventLogbook(analysatorEventBaseBlock.TimeStamp, analysatorEventBaseBlock.DaylightSavingTime, analysatorEventBaseBlock);
            }

            // Check if deviceBaseBlock is a Diag block
            IDiagBlock diagBaseBlock = logbookMessage.BaseBlock as IDiagBlock;
            if (null != diagBaseBlock)
            {
                return new BusinessEntities.Probenehmer.DiagnosticsLogbook(diagBaseBlock.TimeStamp, diagBaseBlock.DaylightSavingTime, diagBaseBlock);
            }

            // Check if deviceBaseBlock is a Param block
            IParamBlock parameterBaseBlock = logbookMessage.BaseBlock as IParamBlock;
            if (null != parameterBaseBlock)
            {
                return new BusinessEntities.Probenehmer.OperationLogbook(parameterBaseBlock.TimeStamp, parameterBaseBlock.DaylightSavingTime, parameterBaseBlock);
            }

            // Check if deviceBaseBlock is a AnalyzerCal block
            IAnalyzerCalBaseBlock analyzerCalBaseBlock = logbookMessage.BaseBlock as IAnalyzerCalBaseBlock;
            if (null != analyzerCalBaseBlock)
            {
                // Analyzer calibration entries also take the result, additional and point blocks,
                // which come from the message, not from the base block.
                return new BusinessEntities.Probenehmer.AnalyzerCalibrationLogbook(analyzerCalBaseBlock.TimeStamp, analyzerCalBaseBlock.DaylightSavingTime, analyzerCalBaseBlock, logbookMessage.ResultBlocks, logbookMessage.AdditionalBlocks, logbookMessage.PointBlocks);
            }

            // Check if deviceBaseBlock is a CalBase block
            ICalBaseBlock calibBaseBlock = logbookMessage.BaseBlock as ICalBaseBlock;
            if (null != calibBaseBlock)
            {
                // Calibration entries pull five further collections from the message: events,
                // references, data sets, standard additions and the sample block.
                return new BusinessEntities.Probenehmer.CalibrationLogbook(calibBaseBlock.TimeStamp, calibBaseBlock.DaylightSavingTime, calibBaseBlock, logbookMessage.CalibrationEvents, logbookMessage.CalibrationReferences, logbookMessage.DataSetBlocks, logbookMessage.StandardAdditionBlocks, logbookMessage.CalibrationSampleBlock);
            }

            // Check if deviceBaseBlock is a Program block
            IProgramBlock programBaseBlock = logbookMessage.BaseBlock as IProgramBlock;
            if (null != programBaseBlock)
            {
                // ProgramLogbook receives only the block, with no timestamp or daylight-saving
                // value passed separately.
                return new BusinessEntities.Probenehmer.ProgramLogbook(programBaseBlock);
            }

            // Reached when BaseBlock is null or of none of the listed types. The block is
            // formatted with the invariant culture, and a null block formats as an empty string.
            string msg = string.Format(CultureInfo.InvariantCulture, "{0}::{1}: Unknown logbook type {2}", "DeviceEventConversion", "MapLogbook", logbookMessage.BaseBlock);
            s_logger.Error(msg);

            // Callers get null here and must check for it before using the logbook.
            return null;
        }


        /// <summary>
        /// Maps the category type from the device access to the businessentities.
        /// </summary>
        /// <param name="category">Device access category.</param>
        /// <returns>Business entities category.</returns>
        private static DeviceEventCategoryType MapRecorderEventCategoryType(ushort category)
        {
            // Codes 0 to 22 are mapped, and several share a category. For example, 10 and 11 give
            // Normal, 17, 18 and 21 give TimeLimits, and 8, 13 and 16 all give
            // RainBasedMeasurementStop.
            switch (category)
            {
                case 0:
                    return DeviceEventCategoryType.Normal;

                case 1:
                    return DeviceEventCategoryType.Obligatory;

                case 2:
                    return DeviceEventCategoryType.FirmwareChange;

                case 3:
                    return DeviceEventCategoryType.Maintenance;

                case 4:
                    return DeviceEventCategoryType.Calibration;

                case 5:
                    return DeviceEventCategoryType.SpecialIncident;

                case 6:
                    return DeviceEventCategoryType.TimeLimits;

                case 7:
                    return DeviceEventCategoryType.RainBasedMeasurementStart;

                case 8:
                    return DeviceEventCategoryType.RainBasedMeasurementStop;

                case 9:
                    return DeviceEventCategoryType.RainBasedMeasurementRepeat;

                case 10:
                case 11:
                    return DeviceEventCategoryType.Normal;

                // Codes 12, 15 and 20 map explicitly to Unknown, whereas codes above 22 become
                // Normal after a warning.
                case 12:
                    return DeviceEventCategoryType.Unknown;

                case 13:
                    return DeviceEventCategoryType.RainBasedMeasurementStop;

                case 14:
                    return DeviceEventCategoryType.RadioIdentNumber;

                case 15:
                    return DeviceEventCategoryType.Unknown;

                case 16:
                    return DeviceEventCategoryType.RainBasedMeasurementStop;

                case 17:
                case 18:
                    return DeviceEventCategoryType.TimeLimits;

                case 19:
                    return DeviceEventCategoryType.FirmwareChange;

                case 20:
                    return DeviceEventCategoryType.Unknown;

                case 21:
                    return DeviceEventCategoryType.TimeLimits;

                case 22:
                    return DeviceEventCategoryType.SpecialIncident;

                // Any other code, such as 23, logs a warning naming this method and the code and
                // then falls back to Normal, so an unexpected code never throws.
                default:
                    {
                        string unknownMsg = string.Format(CultureInfo.InvariantCulture, "{0}::{1}: Unknown category {2}", "DeviceEventConversion", "MapRecorderEventCategoryType", category);
                        s_logger.Warn(unknownMsg);
                    }

                    return DeviceEventCategoryType.Normal;
            }
        }

        /// <summary>
        /// Maps the category type from the device access to the businessentities.
        /// </summary>
        /// <param name="category">Device access category.</param>
        /// <returns>Business entities category.</returns>
        private static DeviceEventCategoryType MapRecorderEventCategoryTypeRsg(ushort category)
        {
            // RSG codes run from 0 to 14 and come in pairs where the generic table has single
            // entries: 1 and 2 both give Obligatory, 3 and 4 FirmwareChange, and 6 and 7
            // Calibration. Of the three tables, only this one yields StartStopCycle (code 14).
            switch (category)
            {
                case 0:
                    return DeviceEventCategoryType.Normal;

                case 1:
                case 2:
                    return DeviceEventCategoryType.Obligatory;

                case 3:
                case 4:
                    return DeviceEventCategoryType.FirmwareChange;

                case 5:
                    return DeviceEventCategoryType.Maintenance;

                case 6:
                case 7:
                    return DeviceEventCategoryType.Calibration;

                case 8:
                    return DeviceEventCategoryType.SpecialIncident;

                case 9:
                    return DeviceEventCategoryType.TimeLimits;

                case 10:
                    return DeviceEventCategoryType.RainBasedMeasurementStart;

                case 11:
                    return DeviceEventCategoryType.RainBasedMeasurementStop;

                case 12:
                    return DeviceEventCategoryType.RainBasedMeasurementRepeat;

                case 13:
                    return DeviceEventCategoryType.Unknown;

                case 14:
                    return DeviceEventCategoryType.StartStopCycle;

                // Codes above 14 log a warning and return Normal, the same as in the other tables.
                default:
                    {
                        string unknownMsg = string.Format(CultureInfo.InvariantCulture, "{0}::{1}: Unknown category {2}", "DeviceEventConversion", "MapRecorderEventCategoryTypeRsg", category);
                        s_logger.Warn(unknownMsg);
                    }

                    return DeviceEventCategoryType.Normal;
            }
        }

        /// <summary>
        /// Maps the category type from the device access to the businessentities.
        /// </summary>
        /// <param name="category">Device access category.</param>
        /// <returns>Business entities category.</returns>
        private static DeviceEventCategoryType MapDataManagerEventCategoryType(ushort category)
        {
            // Data manager codes 0 to 6 follow the generic recorder order but without
            // FirmwareChange, so codes 2 to 5 each land one step earlier. For example, 2 is
            // Maintenance here but FirmwareChange in the generic table, and RadioIdentNumber is 6
            // here instead of 14.
            switch (category)
            {
                case 0:
                    return DeviceEventCategoryType.Normal;

                case 1:
                    return DeviceEventCategoryType.Obligatory;

                case 2:
                    return DeviceEventCategoryType.Maintenance;

                case 3:
                    return DeviceEventCategoryType.Calibration;

                case 4:
                    return DeviceEventCategoryType.SpecialIncident;

                case 5:
                    return DeviceEventCategoryType.TimeLimits;

                case 6:
                    return DeviceEventCategoryType.RadioIdentNumber;

                // Unknown codes are logged as warnings under this method's name and mapped to
                // Normal.
                default:
                    {
                        string unknownMsg = string.Format(CultureInfo.InvariantCulture, "{0}::{1}: Unknown category {2}", "DeviceEventConversion", "MapDataManagerEventCategoryType", category);
                        s_logger.Warn(unknownMsg);
                    }

                    return DeviceEventCategoryType.Normal;
            }
        }

        /// <summary>
        /// Create the additional event info from the MemographM Storm Water message.
        /// </summary>
        /// <param name="stormWaterMessage">MemographM Storm Water message.</param>
        /// <returns>AdditionalEventInfo.</returns>
        private static AdditionalEventInfo CreateAdditionalEventInfo(MemographMRUEBMessage stormWaterMessage)
        {
            // Flags starts from the decimal-place count, and each available optional field adds
            // one bit on top: 0x10 start time, 0x20 high value, 0x40 amount, 0x80 timespan, 0x100
            // channel number. Example: 2 decimal places with start time and amount available gives
            // 2 + 0x10 + 0x40 = 0x52, which is 82.
            AdditionalEventInfo ruebAdditionalEventInfo = new AdditionalEventInfo { Flags = (short)stormWaterMessage.DecimalPlaces };

            if (stormWaterMessage.IsStartTimeAvailable)
            {
                ruebAdditionalEventInfo.Flags += 0x10;
            }

            if (stormWaterMessage.IsHighValueAvailable)
            {
                ruebAdditionalEventInfo.Flags += 0x20;
            }

            if (stormWaterMessage.IsAmountAvailable)
            {
                ruebAdditionalEventInfo.Flags += 0x40;
            }

            if (stormWaterMessage.IsTimspanAvailable)
            {
                ruebAdditionalEventInfo.Flags += 0x80;
            }

            if (stormWaterMessage.IsChannelNrAvailable)
            {
                ruebAdditionalEventInfo.Flags += 0x100;
            }

            // Unavailable values are written as zero or an empty string rather than copied, so a
            // zero here only means something together with its Flags bit. StartTime, however, is
            // copied even when IsStartTimeAvailable is false.
            ruebAdditionalEventInfo.ChannelNumber = stormWaterMessage.IsChannelNrAvailable ? stormWaterMessage.ChannelNr : 0;
            ruebAdditionalEventInfo.StartTime = stormWaterMessage.StartTime;
            // TimeSpan is cast to uint only after the availability check, so Duration is 0 when no
            // timespan is available.
            ruebAdditionalEventInfo.Duration = (uint)(stormWaterMessage.IsTimspanAvailable ? stormWaterMessage.TimeSpan : 0);
            ruebAdditionalEventInfo.HighValue = stormWaterMessage.IsHighValueAvailable ? stormWaterMessage.HighValue : 0.0f;
            ruebAdditionalEventInfo.HighValueDimension = stormWaterMessage.IsHighValueAvailable ? stormWaterMessage.HighValueDim : string.Empty;
            ruebAdditionalEventInfo.Amount = stormWaterMessage.IsAmountAvailable ? stormWaterMessage.Amount : 0.0;
            ruebAdditionalEventInfo.AmountDimension = stormWaterMessage.IsAmountAvailable ? stormWaterMessage.AmountDim : string.Empty;

            return ruebAdditionalEventInfo;
        }

        /// <summary>
        /// Create the additional event info from the MemographM Storm Water message.
        /// </summary>
        /// <param name="stormWaterMessage">MemographM Storm Water message.</param>
        /// <returns>AdditionalEventInfo.</returns>
        private static AdditionalEventInfo CreateAdditionalEventInfo(MemographM_RSG45RUEBMessage stormWaterMessage)
        {
            // Same flag layout as the MemographMRUEBMessage overload; the worked example there
            // applies here unchanged.
            AdditionalEventInfo ruebAdditionalEventInfo = new AdditionalEventInfo { Flags = (short)stormWaterMessage.DecimalPlaces };

            if (stormWaterMessage.IsStartTimeAvailable)
            {
                ruebAdditionalEventInfo.Flags += 0x10;
            }

            if (stormWaterMessage.IsHighValueAvailable)
            {
                ruebAdditionalEventInfo.Flags += 0x20;
            }

            if (stormWaterMessage.IsAmountAvailable)
            {
                ruebAdditionalEventInfo.Flags += 0x40;
            }

            if (stormWaterMessage.IsTimspanAvailable)
            {
                ruebAdditionalEventInfo.Flags += 0x80;
            }

            if (stormWaterMessage.IsChannelNrAvailable)
            {
                ruebAdditionalEventInfo.Flags += 0x100;
            }

            ruebAdditionalEventInfo.ChannelNumber = stormWaterMessage.IsChannelNrAvailable ? stormWaterMessage.ChannelNr : 0;
            ruebAdditionalEventInfo.StartTime = stormWaterMessage.StartTime;
            // Unlike the other overload, this one also copies the UTC offset of the start time,
            // and does so unconditionally, like StartTime.
            ruebAdditionalEventInfo.StartTimeOffset = stormWaterMessage.StartUTCOffset;
            ruebAdditionalEventInfo.Duration = (uint)(stormWaterMessage.IsTimspanAvailable ? stormWaterMessage.TimeSpan : 0);
            ruebAdditionalEventInfo.HighValue = stormWaterMessage.IsHighValueAvailable ? stormWaterMessage.HighValue : 0.0f;
            ruebAdditionalEventInfo.HighValueDimension = stormWaterMessage.IsHighValueAvailable ? stormWaterMessage.HighValueDim : string.Empty;
            ruebAdditionalEventInfo.Amount = stormWaterMessage.IsAmountAvailable ? stormWaterMessage.Amount : 0.0;
            ruebAdditionalEventInfo.AmountDimension = stormWaterMessage.IsAmountAvailable ? stormWaterMessage.AmountDim : string.Empty;

            return ruebAdditionalEventInfo;
        }


        /// <summary>
        /// Create the additional Calibration info from MemographM_RSG45CalibrationMessage.
        /// </summary>
        /// <param name="calibrationMessage">Current MemographM_RSG45CalibrationMessage.</param>
        /// <returns>Additional Calibration info.</returns>
        private static AdditionalCalibrationInfo CreateAdditionalCalibrationInfo(MemographM_RSG45CalibrationMessage calibrationMessage)
        {
            // This is a plain field-by-field copy. The three enum casts convert the message values
            // by their underlying number, and a C# enum cast does not check range, so a value the
            // target enum does not define passes through unchanged instead of failing.
            return new AdditionalCalibrationInfo
            {
                Decimal = calibrationMessage.Decimal,
                Adjustment = calibrationMessage.Adjustment,
                Status = (Jalvirio.Fdm.Common.Interfaces.BusinessEntities.CalibrationInfoValueStatus)calibrationMessage.Status,
                CalibrationId = calibrationMessage.CalibrationId,
                ReferenceTemperatur = calibrationMessage.ReferenceTemperatur,
                TemperatureUnit = (Jalvirio.Fdm.Common.Interfaces.BusinessEntities.CalibrationInfoUnitKeys)calibrationMessage.TemperatureUnit,
                Deviation = calibrationMessage.Deviation,
                LowerAllowedDeviationLimit = calibrationMessage.LowerAllowedDeviationLimit,
                OrderCode = calibrationMessage.OrderCode,
                MeasuredTemperatur = calibrationMessage.MeasuredTemperatur,
                OperationHour = calibrationMessage.OperationHour,
                Assessment = (Jalvirio.Fdm.Common.Interfaces.BusinessEntities.CalibrationInfoAssessmentKeys)calibrationMessage.Assessment,
                CertificateNumber = calibrationMessage.CertificateNumber,
                DeviceName = calibrationMessage.DeviceName,
                DeviceTag = calibrationMessage.DeviceTag,
                LowerWarningValue = calibrationMessage.LowerWarningValue,
                SerialNumber = calibrationMessage.SerialNumber,
                Uncertainty = calibrationMessage.Uncertainty,
                UpperAllowedDeviationLimit = calibrationMessage.UpperAllowedDeviationLimit,
                UpperWarningValue = calibrationMessage.UpperWarningValue,
                ExtendedOrderCode = calibrationMessage.ExtendedOrderCode,
                EhOrderNumber = calibrationMessage.EHOrderNumber,
                CustomerOrderNumber = calibrationMessage.CustomerOrderNumber,
                BuildInCeramicReference = calibrationMessage.BuildInCeramicReference,
            };
        }
    }
}
