/*
 * Defines a measurement block that holds a float value and a ValueStates status byte.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  [Flags]
  public enum ValueStates : byte {
    /// <summary>
    /// Good is 0, so compare it by equality, because HasFlag(Good) is true for any status.
    /// </summary>
    Good          = 0x00,
    Bad           = 0x01,
    Uncertain     = 0x02,
    Undefined     = 0x03,
    Hold          = 0x08,
    IsSimulated   = 0x16,
    OffsetDefined = 0x32
  }

  public interface IDataMeasurementBlock : IBlockBase {
    float          Value     { get; }
    ValueStates    Status    { get; }
  }
}
