/*
 * Flags for what an export holds; Data | Events (3) selects both.
 */
using System;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    [Flags]
    public enum ExportTypes : short
    {
        None = 0,
        Data = (1 << 0),
        Events = (1 << 1)
    }
}
