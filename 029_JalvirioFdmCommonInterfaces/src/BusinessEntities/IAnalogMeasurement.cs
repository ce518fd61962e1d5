using System;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    public interface IAnalogMeasurement : IMeasurement, System.ICloneable, IEquatable<IAnalogMeasurement>, IBinaryDataAccess
    {
        /// <summary>
        /// measurement value e.g. temperature or flow
        /// </summary>
        float Value { get; set; }

        /// <summary>
        /// value error state e.g. input error OR internal error
        /// </summary>
        StateType State { get; set; }

        /// <summary>
        /// Current over or under limit state.
        /// </summary>
        LimitType Limit { get; set; }

        /// <summary>
        /// Is a upper limit failure, <code>false</code> for limit
        /// free or lower limit failure.
        /// </summary>
        bool IsUpperLimit { get; }

        /// <summary>
        /// Is a lower limit failure, <code>false</code> for limit
        /// free or upper limit failure.
        /// </summary>
        bool IsLowerLimit { get; }

        /// <summary>
        /// Checks analog values for equality except for the timestamp.
        /// </summary>
        /// <param name="otherMeasurement"></param>
        /// <returns></returns>
        bool IsDuplicateTo(IAnalogMeasurement otherMeasurement);
    }
}
