/*
 * Export formats, each its own bit, so several fit one byte mask.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum ExcelFormats : byte
    {
        None = 0,
        Binary = (1 << 0),
        Excel2003 = (1 << 1),
        CSV = (1 << 2),
        CSVEnergyMonitoring = (1 << 3)
    }
}
