/*
 * Keys for executed job kinds, held as long; they match AuditTrailEvents start codes by name but
 * not by number, so a direct cast between the two gives the wrong kind.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum ExecutedJobTypeKeys : long
    {
        None = 0,
        BinaryExport = 1,
        DeleteValues = 2,
        ExcelExport = 3,
        PdfExport = 4,
        PrintTemplate = 5,
        ReadValues = 6,
        TimeSync = 7,
        WebExport = 8,
        CertificationExport = 9,
        MultiTemplatePdfExport = 10
    }
}
