/*
 * A report tied to a read-only limit, with a settable failure count and failure duration as
 * unsigned integers.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports
{
    public interface IAlarmReport : IReportBase, IEquatable<IAlarmReport>, IBinaryDataAccess
    {
        ILimit Limit { get;  }

        uint FailureCount { get; set; }

        uint FailureDuration { get; set; }
    }
}
