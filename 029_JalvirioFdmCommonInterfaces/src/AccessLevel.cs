/*
 * Access levels where most names are aliases of three base values, so they compare equal.
 */
namespace Jalvirio.Fdm.Common.Interfaces
{
  public enum AccessLevel
  {
    None,
    FullAccess,
    Restricted,
    AttributeNotSelectable = None,
    Denied = None,
    /// <summary>
    /// Values 5 and 6 are explicit, leaving 3 and 4 unnamed.
    /// </summary>
    ForAllDevices = 5,
    ForNoDevices = 6,
    LimitedAccess = Restricted,
    Measurements = None,
    NoAccess = None,
    ProfessionalVersion = Restricted,
    ReadOnly = None,
    UnrestrictedAccess = FullAccess
  }
}
