/*
 * Describes a sub-program configuration: program name, sample mode, a sampling interval flag, time
 * and volume with units and precision, bottle and sample counts, sample size, and start and stop
 * modes. Unlike the basic configuration, it has no bottle sizes and no start time.
 */
using System;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface IProgSubProgramConfigurationBlock : IProgramBlock, IBlockBase {
    string    ProgramName                 { get; }

    string    SampleMode                  { get; }

    bool      SamplingIntervalFlag        { get; }
    UInt16    SamplingIntervalTime        { get; }
    float     SamplingIntervalVolume      { get; }
    UnitId    SamplingIntervalVolumeUnit  { get; }
    UnitId    SamplingIntervalVolumeGuiUnit { get; }
    byte      SamplingIntervalVolumePrecision { get; }
    UInt16    SamplesPerBottle            { get; }
    byte      BottlesPerSample            { get; }
    UInt32    SampleSize                  { get; }

    string    ProgramStartMode            { get; }

    string    ProgramStopMode             { get; }
  }
}
