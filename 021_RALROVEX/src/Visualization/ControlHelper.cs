using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using AutoRanging;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Resources.BusinessEntities;
using Jalvirio.Fdm.Common.Resources.SharedUserInterface;
using Jalvirio.Fdm.LiveDataInterfaces;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// Provides some helper functions
    /// </summary>
    public static class ControlHelper
    {
        /// <summary>
        /// Checks if a digital state is on.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>true, if state is on</returns>
        /// <remarks>
        /// Any value greater than 0 counts as on. This is a workaround
        /// (active relay state is shown differently on different screens).
        /// </remarks>
        public static bool IsDigitalStateOn(double value)
        {
            return value > 0;
        }

        /// <summary>
        /// Formats the value of a channel according to the type.
        /// </summary>
        /// <param name="liveChannel">Channel information (for unit e.g.)</param>
        /// <param name="liveChannelData">Channel measurements</param>
        /// <param name="appendUnit">Should the unit be displayed?</param>
        /// <returns>The displayed value as string</returns>
        public static string GetValueText(ILiveChannel liveChannel, ILiveChannelData liveChannelData, bool appendUnit = false)
        {
            switch (liveChannelData.State)
            {
                // state ok
                case ValueStates.Ok:
                // state uncertain (but we have a value)
                case ValueStates.Uncertain:
                // state failure value (but we have a value)
                case ValueStates.FailureValue:
                    // Digital
                    if (liveChannel.Type == ChannelTypes.Digital)
                    {
                        if (!IsDigitalStateOn(liveChannelData.Value))
                        {
                            return Resources.BusinessEntities.Resources.DigitalChannelDefaultValueForOff;
                        }
                        return Resources.BusinessEntities.Resources.DigitalChannelDefaultValueForOn;
                    }

                    // Time
                    if (liveChannel.Type == ChannelTypes.Time)
                    {
                        var isNeg = false;
                        var secondsDouble = liveChannelData.Value;
                        if (secondsDouble < 0)
                        {
                            secondsDouble = -secondsDouble;
                            isNeg = true;
                        }
                        
                        var totalSeconds = (int)secondsDouble;

                        var hours = totalSeconds / 3600;
                        var remainder = totalSeconds % 3600;
                        var minutes = remainder / 60; 
                        var seconds = remainder % 60;

                        if (isNeg)
                        {
                            hours = -hours;
                        }

                        var timeText = string.Format(CultureInfo.InvariantCulture, "{0}h{1:D2}:{2:D2}", hours, minutes, seconds);
                        if (isNeg && hours == 0 && totalSeconds != 0)
                        {
                            timeText = "-" + timeText;
                        }
                        return timeText;
                    }

                    // Numeric
                    var numericValueString = UnitConverter.FormatAmountOfDigits(liveChannelData.Value, liveChannel.DecimalPlaces);
                    if (appendUnit)
                    {
                        numericValueString = numericValueString + " " + liveChannel.Unit;
                    }

                    return numericValueString;

                // state broken wire
                case ValueStates.BrokenWire:
                    return "F101";
                // state upper extrapolation range
                case ValueStates.UpperRange:
                    return "S902";
                // state lower extrapolation range
                case ValueStates.LowerRange:
                    return "S901";
                // state sensor failure
                case ValueStates.SensorFailure:
                    return "F100";
                // state invalid value
                case ValueStates.InvalidValue:
                    return "F105";
                // unknown, default
                default:
                    return "----";
            }
        }

        /// <summary>
        /// Gets the tooltip text.
        /// </summary>
        /// <remarks>
        /// This is going to be shown when hovering a value
        /// </remarks>
        /// <param name="topologyService">The topology service - may be null</param>
        /// <param name="liveChannel">The channel</param>
        /// <param name="liveChannelData">The channel data</param>
        /// <param name="showDeviceName">Show the parent device of the channel?</param>
        /// <returns>The tooltip text</returns>
        public static string GetTooltipText(ITopologyService topologyService, ILiveChannel liveChannel, ILiveChannelData liveChannelData, bool showDeviceName)
        {
            var deviceName = topologyService?.GetDeviceName(liveChannel.Device);
            var stringBuilder = new StringBuilder();
            
            if (showDeviceName)
            {
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0} ({1})", liveChannel.Name, deviceName);
            }
            else
            {
                stringBuilder.Append(liveChannel.Name);
            }

            stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "\n{0}", liveChannel.GetChannelTypesText());

            if (liveChannelData.State != ValueStates.Ok)
            {
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "\n{0}", GetStates(liveChannelData.State));
            }

            if (liveChannelData.Limit != ValueLimits.None)
            {
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "\n{0}", GetLimits(liveChannelData.Limit));
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Translate limit values to valid text.
        /// </summary>
        /// <param name="limits">The limit value.</param>
        /// <returns>The translated text.</returns>
        public static string GetLimits(ValueLimits limits)
        {
            var stringBuilder = new StringBuilder();

            if ((limits & ValueLimits.Unknown) == ValueLimits.Unknown)
            {
                stringBuilder.Append(Resources.SharedUserInterface.Resources.Str_LimitUnknown);
            }

            if ((limits & ValueLimits.LowerLimit) == ValueLimits.LowerLimit)
            {
                if (stringBuilder.Length != 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(Resources.SharedUserInterface.Resources.Str_LimitLowerLimit);
            }

            if ((limits & ValueLimits.UpperLimit) == ValueLimits.UpperLimit)
            {
                if (stringBuilder.Length != 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(Resources.SharedUserInterface.Resources.Str_LimitUpperLimit);
            }

            if ((limits & ValueLimits.GradientLimitAsc) == ValueLimits.GradientLimitAsc)
            {
                if (stringBuilder.Length != 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(Resources.SharedUserInterface.Resources.Str_LimitGradientLimitAsc);
            }

            if ((limits & ValueLimits.GradientLimitDes) == ValueLimits.GradientLimitDes)
            {
                if (stringBuilder.Length != 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(Resources.SharedUserInterface.Resources.Str_LimitGradientLimitDes);
            }

            if ((limits & ValueLimits.CounterOverflow) == ValueLimits.CounterOverflow)
            {
                if (stringBuilder.Length != 0)
                {
                    stringBuilder.Append(", ");
                }
                stringBuilder.Append(Resources.SharedUserInterface.Resources.Str_LimitCounterOverflow);
            }

            if (stringBuilder.Length == 0)
            {
                stringBuilder.Append(Resources.SharedUserInterface.Resources.Str_LimitOk);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Translate states values to valid text.
        /// </summary>
        /// <param name="states">The state value.</param>
        /// <returns>The translated text.</returns>
        public static string GetStates(ValueStates states)
        {
            var stringBuilder = new StringBuilder();

            switch (states)
            {
                case ValueStates.Ok:
                    return Resources.SharedUserInterface.Resources.Str_StateOk;

                case ValueStates.BrokenWire:
                    return Resources.SharedUserInterface.Resources.Str_StateBrokenWire;

                case ValueStates.UpperRange:
                    return Resources.SharedUserInterface.Resources.Str_StateUpperRange;

                case ValueStates.LowerRange:
                    return Resources.SharedUserInterface.Resources.Str_StateLowerRange;

                case ValueStates.InvalidValue:
                    return Resources.SharedUserInterface.Resources.Str_StateInvalidValue;

                case ValueStates.FailureValue:
                    return Resources.SharedUserInterface.Resources.Str_StateFailureValue;

                case ValueStates.SensorFailure:
                    return Resources.SharedUserInterface.Resources.Str_StateSensorFailure;

                case ValueStates.Uncertain:
                    return Resources.SharedUserInterface.Resources.Str_StateUncertain;
            }
            return stringBuilder.ToString();
        }
    }
}
