/*
 * Abstract base for a device's channels, holding number, unit, name and active flag behind
 * internal setters. Subclasses implement Clone through a copy constructor that chains to the
 * protected one here, as DataLogbookChannel does. They extend the binary format by overriding
 * Serialize and Deserialize and calling the base first.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
  /// <summary>
  /// Basisklasse für die Kanäle eines Gerätes.
  /// </summary>
  public abstract class DeviceChannelBase : IDeviceChannel, ICloneable, IFastSerializer
  {

    protected DeviceChannelBase() {}
    /// <summary>
    /// Copies the four shared fields; subclass copy constructors add their own.
    /// </summary>
    protected DeviceChannelBase(DeviceChannelBase orig)
    {
      Number = orig.Number;
      Unit = orig.Unit;
      Name = orig.Name;
      Activ = orig.Activ;
    }

    #region Properties

    /// <summary>
    /// Einheit des Kanals
    /// </summary>
    public string Unit { get; internal set; }

    /// <summary>
    /// Name des Kanals
    /// </summary>
    public string Name { get; internal set; }

    /// <summary>
    /// Kanalnummer
    /// </summary>
    public UInt16 Number { get; internal set; }

    /// <summary>
    /// Kanal ist aktiv
    /// </summary>
    public bool Activ { get; internal set; }

    #endregion

    #region Serialization

    public virtual void Serialize(SerializationWriter sw)
    {
      // Field order here is the stored format: Number, Activ, Unit, Name, and Deserialize reads
      // them back in exactly that order.
      try
      {
        sw.Write(Number);
        sw.Write(Activ);
        sw.Write(Unit);
        sw.Write(Name);
      }
      catch (SerializationException) { }
    }

    public virtual void Deserialize(SerializationReader sr)
    {
      try
      {
        // A SerializationException stops reading and is swallowed, leaving later fields at their
        // previous values.
        Number = sr.ReadUInt16();
        Activ = sr.ReadBoolean();
        Unit = sr.ReadString();
        Name = sr.ReadString();
      }
      catch (SerializationException) { }
    }

    #endregion

    public override string ToString()
    {
      return string.Format("Unit: {0}, Name: {1}, Number: {2}, Activ: {3}", Unit, Name, Number, Activ);
    }

    #region ICloneable Members

    public abstract object Clone();

    #endregion
  }
}
