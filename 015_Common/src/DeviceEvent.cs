/*
 * Holds one device event, made up of a time, an offset, a sequence number, a category, text,
 * flags, a user and optional extra event and calibration info. It persists this through
 * ISerializable and through a hand-written binary format, each led by a version byte. Version 1
 * adds TimeStampOffset and version 2 adds AdditionalCalibrationInfo, and readers check the stored
 * byte before reading either of them. A logbook byte is always written as zero, and on reading it
 * is consumed and discarded. Equals compares the content fields but not DatabaseId.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.IO;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.BusinessEntities;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
  [Serializable]
  public class DeviceEvent : IDeviceEvent, IBusinessEntity, IEquatable<IDeviceEvent>, IBinaryDataAccess, ISerializable
  {
    /// <summary>
    /// Version 2: Store the AdditionalCalibrationInfo
    /// </summary>
    private const byte FDM_VERSION_NUMBER = 2;
    private string _eventText;
    private string _userId;
    private string _userName;

    /// <summary>
    /// Default constructor of class
    /// </summary>
    public DeviceEvent()
    {
    }

    /// <summary>
    /// Constructor of class.
    /// </summary>
    /// <param name="info">Information about deserialized object. </param>
    /// <param name="context">Context from which is object serialized.</param>
    protected DeviceEvent(SerializationInfo info, StreamingContext context)
    {
      // This object is new, so when the stored version is too low, TimeStampOffset stays zero and
      // AdditionalCalibrationInfo stays null.
      var version = info.GetByte("FdmVersionNumber");

      DataIntegrity = (DataIntegrityType)info.GetValue("DataIntegrity", typeof(DataIntegrityType));
      TimeStamp = info.GetDateTime("TimeStamp");
      SeqNumber = info.GetByte("SeqNumber");
      EventCategory = (DeviceEventCategoryType)info.GetValue("EventCategory", typeof(DeviceEventCategoryType));
      // The value is discarded, but the entry must still exist, because GetByte throws when the
      // name is missing.
      info.GetByte("EventLogbook");
      EventText = info.GetString("EventText");
      Flags = (DeviceEventTypes)info.GetValue("Flags", typeof(DeviceEventTypes));
      UserId = info.GetString("UserId");
      UserName = info.GetString("UserName");
      AdditionalEventInfo = (IAdditionalEventInfo)info.GetValue("AdditionalEventInfo", typeof(IAdditionalEventInfo));

      // Add TimeStampOffset.
      if (version > 0) // TimeStampOffset added in version 1)
        TimeStampOffset = new TimeSpan(info.GetInt64("TimeStampOffset"));

      // Add AdditionalCalibrationInfo.
      if (version > 1) // AdditionalCalibrationInfo added in version 2)
        AdditionalCalibrationInfo = (IAdditionalCalibrationInfo)info.GetValue("AdditionalCalibrationInfo", typeof(IAdditionalCalibrationInfo));
    }

    #region IDeviceEvent Members

    public long DatabaseId { get; set; }
    public DataIntegrityType DataIntegrity { get; set; }
    public DateTime TimeStamp { get; set; }
    public TimeSpan TimeStampOffset { get; set; }
    public byte SeqNumber { get; set; }
    public DeviceEventCategoryType EventCategory { get; set; }

    public string EventText
    {
      get
      {
        if (_eventText == null)
        {
          _eventText = string.Empty;
        }
        return _eventText;
      }
      set
      {
        _eventText = value;
      }
    }

    public DeviceEventTypes Flags { get; set; }

    public string UserId
    {
      get
      {
        if (_userId == null)
        {
          _userId = string.Empty;
        }
        return _userId;
      }
      set
      {
        _userId = value;
      }
    }

    public string UserName
    {
      get
      {
        if (_userName == null)
        {
          _userName = string.Empty;
        }
        return _userName;
      }
      set
      {
        _userName = value;
      }
    }

    public IAdditionalEventInfo AdditionalEventInfo { get; set; }

    public bool IsUserAdministrationEnabled
    {
      // True whenever the UserAdministrationEnabled bit is set, whatever other flag bits are
      // present.
      get { return ((Flags & DeviceEventTypes.UserAdministrationEnabled) == DeviceEventTypes.UserAdministrationEnabled); }
    }

    public IAdditionalCalibrationInfo AdditionalCalibrationInfo { get; set; }
    #endregion

    #region ISerializable Members

    /// <summary>
    /// Always writes the current version plus the offset as ticks and the calibration info, which
    /// may be null. The reading constructor restores the offset with new TimeSpan(ticks).
    /// </summary>
    [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
        throw new ArgumentNullException("info");

      //Save the version of the device event.
      info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);

      info.AddValue("DataIntegrity", DataIntegrity);
      info.AddValue("TimeStamp", TimeStamp);
      info.AddValue("SeqNumber", SeqNumber);
      info.AddValue("EventCategory", EventCategory);
      info.AddValue("EventLogbook", (byte)0);
      info.AddValue("EventText", EventText);
      info.AddValue("Flags", Flags);
      info.AddValue("UserId", UserId);
      info.AddValue("UserName", UserName);
      info.AddValue("AdditionalEventInfo", AdditionalEventInfo);

      // Add TimeStampOffset.
      info.AddValue("TimeStampOffset", TimeStampOffset.Ticks);

      // Add AdditionalCalibrationInfo.
      info.AddValue("AdditionalCalibrationInfo", AdditionalCalibrationInfo);
    }

    #endregion

    #region IEquatable<IDeviceEvent> Members

    /// <summary>
    /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
    /// </summary>
    /// <returns>
    /// true if the specified object  is equal to the current object; otherwise, false.
    /// </returns>
    /// <param name="other">The object to compare with the current object. </param><filterpriority>2</filterpriority>
    public bool Equals(IDeviceEvent other)
    {
      // Strings are compared with ==, which is ordinal and case-sensitive. An optional info
      // matches when both sides are null or when this side's Equals accepts the other's.
      // DatabaseId is left out, so a stored copy and an unsaved copy of the same event compare
      // equal. IsUserAdministrationEnabled follows from Flags and adds nothing once Flags match.
      if (other == null)
        return false;
      var result = DataIntegrity == other.DataIntegrity &&
                   TimeStamp == other.TimeStamp &&
                   TimeStampOffset == other.TimeStampOffset &&
                   SeqNumber == other.SeqNumber &&
                   EventCategory == other.EventCategory &&
                   EventText == other.EventText &&
                   Flags == other.Flags &&
                   UserId == other.UserId &&
                   UserName == other.UserName &&
                   (AdditionalEventInfo == null ? other.AdditionalEventInfo == null : AdditionalEventInfo.Equals(other.AdditionalEventInfo)) &&
                   IsUserAdministrationEnabled == other.IsUserAdministrationEnabled &&
                   (AdditionalCalibrationInfo == null ? other.AdditionalCalibrationInfo == null : AdditionalCalibrationInfo.Equals(other.AdditionalCalibrationInfo));
      if (!result)
        return false;
      return true;
    }

    #endregion

    #region IBinaryDataAccess Members

    /// <summary>
    /// The order must mirror ReadBinaryData. TimeStamp goes through ToBinary so that its
    /// DateTimeKind survives the round trip, while EventCategory and Flags are narrowed to one byte
    /// each.
    /// </summary>
    public void WriteBinaryData(BinaryWriter writer)
    {
      if (writer == null)
        return;

      //Save the version of the device event.
      writer.Write(FDM_VERSION_NUMBER);

      writer.Write((byte)DataIntegrity);
      writer.Write(TimeStamp.ToBinary());
      writer.Write(SeqNumber);
      writer.Write((byte)EventCategory);
      // Fills the logbook slot; ReadBinaryData reads this byte and drops it.
      writer.Write((byte)0);
      writer.Write(EventText);
      writer.Write((byte)Flags);
      writer.Write(UserId);
      writer.Write(UserName);

      // Each optional info is preceded by a bool marker, where false means null and no info bytes
      // follow.
      if (AdditionalEventInfo == null)
      {
        writer.Write(false);
      }
      else
      {
        writer.Write(true);
        AdditionalEventInfo.WriteBinaryData(writer);
      }

      // Add TimeStampOffset.
      writer.Write(TimeStampOffset.Ticks);

      // Add AdditionalCalibrationInfo.
      if (AdditionalCalibrationInfo == null)
      {
        writer.Write(false);
      }
      else
      {
        writer.Write(true);
        AdditionalCalibrationInfo.WriteBinaryData(writer);
      }
    }

    /// <summary>
    /// Unlike Device, this does not reset the later-version fields. When the stored version is
    /// below 1 or 2, TimeStampOffset or AdditionalCalibrationInfo keep whatever this instance held
    /// before.
    /// </summary>
    public void ReadBinaryData(BinaryReader reader)
    {
      if (reader == null)
        return;

      var version = reader.ReadByte();

      DataIntegrity = (DataIntegrityType)reader.ReadByte();
      TimeStamp = DateTime.FromBinary(reader.ReadInt64());
      SeqNumber = reader.ReadByte();
      EventCategory = (DeviceEventCategoryType)reader.ReadByte();
      reader.ReadByte();
      EventText = reader.ReadString();
      Flags = (DeviceEventTypes)reader.ReadByte();
      UserId = reader.ReadString();
      UserName = reader.ReadString();
      if (reader.ReadBoolean())
      {
        // The concrete AdditionalEventInfo fills itself from the reader at its current position,
        // so its bytes sit between UserName and TimeStampOffset.
        AdditionalEventInfo = new AdditionalEventInfo();
        AdditionalEventInfo.ReadBinaryData(reader);
      }
      else
      {
        AdditionalEventInfo = null;
      }

      // Add TimeStampOffset.
      if (version > 0) // TimeStampOffset added in version 1)
        TimeStampOffset = new TimeSpan(reader.ReadInt64());

      // Add AdditionalCalibrationInfo.
      if (version > 1) // AdditionalCalibrationInfo added in version 2)
      {
        if (reader.ReadBoolean())
        {
          // As with the event info, the concrete AdditionalCalibrationInfo reads its own bytes
          // from the reader, and these are the last bytes of a version-2 record.
          AdditionalCalibrationInfo = new AdditionalCalibrationInfo();
          AdditionalCalibrationInfo.ReadBinaryData(reader);
        }
        else
        {
          AdditionalCalibrationInfo = null;
        }
      }
    }

    #endregion
  }
}
