/*
 * Log file whose body is a list of analyzer calibration entries, each grouping a base block with
 * its result, info and point blocks.
 */
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader {
  public interface IAnalyzerCalibrationLog : ILogFile {
    IList<IAnalyzerCalBlock> AnalyzerCalibrationBlocks { get; }
  }
}
