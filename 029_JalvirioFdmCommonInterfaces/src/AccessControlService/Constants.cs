/*
 * Exposes one shared compile-time constant, MAX_ALLOWED_USERS, set to 250.
 */
namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  public static class Constants
  {
    public const int MAX_ALLOWED_USERS = 250;
  }
}
