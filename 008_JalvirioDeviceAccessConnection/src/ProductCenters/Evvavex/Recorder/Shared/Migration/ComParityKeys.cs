/*
 * Serial parity modes numbered 0 to 4, with None at 0.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration {
  public enum ComParityKeys {
    None   = 0,
    Odd    = 1,
    Even   = 2,
    Mark   = 3,
    Space  = 4
  }
}
