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
    Codemeter = 6,
    Fdm = 7,
    Schedules = 8,
    Undefined = 9,
    Users = 10,
    VisualizationTemplates = 11
  }
}
