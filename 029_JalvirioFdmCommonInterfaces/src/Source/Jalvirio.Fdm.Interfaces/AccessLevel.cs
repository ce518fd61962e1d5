namespace Jalvirio.Fdm.Common.Interfaces
{
  public enum AccessLevel
  {
    None,
    FullAccess,
    Restricted
  }
}
