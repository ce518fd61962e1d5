/*
 * Extends RecorderDigitalValue with an IsHighSpeed flag for MemographM digital values. The flag
 * follows the base state through every path: the copy constructor behind Clone copies it
 * explicitly, ToString adds it after the base text, and the serialized form is the base layout
 * followed by one boolean, which Deserialize reads back in that same order.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Transport.USB;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Channels
{
  public sealed class MemographMDigitalValue : RecorderDigitalValue
  {
    #region Construction

    #region Construct

    public MemographMDigitalValue()
      : base()
    {
    }
    #endregion

    #region ConstructPrivate

    private MemographMDigitalValue(MemographMDigitalValue orig)
      : base(orig)
    {
      // The base copy constructor only sees the base type, so this derived flag is copied
      // separately or the clone would keep the default false.
      IsHighSpeed = orig.IsHighSpeed;
    }
    #endregion

    #region Clone

    public override object Clone()
    {
      return new MemographMDigitalValue(this);
    }
    #endregion

    #region ToString

    public override string ToString()
    {
      // With base text "X" and the flag false, this returns "X, IsHighSpeed: False".
      return String.Format("{0}, IsHighSpeed: {1}", base.ToString(), IsHighSpeed);
    }
    #endregion

    #endregion

    #region Interface

    #region Properties

    public bool IsHighSpeed
    {
      get;
      // Only code inside this assembly can set the flag; outside callers can read it.
      internal set;
    }
    #endregion

    #region Serialization

    public override void Serialize(SerializationWriter sw)
    {
      try
      {
        base.Serialize(sw);
        // The flag goes after the base fields, so any reader must consume the full base layout
        // before this boolean.
        sw.Write(IsHighSpeed);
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
        // Mirrors Serialize: the base fields are read first, then the trailing boolean.
        IsHighSpeed = sr.ReadBoolean();
      }
      catch (SerializationException e)
      {
      }
    }
    #endregion

    #endregion
  }
}
