using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    public static class MeasurementTypeExtensions
    {
        public static bool IsChecksumInvalid(this MeasurementType measurementType)
        {
            return (measurementType & MeasurementType.ChecksumInvalid) == MeasurementType.ChecksumInvalid;
        }

        public static bool IsAdditionalHour(this MeasurementType measurementType)
        {
            return (measurementType & MeasurementType.AdditionalHour) == MeasurementType.AdditionalHour;
        }

        public static bool IsHighspeed(this MeasurementType measurementType)
        {
            return (measurementType & MeasurementType.HighSpeed) == MeasurementType.HighSpeed;
        }
    }
}
