using System.IO;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  /// <summary>
  /// Class check if CodeMeter settings file is valid or fresh.
  /// </summary>
  public interface ICodeMeterFileValidation
  {
    /// <summary>
    /// Check the existing CodeMeter settings file is valid or managed delete.
    /// </summary>
    /// <param name="codeMeterSettingsStream">A stream for CodeMeter settings file</param>
    /// <returns>true if settings file is valid or fresh</returns>
    bool ValidateFile(Stream codeMeterSettingsStream);
  }
}
