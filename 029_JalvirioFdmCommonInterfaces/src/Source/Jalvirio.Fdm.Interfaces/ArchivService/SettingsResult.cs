namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
  public enum SettingsResult
  {
    Success,
    WarningExistingItemIgnored,
    FatalError,
    ErrorInSingleFile,
    Cancel,
    Error,
    Exists,
    Failed,
    FileNotShipped,
    Information,
    SettingsExportedButNotImported,
    UserAction,
    Warning,
    Warning_DeviceRemoved
  }
}
