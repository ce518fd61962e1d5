/*
 * Lists the analysis modes as integer codes from -1 to 14.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Analysis {
  public enum DataManagerAnalysisMode {
    /// <summary>
    /// None is -1 and separate from Off, so default(DataManagerAnalysisMode) and a raw 0 both give
    /// Off, never None.
    /// </summary>
    None = -1,
    Off = 0,
    Intermediate = 1,
    Day = 2,
    Month = 3,
    Year = 4,
    BillingDate = 5,
    External = 6,
    DailyCleaningApplicationAnalysis = 7,
    MeanStandardAnalysis = 8,
    MeanValuesPeriodAnalysis = 9,
    ValueRangeAnalysis = 10,
    StatisticsAnalysis = 11,
    DailyLimitValueExceedingAnalysis = 12,
    LimitValueExceedingAnalysis = 13,
    DailyValueRangeAnalysis = 14
  }
}
