using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// provides interface IComparer-conform methods to compare extended periods of analyses
    /// </summary>
    public class ExtendedPeriodComparer : IComparer<IExtendedPeriod>
    {
        /// <summary>
        /// the analysis type determining how extended periods are compared
        /// </summary>
        private readonly AnalysisType _analysisType;

        /// <summary>
        /// constructor uses first value to determine the analysis type
        /// </summary>
        /// <param name="analysisTypes">ordered and type conform list of analysis types</param>
        public ExtendedPeriodComparer(IList<AnalysisType> analysisTypes)
        {
            if (analysisTypes == null)
            {
                throw new ArgumentNullException("analysisTypes");
            }

            if (analysisTypes.Count == 0)
            {
                _analysisType = AnalysisType.ForceExactExtendedPeriodComparing;
                return;
            }

            _analysisType = analysisTypes[0];

            for (int i = 1; i < analysisTypes.Count; i++)
            {
                if (analysisTypes[i] != _analysisType)
                {
                    _analysisType = AnalysisType.ForceExactExtendedPeriodComparing;
                    return;
                }
            }
        }

        /// <summary>
        /// provides the interface IComparer-conform method to compare the extended periods
        /// </summary>
        /// <param name="x">the first extended period</param>
        /// <param name="y">the second extended period</param>
        /// <returns>0 if extended periods are equal, value less than 0 if x is less than y, or value greater than 0 otherwise</returns>
        public int Compare(IExtendedPeriod x, IExtendedPeriod y)
        {
            switch (_analysisType)
            {
                case AnalysisType.ForceExactExtendedPeriodComparing:
                    return CompareExactly(x, y);

                case AnalysisType.ForceReducedExtendedPeriodComparing:
                case AnalysisType.AggregatedData:
                case AnalysisType.MonthlyAggregatedData:
                case AnalysisType.Quartiles:
                case AnalysisType.RunningMean:
                case AnalysisType.ExceedanceProbability:
                case AnalysisType.DurationCurve:
                case AnalysisType.TemperatureFrequency:
                case AnalysisType.Windrose:
                case AnalysisType.HumidityFrequency:
                case AnalysisType.HumidityFrequencyPsychro:
                case AnalysisType.ChimneyAlarmsFrequency:
                case AnalysisType.Histogram:
                case AnalysisType.ScatterDiagram:
                case AnalysisType.PivotAnalysis:
                case AnalysisType.WaveletAnalysis:
                case AnalysisType.SeepageFlow:
                case AnalysisType.ValuesReportWithBaseUnits:
                    return CompareReduced(x, y);

                default:
                    return CompareExactly(x, y);
            }
        }

        /// <summary>
        /// compares the passed extended periods to each other in an exact way ('exact' means without any tolerances)
        /// </summary>
        /// <param name="x">the first extended period</param>
        /// <param name="y">the second extended period</param>
        /// <returns>0 if exactly the same extended period or an integral value otherwise</returns>
        private static int CompareExactly(IExtendedPeriod x, IExtendedPeriod y)
        {
            if (x.TimeRange.StartTime < y.TimeRange.StartTime)
            {
                return -1;
            }
            if (x.TimeRange.StartTime > y.TimeRange.StartTime)
            {
                return 1;
            }

            if (x.TimeRange.StopTime < y.TimeRange.StopTime)
            {
                return -1;
            }
            if (x.TimeRange.StopTime > y.TimeRange.StopTime)
            {
                return 1;
            }

            if (!x.IsAdditionalHour && y.IsAdditionalHour)
            {
                return -1;
            }
            if (x.IsAdditionalHour && !y.IsAdditionalHour)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// compares the passed extended periods to each other in a reduced way
        /// </summary>
        /// <param name="x">the first extended period</param>
        /// <param name="y">the second extended period</param>
        /// <returns>0 if extended periods are considered to be equal, value less than 0 if x is considered to be less than y, or value greater than 0 otherwise</returns>
        private static int CompareReduced(IExtendedPeriod x, IExtendedPeriod y)
        {
            // comparison for one daylight saving time shift during an extended period (since all timestamps are recorded in utc the actual day light saving time must be determined)

            if (x.TimeRange.StartTime <= y.TimeRange.StartTime && y.TimeRange.StopTime <= x.TimeRange.StopTime && x.IsAdditionalHour == y.IsAdditionalHour)
            {
                return 0;
            }

            if (y.TimeRange.StartTime <= x.TimeRange.StartTime && x.TimeRange.StopTime <= y.TimeRange.StopTime && x.IsAdditionalHour == y.IsAdditionalHour)
            {
                return 0;
            }

            return CompareExactly(x, y);
        }
    }
}
