namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
  public enum ReportSelectionType
  {
    StartAndStopTime,
    StopTimeOnly
  }
}
