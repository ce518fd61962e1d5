/*
 * One analyzer calibration entry: a single base block plus lists of result, additional info and
 * point blocks that belong to it.
 */
using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks {
  public interface IAnalyzerCalBlock {
    IAnalyzerCalBaseBlock                 BaseBlock          { get; }
    IList<IAnalyzerCalResultBlock>        ResultBlocks       { get; }
    IList<IAnalyzerCalAdditionalInfoBlock>AdditionalBlocks   { get; }
    IList<IAnalyzerCalPointBlock>         PointBlocks        { get; }
  }
}
