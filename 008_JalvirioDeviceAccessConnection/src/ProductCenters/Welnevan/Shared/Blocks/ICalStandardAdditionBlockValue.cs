/*
 * Holds one reading inside a standard addition block: a raw value, a concentration and a
 * temperature, each a float with a unit, a GUI unit and a byte precision. All twelve members are
 * settable, so an instance can be filled field by field.
 */
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface ICalStandardAdditionBlockValue {
    float             RawValue                   { get; set; }
    UnitId            RawValueUnit               { get; set; }
    UnitId            RawValueGuiUnit            { get; set; }
    byte              RawValuePrecision          { get; set; }

    float             Concentration              { get; set; }
    UnitId            ConcentrationUnit          { get; set; }
    UnitId            ConcentrationGuiUnit       { get; set; }
    byte              ConcentrationPrecision     { get; set; }

    float             Temperature                { get; set; }
    UnitId            TemperatureUnit            { get; set; }
    UnitId            TemperatureGuiUnit         { get; set; }
    byte              TemperaturePrecision       { get; set; }
  }
}
