/*
 * Describes a data channel's configuration: parameter, channel and process value names, a float
 * precision, standard and GUI units, value and GUI formats, and a user-defined unit string.
 */
using System;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  /// <summary>
  /// Clone comes from ICloneable and returns object, so callers must cast the result back.
  /// </summary>
  public interface IDataChannelConfigurationBlock : ICloneable {
    string        Parameter               { get; }
    string        Channel                 { get; }
    string        ProcessValue            { get; }
    float         Precision               { get; }
    UnitId        StandardUnit            { get; }
    UnitId        GuiUnit                 { get; }
    FormatId      ValueFormat             { get; }
    FormatId      GuiFormat               { get; }
    string        UserDefinedUnit         { get; }
  }
}
