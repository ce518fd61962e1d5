/*
 * Abstract analog measured value that adds one single-precision number to the base value. The copy
 * constructor copies that number, and serialization writes it after the base fields.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
  /// <summary>
  /// Messwert eines analogen Kanals
  /// </summary>
  public abstract class DeviceAnalogValue : DeviceValue, IDeviceAnalogValue
  {
    protected DeviceAnalogValue() {}
    protected DeviceAnalogValue(DeviceAnalogValue orig) : base(orig)
    {
      Value = orig.Value;
    }
    #region Properties

    /// <summary>
    /// Gemessener Wert
    /// </summary>
    public Single   Value { get; internal set; }

    #endregion

    #region Override Methods
    public override string ToString()
    {
      return string.Format("Value: {0}", Value);
    }

    #endregion

    #region Serialization

    public override void Serialize(SerializationWriter sw)
    {
      // Writes the base fields first and Value last; Deserialize must read in the same order. A
      // SerializationException is swallowed, so the stream may stop short without notice.
      try
      {
        base.Serialize(sw);
        sw.Write(Value);
      }
      catch (SerializationException) { }
      
    }

    public override void Deserialize(SerializationReader sr)
    {
      try
      {
        base.Deserialize(sr);
        Value = sr.ReadSingle();
      }
      catch (SerializationException) { }
    }

    #endregion
  }
}
