/*
 * Describes a basic program configuration: program name, bottle configuration and the sizes of
 * both bottles, sample mode, and the sampling interval as a flag, a time and a volume with units
 * and precision. It also holds bottle and sample counts, sample size, and start and stop modes
 * with a start time.
 */
using System;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface IProgBasicConfigurationBlock : IProgramBlock, IBlockBase {
    string    ProgramName                 { get; }
    string    BottleConfiguration         { get; }
    UInt32    SizeLeftBottle              { get; }
    UInt32    SizeRightBottle             { get; }

    string    SampleMode                  { get; }

    bool      SamplingIntervalFlag        { get; }
    /// <summary>
    /// SamplingIntervalTime is UInt32 here but UInt16 in IProgSubProgramConfigurationBlock, so
    /// copying it into that block means narrowing the value.
    /// </summary>
    UInt32    SamplingIntervalTime        { get; }
    float     SamplingIntervalVolume      { get; }
    UnitId    SamplingIntervalVolumeUnit  { get; }
    UnitId    SamplingIntervalVolumeGuiUnit { get; }
    byte      SamplingIntervalVolumePrecision { get; }
    UInt16    SamplesPerBottle            { get; }
    byte      BottlesPerSample            { get; }
    UInt32    SampleSize                  { get; }

    string    ProgramStartMode            { get; }
    DateTime  StartTime                   { get; }

    string    ProgramStopMode             { get; }
  }
}
