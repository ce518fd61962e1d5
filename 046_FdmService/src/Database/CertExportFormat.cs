/*
 * Certification export formats, held as a short; Pdf is the only one besides None.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum CertExportFormat : short
    {
        None = 0,
        Pdf = 1
    }
}
