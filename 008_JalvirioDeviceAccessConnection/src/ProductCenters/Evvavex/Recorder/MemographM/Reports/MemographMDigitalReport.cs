/*
 * Gives the Memograph M family its own digital report type over the shared recorder digital
 * report, with no fields added. Clone builds a new instance from the base state through the
 * private copy constructor. Serialization forwards to the base, so the stream layout matches the
 * base digital report.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Reports
{
  public sealed class MemographMDigitalReport : RecorderDigitalReport
  {
    public MemographMDigitalReport()
    {
    }

    private MemographMDigitalReport(MemographMDigitalReport orig)
      : base(orig)
    {
    }

    #region Implementation of ICloneable

    public override object Clone()
    {
      return new MemographMDigitalReport(this);
    }

    #endregion

    #region Serialization

    public override void Serialize(SerializationWriter sw)
    {
      try
      {
        base.Serialize(sw);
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
      }
      catch (SerializationException ex)
      {
      }
    }

    #endregion
  }
}
