/*
 * Base block of an analyzer calibration, adding main value and operation text to ICalBaseBlock.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks {
  public interface IAnalyzerCalBaseBlock : ICalBaseBlock {
    string   MainValue                   { get; }
    string   CalibrationOperation        { get; }
  }
}
