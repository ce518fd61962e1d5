/*
 * Three enums for self-calibration messages: temperature unit codes 32 to 35, value status with
 * Invalid at 0xFF, and a NotOk/Ok assessment.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Messages {
  public enum CalibrationUnitKeys {
    None = 0,
    Celsius = 32,
    Fahrenheit = 33,
    Rankine = 34,
    Kelvin = 35
  }
  public enum CalibrationValueStatus {
    None = -1,
    Good = 0,
    Bad = 1,
    Invalid = 0xFF
  }
  public enum CalibrationAssessmentKeys {
    None = -1,
    NotOk = 0,
    Ok = 1
  }
}
