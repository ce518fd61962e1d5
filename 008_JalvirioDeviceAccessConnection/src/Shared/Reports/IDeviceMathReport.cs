/*
 * Describes a cloneable report with minimum, maximum and average float values, but without
 * timestamps.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.Shared.Reports
{
    /// <summary>
    /// Berechnungskanalwertereportstruktur.
    /// </summary>
    public interface IDeviceMathReport : ICloneable
    {
        float Min { get; }
        float Max { get; }
        float Average { get; }
    }
}
