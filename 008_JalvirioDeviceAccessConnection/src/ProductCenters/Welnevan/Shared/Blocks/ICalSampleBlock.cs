/*
 * Holds a calibration sample's nominal and instantaneous floats, each with a unit, a GUI unit and
 * a byte precision. Every member has a setter, so callers can fill an instance in place.
 */
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface ICalSampleBlock {
    float             NominalValue      { get; set; }
    UnitId            NominalValueUnit  { get; set; }
    UnitId            NominalValueGuiUnit  { get; set; }
    byte              NominalValuePrecision { get; set; }

    float             InstantaneousValue{ get; set; }
    UnitId            InstantaneousValueUnit { get; set; }
    UnitId            InstantaneousValueGuiUnit { get; set; }
    byte              InstantaneousValuePrecision  { get; set; }
  }
}
