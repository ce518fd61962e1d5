/*
 * Holds a device's version data: a time stamp, a daylight-saving flag, the firmware version and
 * build number, and the three text fields laid out below. It moves that data through
 * SerializationInfo-based serialization. GetObjectData stores every property under a fixed key
 * together with a format number. The two-argument constructor reads the same keys back, so a key
 * added or renamed in one place must change in the other. The parameterless constructor leaves
 * every property at its default for callers to fill in.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Communication.CDI;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
  /// <summary>
  ///   Offset (Hex) Offset (Dec) | Byte | Format| Unit | Value
  ///   90                  144   |    8 | ASCII Software class name [0...7]
  ///   A8                  168   |    8 | ASCII Modification type [0...7]
  ///   C0                  192   |    8 | ASCII Device revision [0...7]
  /// </summary>
#pragma warning disable 659
  [Serializable]
  public class VerBlock : IVerBlock
  {

    #region Construction

    public VerBlock()
    {
    }

    /// <summary>
    /// Each Get call throws a SerializationException when its key is absent, so data lacking any of
    /// these keys cannot be restored.
    /// </summary>
    public VerBlock(SerializationInfo info, StreamingContext context)
    {
      var fdmVersionnr = info.GetByte("FdmVersionNumber");

      this.TimeStamp = info.GetDateTime("TimeStamp");
      this.DaylightSavingTime = info.GetBoolean("DaylightSavingTime");
      this.FirmwareVersion = info.GetUInt32("FirmwareVersion");
      this.FirmwareBuildNumber = info.GetUInt16("FirmwareBuildNumber");
      this.SoftwareClass = info.GetString("SoftwareClass");
      this.ModificationType = info.GetString("ModificationType");
      this.DeviceRevision = info.GetString("DeviceRevision");
    }

    #endregion
    
    #region ISerializable Members

    /// <summary>
    /// Format number stored as the first entry of every serialized instance.
    /// </summary>
    private const byte FdmVersionNumber = 0;

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }
      info.AddValue("FdmVersionNumber", VerBlock.FdmVersionNumber);
      info.AddValue("TimeStamp", this.TimeStamp);
      info.AddValue("DaylightSavingTime", this.DaylightSavingTime);
      info.AddValue("FirmwareVersion", this.FirmwareVersion);
      info.AddValue("FirmwareBuildNumber", this.FirmwareBuildNumber);
      info.AddValue("SoftwareClass", this.SoftwareClass);
      info.AddValue("ModificationType", this.ModificationType);
      info.AddValue("DeviceRevision", this.DeviceRevision);
    }

    #endregion

    #region Properties

    public DateTime TimeStamp      { get; set; }
    public bool   DaylightSavingTime { get; set; }
    public uint   FirmwareVersion    { get; set; }
    public ushort FirmwareBuildNumber { get; set; }
    public string SoftwareClass {get; set;}
    public string ModificationType { get; set; }
    public string DeviceRevision { get; set; }
    #endregion
  }
#pragma warning restore 659
}
