/*
 * Extension methods that test single flags on a MeasurementType value, so callers can ask whether
 * a measurement has an invalid checksum, an additional hour or high speed.
 */
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    public static class MeasurementTypeExtensions
    {
        public static bool IsChecksumInvalid(this MeasurementType measurementType)
        {
            // Masking keeps only the tested flag's bits, so any other flags combined into the
            // value don't change the result.
            return (measurementType & MeasurementType.IsChecksumInvalid) == MeasurementType.IsChecksumInvalid;
        }

        public static bool IsAdditionalHour(this MeasurementType measurementType)
        {
            return (measurementType & MeasurementType.IsAdditionalHour) == MeasurementType.IsAdditionalHour;
        }

        public static bool IsHighspeed(this MeasurementType measurementType)
        {
            return (measurementType & MeasurementType.IsHighspeed) == MeasurementType.IsHighspeed;
        }
    }
}
