/*
 * Builds the text of table and report column headers and of formatted values. A title is the
 * channel tag, optionally followed by a bracketed unit. The unit comes from the channel's own
 * measurement unit, its GUI unit, or an auto-range unit passed in by the caller. Non-analog
 * channels, and analog channels whose standard and GUI formats are both Undefined, take the data
 * logger path; other analog channels take the Probenehmer path. The AppendChannelType overloads
 * add " - " plus a localized type name. Headers are formatted with the invariant culture,
 * measurement values with the current culture.
 */
using System.Globalization;

using AutoRanging;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using ResourceStrings = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
    public static class ColumnFormatter
    {
        /// <summary>
        /// Example: an analog channel with a defined GUI format goes to
        /// CreateProbenehmerColumnTitle, while a digital channel goes to
        /// CreateDataLoggerColumnTitle.
        /// </summary>
        public static string PrepareColumnTitleWithUnit(IChannel channel, UnitId autoRangeUnit)
        {
            var analogChannel = channel as IAnalogChannel;
            if (analogChannel != null)
            {
                if (analogChannel.StandardFormat == FormatId.Undefined && analogChannel.GuiFormat == FormatId.Undefined)
                {
                    // special treatment for loggers
                    return CreateDataLoggerColumnTitle(channel);
                }

                // special treatment for pb ranges pb has own unit ranges defined for measuring ranges
                return CreateProbenehmerColumnTitle(analogChannel, autoRangeUnit);
            }
            
            return CreateDataLoggerColumnTitle(channel);
        }

        /// <summary>
        /// Returns the unit text alone, following the same order as the title methods, and never
        /// returns null.
        /// </summary>
        public static string GetConvertedMeasurementUnit(IChannel channel, UnitId autoRangeUnit)
        {
            var analogChannel = channel as IAnalogChannel;
            if (analogChannel != null)
            {
                if (analogChannel.StandardFormat == FormatId.Undefined && analogChannel.GuiFormat == FormatId.Undefined)
                {
                    return channel.MeasurementUnit ?? string.Empty;
                }

                // When GuiUnit is Undefined but MeasurementUnit is empty, this test fails and the
                // next branch asks UnitConverter for the text of Undefined.
                if (analogChannel.GuiUnit == UnitId.Undefined && !string.IsNullOrEmpty(channel.MeasurementUnit)) 
                {
                    return channel.MeasurementUnit ?? string.Empty;
                }
                if (analogChannel.GuiUnit != UnitId.Autorange)
                {
                    return UnitConverter.GetMeasurementUnitAsText(analogChannel.GuiUnit);
                }
                // Only reached for Autorange, where the unit chosen by the caller replaces the
                // channel's own.
                return UnitConverter.GetMeasurementUnitAsText(autoRangeUnit);
            }
            
            return channel.MeasurementUnit ?? string.Empty;
        }

        public static string AppendChannelType(string columnTitle, string measurementUnit, WizardChannelTypes channelType, IDevice device, IAnalogChannel analogChannel)
        {
            // Only an Mcs100Fe2 analog counter of the X1 or X2 peak type gets special handling.
            // For example "CO" with "ppm" gives "CO [ppm]" with no counter suffix. All other cases
            // fall through to the three-argument overload.
            if (device.DeviceType == DeviceType.Mcs100Fe && 
                device.SubtypeInfo == SubDeviceType.Mcs100Fe2 &&
                analogChannel != null &&
                channelType == WizardChannelTypes.Counter)
            {
                //
                // In case of Mcs100Fe2 gases, the X.1-Counter"
                // displays the accumulated measured value since power-up
                // (i.e. not since last 15 min boundary as all other
                // counters do).
                //
                
                if (analogChannel.AnalogValueType == AnalogChannelValueType.GasX1PeakCounter ||
                    analogChannel.AnalogValueType == AnalogChannelValueType.GasX2PeakCounter)
                {
                    if (string.IsNullOrEmpty(measurementUnit))
                    {
                        return columnTitle;
                    }

                    return string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", columnTitle, measurementUnit);
                }
            }

            return AppendChannelType(columnTitle, measurementUnit, channelType);
        }
        
        public static string CreateColumnHeader(IChannel channel, SpecialReportType reportType)
        {
            string measurementUnit = string.Empty;
            // Analog channels take IntegrationDimension rather than MeasurementUnit. If a channel
            // is both analog and digital, the digital unit wins because it is assigned later.
            var ac = channel as IAnalogChannel;
            if (ac != null)
            {
                measurementUnit = ac.IntegrationDimension;
            }

            var dc = channel as IDigitalChannel;
            if (dc != null)
            {
                measurementUnit = dc.MeasurementUnit;
            }

            // Without a unit, the format skips argument {1}, so the same argument list works for
            // both shapes.
            var format = string.IsNullOrEmpty(measurementUnit) ? "{0} - {2}" : "{0} [{1}] - {2}";
            switch (reportType)
            {
                case SpecialReportType.Seepage:
                    return string.Format(CultureInfo.InvariantCulture, format, channel.Tag, measurementUnit, Resources.BusinessEntities.Resources.Str_Seepage);
                case SpecialReportType.QuantityMinValue:
                    return string.Format(CultureInfo.InvariantCulture, format, channel.Tag, measurementUnit, Resources.BusinessEntities.Resources.Str_QuantityMinValue);
                case SpecialReportType.QuantityMaxValue:
                    return string.Format(CultureInfo.InvariantCulture, format, channel.Tag, measurementUnit, Resources.BusinessEntities.Resources.Str_QuantityMaxValue);
                case SpecialReportType.QuantityMinTime:
                    // Time columns never show the unit, even when one is known.
                    return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", channel.Tag, Resources.BusinessEntities.Resources.Str_QuantityMinTime);
                case SpecialReportType.QuantityMaxTime:
                    return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", channel.Tag, Resources.BusinessEntities.Resources.Str_QuantityMaxTime);
                default:
                    // Unrecognised report types get the plain tag-and-unit title with no suffix.
                    return string.IsNullOrEmpty(measurementUnit)
                    ? channel.Tag
                    : string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", channel.Tag, measurementUnit);
            }
        }
        
        public static string AppendChannelType(string columnTitle, string measurementUnit, WizardChannelTypes channelType)
        {
            var format = "{0} - {1}";
            if (!string.IsNullOrEmpty(measurementUnit))
            {
                // The doubled braces survive the first Format. For example, unit "ppm" yields "{0}
                // [ppm] - {1}", with the unit fixed into the pattern.
                format = string.Format(CultureInfo.InvariantCulture, "{{0}} [{0}] - {{1}}", measurementUnit);
            }

            switch (channelType)
            {
                case WizardChannelTypes.Min:
                    return string.Format(CultureInfo.InvariantCulture, format, columnTitle, ResourceStrings.Str_Min);
                case WizardChannelTypes.Max:
                    return string.Format(CultureInfo.InvariantCulture, format, columnTitle, ResourceStrings.Str_Max);
                case WizardChannelTypes.Average:
                    return string.Format(CultureInfo.InvariantCulture, format, columnTitle, ResourceStrings.Str_Average);
                case WizardChannelTypes.Counter:
                    return string.Format(CultureInfo.InvariantCulture, format,columnTitle, ResourceStrings.Str_Counter);
                case WizardChannelTypes.TotalCounter:
                    return string.Format(CultureInfo.InvariantCulture, format, columnTitle, Resources.Visualization.Resources.Str_TotalCounter);
                default:
                    // For channel types without a suffix, the title comes back unchanged and the
                    // measurement unit is dropped.
                    return columnTitle;
            }
        }
        
        /// <summary>
        /// Same suffixes as the overload above, but never adds a unit.
        /// </summary>
        public static string AppendChannelType(string channelName, WizardChannelTypes channelType)
        {
            switch (channelType)
            {
                case WizardChannelTypes.Min:
                    return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", channelName, ResourceStrings.Str_Min);
                case WizardChannelTypes.Max:
                    return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", channelName, ResourceStrings.Str_Max);
                case WizardChannelTypes.Average:
                    return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", channelName, ResourceStrings.Str_Average);
                case WizardChannelTypes.Counter:
                    return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", channelName, ResourceStrings.Str_Counter);
                case WizardChannelTypes.TotalCounter:
                    return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", channelName, Resources.Visualization.Resources.Str_TotalCounter);
                default:
                    return channelName;
            }
        }

        public static string FormatMeasurement(double measurement, string unit, byte precision)
        {
            // Example: 3.14159 with precision 2 gives "3.14", or "3,14" under a culture that uses
            // a decimal comma.
            string measurementString = measurement.ToString("F" + precision, CultureInfo.CurrentCulture);

            return string.IsNullOrEmpty(unit) ? string.Format(CultureInfo.CurrentCulture, "{0}",     measurementString)
                                              : string.Format(CultureInfo.CurrentCulture, "{0} {1}", measurementString, unit);
        }

        public static string ConvertSizeToString(long sizeInByte)
        {
            // The thresholds are strict and integer division truncates. For example, 1536 gives "1
            // kB", 1024 gives "1024 Byte", 1048576 gives "1024 kB" and 1048577 gives "1 MB". Zero
            // and negative sizes give "Byte".
            if (sizeInByte > 1024L * 1024L)
            {
                return string.Format(CultureInfo.InvariantCulture,
                                     "{0} MB",
                                     sizeInByte / (1024L * 1024L));
            }
            else if (sizeInByte > 1024L)
            {
                return string.Format(CultureInfo.InvariantCulture,
                                     "{0} kB",
                                     sizeInByte / 1024L);
            }

            return string.Format(CultureInfo.InvariantCulture,
                                 "{0} Byte",
                                 sizeInByte);
        }

        /// <summary>
        /// creates the data logger specific column title of the passed channel
        /// </summary>
        /// <param name="channel">the channel</param>
        /// <returns>(never blank) the data logger specific column title of the passed channel</returns>
        private static string CreateDataLoggerColumnTitle(IChannel channel)
        {
            string columnTitle = string.IsNullOrEmpty(channel.MeasurementUnit)
                                     ? channel.Tag
                                     : string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", channel.Tag, channel.MeasurementUnit);

            // in case of data logger min, max channels an additional postfix is required
            var analogChannel = channel as IAnalogChannel;
            if (analogChannel != null)
            {
                // Checked after the unit is added, so the suffix follows the brackets, as in "Tag
                // [unit] - Min".
                if (analogChannel.AnalogValueType == AnalogChannelValueType.OneMinutesAverage1Min ||
                    analogChannel.AnalogValueType == AnalogChannelValueType.FifteenMinutesAverage1Min)
                {
                    columnTitle = string.Format(CultureInfo.InvariantCulture, "{0} - {1}", columnTitle, ResourceStrings.Str_Min);
                    
                }
                else if (analogChannel.AnalogValueType == AnalogChannelValueType.OneMinutesAverage1Max ||
                         analogChannel.AnalogValueType == AnalogChannelValueType.FifteenMinutesAverage1Max)

                {
                    columnTitle = string.Format(CultureInfo.InvariantCulture, "{0} - {1}", columnTitle, ResourceStrings.Str_Max);
                }
            }

            return columnTitle;
        }
        
        private static string CreateProbenehmerColumnTitle(IAnalogChannel channel, UnitId autoRangeUnit)
        {
            var columnTitle = channel.Tag;

            // With no GUI unit, the channel's own unit is used if present, otherwise the bare tag.
            if (channel.GuiUnit == UnitId.Undefined)
            {
                if(!string.IsNullOrEmpty(channel.MeasurementUnit))
                {
                    return string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", columnTitle, channel.MeasurementUnit);
                }
                return columnTitle;
            }
            
            // Autorange takes its unit text from the caller's autoRangeUnit. Any other GUI unit is
            // converted directly, and both cases always add brackets.
            if (channel.GuiUnit == UnitId.Autorange)
            {
                var guiUnit = UnitConverter.GetMeasurementUnitAsText(autoRangeUnit);
                
                return string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", columnTitle, guiUnit);
            }
            else
            {
                var guiUnit = UnitConverter.GetMeasurementUnitAsText(channel.GuiUnit);

                return string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", columnTitle, guiUnit);
            }
        }
    }
}
