/*
 * Describes a standard addition calibration: a volume and a standard concentration, each a float
 * with a unit, a GUI unit and a byte precision, plus a list of ICalStandardAdditionBlockValue
 * readings.
 */
using System.Collections.Generic;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface ICalStandardAdditionBlock {
    float                                 Volume                      { get; set; }
    UnitId                                VolumeUnit                  { get; set; }
    UnitId                                VolumeGuiUnit               { get; set; }
    byte                                  VolumePrecision             { get; set; }

    float                                 StandardConcentration       { get; set; }
    UnitId                                StandardConcentrationUnit   { get; set; }
    UnitId                                StandardConcentrationGuiUnit{ get; set; }
    byte                                  StandardConcentrationPrecision { get; set; }

    /// <summary>
    /// Values has no setter, so the list reference stays fixed, but IList still lets callers add,
    /// remove or replace entries.
    /// </summary>
    IList<ICalStandardAdditionBlockValue> Values                      { get; }
  }
}
