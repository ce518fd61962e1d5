/*
 * Describes cloneable analog report statistics: a minimum and a maximum, each with its timestamp
 * and UTC offset, plus an average.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.Shared.Reports
{
    /// <summary>
    /// Reportstruktur.
    /// </summary>
    public interface IDeviceAnalogReport : ICloneable
    {
        float Min { get; }
        DateTime MinTimestamp { get; }
        TimeSpan MinTimeUTCOffset { get; }

        float Max { get; }
        DateTime MaxTimestamp { get; }
        TimeSpan MaxTimeUTCOffset { get; }

        float Average { get; }
    }
}
