/*
 * A measurement with a boolean value; IsDuplicateTo compares it with another digital measurement
 * and returns a bool.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    public interface IDigitalMeasurement : IMeasurement, IBinaryDataAccess, IEquatable<IDigitalMeasurement>
    {
        bool Value
        {
            get; set;
        }

        bool IsDuplicateTo(
            IDigitalMeasurement otherMeasurement);
    }
}
