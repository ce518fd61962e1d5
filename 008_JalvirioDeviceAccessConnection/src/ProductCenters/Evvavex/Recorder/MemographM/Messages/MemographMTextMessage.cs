/*
 * Gives the Memograph M family a plain recorder text message type that adds no data of its own.
 * Cloning goes through a private copy constructor that only runs the base copy. Serialization just
 * forwards to the base methods, so the stream layout is exactly the base layout.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Messages
{
  public sealed class MemographMTextMessage : RecorderTextMessage
  {
    public MemographMTextMessage()
    {
    }

    /// <summary>
    /// Private, so copies are made through Clone; the base constructor copies all of the inherited
    /// state.
    /// </summary>
    private MemographMTextMessage(MemographMTextMessage orig)
      : base(orig)
    {
    }

    #region Implementation of ICloneable

    public override object Clone()
    {
      return (new MemographMTextMessage(this));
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
