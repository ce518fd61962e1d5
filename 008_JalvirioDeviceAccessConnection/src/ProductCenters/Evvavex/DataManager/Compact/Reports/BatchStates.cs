/*
 * Bit flags for how a batch ended; powers of two combine, so 6 means OverFlowError plus
 * UnderFlowError.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Reports {
  [Flags]
  public enum BatchStates {
    None                = 0,
    NoFlowError         = 1,
    OverFlowError       = 2,
    UnderFlowError      = 4,
    PowerOffOn          = 8,
    BatchAborted        = 0x10
  }
}
