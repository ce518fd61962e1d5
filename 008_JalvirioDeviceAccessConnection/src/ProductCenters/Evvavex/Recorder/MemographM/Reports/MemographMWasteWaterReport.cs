/*
 * Extends a device channel report with a minimum value and a maximum value, each with its own
 * timestamp, plus a value state from the recorder data block enumeration. Clone copies all five
 * through the private copy constructor, and ToString lists them after the base text. Serialize and
 * Deserialize handle them after the base fields in this order: min value, min time, max value, max
 * time, state.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Reports
{
  public sealed class MemographMWasteWaterReport : DeviceChannelReportBase
  {
    public MemographMWasteWaterReport()
    {
    }

    private MemographMWasteWaterReport(MemographMWasteWaterReport orig)
      : base(orig)
    {
      MinValue = orig.MinValue;
      MinTimeStamp = orig.MinTimeStamp;
      MaxValue = orig.MaxValue;
      MaxTimeStamp = orig.MaxTimeStamp;
      State = orig.State;
    }

    /// <summary>
    /// Each extreme value is paired with its own timestamp. Nothing in this class checks that
    /// MinValue is not greater than MaxValue.
    /// </summary>
    public double MinValue { get; internal set; }

    public DateTime MinTimeStamp { get; internal set; }

    public double MaxValue { get; internal set; }

    public DateTime MaxTimeStamp { get; internal set; }

    public RecorderDataBlockBase.ValueStateKeys State { get; internal set; }

    #region Implementation of ICloneable

    public override object Clone()
    {
      return new MemographMWasteWaterReport(this);
    }

    #endregion

    public override string ToString()
    {
      return
        string.Format("{0}, MinValue: {1}, MinTimeStamp: {2}, MaxValue: {3}, MaxTimeStamp: {4}, State: {5}",
          base.ToString(), MinValue, MinTimeStamp, MaxValue, MaxTimeStamp, State);
    }

    #region Serialization

    public override void Serialize(SerializationWriter sw)
    {
      try
      {
        base.Serialize(sw);
        sw.Write(MinValue);
        sw.Write(MinTimeStamp);
        sw.Write(MaxValue);
        sw.Write(MaxTimeStamp);
        // State is written as an Int32 and cast back on read, so any integer comes back as that
        // enum value even when no named member matches it.
        sw.Write((Int32)State);
      }
      catch (SerializationException ex)
      {
      }
    }

    public override void Deserialize(SerializationReader sr)
    {
      try
      {
        base.Deserialize(sr);
        MinValue = sr.ReadDouble();
        MinTimeStamp = sr.ReadDateTime();
        MaxValue = sr.ReadDouble();
        MaxTimeStamp = sr.ReadDateTime();
        State = (RecorderDataBlockBase.ValueStateKeys)sr.ReadInt32();
      }
      catch (SerializationException ex)
      {
      }
    }

    #endregion
  }
}
