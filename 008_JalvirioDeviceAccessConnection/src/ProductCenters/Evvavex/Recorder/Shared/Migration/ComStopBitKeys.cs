/*
 * Stop bit settings indexed 0 to 2, with None as -1.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration {
  public enum ComStopBitKeys {
    None        = -1,
    OneStopBit  =  0,
    One5StopBits=  1,
    TwoStopBits =  2
  }
}
