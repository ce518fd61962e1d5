/*
 * Describes an extra analyzer calibration entry: a description, an IsTextInfo switch with its
 * text, and a float counter value carried with a unit, a GUI unit and a byte precision.
 */
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks {
  public interface IAnalyzerCalAdditionalInfoBlock {
    string       Description        { get; }
    bool         IsTextInfo         { get; }
    string       TextualInformation { get; }

    float        CounterValue       { get; }
    UnitId       CounterValueUnit   { get; }
    UnitId       CounterValueGuiUnit{ get; }
    byte         CounterValueGuiPrecision { get; }
  }
}
