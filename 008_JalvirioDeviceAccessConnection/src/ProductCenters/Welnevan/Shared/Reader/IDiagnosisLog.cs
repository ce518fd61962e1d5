/*
 * Log file holding a list of diagnosis blocks next to its start and stop blocks.
 */
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader {
  public interface IDiagnosisLog : ILogFile {
    IList<IDiagBlock> DiagBlocks { get; }
  }
}
