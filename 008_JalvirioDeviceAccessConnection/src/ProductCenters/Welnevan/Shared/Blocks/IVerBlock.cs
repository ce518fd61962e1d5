/*
 * Describes a version entry: a UInt32 firmware version, a UInt16 build number, and strings for
 * software class, modification type and device revision.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface IVerBlock : IBlockBase {
    UInt32   FirmwareVersion      { get; }
    UInt16   FirmwareBuildNumber  { get; }
    string   SoftwareClass        { get; }
    string   ModificationType     { get; }
    string   DeviceRevision       { get; }
  }
}
