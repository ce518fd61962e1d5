using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  /// <summary>Flags stored with a logbook entry.</summary>
  [Flags]
  public enum BlockFlags : short {
    None                         = 0x00,
    DaylightSavingTime           = 0x01,
  }
}
