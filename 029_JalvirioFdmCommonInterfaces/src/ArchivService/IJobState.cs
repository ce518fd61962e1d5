namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
  public interface IJobState
  {
    /// <summary>
    /// Cancels a sheduled/ running job
    /// </summary>
    void Cancel();
  }
}
