namespace Jalvirio.Fdm.Common.BusinessEntities
{
    using System;
    using Jalvirio.Fdm.Common.Interfaces;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

    /// <summary>
    /// A time range together with its analysis period and the additional-hour flag of the report it belongs to.
    /// </summary>
    [Serializable]
    public class ExtendedPeriod : IExtendedPeriod
    {
        public ExtendedPeriod(IPeriod timeRange)
        {
            TimeRange = timeRange;
            TimePeriod = timeRange.Duration;
        }

        public IPeriod TimeRange { get; private set; }

        public bool IsAdditionalHour { get; set; }

        public TimeSpan TimePeriod { get; set; }

        public object Clone()
        {
            return new ExtendedPeriod((IPeriod)TimeRange.Clone()) { IsAdditionalHour = IsAdditionalHour, TimePeriod = TimePeriod };
        }
    }
}
