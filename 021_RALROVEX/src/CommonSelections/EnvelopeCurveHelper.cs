using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
    /// <summary>
    /// Helper class for envelope curves.
    /// </summary>
    public static class EnvelopeCurveHelper
    {
        #region Public Methods

        /// <summary>
        /// Tries to find a corresponding envelope curve in the given selection.
        /// </summary>
        /// <param name="childSelections">Selections to search in.</param>
        /// <param name="otherCurve">Curve to compare to.</param>
        /// <returns>Corresponding child selection.</returns>
        public static ChildSelection GetCorrespondingEnvelopeCurve(System.Collections.Generic.IEnumerable<ChildSelection> childSelections, IAnalogChannel otherCurve)
        {
            if (!IsCurveMin(otherCurve) && !IsCurveMax(otherCurve))
            {
                return null;
            }

            bool searchMax = IsCurveMin(otherCurve);

            foreach (var childSelection in childSelections)
            {
                if (childSelection.DeviceType == DisplayDeviceTypes.AnalogChannel)
                {
                    var analogChannel = (IAnalogChannel)childSelection.Channel;

                    if (analogChannel.ChannelNumber == otherCurve.ChannelNumber && 
                        analogChannel.IntegrationDimension == otherCurve.IntegrationDimension &&
                        analogChannel.IsInstantaneous == otherCurve.IsInstantaneous &&
                        analogChannel.MeasurementUnit == otherCurve.MeasurementUnit &&
                        analogChannel.Precision == otherCurve.Precision &&
                        analogChannel.ProcessValue == otherCurve.ProcessValue &&
                        System.Math.Abs(analogChannel.Scale - otherCurve.Scale) < float.Epsilon &&
                        analogChannel.DatabaseId != otherCurve.DatabaseId)
                    {
                        if (searchMax && IsCurveMax(analogChannel))
                        {
                            return childSelection;
                        }

                        if (!searchMax && IsCurveMin(analogChannel))
                        {
                            return childSelection;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// This method checks whether the min envelope value type is set on this analog channel.
        /// </summary>
        /// <param name="analogChannel">Channel to verify.</param>
        /// <returns>Flag indicating a min value envelope curve.</returns>
        public static bool IsCurveMin(IAnalogChannel analogChannel)
        {
            return analogChannel.AnalogValueType == AnalogChannelValueType.SafetyChannelMinValue ||
                analogChannel.AnalogValueType == AnalogChannelValueType.LegalChannelMinValue;
        }

        /// <summary>
        /// This method checks whether the max envelope value type is set on this analog channel.
        /// </summary>
        /// <param name="analogChannel">Channel to verify.</param>
        /// <returns>Flag indicating a max value envelope curve.</returns>
        public static bool IsCurveMax(IAnalogChannel analogChannel)
        {
            return analogChannel.AnalogValueType == AnalogChannelValueType.SafetyChannelMaxValue ||
                   analogChannel.AnalogValueType == AnalogChannelValueType.LegalChannelMaxValue;
        }

        #endregion
    }
}
