/*
 * Dial modes indexed 0 to 2, with -1 meaning None.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration {
  public enum DialTone {
    None     = -1,
    dtTone   =  0,
    dtPulse  =  1,
    dtHandy  =  2
  }
}
