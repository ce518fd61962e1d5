/*
 * Turns each kind of business entity (devices, configurations, channels, reports, events, batches,
 * calibration blocks, licenses and settings) into a flat byte sequence and reduces it to a 32-bit
 * checksum through Crc32.Compute. Every overload follows the same path: it appends selected
 * properties in a fixed order, with text as UTF-16 bytes and numbers through BitConverter, then
 * hashes the whole array at once and casts the result to Int32. The two private timestamp helpers
 * at the end are shared by every overload that hashes a DateTime, so each time is reduced to a
 * value that does not depend on its Kind before hashing. The class holds no state, so the
 * overloads are independent and can be called in any order.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;
    using Jalvirio.Fdm.Common.BusinessEntities.Linq;
    using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;


    /// <summary>
    /// Provides checksum calculation functions.
    /// </summary>
    /// <remarks>
    /// The checksum is calculated using the CRC32 algorithm.
    /// </remarks>
    public static class Checksum
    {
        #region Device

        /// <summary>
        /// Calculates checksum for the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>Checksum of the device.</returns>
        public static Int32 CalculateChecksum(IDevice device)
        {
            // Encoding.Unicode writes UTF-16 little-endian and GetBytes adds no byte order mark,
            // so "AB" contributes four bytes. GetBytes throws ArgumentNullException for a null
            // string, so every string property encoded in this method must be non-null, while an
            // empty string simply contributes no bytes.
            Encoding unicodeEncoding = Encoding.Unicode;
            // Values are appended with no length prefix or separator, so the checksum depends on
            // the exact order and byte width of every field; moving a line or changing a cast
            // width changes the result for unchanged data, and checksums computed before and after
            // such a change will not match.
            var byteList = new List<Byte>();
            byteList.AddRange(unicodeEncoding.GetBytes(device.Name));
            // Casting the enum to Int32 fixes its contribution at four bytes whatever the enum's
            // underlying type is.
            byteList.AddRange(BitConverter.GetBytes((Int32)device.DeviceType));
            byteList.AddRange(BitConverter.GetBytes(device.Subtype));
            byteList.AddRange(unicodeEncoding.GetBytes(device.SerialNumber));
            byteList.AddRange(unicodeEncoding.GetBytes(device.VersionNumber));
            // DataIntegrity is cast to Int16 and adds two bytes here and in most overloads below;
            // the channel overload is the exception and writes it as one byte.
            byteList.AddRange(BitConverter.GetBytes((Int16)device.DataIntegrity));
            byteList.AddRange(unicodeEncoding.GetBytes(device.OrderCode));
            byteList.AddRange(unicodeEncoding.GetBytes(device.OrderIdent));
            byteList.AddRange(unicodeEncoding.GetBytes(device.ProgramInformation));
            byteList.AddRange(unicodeEncoding.GetBytes(device.EnpVersion));
            byteList.AddRange(BitConverter.GetBytes(device.ManufacturerIdent));
            byteList.AddRange(BitConverter.GetBytes((Int32)device.Status));

            // BitConverter follows the host's byte order, so the numeric parts of the array are
            // little-endian on the usual x86 and x64 machines; the CRC is computed over the
            // finished array in one call.
            var crc32 = Crc32.Compute(byteList.ToArray());
            return (Int32)crc32;
        }

        #endregion

        #region Configuration

        /// <summary>
        /// Calculates checksum for the specified configuration.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <returns>Checksum of the configuration.</returns>
        public static Int32 CalculateChecksum(IConfiguration configuration)
        {
            // Same layout rules as the device overload: Tag as UTF-16 text (must be non-null),
            // then Number, the TimeZone and Flags enums widened to four bytes each, and a two-byte
            // DataIntegrity.
            Encoding unicodeEncoding = Encoding.Unicode;
            var byteList = new List<Byte>();
            byteList.AddRange(unicodeEncoding.GetBytes(configuration.Tag));
            byteList.AddRange(BitConverter.GetBytes(configuration.Number));
            byteList.AddRange(BitConverter.GetBytes((Int32)configuration.TimeZone));
            byteList.AddRange(BitConverter.GetBytes((Int32)configuration.Flags));
            byteList.AddRange(BitConverter.GetBytes((Int16)configuration.DataIntegrity));

            var crc32 = Crc32.Compute(byteList.ToArray());
            return (Int32)crc32;
        }

        #endregion

        #region Channel

        /// <summary>
        /// Calculates checksum for the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>Checksum of the channel.</returns>
        public static Int32 CalculateChecksum(IChannel channel)
        {
            Encoding unicodeEncoding = Encoding.Unicode;
            var byteList = new List<Byte>();

            // Analog or Digital
            if (channel.IsAnalog)
            {
                // The cast relies on IsAnalog agreeing with the runtime type; an object that
                // reports IsAnalog true but does not implement IAnalogChannel throws
                // InvalidCastException here.
                var analog = (IAnalogChannel)channel;
                byteList.AddRange(BitConverter.GetBytes(analog.ChannelNumber));
                byteList.AddRange(unicodeEncoding.GetBytes(analog.Tag));
                byteList.AddRange(unicodeEncoding.GetBytes(analog.MeasurementUnit));
                // The value type is truncated to its low byte in the default unchecked context, so
                // it always adds exactly one byte.
                byteList.Add((Byte)analog.AnalogValueType);
                byteList.AddRange(BitConverter.GetBytes(analog.IsIntegration));
                byteList.Add(analog.Precision);
                // In both channel branches DataIntegrity is truncated to a single byte instead of
                // the two-byte form used by the other overloads.
                byteList.Add((Byte)channel.DataIntegrity);
                // The analog branch returns from here, so the digital code below runs only when
                // IsAnalog is false.
                var crc32 = Crc32.Compute(byteList.ToArray());
                return (Int32)crc32;
            }

            // Reached only for non-analog channels; if the object does not implement
            // IDigitalChannel the cast throws InvalidCastException.
            var digital = (IDigitalChannel)channel;
            byteList.AddRange(BitConverter.GetBytes(digital.ChannelNumber));
            byteList.AddRange(unicodeEncoding.GetBytes(digital.Tag));
            // The high and low state texts are appended back to back and must both be non-null.
            byteList.AddRange(unicodeEncoding.GetBytes(digital.HighStateText));
            byteList.AddRange(unicodeEncoding.GetBytes(digital.LowStateText));
            byteList.AddRange(unicodeEncoding.GetBytes(digital.MeasurementUnit));
            // The digital value type is truncated to one byte, matching the analog branch's
            // handling of its value type.
            byteList.Add((Byte)digital.DigitalValueType);
            byteList.Add((Byte)digital.DataIntegrity);
            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region Report

        #region AnalogChannelReport

        /// <summary>
        /// Calculates checksum for the specified analog channel report.
        /// </summary>
        /// <param name="analogChannelReport">The AnalogChannelReport.</param>
        /// <returns>Checksum of the report.</returns>
        public static Int32 CalculateChecksum(IAnalogChannelReport analogChannelReport)
        {
            // Every report layout starts with the same header: start and stop time each followed
            // by its offset in ticks, the analysis kind widened to four bytes, the period in ticks
            // and one flag byte from DatabaseHelper.ReportFlagsToByte; the values specific to the
            // report type follow.
            var byteList = new List<Byte>();
            // TimestampToLong removes the DateTime Kind and any ticks below one millisecond, while
            // the offset is hashed separately, so each time and each offset add eight bytes.
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(analogChannelReport.StartTime)));
            byteList.AddRange(BitConverter.GetBytes(analogChannelReport.StartTimeOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(analogChannelReport.StopTime)));
            byteList.AddRange(BitConverter.GetBytes(analogChannelReport.StopTimeOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes((Int32)analogChannelReport.AnalysisKind));
            byteList.AddRange(BitConverter.GetBytes(analogChannelReport.TimePeriod.Ticks));
            // ReportFlagsToByte turns the additional-hour flag into exactly one byte, keeping the
            // header width fixed.
            byteList.Add(DatabaseHelper.ReportFlagsToByte(analogChannelReport.IsAdditionalHour));
            byteList.AddRange(BitConverter.GetBytes(analogChannelReport.Min));
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(analogChannelReport.MinTimestamp)));
            byteList.AddRange(BitConverter.GetBytes(analogChannelReport.MinTimestampOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes(analogChannelReport.Max));
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(analogChannelReport.MaxTimestamp)));
            byteList.AddRange(BitConverter.GetBytes(analogChannelReport.MaxTimestampOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes(analogChannelReport.Average));
            // State, limit and mode values are each truncated to one byte; the counter section
            // below repeats the same three-byte pattern.
            byteList.Add((Byte)analogChannelReport.ValueState);
            byteList.Add((Byte)analogChannelReport.ValueLimit);
            byteList.Add((Byte)analogChannelReport.ValueMode);
            byteList.AddRange(BitConverter.GetBytes(analogChannelReport.Counter));
            byteList.AddRange(BitConverter.GetBytes(analogChannelReport.TotalCounter));
            byteList.Add((Byte)analogChannelReport.CounterState);
            byteList.Add((Byte)analogChannelReport.CounterLimit);
            byteList.Add((Byte)analogChannelReport.CounterMode);
            // Precision and DataIntegrity are cast to Int16, so each adds two bytes at the end of
            // the report layout.
            byteList.AddRange(BitConverter.GetBytes((Int16)analogChannelReport.Precision));
            byteList.AddRange(BitConverter.GetBytes((Int16)analogChannelReport.DataIntegrity));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region DigitalChannelReport

        /// <summary>
        /// Calculates checksum for the specified digital channel report.
        /// </summary>
        /// <param name="digitalChannelReport">The DigitalChannelReport.</param>
        /// <returns>Checksum of the report.</returns>
        public static Int32 CalculateChecksum(IDigitalChannelReport digitalChannelReport)
        {
            // Same header as the analog report; the digital layout leaves out min, max and average
            // and keeps only the counter section.
            var byteList = new List<Byte>();
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(digitalChannelReport.StartTime)));
            byteList.AddRange(BitConverter.GetBytes(digitalChannelReport.StartTimeOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(digitalChannelReport.StopTime)));
            byteList.AddRange(BitConverter.GetBytes(digitalChannelReport.StopTimeOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes((Int32)digitalChannelReport.AnalysisKind));
            byteList.AddRange(BitConverter.GetBytes(digitalChannelReport.TimePeriod.Ticks));
            byteList.Add(DatabaseHelper.ReportFlagsToByte(digitalChannelReport.IsAdditionalHour));
            byteList.AddRange(BitConverter.GetBytes(digitalChannelReport.Counter));
            byteList.AddRange(BitConverter.GetBytes(digitalChannelReport.TotalCounter));
            byteList.Add((Byte)digitalChannelReport.CounterState);
            byteList.Add((Byte)digitalChannelReport.CounterLimit);
            byteList.Add((Byte)digitalChannelReport.CounterMode);
            byteList.AddRange(BitConverter.GetBytes((Int16)digitalChannelReport.Precision));
            byteList.AddRange(BitConverter.GetBytes((Int16)digitalChannelReport.DataIntegrity));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region ExternalWaterReport

        /// <summary>
        /// Calculates checksum for the specified external-water report.
        /// </summary>
        /// <param name="externalWaterReport">The ExternalWaterReport.</param>
        /// <returns>Checksum of the report.</returns>
        public static Int32 CalculateChecksum(IExternalWaterReport externalWaterReport)
        {
            var byteList = new List<Byte>();

            // After the shared header, external-water reports add only Amount, a one-byte State
            // and the two-byte DataIntegrity.
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(externalWaterReport.StartTime)));
            byteList.AddRange(BitConverter.GetBytes(externalWaterReport.StartTimeOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(externalWaterReport.StopTime)));
            byteList.AddRange(BitConverter.GetBytes(externalWaterReport.StopTimeOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes((Int32)externalWaterReport.AnalysisKind));
            byteList.AddRange(BitConverter.GetBytes(externalWaterReport.TimePeriod.Ticks));
            byteList.Add(DatabaseHelper.ReportFlagsToByte(externalWaterReport.IsAdditionalHour));
            byteList.AddRange(BitConverter.GetBytes(externalWaterReport.Amount));
            byteList.Add((Byte)externalWaterReport.State);
            byteList.AddRange(BitConverter.GetBytes((Int16)externalWaterReport.DataIntegrity));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region WasteWaterReport

        /// <summary>
        /// Calculates checksum for the specified waste-water report.
        /// </summary>
        /// <param name="wasteWaterReport">The WasteWaterReport.</param>
        /// <returns>Checksum of the report.</returns>
        public static Int32 CalculateChecksum(IWasteWaterReport wasteWaterReport)
        {
            var byteList = new List<Byte>();
            // Waste-water layout: the shared header, then min and max each with its timestamp and
            // offset ticks, then State as one byte; there is no average or counter section.
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(wasteWaterReport.StartTime)));
            byteList.AddRange(BitConverter.GetBytes(wasteWaterReport.StartTimeOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(wasteWaterReport.StopTime)));
            byteList.AddRange(BitConverter.GetBytes(wasteWaterReport.StopTimeOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes((Int32)wasteWaterReport.AnalysisKind));
            byteList.AddRange(BitConverter.GetBytes(wasteWaterReport.TimePeriod.Ticks));
            byteList.Add(DatabaseHelper.ReportFlagsToByte(wasteWaterReport.IsAdditionalHour));
            byteList.AddRange(BitConverter.GetBytes(wasteWaterReport.Min));
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(wasteWaterReport.MinTimestamp)));
            byteList.AddRange(BitConverter.GetBytes(wasteWaterReport.MinTimestampOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes(wasteWaterReport.Max));
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(wasteWaterReport.MaxTimestamp)));
            byteList.AddRange(BitConverter.GetBytes(wasteWaterReport.MaxTimestampOffset.Ticks));
            byteList.Add((Byte)wasteWaterReport.State);
            byteList.AddRange(BitConverter.GetBytes((Int16)wasteWaterReport.DataIntegrity));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #endregion

        #region Limit

        /// <summary>
        /// Calculates checksum for the specified limit.
        /// </summary>
        /// <param name="limit">The limit.</param>
        /// <returns>Checksum of the limit.</returns>
        public static Int32 CalculateChecksum(ILimit limit)
        {
            Encoding unicodeEncoding = Encoding.Unicode;
            var byteList = new List<Byte>();
            // Number comes first, then Mode cast to Int16 for two bytes, the Description text
            // (must be non-null) and a two-byte DataIntegrity.
            byteList.AddRange(BitConverter.GetBytes(limit.Number));
            byteList.AddRange(BitConverter.GetBytes((Int16)limit.Mode));
            byteList.AddRange(unicodeEncoding.GetBytes(limit.Description));
            byteList.AddRange(BitConverter.GetBytes((Int16)limit.DataIntegrity));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region AlarmReport

        /// <summary>
        /// Calculates checksum for the specified alarm report.
        /// </summary>
        /// <param name="alarmReport">The alarm report.</param>
        /// <returns>Checksum of the report.</returns>
        public static Int32 CalculateChecksum(IAlarmReport alarmReport)
        {
            var byteList = new List<Byte>();
            // Alarm reports hash the shared report header followed only by FailureCount,
            // FailureDuration and DataIntegrity.
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(alarmReport.StartTime)));
            byteList.AddRange(BitConverter.GetBytes(alarmReport.StartTimeOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(alarmReport.StopTime)));
            byteList.AddRange(BitConverter.GetBytes(alarmReport.StopTimeOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes((Int32)alarmReport.AnalysisKind));
            byteList.AddRange(BitConverter.GetBytes(alarmReport.TimePeriod.Ticks));
            byteList.Add(DatabaseHelper.ReportFlagsToByte(alarmReport.IsAdditionalHour));
            byteList.AddRange(BitConverter.GetBytes(alarmReport.FailureCount));
            byteList.AddRange(BitConverter.GetBytes(alarmReport.FailureDuration));
            byteList.AddRange(BitConverter.GetBytes((Int16)alarmReport.DataIntegrity));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region DeviceEvent

        /// <summary>
        /// Calculates checksum for the specified device event.
        /// </summary>
        /// <param name="deviceEvent">The device event.</param>
        /// <returns>Checksum of the device event.</returns>
        public static Int32 CalculateChecksum(IDeviceEvent deviceEvent)
        {
            Encoding unicodeEncoding = Encoding.Unicode;
            var byteList = new List<Byte>();
            // The event time goes through TimestampToLong and its offset is hashed as ticks, as in
            // the report overloads.
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(deviceEvent.TimeStamp)));
            byteList.AddRange(BitConverter.GetBytes(deviceEvent.TimeStampOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes((Int16)deviceEvent.SeqNumber));
            // EventCategory is truncated to one byte and then widened to Int16, so it always adds
            // two bytes whose high byte is zero; on a little-endian host a category with low byte
            // 0x05 adds 05 00.
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)deviceEvent.EventCategory));
            // EventText is encoded without a null check and must be non-null.
            byteList.AddRange(unicodeEncoding.GetBytes(deviceEvent.EventText));
            byteList.Add((Byte)deviceEvent.Flags);
            // User fields are hashed only when user administration is enabled and both the id and
            // the name are non-empty; if either is null or empty neither is hashed, so an event
            // carrying only a user id gets the same checksum as one with no user data. The checks
            // also keep GetBytes from receiving null.
            if (deviceEvent.IsUserAdministrationEnabled && !string.IsNullOrEmpty(deviceEvent.UserId) && !string.IsNullOrEmpty(deviceEvent.UserName))
            {
                byteList.AddRange(unicodeEncoding.GetBytes(deviceEvent.UserId));
                byteList.AddRange(unicodeEncoding.GetBytes(deviceEvent.UserName));
            }

            // DataIntegrity follows the optional user block, so its position in the byte array
            // depends on whether that block was added.
            byteList.AddRange(BitConverter.GetBytes((Int16)deviceEvent.DataIntegrity));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region AdditionalEventInfo

        /// <summary>
        /// Calculates checksum for the specified additional event info.
        /// </summary>
        /// <param name="additionalEventInfo">The additional event info.</param>
        /// <returns>Checksum of the additional event info.</returns>
        public static Int32 CalculateChecksum(IAdditionalEventInfo additionalEventInfo)
        {
            // This layout has no report header: the flags and channel number come first, and each
            // dimension text is appended right after the value it belongs to.
            var unicodeEncoding = Encoding.Unicode;
            var byteList = new List<Byte>();
            byteList.AddRange(BitConverter.GetBytes(additionalEventInfo.Flags));
            byteList.AddRange(BitConverter.GetBytes(additionalEventInfo.ChannelNumber));
            // The start time is reduced through TimestampToLong and followed by its offset ticks.
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(additionalEventInfo.StartTime)));
            byteList.AddRange(BitConverter.GetBytes(additionalEventInfo.StartTimeOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes(additionalEventInfo.Duration));
            byteList.AddRange(BitConverter.GetBytes(additionalEventInfo.HighValue));
            // HighValueDimension and AmountDimension are encoded without null checks and must be
            // non-null.
            byteList.AddRange(unicodeEncoding.GetBytes(additionalEventInfo.HighValueDimension));
            byteList.AddRange(BitConverter.GetBytes(additionalEventInfo.Amount));
            byteList.AddRange(unicodeEncoding.GetBytes(additionalEventInfo.AmountDimension));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region AdditionalCalibrationInfo

        /// <summary>
        /// Calculates checksum for the specified additional calibration info.
        /// </summary>
        /// <param name="additionalCalibrationInfo">The additional calibration info.</param>
        /// <returns>Checksum of the additional calibration info.</returns>
        public static Int32 CalculateChecksum(IAdditionalCalibrationInfo additionalCalibrationInfo)
        {
            var unicodeEncoding = Encoding.Unicode;
            var byteList = new List<Byte>();
            // The four leading strings are encoded without a null check, so each must be at least
            // an empty string.
            byteList.AddRange(unicodeEncoding.GetBytes(additionalCalibrationInfo.DeviceTag));
            byteList.AddRange(unicodeEncoding.GetBytes(additionalCalibrationInfo.SerialNumber));
            byteList.AddRange(unicodeEncoding.GetBytes(additionalCalibrationInfo.DeviceName));
            byteList.AddRange(unicodeEncoding.GetBytes(additionalCalibrationInfo.OrderCode));
            // The temperature unit is widened to four bytes, while Decimal on the next line is
            // added as one raw byte.
            byteList.AddRange(BitConverter.GetBytes((Int32)additionalCalibrationInfo.TemperatureUnit));
            byteList.Add(additionalCalibrationInfo.Decimal);
            byteList.AddRange(BitConverter.GetBytes(additionalCalibrationInfo.OperationHour));
            byteList.AddRange(BitConverter.GetBytes(additionalCalibrationInfo.ReferenceTemperatur));
            byteList.AddRange(BitConverter.GetBytes(additionalCalibrationInfo.MeasuredTemperatur));
            byteList.AddRange(BitConverter.GetBytes(additionalCalibrationInfo.Deviation));
            byteList.AddRange(BitConverter.GetBytes(additionalCalibrationInfo.Uncertainty));
            byteList.AddRange(BitConverter.GetBytes(additionalCalibrationInfo.Adjustment));
            byteList.AddRange(BitConverter.GetBytes(additionalCalibrationInfo.LowerAllowedDeviationLimit));
            byteList.AddRange(BitConverter.GetBytes(additionalCalibrationInfo.UpperAllowedDeviationLimit));
            byteList.AddRange(BitConverter.GetBytes(additionalCalibrationInfo.LowerWarningValue));
            byteList.AddRange(BitConverter.GetBytes(additionalCalibrationInfo.UpperWarningValue));
            // Assessment and Status are enums widened to Int32, so each adds four bytes regardless
            // of its underlying type.
            byteList.AddRange(BitConverter.GetBytes((Int32)additionalCalibrationInfo.Assessment));
            byteList.AddRange(BitConverter.GetBytes(additionalCalibrationInfo.CalibrationId));
            byteList.AddRange(BitConverter.GetBytes((Int32)additionalCalibrationInfo.Status));
            // CertificateNumber is still required to be non-null; only the four strings after it
            // are optional.
            byteList.AddRange(unicodeEncoding.GetBytes(additionalCalibrationInfo.CertificateNumber));

            // Each optional string is skipped when null or empty; since an empty string would add
            // no bytes anyway, the guard's effect is that a null value is accepted instead of
            // throwing in GetBytes.
            if (!string.IsNullOrEmpty(additionalCalibrationInfo.ExtendedOrderCode))
            {
                byteList.AddRange(unicodeEncoding.GetBytes(additionalCalibrationInfo.ExtendedOrderCode));
            }

            if (!string.IsNullOrEmpty(additionalCalibrationInfo.EhOrderNumber))
            {
                byteList.AddRange(unicodeEncoding.GetBytes(additionalCalibrationInfo.EhOrderNumber));
            }

            if (!string.IsNullOrEmpty(additionalCalibrationInfo.CustomerOrderNumber))
            {
                byteList.AddRange(unicodeEncoding.GetBytes(additionalCalibrationInfo.CustomerOrderNumber));
            }

            if (!string.IsNullOrEmpty(additionalCalibrationInfo.BuildInCeramicReference))
            {
                byteList.AddRange(unicodeEncoding.GetBytes(additionalCalibrationInfo.BuildInCeramicReference));
            }

            // The optional strings are appended in a fixed order after all required fields, so the
            // required part of the layout is the same whether or not they are present.
            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region BatchSetting

        /// <summary>
        /// Calculates checksum for the specified batch setting.
        /// </summary>
        /// <param name="batchSetting">The batch setting.</param>
        /// <returns>Checksum of the batch setting.</returns>
        public static Int32 CalculateChecksum(IBatchSetting batchSetting)
        {
            Encoding unicodeEncoding = Encoding.Unicode;
            var byteList = new List<Byte>();
            // Layout is Number, the Description text (must be non-null), Flags, then a two-byte
            // DataIntegrity.
            byteList.AddRange(BitConverter.GetBytes(batchSetting.Number));
            byteList.AddRange(unicodeEncoding.GetBytes(batchSetting.Description));
            byteList.AddRange(BitConverter.GetBytes(batchSetting.Flags));
            byteList.AddRange(BitConverter.GetBytes((Int16)batchSetting.DataIntegrity));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region Batch

        /// <summary>
        /// Calculates checksum for the specified batch.
        /// </summary>
        /// <param name="batch">The batch.</param>
        /// <returns>Checksum of the batch.</returns>
        public static Int32 CalculateChecksum(IBatch batch)
        {
            Encoding unicodeEncoding = Encoding.Unicode;
            var byteList = new List<Byte>();
            // Batches use the same report header as the report overloads before their own text
            // fields.
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(batch.StartTime)));
            byteList.AddRange(BitConverter.GetBytes(batch.StartTimeOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(batch.StopTime)));
            byteList.AddRange(BitConverter.GetBytes(batch.StopTimeOffset.Ticks));
            byteList.AddRange(BitConverter.GetBytes((Int32)batch.AnalysisKind));
            byteList.AddRange(BitConverter.GetBytes(batch.TimePeriod.Ticks));
            byteList.Add(DatabaseHelper.ReportFlagsToByte(batch.IsAdditionalHour));
            // Description, Name and BatchNumber are appended back to back as UTF-16 text with no
            // separators.
            byteList.AddRange(unicodeEncoding.GetBytes(batch.Description));
            byteList.AddRange(unicodeEncoding.GetBytes(batch.Name));
            byteList.AddRange(unicodeEncoding.GetBytes(batch.BatchNumber));
            // Flag is added as one raw byte between the batch number and the user fields.
            byteList.Add(batch.Flag);
            // The start and stop user ids and names are encoded without null checks, so each must
            // be at least an empty string even when no user was recorded.
            byteList.AddRange(unicodeEncoding.GetBytes(batch.StartUserId));
            byteList.AddRange(unicodeEncoding.GetBytes(batch.StartUserName));
            byteList.AddRange(unicodeEncoding.GetBytes(batch.StopUserId));
            byteList.AddRange(unicodeEncoding.GetBytes(batch.StopUserName));
            byteList.AddRange(BitConverter.GetBytes((Int16)batch.DataIntegrity));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region Blob

        /// <summary>
        /// Calculates checksum for the specified blob.
        /// </summary>
        /// <param name="blob">The blob.</param>
        /// <returns>Checksum of the blob.</returns>
        public static Int32 CalculateChecksum(IBlob blob)
        {
            // The blob's Values are hashed on their own, with no other fields around them.
            return (Int32)Crc32.Compute(blob.Values);
        }

        #endregion

        #region AuditTrailEvent

        /// <summary>
        /// Calculates checksum for the specified audit-trail event.
        /// </summary>
        /// <param name="auditTrailEvent">The audit-trail event.</param>
        /// <returns>Checksum of the audit-trail event.</returns>
        public static Int32 CalculateChecksum(IAuditTrailEvent auditTrailEvent)
        {
            // new UnicodeEncoding() also encodes little-endian, and GetBytes emits no byte order
            // mark, so this gives the same bytes as the Encoding.Unicode used in the earlier
            // overloads.
            var unicodeEncoding = new UnicodeEncoding();
            var byteList = new List<Byte>();
            // Only the timestamp is hashed here; unlike reports and device events, no offset ticks
            // follow it.
            byteList.AddRange(BitConverter.GetBytes(TimestampToLong(auditTrailEvent.TimeStamp)));
            byteList.Add((Byte)auditTrailEvent.Category);
            byteList.AddRange(BitConverter.GetBytes(auditTrailEvent.EventId));
            byteList.AddRange(unicodeEncoding.GetBytes(auditTrailEvent.Text));
            byteList.AddRange(unicodeEncoding.GetBytes(auditTrailEvent.UserId));
            byteList.AddRange(unicodeEncoding.GetBytes(auditTrailEvent.UserName));
            // Flags is cut to its low byte and widened to two bytes for hashing; the bit tests
            // below still read the full value.
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)auditTrailEvent.Flags));
            byteList.AddRange(BitConverter.GetBytes((Int16)auditTrailEvent.DataIntegrity));
            // Each test passes only when every bit of the named flag is set in Flags; for a flag
            // value of 4, Flags of 6 passes and Flags of 2 does not.
            var hasDeviceId = ((int)auditTrailEvent.Flags & (int)AuditTrailEventFlags.DeviceId) == (int)AuditTrailEventFlags.DeviceId;
            var hasConfigurationId = ((int)auditTrailEvent.Flags & (int)AuditTrailEventFlags.ConfigurationId) == (int)AuditTrailEventFlags.ConfigurationId;
            // The id is appended after DataIntegrity only when either flag is set, so events with
            // neither flag hash the same whatever DeviceOrConfigurationId holds.
            if (hasDeviceId || hasConfigurationId)
            {
                byteList.AddRange(BitConverter.GetBytes(auditTrailEvent.DeviceOrConfigurationId));
            }

            var crc32 = Crc32.Compute(byteList.ToArray());
            return (Int32)crc32;
        }

        #endregion

        #region AnalogChannelReportBatch

        /// <summary>
        /// Calculates checksum for the specified AnalogChannelReportBatch.
        /// </summary>
        /// <param name="reportBatch">The AnalogChannelReportBatch.</param>
        /// <returns>Checksum of the AnalogChannelReportBatch.</returns>
        public static Int32 CalculateChecksum(IAnalogChannelReportBatch reportBatch)
        {
            // BatchName must be non-null; BatchNumber follows, then Status and DataIntegrity, each
            // cast to Int16 for two bytes.
            var unicodeEncoding = new UnicodeEncoding();
            var byteList = new List<Byte>();
            byteList.AddRange(unicodeEncoding.GetBytes(reportBatch.BatchName));
            byteList.AddRange(BitConverter.GetBytes(reportBatch.BatchNumber));
            byteList.AddRange(BitConverter.GetBytes((Int16)reportBatch.Status));
            byteList.AddRange(BitConverter.GetBytes((Int16)reportBatch.DataIntegrity));

            var crc32 = Crc32.Compute(byteList.ToArray());
            return (Int32)crc32;
        }

        #endregion

        #region CalDataSetBlock

        /// <summary>
        /// Calculates the checksum for the given <see cref="ICalDataSetBlock"/>.
        /// </summary>
        /// <param name="calDataSetBlock">The <see cref="ICalDataSetBlock"/> to calculate checksum for.</param>
        /// <returns>A checksum.</returns>
        public static Int32 CalculateChecksum(ICalDataSetBlock calDataSetBlock)
        {
            var unicodeEncoding = new UnicodeEncoding();
            var byteList = new List<Byte>();
            // Unit enums are truncated to one byte and widened to two, while precision values are
            // added as a single byte; the calibration block overloads below repeat this pattern.
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)calDataSetBlock.DataSetGuiUnit));
            byteList.Add(calDataSetBlock.DataSetPrecision);
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)calDataSetBlock.DataSetUnit));
            // SampleName comes last and must be non-null.
            byteList.AddRange(unicodeEncoding.GetBytes(calDataSetBlock.SampleName));

            var crc32 = Crc32.Compute(byteList.ToArray());
            return (Int32)crc32;
        }

        #endregion

        #region AnalyzerCalAdditionalInfoBlock

        /// <summary>
        /// Calculates the checksum for the given <see cref="IAnalyzerCalAdditionalInfoBlock"/>.
        /// </summary>
        /// <param name="additionalBlock">The <see cref="IAnalyzerCalAdditionalInfoBlock"/> to calculate checksum for.</param>
        /// <returns>A checksum.</returns>
        public static Int32 CalculateChecksum(IAnalyzerCalAdditionalInfoBlock additionalBlock)
        {
            var unicodeEncoding = new UnicodeEncoding();
            var byteList = new List<Byte>();
            // Only one of two layouts is hashed: text blocks hash TextualInformation alone and
            // other blocks hash only the counter fields, so changing the fields of the unused
            // layout leaves the checksum unchanged.
            if (additionalBlock.IsTextInfo)
            {
                // TextualInformation must be non-null whenever IsTextInfo is true.
                byteList.AddRange(unicodeEncoding.GetBytes(additionalBlock.TextualInformation));
            }
            else
            {
                // The counter value is followed by its unit and GUI unit at two bytes each and a
                // one-byte precision.
                byteList.AddRange(BitConverter.GetBytes(additionalBlock.CounterValue));
                byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)additionalBlock.CounterValueUnit));
                byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)additionalBlock.CounterValueGuiUnit));
                byteList.Add(additionalBlock.CounterValueGuiPrecision);
            }

            var crc32 = Crc32.Compute(byteList.ToArray());
            return (Int32)crc32;
        }

        #endregion

        #region AnalyzerCalPointBlock

        /// <summary>
        /// Calculates the checksum for the given <see cref="IAnalyzerCalPointBlock"/>.
        /// </summary>
        /// <param name="pointBlock">The <see cref="IAnalyzerCalPointBlock"/> to calculate checksum for.</param>
        /// <returns>A checksum.</returns>
        public static Int32 CalculateChecksum(IAnalyzerCalPointBlock pointBlock)
        {
            var byteList = new List<Byte>();
            // Measurement fields come before nominal fields, each group in the order value, unit,
            // GUI unit, one-byte precision.
            byteList.AddRange(BitConverter.GetBytes(pointBlock.MeasurementValue));
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)pointBlock.MeasurementValueUnit));
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)pointBlock.MeasurementValueGuiUnit));
            byteList.Add(pointBlock.MeasurementValuePrecision);
            byteList.AddRange(BitConverter.GetBytes(pointBlock.NominalValue));
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)pointBlock.NominialValueUnit));
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)pointBlock.NominalValueGuiUnit));
            byteList.Add(pointBlock.NominalValuePrecision);

            var crc32 = Crc32.Compute(byteList.ToArray());
            return (Int32)crc32;
        }

        #endregion

        #region CalStandardAdditionBlock

        /// <summary>
        /// Calculates the checksum for the given <see cref="ICalStandardAdditionBlock"/>.
        /// </summary>
        /// <param name="calStandardAdditionBlock">The <see cref="ICalStandardAdditionBlock"/> to calculate checksum for.</param>
        /// <returns>A checksum.</returns>
        public static Int32 CalculateChecksum(ICalStandardAdditionBlock calStandardAdditionBlock)
        {
            var byteList = new List<Byte>();
            // The concentration group is value, GUI unit, one-byte precision, then unit.
            byteList.AddRange(BitConverter.GetBytes(calStandardAdditionBlock.StandardConcentration));
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)calStandardAdditionBlock.StandardConcentrationGuiUnit));
            byteList.Add(calStandardAdditionBlock.StandardConcentrationPrecision);
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)calStandardAdditionBlock.StandardConcentrationUnit));
            byteList.AddRange(BitConverter.GetBytes(calStandardAdditionBlock.Volume));
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)calStandardAdditionBlock.VolumeGuiUnit));
            // Unlike the concentration precision, VolumePrecision is cast to Int16 and adds two
            // bytes.
            byteList.AddRange(BitConverter.GetBytes((Int16)calStandardAdditionBlock.VolumePrecision));
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)calStandardAdditionBlock.VolumeUnit));

            var crc32 = Crc32.Compute(byteList.ToArray());
            return (Int32)crc32;
        }

        #endregion

        #region CalSampleBlock

        /// <summary>
        /// Calculates the checksum for the given <see cref="ICalSampleBlock"/>.
        /// </summary>
        /// <param name="calSampleBlock">The <see cref="ICalSampleBlock"/> to calculate checksum for.</param>
        /// <returns>A checksum.</returns>
        public static Int32 CalculateChecksum(ICalSampleBlock calSampleBlock)
        {
            var byteList = new List<Byte>();
            // Each group here is ordered value, GUI unit, precision, unit, which differs from the
            // point block's value, unit, GUI unit, precision.
            byteList.AddRange(BitConverter.GetBytes(calSampleBlock.InstantaneousValue));
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)calSampleBlock.InstantaneousValueGuiUnit));
            byteList.Add(calSampleBlock.InstantaneousValuePrecision);
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)calSampleBlock.InstantaneousValueUnit));
            byteList.AddRange(BitConverter.GetBytes(calSampleBlock.NominalValue));
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)calSampleBlock.NominalValueGuiUnit));
            byteList.Add(calSampleBlock.NominalValuePrecision);
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)calSampleBlock.NominalValueUnit));

            var crc32 = Crc32.Compute(byteList.ToArray());
            return (Int32)crc32;
        }

        #endregion

        #region Feature

        /// <summary>
        /// Calculates the checksum for the specified feature.
        /// </summary>
        /// <param name="machineId">The machine id.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <param name="expirationDate">The expiration date.</param>
        /// <returns>The calculated checksum.</returns>
        public static Int32 CalculateChecksum(String machineId, String serialNumber, DateTime expirationDate)
        {
            // Both strings must be non-null; the expiration is hashed without milliseconds, so
            // expirations at 23:59:59.000 and 23:59:59.750 on the same day produce the same
            // checksum.
            var byteList = new List<Byte>();
            var unicodeEncoding = new UnicodeEncoding();
            byteList.AddRange(unicodeEncoding.GetBytes(machineId));
            byteList.AddRange(unicodeEncoding.GetBytes(serialNumber));
            byteList.AddRange(BitConverter.GetBytes(TimestampToLongWithoutMilliseconds(expirationDate)));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region UserSetting

        /// <summary>
        /// Calculates checksum for the specified setting.
        /// </summary>
        /// <param name="settingKey">The setting key.</param>
        /// <param name="settingValue">The setting value.</param>
        /// <returns>The checksum of the specified arguments.</returns>
        public static Int32 CalculateChecksum(String settingKey, String settingValue)
        {
            // settingKey must be non-null.
            var byteList = new List<Byte>();
            var unicodeEncoding = new UnicodeEncoding();
            byteList.AddRange(unicodeEncoding.GetBytes(settingKey));
            // A null value is hashed as an empty string, so null and "" give the same checksum for
            // the same key.
            byteList.AddRange(unicodeEncoding.GetBytes(settingValue ?? String.Empty));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region UserAdministrationSettings

        /// <summary>
        /// Calculates the checksum for given user admin settings.
        /// </summary>
        /// <param name="userAdminSettings">The user admin settings.</param>
        /// <returns>The calculated checksum.</returns>
        public static Int32 CalculateChecksum(IUserAdminSettings userAdminSettings)
        {
            var byteList = new List<Byte>();
            // MaxRetries and Expiration are truncated to one byte and widened to two.
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)userAdminSettings.MaxRetries));
            byteList.AddRange(BitConverter.GetBytes((Int16)(Byte)userAdminSettings.Expiration));
            // MinimumLength, MaxDifferentPasswords and AuthenticationMode are cast to Int16; the
            // remaining values go through BitConverter at their declared widths.
            byteList.AddRange(BitConverter.GetBytes((Int16)userAdminSettings.MinimumLength));
            byteList.AddRange(BitConverter.GetBytes(userAdminSettings.RequiresNumbers));
            byteList.AddRange(BitConverter.GetBytes(userAdminSettings.RequiresUpperLowerCase));
            byteList.AddRange(BitConverter.GetBytes(userAdminSettings.RequiresSpecialCharacters));
            byteList.AddRange(BitConverter.GetBytes((Int16)userAdminSettings.MaxDifferentPasswords));
            byteList.AddRange(BitConverter.GetBytes(userAdminSettings.Enabled));
            byteList.AddRange(BitConverter.GetBytes(userAdminSettings.Fda21Enabled));
            byteList.AddRange(BitConverter.GetBytes((Int16)userAdminSettings.AuthenticationMode));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region ILicenseContainer

        /// <summary>
        /// Calculates the checksum for the specified feature.
        /// </summary>
        /// <param name="licenseContainer">The license container.</param>
        /// <returns>The calculated checksum.</returns>
        public static Int32 CalculateChecksum(ILicenseContainer licenseContainer)
        {
            // SoftwareId and HostName are encoded without null checks and must be non-null.
            var byteList = new List<Byte>();
            var unicodeEncoding = new UnicodeEncoding();
            byteList.AddRange(unicodeEncoding.GetBytes(licenseContainer.SoftwareId));
            byteList.AddRange(unicodeEncoding.GetBytes(licenseContainer.HostName));
            byteList.AddRange(BitConverter.GetBytes(licenseContainer.Quantity));
            byteList.AddRange(BitConverter.GetBytes(licenseContainer.ReportingQuantity));
            // LastUpdated is hashed without milliseconds through
            // TimestampToLongWithoutMilliseconds.
            byteList.AddRange(BitConverter.GetBytes(TimestampToLongWithoutMilliseconds(licenseContainer.LastUpdated)));
            // Feature is truncated to a single byte.
            byteList.Add((Byte)licenseContainer.Feature);
            // LicenseName, SerialNumber and Licensee treat null as empty, so a null and an empty
            // value give the same checksum.
            byteList.AddRange(unicodeEncoding.GetBytes(licenseContainer.LicenseName ?? String.Empty));
            byteList.AddRange(unicodeEncoding.GetBytes(licenseContainer.SerialNumber ?? String.Empty));
            byteList.AddRange(unicodeEncoding.GetBytes(licenseContainer.Licensee ?? String.Empty));
            byteList.AddRange(BitConverter.GetBytes(licenseContainer.FinancialSoftwareType));
            byteList.AddRange(BitConverter.GetBytes(licenseContainer.SoftwareUserClass));
            byteList.AddRange(BitConverter.GetBytes(licenseContainer.UsageRights));
            byteList.AddRange(BitConverter.GetBytes(licenseContainer.SoftwareUsagePeriod));
            // UsagePeriodEnd is nullable; when it is null nothing is appended, otherwise its value
            // without milliseconds is added as the last eight bytes.
            if (licenseContainer.UsagePeriodEnd != null)
            {
                byteList.AddRange(BitConverter.GetBytes(TimestampToLongWithoutMilliseconds((DateTime)licenseContainer.UsagePeriodEnd)));
            }

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region ILicenseRequest

        /// <summary>
        /// Calculates the checksum for the specified license request.
        /// </summary>
        /// <param name="container">The container representation.</param>
        /// <param name="hostName">The host name to be checked.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="product">The product to be checked.</param>
        /// <param name="lastUpdated">The last updated.</param>
        /// <returns>The calculated checksum.</returns>
        public static Int32 CalculateChecksum(ILicenseContainer container, String hostName, String userName, Product product, DateTime lastUpdated)
        {
            // Combines the container's SoftwareId and quantities with the caller's host and user
            // names, the product as one byte and the last-updated time without milliseconds; the
            // container's own HostName is not part of this checksum.
            var byteList = new List<Byte>();
            var unicodeEncoding = new UnicodeEncoding();
            byteList.AddRange(unicodeEncoding.GetBytes(container.SoftwareId));
            byteList.AddRange(BitConverter.GetBytes(container.Quantity));
            byteList.AddRange(BitConverter.GetBytes(container.ReportingQuantity));
            // hostName and userName come from the caller, not the container, and must be non-null.
            byteList.AddRange(unicodeEncoding.GetBytes(hostName));
            byteList.AddRange(unicodeEncoding.GetBytes(userName));
            byteList.Add((Byte)product);
            byteList.AddRange(BitConverter.GetBytes(TimestampToLongWithoutMilliseconds(lastUpdated)));

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        /// <summary>
        /// Calculates the checksum for the specified license container.
        /// </summary>
        /// <param name="container">The container representation.</param>
        /// <param name="databaseId">The database identifier.</param>
        /// <returns>The calculated checksum.</returns>
        public static Int32 CalculateChecksum(IEnumerable<ILicenseContainer> container, Guid databaseId)
        {
            // This overload hashes a whole set of containers together with the database they
            // belong to.
            var byteList = new List<Byte>();
            var unicodeEncoding = new UnicodeEncoding();

            // The database id's 16 bytes come first, so the same set of containers yields
            // different checksums for different databases.
            byteList.AddRange(databaseId.ToByteArray());

            var sorted = container.ToList();
            // Sorting by SoftwareId, ordinal and ignoring case, makes the result independent of
            // the input's enumeration order; ids "b" and "A" are hashed as "A" then "b". List.Sort
            // is not a stable sort, so entries whose ids compare equal have no guaranteed relative
            // order.
            sorted.Sort((a, b) => String.Compare(a.SoftwareId, b.SoftwareId, StringComparison.OrdinalIgnoreCase));

            foreach (var entry in sorted)
            {
                // Only the id, host name and the two quantities of each entry are hashed; other
                // container fields do not affect this checksum.
                byteList.AddRange(unicodeEncoding.GetBytes(entry.SoftwareId));
                byteList.AddRange(unicodeEncoding.GetBytes(entry.HostName));
                byteList.AddRange(BitConverter.GetBytes(entry.Quantity));
                byteList.AddRange(BitConverter.GetBytes(entry.ReportingQuantity));
            }

            var checksum = Crc32.Compute(byteList.ToArray());
            return (Int32)checksum;
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Converts timestamp to long.
        /// </summary>
        /// <param name="timestamp">The DateTime.</param>
        /// <returns>The timestamp as long.</returns>
        private static Int64 TimestampToLong(DateTime timestamp)
        {
            // Timestamp without time zone
            var withoutTimeZone = new DateTime(timestamp.Year, timestamp.Month, timestamp.Day, timestamp.Hour, timestamp.Minute, timestamp.Second, timestamp.Millisecond);
            // Rebuilding the DateTime from its components gives Kind Unspecified and drops ticks
            // below one millisecond, so ToBinary returns the plain tick count rather than a Local
            // encoding that depends on the machine's time zone. For example 10:15:30.1234567 is
            // hashed as 10:15:30.123, and a Utc and a Local value with the same wall-clock reading
            // give the same number.
            return withoutTimeZone.ToBinary();
        }

        /// <summary>
        /// Converts timestamp to long and ignores milliseconds.
        /// </summary>
        /// <param name="timestamp">The DateTime.</param>
        /// <returns>The timestamp as long.</returns>
        private static Int64 TimestampToLongWithoutMilliseconds(DateTime timestamp)
        {
            // Timestamp without time zone
            var withoutTimeZoneAndMilliSeconds = new DateTime(timestamp.Year, timestamp.Month, timestamp.Day, timestamp.Hour, timestamp.Minute, timestamp.Second);
            // Works like TimestampToLong but also drops milliseconds, so 10:15:30.999 and
            // 10:15:30.000 give the same value; the feature and license overloads use this form.
            return withoutTimeZoneAndMilliSeconds.ToBinary();
        }

        #endregion
    }
}
