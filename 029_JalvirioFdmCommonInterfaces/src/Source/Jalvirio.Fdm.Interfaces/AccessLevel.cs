namespace Jalvirio.Fdm.Common.Interfaces
{
  public enum AccessLevel
  {
    None,
    FullAccess,
    Restricted,
    AttributeNotSelectable,
    Denied,
    ForAllDevices,
    ForNoDevices,
    LimitedAccess,
    Measurements,
    NoAccess,
    ProfessionalVersion,
    ReadOnly,
    UnrestrictedAccess
  }
}
