/*
 * Combinable bit flags selecting which content an export includes.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
  [Flags]
  public enum ExportTypes : short
  {
    None = 0x0,
    Data = 0x0001,
    Events = 0x0002,
    /// <summary>
    /// All sets only Data and Events (value 3), not the later flags.
    /// </summary>
    All = Data | Events,
    Intervals = 0x04,
    Measurements = 0x08,
    ValueHistory = 0x10,
    ValueHistoryAndEvents = 0x20
  }
}
