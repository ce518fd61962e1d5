/*
 * Settings operation outcomes numbered zero to four; every later name aliases one of them.
 */
namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
  public enum SettingsResult
  {
    Success,
    WarningExistingItemIgnored,
    FatalError,
    ErrorInSingleFile,
    Cancel,
    /// <summary>
    /// Error and Failed equal ErrorInSingleFile, not FatalError.
    /// </summary>
    Error = ErrorInSingleFile,
    Exists = WarningExistingItemIgnored,
    Failed = ErrorInSingleFile,
    FileNotShipped = WarningExistingItemIgnored,
    /// <summary>
    /// Information equals Success (0).
    /// </summary>
    Information = Success,
    SettingsExportedButNotImported = WarningExistingItemIgnored,
    UserAction = WarningExistingItemIgnored,
    Warning = WarningExistingItemIgnored,
    Warning_DeviceRemoved = WarningExistingItemIgnored
  }
}
