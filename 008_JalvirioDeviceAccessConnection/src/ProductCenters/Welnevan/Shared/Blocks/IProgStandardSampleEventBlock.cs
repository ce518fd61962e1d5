/*
 * Describes one standard sample event. It has the same shape as the basic sample event, but its
 * running sample number is a UInt32 and its result is named SampleResult.
 */
using System;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface IProgStandardSampleEventBlock : IProgramBlock, IBlockBase {
    string    ProgramName               { get; }
    string    SampleMode                { get; }

    /// <summary>
    /// SamplingVolume is the only settable member declared here; SequenceNumber and FileTimestamp
    /// are inherited as settable from IProgramBlock.
    /// </summary>
    UInt32    SamplingVolume            { get; set; }

    byte      BottleNumber              { get; }
    UInt16    MaxSamplesForThisBottle   { get; }
    UInt16    SampleNumberForThisBottle { get; }
    UInt32    RunningSampleNumber       { get; }
    string    SampleResult              { get; }
    bool      ResultFlag                { get; }

    bool      IsFlowSummaryValid        { get; }
    float     FlowSummary               { get; }
    UnitId    FlowSummaryUnit           { get; }
    UnitId    FlowSummaryGuiUnit        { get; }
    byte      FlowSummaryPrecision      { get; }
  }
}
