/*
 * Audit-trail event codes for the automatic service: one start code per job kind, plus service
 * start and stop and a readout-job failure.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
    public enum AuditTrailEvents
    {
        /// <summary>
        /// None is -1, so zero stays a real event, AutomaticBinaryExportStarted.
        /// </summary>
        None = -1,
        AutomaticBinaryExportStarted = 0,
        AutomaticExcelCsvExportStarted = 1,
        AutomaticPrintStarted = 2,
        AutomaticReadOutStarted = 3,
        AutomaticDeleteValuesStarted = 4,
        AutomaticTimeSyncStarted = 5,
        AutomaticPdfExportStarted = 6,
        AutomaticWebExportStarted = 7,
        AutomaticServiceStopped = 8,
        AutomaticServiceStarted = 9,
        AutomaticReadoutJobFails = 10,
        AutomaticCertificationExportStarted = 11,
        AutomaticMultiTemplatePdfExportStarted = 12
    }
}
