namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
  public enum SettingsResult
  {
    Success,
    WarningExistingItemIgnored,
    FatalError,
    ErrorInSingleFile,
    Cancel,
  }
}
