/*
 * Data bits as indexes: add five to get the count, so Eight is 3.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration {
  public enum ComDataBitKeys {
    Five     =  0,
    Six      =  1,
    Seven    =  2,
    Eight    =  3
  }
}
