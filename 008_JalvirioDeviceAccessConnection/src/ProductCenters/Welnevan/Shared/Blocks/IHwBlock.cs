/*
 * Describes a hardware entry: device class and its display name, hardware id and version, firmware
 * version, serial number, slot, port and event, with availability flags beside some of them.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface IHwBlock : IBlockBase {
    UInt16     DeviceClass        { get; }
    /// <summary>
    /// This is the only member here with a setter, so the display name can be filled in on an
    /// existing block.
    /// </summary>
    string     DeviceClassDisplayName { get; set; }
    bool       IsDeviceClassDisplayNameAvailable { get; }

    string     HardwareId         { get; }
    UInt32     HardwareVersion    { get; }
    UInt32     FirmwareVersion    { get; }
    string     SerialNumber       { get; }

    byte       Slot               { get; }
    byte       Port               { get; }
    string     Event              { get; }

    bool       IsFirmwareVersionAvailable { get; }
    bool       IsSlotAvailable { get; }
    bool       IsPortAvailable { get; }
  }
}
