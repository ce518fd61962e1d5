/*
 * Extends a device channel report with two unsigned 64-bit values, a limit failure count and a
 * limit failure time span, and keeps them through cloning, text output and binary serialization.
 * Serialize writes the base fields first, then the count, then the time span, and Deserialize
 * reads them back in that same order.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Reports
{
  public sealed class MemographMAlarmReport : DeviceChannelReportBase
  {
    public MemographMAlarmReport()
    {
    }

    /// <summary>
    /// Backs Clone; the base constructor copies the inherited state before the two counters are
    /// copied.
    /// </summary>
    private MemographMAlarmReport(MemographMAlarmReport orig)
      : base(orig)
    {
      LimitFailureCount = orig.LimitFailureCount;
      LimitFailureTimeSpan = orig.LimitFailureTimeSpan;
    }

    public ulong LimitFailureCount { get; internal set; }

    public ulong LimitFailureTimeSpan { get; internal set; }

    #region Implementation of ICloneable

    public override object Clone()
    {
      return new MemographMAlarmReport(this);
    }

    #endregion

    public override string ToString()
    {
      return string.Format("{0}, LimitFailureCount: {1}, LimitFailureTimeSpan: {2}", base.ToString(), LimitFailureCount, LimitFailureTimeSpan);
    }

    #region Serialization

    public override void Serialize(SerializationWriter sw)
    {
      try
      {
        base.Serialize(sw);
        sw.Write(LimitFailureCount);
        sw.Write(LimitFailureTimeSpan);
      }
      catch (SerializationException ex)
      {
      }
    }

    /// <summary>
    /// Both values are ulong, so swapping the two reads would silently exchange the count and the
    /// time span.
    /// </summary>
    public override void Deserialize(SerializationReader sr)
    {
      try
      {
        base.Deserialize(sr);
        LimitFailureCount = sr.ReadUInt64();
        LimitFailureTimeSpan = sr.ReadUInt64();
      }
      catch (SerializationException ex)
      {
      }
    }

    #endregion
  }
}
