/*
 * Describes an analysis stored under a database id. It has a read-only AnalysisType, an integer
 * flag field and settable bools for standard, batch and feature switches. It is equatable and
 * supports binary data access.
 */
using System;

using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    public interface IAnalysis : IBinaryDataAccess, IEquatable<IAnalysis>
    {
        long DatabaseId { get; set; }

        AnalysisType AnalysisType { get; }

        int AnalysisFlag { get; set; }

        bool IsStandard { get; set; }

        bool IsBatch { get; set; }

        bool IsBatchWithUserAdmin { get; set; }

        bool IsAlarmStatisticActiv { get; set; }

        bool IsExternalWaterDataActiv { get; set; }

        bool IsHighLowValueSavingActiv { get; set; }

        bool IsDataManagerIntermediateCounterAvailable { get; set; }
    }
}
