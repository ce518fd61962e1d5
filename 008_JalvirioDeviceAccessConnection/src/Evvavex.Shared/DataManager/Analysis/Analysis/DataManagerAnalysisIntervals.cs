namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Analysis {
  public enum DataManagerAnalysisIntervals {
    Off = 0,
    Min_1 = 1,
    Min_2 = 2,
    Min_3 = 3,
    Min_4 = 4,
    Min_5 = 5,
    Min_10 = 6,
    Min_15 = 7,
    Min_30 = 8,
    Hour_1 = 9,
    Hour_2 = 10,
    Hour_3 = 11,
    Hour_4 = 12,
    Hour_6 = 13,
    Hour_8 = 14,
    Hour_12 = 15
  }
}
