/*
 * Analysis limit alarm flags; Ok is 0 with no bit set, and 0x5 means LowAlarm1 plus HighAlarm1.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports {
  [Flags]
  public enum DataManagerAnalysisLimit {
    Ok        = 0x0000,
    LowAlarm1 = 0x0001,
    LowAlarm2 = 0x0002,
    HighAlarm1= 0x0004,
    HighAlarm2= 0x0008,
  }
}
