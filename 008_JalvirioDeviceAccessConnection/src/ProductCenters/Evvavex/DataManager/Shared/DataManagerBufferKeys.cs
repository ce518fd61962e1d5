/*
 * Keys that select a data manager buffer, numbered from 0.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared {
  public enum DataManagerBufferKeys {
    /// <summary>
    /// None is -1, outside the 0 to 4 range of the buffer keys, so it cannot be mistaken for
    /// Config.
    /// </summary>
    None                                                = -1,
    Config                                              = 0x0000,
    Events                                              = 0x0001,
    AID                                                 = 0x0002,
    ADD                                                 = 0x0003,
    AMYCOD                                              = 0x0004,
  }
}
