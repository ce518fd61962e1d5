/*
 * Supplies the MemographM digital channel type, derived from RecorderDigitalChannel and adding no
 * fields. Clone copies through the private constructor, which just hands the original to the base
 * copy constructor, and Serialize and Deserialize delegate to the base class, so the stored format
 * is the same as for the base digital channel.
 */
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Transport.USB;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Channels
{
  public sealed class MemographMDigitalChannel : RecorderDigitalChannel
  {
    #region Construction

    #region Construct

    public MemographMDigitalChannel()
      : base()
    {
    }
    #endregion

    #region ConstructPrivate

    private MemographMDigitalChannel(MemographMDigitalChannel orig)
      : base(orig)
    {
    }
    #endregion

    #region Clone

    public override object Clone()
    {
      // Creating the copy as MemographMDigitalChannel preserves the derived type for callers that
      // cast the clone.
      return new MemographMDigitalChannel(this);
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
