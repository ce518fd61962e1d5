/*
 * Read-out command keys numbered from 0, where -1 stands for None.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands {
  public enum ReadOutCmdKeys {
    None = -1,
    DA    = 0x00,
    DK    = 0x01
  }
}
