/*
 * Describes the common, cloneable and fast-serializable part of a report: its period, its begin
 * and end times each with a UTC offset, a report type and an IsHour25 flag.
 */
using System;

using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Reports
{
    /// <summary>
    /// Basisreportstruktur.
    /// </summary>
    public interface IDeviceReport : ICloneable, IFastSerializer
    {
        TimeSpan Period { get; }
        
        DateTime Begin { get; }
        TimeSpan BeginUTCOffset { get; }

        DateTime End { get; }
        TimeSpan EndUTCOffset { get; }

        DeviceReportBase.ReportTypes Type { get; }
        bool IsHour25 { get; }
    }
}
