/*
 * Describes a standard program configuration: program name, bottle configuration and sizes, start
 * mode and time, a start flow sum with a unit, a GUI unit and a precision, and stop mode and time.
 */
using System;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface IProgStandardConfigurationBlock : IProgramBlock, IBlockBase {
    string      ProgramName                 { get; }
    string      BottleConfiguration         { get; }
    UInt32      SizeLeftBottle              { get; }
    UInt32      SizeRightBottle             { get; }

    string      ProgramStartMode            { get; }
    DateTime    ProgramStartTime            { get; }

    /// <summary>
    /// The four start flow sum members are the only settable ones here apart from those inherited
    /// from IProgramBlock.
    /// </summary>
    float       StartFlowSum                { get; set; }
    UnitId      StartFlowSumUnit            { get; set; }
    UnitId      StartFlowSumGuiUnit         { get; set; }
    byte        StartFlowSumPrecision       { get; set; }

    string      ProgramStopMode             { get; }
    DateTime    ProgramStopTime             { get; }
  }
}
