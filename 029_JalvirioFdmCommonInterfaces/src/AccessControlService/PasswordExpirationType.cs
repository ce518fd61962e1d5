/*
 * Enumerates five password-expiration options, implicitly numbered 0 through 4.
 */
namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  public enum PasswordExpirationType
  {
    ThirtyDays,
    SixtyDays,
    NinetyDays,
    OneHundredAndTwentyDays,
    Infinite
  }
}
