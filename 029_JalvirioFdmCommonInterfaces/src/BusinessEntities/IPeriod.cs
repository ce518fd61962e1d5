/*
 * A span given by start and stop times, each paired with its own offset, plus a read-only Duration
 * and a PeriodRange; cloneable.
 */
using System;

using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    public interface IPeriod : ICloneable
    {
        DateTime StartTime { get; set; }
        TimeSpan StartTimeOffset { get; set; }

        DateTime StopTime { get; set; }
        TimeSpan StopTimeOffset { get; set; }

        TimeSpan Duration { get; }

        PeriodRange Range { get; set; }
    }
}
