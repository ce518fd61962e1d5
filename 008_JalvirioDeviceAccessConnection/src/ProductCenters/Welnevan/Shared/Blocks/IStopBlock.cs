/*
 * Stop block of a log, with a CRC-32 value and a data set id.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface IStopBlock {
    UInt32      Crc32CheckSum               { get; }
    UInt32      DataSetId                   { get; }
  }
}
