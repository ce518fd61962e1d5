/*
 * Enumerates password-check outcomes; None, value 0, is the default-initialized member.
 */
namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  public enum PasswordFailureType
  {
    None,
    MaxDifferentPasswords,
    MinimumLength,
    RequiresNumbers,
    RequiresSpecialCharacters,
    RequiresUpperLowerCase
  }
}
