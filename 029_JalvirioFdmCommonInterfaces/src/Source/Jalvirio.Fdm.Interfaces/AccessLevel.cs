namespace Jalvirio.Fdm.Common.Interfaces
{
  public enum AccessLevel
  {
    None,
    FullAccess,
    Restricted,
    AttributeNotSelectable = None,
    Denied = 4,
    ForAllDevices = 5,
    ForNoDevices = 6,
    LimitedAccess = 7,
    Measurements = 8,
    NoAccess = None,
    ProfessionalVersion = 10,
    ReadOnly = 11,
    UnrestrictedAccess = FullAccess
  }
}
