/*
 * Settings categories where later names alias the six base values, so they compare equal.
 */
namespace Jalvirio.Fdm.Common.Interfaces.ArchivService
{
  public enum SettingsCategory
  {
    None = 0,
    UserAdministration = 1,
    Templates = 2,
    AutomaticJobs = 3,
    Devices = 4,
    SettingsFile = 5,
    /// <summary>
    /// Codemeter and Fdm both equal SettingsFile (5).
    /// </summary>
    Codemeter = SettingsFile,
    Fdm = SettingsFile,
    Schedules = AutomaticJobs,
    Undefined = None,
    Users = UserAdministration,
    VisualizationTemplates = Templates
  }
}
