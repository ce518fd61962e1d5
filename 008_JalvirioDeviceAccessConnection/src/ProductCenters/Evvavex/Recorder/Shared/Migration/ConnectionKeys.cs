/*
 * Connection kinds numbered 0 to 3, with None as -1.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration {
  public enum ConnectionKeys
  {
    None   = -1,
    Serial =  0,
    Modem  =  1,
    Tcp    =  2,
    Usb    =  3
  }
}
