using System;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
  /// <summary>
  /// Liste von Messwerten, welche von einem Baustein erfasst wurden werden in DeviceValues mit einheitlicher Datenstruktur abgelegt.
  /// </summary>
  public abstract class DeviceValue : IDeviceValue
  {

    protected DeviceValue() {}
    protected DeviceValue(IDeviceValue orig)
    {
      TimeStamp = orig.TimeStamp;
      TimeUTCOffset = orig.TimeUTCOffset;
      ChannelNr = orig.ChannelNr;
      IsHour25 = orig.IsHour25;
    }

    /// <summary>
    /// Zeitstempel für den Messwert im UTC Format
    /// </summary>
    public DateTime  TimeStamp { get; internal set; }

    /// <summary>
    /// Offset zur Zeitzone
    /// </summary>
    public TimeSpan   TimeUTCOffset { get; internal set; }

    /// <summary>
    /// Kanalnummer des dazugehörigen Bausteines
    /// </summary>
    public UInt16     ChannelNr { get; internal set; }

    /// <summary>
    /// Zeitstempel entspricht einem zusätzlichen StundenDatensatz. Kommt bei einer Zeitumstellung (Zeitverschiebung) am Messinstrument vor.
    /// </summary>
    public bool  IsHour25 { get; internal set; }


    public override string ToString()
    {
      return string.Format("TimeStamp: {0}, TimeUTCOffset: {1}, ChannelNr: {2}, IsHour25: {3}", TimeStamp, TimeUTCOffset, ChannelNr, IsHour25);
    }

    #region Serialization

    public virtual void Serialize(SerializationWriter sw)
    {
      try
      {
        sw.Write(ChannelNr);
        sw.Write(TimeStamp);
        sw.Write(TimeUTCOffset.Ticks);
        sw.Write(IsHour25);
      }
      catch (SerializationException) { }
      
    }

    public virtual void Deserialize(SerializationReader sr)
    {
      try
      {
        ChannelNr = sr.ReadUInt16();
        TimeStamp = sr.ReadDateTime();
        TimeUTCOffset = new TimeSpan(sr.ReadInt64());
        IsHour25 = sr.ReadBoolean();
      }
      catch (SerializationException) { }
    }

    #endregion

    #region ICloneable Members

    public abstract object Clone();

    #endregion

  }
}
