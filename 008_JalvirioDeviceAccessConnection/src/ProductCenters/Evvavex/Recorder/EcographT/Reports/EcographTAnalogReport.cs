/*
 * Supplies the EcographT variant of RecorderAnalogReport, adding no fields of its own. The private
 * copy constructor, reached only through Clone, takes an instance of this same class, and both
 * serialization methods delegate to the base, so the stream format is defined entirely by
 * RecorderAnalogReport.
 */
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Transport.USB;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Reports
{
  public sealed class EcographTAnalogReport : RecorderAnalogReport
  {
    #region Construction

    #region Construct

    public EcographTAnalogReport()
      : base()
    {
    }

    #endregion

    #region ConstructPrivate

    private EcographTAnalogReport(EcographTAnalogReport orig)
      : base(orig)
    {
    }

    #endregion

    #region Clone

    public override object Clone()
    {
      // Returns a new EcographTAnalogReport built from this one, so the clone keeps the derived
      // type rather than falling back to the base class.
      return new EcographTAnalogReport(this);
    }

    #endregion

    #endregion

    #region Interface

    #region Serialization

    public override void Serialize(SerializationWriter sw)
    {
      try
      {
        base.Serialize(sw);
      }
      catch (SerializationException e)
      {
      }
    }

    public override void Deserialize(SerializationReader sr)
    {
      try
      {
        base.Deserialize(sr);
      }
      catch (SerializationException e)
      {
      }
    }
    #endregion
    #endregion
  }
}
