using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  public interface IDatabaseServiceProvider
  {
    /// <summary>
    /// Expose database service to AccessControlService.
    /// </summary>
    IDatabaseService DatabaseService { get; }
  }
}
