namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Analysis {
  public enum DataManagerAnalysisMode {
    None = -1,
    Off = 0,
    Intermediate = 1,
    Day = 2,
    Month = 3,
    Year = 4,
    BillingDate = 5,
    External = 6
  }
}
