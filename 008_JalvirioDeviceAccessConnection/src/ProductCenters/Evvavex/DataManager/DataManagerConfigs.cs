/*
 * Numeric marker and section codes for data manager configuration and data; ConfigStart, DataStart
 * and Stop use a 0xFE high byte, the others fit in one byte.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager {
  public enum DataManagerConfigChars {
    ConfigStart                                         = 0xFE01,
    DataStart                                           = 0xFE04,
    Stop                                                = 0xFE09,
    BasicSettings                                       = 0x0010,
    ChannelSettings                                     = 0x0011,
    AnalysisSettings                                    = 0x0016,
    /// <summary>
    /// AnalysisData has the same value as BasicSettings, so the two compare equal and cannot be
    /// told apart by number alone.
    /// </summary>
    AnalysisData                                        = 0x0010,
    TextMessageData                                     = 0x0009
  }
}
