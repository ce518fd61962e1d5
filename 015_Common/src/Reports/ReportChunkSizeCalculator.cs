/*
 * Assigns each analysis type a chunk length in hours and, from a set of types, picks the one with
 * the shortest chunk. CalculateChunkSizeInHours is a fixed lookup table, and
 * GetSmallestAnalysisType compares entries through that table only.
 */
using Jalvirio.Fdm.Common.Interfaces.Enums;
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.BusinessEntities.Reports
{
  public static class ReportChunkSizeCalculator
  {
    /// <summary>
    /// The enum's zero value stands for "nothing chosen yet". While the current pick equals it, the
    /// next element is taken without any comparison. An empty sequence returns the zero value. For
    /// example, [HourValues, MinuteValues] first takes HourValues (24000), then replaces it with
    /// MinuteValues because 24 &lt; 24000.
    /// </summary>
    public static AnalysisType GetSmallestAnalysisType(IEnumerable<AnalysisType> analysisTypes)
    {
      var smallestAnalysisType = default(AnalysisType);
      foreach (var analysisType in analysisTypes)
      {
        if (smallestAnalysisType == default(AnalysisType))
        {
          smallestAnalysisType = analysisType;
        }
        else
        {
          var oldChunkSize = CalculateChunkSizeInHours(smallestAnalysisType);
          var newChunkSize = CalculateChunkSizeInHours(analysisType);
          // The strict comparison keeps the earlier type on a tie. HourValues followed by
          // Hour10VariantKaTeTimeStamp stays HourValues, since both are 24000.
          if (newChunkSize < oldChunkSize)
            smallestAnalysisType = analysisType;
        }
      }
      return smallestAnalysisType;
    }

    /// <summary>
    /// The MinuteValuesUntil* results do not rise with the number in the name: Until10 gives 70,
    /// which is more than Until20's 50. Compare types only through this table, not through their
    /// names.
    /// </summary>
    public static int CalculateChunkSizeInHours(AnalysisType analysisType)
    {
      switch (analysisType)
      {
        case AnalysisType.MinuteValues:
          return 24;
        case AnalysisType.DayValuesTotalizerStandardVolume:
        case AnalysisType.DayValuesTotalizer:
        case AnalysisType.DayValuesLimitedRange:
        case AnalysisType.DayValuesUnlimitedRange:
        case AnalysisType.HourValuesUnlimitedRange:
        case AnalysisType.HourValuesLimitedRange:
        case AnalysisType.DayValues:
          // Every hour-range and day variant in this group shares 1680, so GetSmallestAnalysisType
          // cannot tell them apart.
          return 1680;
        case AnalysisType.Hour10VariantKaTeTimeStamp:
        case AnalysisType.HourValues:
          return 24000;
        case AnalysisType.MonthValues:
          return 168000;
        case AnalysisType.YearValues:
          return 876000;
        case AnalysisType.YearValuesReportPeriodTotalizer:
          return 8760000;
        case AnalysisType.MinuteValuesUntil5:
          return 20;
        case AnalysisType.MinuteValuesUntil15:
          return 35;
        case AnalysisType.MinuteValuesUntil20:
          return 50;
        case AnalysisType.MinuteValuesUntil10:
          return 70;
        case AnalysisType.MinuteValuesUntil12:
          return 85;
        case AnalysisType.MinuteValuesUntil5Extended:
          return 175;
        case AnalysisType.MinuteValuesUntil7Extended:
          return 250;
        case AnalysisType.MinuteValuesUntil14Extended:
          return 500;
        case AnalysisType.MinuteValuesUntil21Extended:
          return 1000;
        case AnalysisType.MinuteValuesUntil45Extended:
          return 2000;
        case AnalysisType.MinuteValuesUntil69Extended:
          return 3000;
        case AnalysisType.MinuteValuesUntil92Extended:
          return 4000;
        case AnalysisType.MinuteValuesUntil138Extended:
          return 6000;
        case AnalysisType.MinuteValuesUntil184Extended:
          return 8000;
        case AnalysisType.MinuteValuesUntil276Extended:
          return 12000;
        case AnalysisType.MonthValuesTotalizer:
        case AnalysisType.MonthValuesTotalizerStandardVolume:
        case AnalysisType.MonthValuesLimitedRange:
        case AnalysisType.MonthValuesUnlimitedRange:
        case AnalysisType.YearValuesTotalizer:
        case AnalysisType.YearValuesTotalizerStandardVolume:
        case AnalysisType.YearValuesLimitedRange:
        case AnalysisType.YearValuesUnlimitedRange:
        case AnalysisType.YearValuesReportPeriodLimitedRange:
        case AnalysisType.TotalizerConsumtion:
        // Unknown, the listed month, year and totalizer variants, and any unlisted value all fall
        // to 24 hours, the same as MinuteValues.
        case AnalysisType.Unknown:
        default:
          return 24;
      }
    }
  }
}
