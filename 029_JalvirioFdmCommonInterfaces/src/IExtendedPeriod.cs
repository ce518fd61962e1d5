using System;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces
{
  public interface IExtendedPeriod: ICloneable
  {
    /// <summary>
    /// Gets the basic period.
    /// </summary>
    /// <value>The period.</value>
    IPeriod TimeRange { get; }

    /// <summary>
    /// Gets a value indicating whether the timerange contains the additional hour.
    /// </summary>
    /// <value><c>true</c> if the additional hour is part of the timerange; otherwise, <c>false</c>.</value>
    bool IsAdditionalHour { get; }

    /// <summary>
    /// Gets the time span of this period.
    /// </summary>
    /// <value>The time period.</value>
    TimeSpan TimePeriod { get; }
  }  
}
