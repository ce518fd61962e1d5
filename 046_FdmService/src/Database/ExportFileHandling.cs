/*
 * Export target-file handling as a short, with the same values as CertExportFileHandling.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum ExportFileHandling : short
    {
        None = 0,
        New = 1,
        Append = 2,
        Override = 3
    }
}
