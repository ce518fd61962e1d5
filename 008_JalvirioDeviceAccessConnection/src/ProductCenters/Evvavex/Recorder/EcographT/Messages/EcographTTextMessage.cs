/*
 * Gives the EcographT recorder its own text message type on top of RecorderTextMessage, with no
 * fields of its own. Copies go through a private copy constructor that Clone feeds with the
 * current instance, and both serialization methods hand the stream straight to the base class, so
 * the written layout is exactly the base layout.
 */
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Transport.USB;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Messages
{
  public sealed class EcographTTextMessage : RecorderTextMessage
  {
    #region Construction

    #region Construct

    public EcographTTextMessage()
      : base()
    {
    }

    #endregion

    #region ConstructPrivate

    private EcographTTextMessage(RecorderTextMessage orig)
      : base(orig)
    {
    }

    #endregion

    #region Clone

    public override object Clone()
    {
      // Passing this instance keeps the copy's runtime type as EcographTTextMessage while the base
      // copy constructor supplies the shared state.
      return new EcographTTextMessage(this);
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
