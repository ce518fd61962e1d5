/*
 * Extends a device channel report with a double amount and a value state taken from the recorder
 * data block state enumeration. Clone copies both values through the private copy constructor,
 * ToString appends them to the base text, and serialization writes them after the base fields with
 * the amount first and the state second.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Reports
{
  public sealed class MemographMExternalWaterReport : DeviceChannelReportBase
  {
    public MemographMExternalWaterReport()
    {
    }

    private MemographMExternalWaterReport(MemographMExternalWaterReport orig)
      : base(orig)
    {
      Amount = orig.Amount;
      State = orig.State;
    }

    public double Amount { get; internal set; }

    public RecorderDataBlockBase.ValueStateKeys State { get; internal set; }

    #region Implementation of ICloneable

    public override object Clone()
    {
      return new MemographMExternalWaterReport(this);
    }

    #endregion

    public override string ToString()
    {
      return string.Format("{0}, Amount: {1}, State: {2}", base.ToString(), Amount, State);
    }

    #region Serialization

    public override void Serialize(SerializationWriter sw)
    {
      try
      {
        base.Serialize(sw);
        sw.Write(Amount);
        // The enum is written as its Int32 value, and Deserialize casts the Int32 it reads back to
        // the enum. The cast does not check the number, so a value with no named member is kept as
        // that raw number.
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
        Amount = sr.ReadDouble();
        State = (RecorderDataBlockBase.ValueStateKeys)sr.ReadInt32();
      }
      catch (SerializationException ex)
      {
      }
    }

    #endregion
  }
}
