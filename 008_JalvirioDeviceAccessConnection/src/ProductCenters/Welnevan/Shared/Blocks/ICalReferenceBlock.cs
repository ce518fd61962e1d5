/*
 * Holds one calibration reference reading: four float values (nominal, raw, instantaneous and
 * temperature), each with a unit, a GUI unit and a byte precision, plus a ushort setting time. The
 * byte flags in Validities give one bit to each of these groups, and Validity combines those bits.
 */
using System;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  /// <summary>
  /// [Flags] lets bits combine: NominalValue plus Temperature is 0x01|0x08 = 0x09, and
  /// HasFlag(Validities.Temperature) is then true.
  /// </summary>
  [Flags]
  public enum Validities : byte {
    /// <summary>
    /// None is 0, so test for it by equality, because HasFlag(None) is true for any value.
    /// </summary>
    None                = 0x00,
    NominalValue        = 0x01,
    RawValue            = 0x02,
    InstantaneousValue  = 0x04,
    Temperature         = 0x08,
    SettingTime         = 0x10
  }

  public interface ICalReferenceBlock {
    Validities                    Validity               { get; }

    float                         NominalValue           { get; }
    UnitId                        NominalUnit            { get; }
    UnitId                        NominalGuiUnit         { get; }
    byte                          NominalGuiPrecision    { get; }

    float                         RawValue               { get; }
    UnitId                        RawUnit                { get; }
    UnitId                        RawGuiUnit             { get; }
    byte                          RawGuiPrecision        { get; }

    float                         InstantaneousValue     { get; }
    UnitId                        InstantaneousUnit      { get; }
    UnitId                        InstantaneousGuiUnit   { get; }
    byte                          InstantaneousGuiPrecision { get; }

    float                         Temperature            { get; }
    UnitId                        TemperatureUnit        { get; }
    UnitId                        TemperatureGuiUnit     { get; }
    byte                          TemperatureGuiPrecision { get; }

    ushort                        SettingTime            { get; }
  }
}
