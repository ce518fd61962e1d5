/*
 * Types analyzer calibration results; adds no members to ICalResultBlock.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks {
  public interface IAnalyzerCalResultBlock : ICalResultBlock {
  }
}
