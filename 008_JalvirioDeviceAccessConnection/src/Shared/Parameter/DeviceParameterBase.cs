/*
 * Holds one device parameter as a raw byte array and converts it to and from typed values. The
 * bytes come either from a read through the communication object at construction, or straight from
 * a caller when deserializing. Derived classes reach the bytes through the protected Value<T>
 * getter and setter, which pick a conversion by comparing T against a fixed set of types. IsValid
 * reports whether any bytes are present, and Write requires that a communication object was
 * supplied.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Connection.Shared.Parameter
{
  public abstract class DeviceParameterBase
  {

    private readonly EventLogger logger = EventLogger.Instance;

    protected DeviceParameterBase(CDICommunicationBase communication, CDIParameterInfo info) : this(communication,info, true)
    {
    }

    /// <summary>
    /// The communication object is stored before the read. A read failure is logged and rethrown
    /// wrapped in DeviceClientException. With initValue false, value stays null, so IsValid is
    /// false and Value&lt;T&gt; returns default(T) until bytes are set.
    /// </summary>
    protected DeviceParameterBase(CDICommunicationBase communication, CDIParameterInfo info, bool initValue)
    {
      try
      {
        Communication = communication;
        if (initValue)
        {
          value = communication.Read(info);
        }
      }
      catch (DeviceCommunicationException ex)
      {
        Logger.Error("DeviceParameterBase Error while creating.");
        throw new DeviceClientException(ex);
      }
    }

    /// <summary>
    /// Constructor for Deserialization
    /// </summary>
    /// <param name="value">Byte die Daten</param>
    protected DeviceParameterBase(Byte[] value)
    {
      // Only null is rejected; an empty array is accepted here. No communication object is set, so
      // Write throws for objects built this way.
      if (value == null)
      {
        throw new ArgumentException("DeviceParameterBase Invalid Argument");
      }
      this.value = value;
    }

    public virtual Boolean IsValid
    {
      get { return !(value == null); }
    }

    /// <summary>
    /// Raw parameter bytes as read from the device or passed in; null means no value yet.
    /// </summary>
    protected Byte[] value;

    public virtual void Write()
    {
      if (Communication == null)
      {
        throw new NullReferenceException("DeviceParameterBase.Write Communication == null.");
      }

      
    }

    protected EventLogger Logger
    {
      get { return this.logger; }
    }

    #region Properties

    protected CDICommunicationBase Communication { get; set; }

    #endregion
    #region Value access methods

    /// <summary>
    /// liefert den Wert des Parameters
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns>Der Wert des Parameters</returns>
    [SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
    [SuppressMessage("Microsoft.Design", "CA1007:UseGenericsWhereAppropriate")]
    protected virtual T Value<T>()
    {
      if (value == null)
      {
        return default(T);
      }

      if (typeof (T) == typeof (Byte[]))  { return (T)(Object)value; }
      if (typeof (T) == typeof (UInt16))  { return (T)(Object)BitConverter.ToUInt16(value, 0); }
      // Decodes as ASCII and removes NUL padding: bytes 41 42 00 00 give "AB".
      if (typeof (T) == typeof (String))  { return (T)(Object)Encoding.ASCII.GetString(value).Replace("\0", ""); }
      if (typeof (T) == typeof (Single))  { return (T)(Object)BitConverter.ToSingle(value, 0); }
      if (typeof (T) == typeof (Double))  { return (T)(Object)BitConverter.ToDouble(value, 0); }
      if (typeof (T) == typeof (UTF8String)){ 
        return (T) Activator.CreateInstance(typeof(T),Encoding.UTF8.GetString(value).Replace("\0", ""));
        }

      // Byte, SByte and Boolean use only the first byte, which is turned into hex text and parsed
      // back. For example, 0x7F gives "7F" and then 127. For Boolean, any nonzero first byte gives
      // true.
      var data = BitConverter.ToString(value, 0, 1).Replace("-", "");
      if (typeof (T) == typeof (Byte))  { return (T)Convert.ChangeType(Convert.ToInt64(data, 16), typeof(T)); }
      if (typeof (T) == typeof (SByte))  { return (T)Convert.ChangeType(Convert.ToInt64(data, 16), typeof(T)); }
      // Multi-byte numbers are read from offset 0 in the machine's byte order by BitConverter; an
      // array shorter than the type throws.
      if (typeof (T) == typeof (Int16))  { return (T)(Object)BitConverter.ToInt16(value, 0); }
      if (typeof (T) == typeof (UInt32))  { return (T)(Object)BitConverter.ToUInt32(value, 0); }
      if (typeof (T) == typeof (Int32))  { return (T)(Object)BitConverter.ToInt32(value, 0); }
      if (typeof (T) == typeof (UInt64))  { return (T)(Object)BitConverter.ToUInt64(value, 0); }
      if (typeof (T) == typeof (Int64))  { return (T)(Object)BitConverter.ToInt64(value, 0); }
      if (typeof (T) == typeof (Boolean))  { return (T)Convert.ChangeType(Convert.ToInt64(data, 16), typeof(T)); }

      throw new NotSupportedException("DeviceParameterBase.Value<T> Unknown DataType");
    }


    /// <summary>
    /// Setzt den Wert des Parameters
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="val">Wert</param>
    protected virtual void Value<T>(T val)
    {
      // Only String and UTF8String are converted; for any other T the stored bytes stay unchanged.
      // Nothing is sent to the device here.
      if (typeof(T) == typeof(String))
      {
        value = Encoding.ASCII.GetBytes(Convert.ChangeType(val, typeof(String)) as string);
        return;
      }
      if (typeof(T) == typeof(UTF8String))
      {
        value = Encoding.UTF8.GetBytes(Convert.ChangeType(val, typeof(String)) as string);
        return;
      }
    }
    #endregion
  }
}
