using System;

namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
  [Flags]
  public enum ExportTypes : short
  {
    None = 0x0,
    Data = 0x0001,
    Events = 0x0002
  }
}
