/*
 * Marks stored data as original or imported, held in a byte.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum DataIntegrityTypes : byte
    {
        OriginalData = 0,
        ImportedData = 1
    }
}
