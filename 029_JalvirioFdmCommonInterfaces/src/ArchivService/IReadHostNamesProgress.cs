/*
 * Callback contract reporting byte-sized progress, then a final ReadHostNamesResult.
 */
namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
  public interface IReadHostNamesProgress
  {
    void OnCompleted(ReadHostNamesResult result);
    void OnProgress(byte progress);
  }
}
