namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Text;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    /// <summary>
    /// Conversions between the business entities and the column values the database adapters store.
    /// </summary>
    public static class DatabaseHelper
    {
        /// <summary>Value of the channel type column for an analog channel.</summary>
        private const byte AnalogChannelType = 0;

        /// <summary>Value of the channel type column for a digital channel.</summary>
        private const byte DigitalChannelType = 1;

        /// <summary>Bit of the report flags column that marks the additional hour (end of daylight saving time).</summary>
        private const byte AdditionalHourFlag = 0x01;

        public static int FloatToInt(float value)
        {
            return BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
        }

        public static float IntToFloat(int value)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(value), 0);
        }

        public static long DoubleToLong(double value)
        {
            return BitConverter.DoubleToInt64Bits(value);
        }

        public static double LongToDouble(long value)
        {
            return BitConverter.Int64BitsToDouble(value);
        }

        public static long DateTimeToLong(DateTime value)
        {
            return value.Ticks;
        }

        public static DateTime LongToDateTime(long value)
        {
            return new DateTime(value);
        }

        public static bool ByteToBool(byte value)
        {
            return value != 0;
        }

        public static byte BoolToByte(bool value)
        {
            return value ? (byte)1 : (byte)0;
        }

        public static byte ReportFlagsToByte(bool isAdditionalHour)
        {
            return isAdditionalHour ? AdditionalHourFlag : (byte)0;
        }

        public static bool IsAdditionalHour(byte flags)
        {
            return (flags & AdditionalHourFlag) != 0;
        }

        public static byte GetChannelType(IChannel channel)
        {
            return channel.IsAnalog ? AnalogChannelType : DigitalChannelType;
        }

        public static bool IsAnalogChannel(byte channelType)
        {
            return channelType == AnalogChannelType;
        }

        /// <summary>
        /// Finds the channel of the configuration that stands for the given channel (same kind and number).
        /// </summary>
        public static IChannel SearchCompatibleChannel(IConfiguration configuration, IChannel channel)
        {
            foreach (IChannel candidate in configuration.Channels)
            {
                if (candidate.IsAnalog == channel.IsAnalog && candidate.ChannelNumber == channel.ChannelNumber)
                {
                    return candidate;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the reports of one analysis kind that the layer holds for a channel after the given report id.
        /// </summary>
        public static DatabaseResultList<IReportBase> GetReportsForChannel(IMeasurementDatabaseLayer layer, IConfiguration configuration, IChannel channel, long reportStopId, int maxResults, AnalysisType analysisType)
        {
            var reports = new List<IReportBase>();
            bool isChecksumValid;
            if (channel.IsAnalog)
            {
                var channelReports = layer.GetAnalogChannelReports(channel, configuration.DatabaseId, reportStopId, maxResults);
                var wasteWaterReports = layer.GetWasteWaterReports(channel, reportStopId, maxResults);
                var externalWaterReports = layer.GetExternalWaterReports(channel, reportStopId, maxResults);
                AddReports(reports, channelReports.Results, analysisType);
                AddReports(reports, wasteWaterReports.Results, analysisType);
                AddReports(reports, externalWaterReports.Results, analysisType);
                isChecksumValid = channelReports.IsChecksumValid && wasteWaterReports.IsChecksumValid && externalWaterReports.IsChecksumValid;
            }
            else
            {
                var channelReports = layer.GetDigitalChannelReports(channel, configuration.DatabaseId, reportStopId, maxResults);
                AddReports(reports, channelReports.Results, analysisType);
                isChecksumValid = channelReports.IsChecksumValid;
            }
            return new DatabaseResultList<IReportBase>(reports, isChecksumValid);
        }

        /// <summary>
        /// Chooses how an existing device is looked up: devices that report no name are matched without it,
        /// and those that also report no sub device type without that as well.
        /// </summary>
        public static ExistingDeviceComparisonMethod GetDeviceComparisonMethod(DeviceInfo deviceInfo)
        {
            if (!string.IsNullOrEmpty(deviceInfo.Name))
            {
                return ExistingDeviceComparisonMethod.FullCompare;
            }
            return deviceInfo.Subtype == 0 ? ExistingDeviceComparisonMethod.WithoutNameAndSubDeviceType : ExistingDeviceComparisonMethod.WithoutName;
        }

        /// <summary>
        /// Converts the result of a connection check into the code the database service reports.
        /// </summary>
        public static CheckConnectionSettingsErrorCode Convert(ConnectionSettingsErrorCode errorCode)
        {
            switch (errorCode)
            {
                case ConnectionSettingsErrorCode.None:
                case ConnectionSettingsErrorCode.MissingPatch:
                    return CheckConnectionSettingsErrorCode.None;
                case ConnectionSettingsErrorCode.FdmDatabaseNeedsUpdate:
                case ConnectionSettingsErrorCode.NoFdmDatabase:
                    return CheckConnectionSettingsErrorCode.FdmDatabaseNeedsUpdate;
                case ConnectionSettingsErrorCode.FdmDatabaseIsFromNewerVersion:
                    return CheckConnectionSettingsErrorCode.FdmDatabaseIsFromNewerVersion;
                case ConnectionSettingsErrorCode.DatabaseVersionTooHigh:
                    return CheckConnectionSettingsErrorCode.DatabaseVersionTooHigh;
                case ConnectionSettingsErrorCode.DatabaseVersionTooLow:
                    return CheckConnectionSettingsErrorCode.DatabaseVersionTooLow;
                case ConnectionSettingsErrorCode.WrongVersion:
                case ConnectionSettingsErrorCode.UnsupportedDatabase:
                    return CheckConnectionSettingsErrorCode.UnsupportedDatabaseVersion;
                default:
                    return CheckConnectionSettingsErrorCode.NoConnection;
            }
        }

        /// <summary>
        /// Encrypts a text (Triple DES keyed with the MD5 hash of the key, Base64 result).
        /// </summary>
        public static string Encrypt(string key, string text)
        {
            using (var tripleDes = CreateTripleDes(key))
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher = tripleDes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                return System.Convert.ToBase64String(cipher);
            }
        }

        /// <summary>
        /// Decrypts a text made by <see cref="Encrypt"/>.
        /// </summary>
        public static string Decrypt(string key, string text)
        {
            using (var tripleDes = CreateTripleDes(key))
            {
                byte[] cipher = System.Convert.FromBase64String(text);
                byte[] plain = tripleDes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }

        private static TripleDES CreateTripleDes(string key)
        {
            var tripleDes = TripleDES.Create();
            using (var md5 = MD5.Create())
            {
                tripleDes.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            tripleDes.Mode = CipherMode.ECB;
            tripleDes.Padding = PaddingMode.PKCS7;
            return tripleDes;
        }

        private static void AddReports<T>(List<IReportBase> reports, IList<T> source, AnalysisType analysisType) where T : IReportBase
        {
            foreach (T report in source)
            {
                if (report.AnalysisKind == analysisType)
                {
                    reports.Add(report);
                }
            }
        }
    }
}
