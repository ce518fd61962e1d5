/*
 * Report for a channel with counter and total counter as doubles, their state, limit and mode, and
 * a precision byte; the analog report builds on it.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports
{
    public interface IDigitalChannelReport : IReportBase, IEquatable<IDigitalChannelReport>, IBinaryDataAccess
    {
        double Counter { get; set; }

        double TotalCounter { get; set; }

		StateType CounterState { get; set; }

		LimitType CounterLimit { get; set; }

		CounterType CounterMode { get; set; }

        byte Precision { get; set; }
    }
}
