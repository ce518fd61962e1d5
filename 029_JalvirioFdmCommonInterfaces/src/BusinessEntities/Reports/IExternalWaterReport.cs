/*
 * Report holding an amount as a double together with its state.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports
{
    public interface IExternalWaterReport : IReportBase, IEquatable<IExternalWaterReport>, IBinaryDataAccess
    {
        double Amount { get; set; }

		StateType State { get; set;}
    }
}
