/*
 * Callback contract: progress updates with text, then a completion list of results.
 */
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
  public interface ISettingsProgress
  {
    void OnCompleted(IList<SettingsProgressResult> info);
    void OnProgress(byte progress, string informationText);
  }
}
