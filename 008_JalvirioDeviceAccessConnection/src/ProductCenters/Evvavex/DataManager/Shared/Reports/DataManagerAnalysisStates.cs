/*
 * Names the analysis states by integer code.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports {
  public enum DataManagerAnalysisState {
    Ok = 0,
    OpenCircuit = 1,
    OverRange = 2,
    UnderRange = 3,
    InvalidValue = 4,
    /// <summary>
    /// No member holds 5, so casting 5 gives an unnamed value.
    /// </summary>
    ErrorValue = 6,
    SensorFailure = 7,
    NoValue = 8,
    UnknownAnalysisState = 9
  }
}
