/*
 * Report selection modes, numbered implicitly from zero in declaration order.
 */
namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
  public enum ReportSelectionType
  {
    StartAndStopTime,
    StopTimeOnly,
    All,
    AllDevices,
    CurrentValues,
    FullReport,
    ONLY_BASE_REPORTS,
    Overlapping
  }
}
