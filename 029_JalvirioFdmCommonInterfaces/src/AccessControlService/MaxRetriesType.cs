/*
 * Enumerates retry-limit options; members take implicit values 0, 1 and 2.
 */
namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  public enum MaxRetriesType
  {
    Three,
    Five,
    Infinite
  }
}
