/*
 * Shared base of the log interfaces: a start block and a stop block, both with setters, unlike
 * their get-only lists.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader {
  public interface ILogFile {
    IStartBlock StartBlock { get; set; }
    IStopBlock  StopBlock  { get; set; }
  }
}
