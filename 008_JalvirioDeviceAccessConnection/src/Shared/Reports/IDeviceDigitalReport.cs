/*
 * Describes a cloneable report that holds a single counter value, stored as a double.
 */
using System;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Reports
{
    /// <summary>
    /// Zählwertereportstruktur.
    /// </summary>
    public interface IDeviceDigitalReport : ICloneable
    {
        double Counter { get; }
	}
}
