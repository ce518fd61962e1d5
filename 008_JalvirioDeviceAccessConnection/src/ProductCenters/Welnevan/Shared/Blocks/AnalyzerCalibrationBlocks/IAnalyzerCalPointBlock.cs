/*
 * Pairs a measured float and a nominal float for one analyzer calibration point, each carried with
 * a unit, a GUI unit and a byte precision.
 */
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks {
  public interface IAnalyzerCalPointBlock {
    float   MeasurementValue            { get; }
    UnitId  MeasurementValueUnit        { get; }
    UnitId  MeasurementValueGuiUnit     { get; }
    byte    MeasurementValuePrecision   { get; }

    float   NominalValue                { get; }
    UnitId  NominialValueUnit           { get; }
    UnitId  NominalValueGuiUnit         { get; }
    byte    NominalValuePrecision       { get; }
  }
}
