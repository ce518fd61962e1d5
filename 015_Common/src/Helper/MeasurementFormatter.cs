namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
    using System.Globalization;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;

    /// <summary>
    /// Display text of measured values, counters and batch users.
    /// </summary>
    public static class MeasurementFormatter
    {
        public static string ConvertDouble(double value, int precision)
        {
            return value.ToString("F" + precision.ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentCulture);
        }

        public static string ConvertFloat(float value, int precision)
        {
            return ConvertDouble(value, precision);
        }

        /// <summary>A value for a CSV file: invariant digits, a decimal comma if asked, in inverted commas if asked.</summary>
        public static string ConvertDouble(double value, int precision, bool useDecimalComma, bool addInvertedCommas)
        {
            string text = value.ToString("F" + precision.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            if (useDecimalComma)
            {
                text = text.Replace('.', ',');
            }
            return addInvertedCommas ? "\"" + text + "\"" : text;
        }

        public static string ConvertFloat(float value, int precision, bool useDecimalComma, bool addInvertedCommas)
        {
            return ConvertDouble(value, precision, useDecimalComma, addInvertedCommas);
        }

        public static string GetDigitalChannelReportCounterValue(IDigitalChannelReport report, double counterValue, byte precision, bool useDecimalComma, bool addInvertedCommas)
        {
            return ConvertDouble(counterValue, precision, useDecimalComma, addInvertedCommas);
        }

        /// <summary>Unit of a counter of the analog channel: its integration dimension, else its unit.</summary>
        public static string GetCounterMeasurementUnit(IAnalogChannel channel)
        {
            return string.IsNullOrEmpty(channel.IntegrationDimension) ? channel.MeasurementUnit : channel.IntegrationDimension;
        }

        public static string GetCounterMeasurementUnit(IDigitalChannel channel)
        {
            return channel.MeasurementUnit;
        }

        public static string GetDigitalChannelReportCounterValue(IDigitalChannelReport report, double counterValue, byte precision)
        {
            return ConvertDouble(counterValue, precision);
        }

        /// <summary>State text of a digital channel for a value.</summary>
        public static string GetDigitalChannelValue(IDigitalChannel channel, bool value)
        {
            return value ? channel.HighStateText : channel.LowStateText;
        }

        /// <summary>User of a batch start or stop: the name, the id if there is no name, both if they differ.</summary>
        public static string GetBatchUser(string userId, string userName)
        {
            if (string.IsNullOrEmpty(userName))
            {
                return userId ?? string.Empty;
            }
            if (string.IsNullOrEmpty(userId) || userId == userName)
            {
                return userName;
            }
            return string.Format(CultureInfo.CurrentCulture, "{0} ({1})", userName, userId);
        }
    }
}
