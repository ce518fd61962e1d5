using System;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
  /// <summary>
  /// A class that holds information about analysator events
  /// </summary>
  [Serializable]
  public class AnalysatorEventBlock : IAnalysatorEventBlock
  {
    private const byte FdmVersionNumber = 0x00;

    /// <summary>
    /// Constructor
    /// </summary>
    public AnalysatorEventBlock()
    {
    }

    /// <summary>
    /// Serialization constructor
    /// </summary>
    /// <param name="info">Serialization information</param>
    /// <param name="context">Serialization context</param>
    public AnalysatorEventBlock(SerializationInfo info, StreamingContext context)
    {
      var fdmVersionNumber = info.GetByte("FdmVersionNumber");

      TimeStamp = info.GetDateTime("TimeStamp");
      DaylightSavingTime = info.GetBoolean("DaylightSavingTime");
      Activity = info.GetString("Activity");
      Status = info.GetString("Status");
      Mode = info.GetString("Mode");
      ChannelInfo = info.GetString("ChannelInfo");
      OptionalInfo = info.GetString("OptionalInfo");
    }

    /// <summary>
    /// Activity description string
    /// </summary>
    public string Activity { get; set; }

    /// <summary>
    /// Status string
    /// </summary>
    public string Status { get; set; }

    /// <summary>
    /// Mode description string
    /// </summary>
    public string Mode { get; set; }

    /// <summary>
    /// Channel string
    /// </summary>
    public string ChannelInfo { get; set; }

    /// <summary>
    /// Optional string
    /// </summary>
    public string OptionalInfo { get; set; }

    /// <summary>
    /// Timestamp of event
    /// </summary>
    public DateTime TimeStamp { get; set; }

    /// <summary>
    /// Daylight saving time flag
    /// </summary>
    public bool DaylightSavingTime { get; set; }

    /// <summary>
    /// Implementation of <see cref="System.Runtime.Serialization.ISerializable"/>
    /// </summary>
    /// <param name="info">Serialization info</param>
    /// <param name="context">Serialization context</param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }

      info.AddValue("FdmVersionNumber", FdmVersionNumber);
      info.AddValue("TimeStamp", TimeStamp);
      info.AddValue("DaylightSavingTime", DaylightSavingTime);
      info.AddValue("Activity", Activity);
      info.AddValue("Status", Status);
      info.AddValue("Mode", Mode);
      info.AddValue("ChannelInfo", ChannelInfo);
      info.AddValue("OptionalInfo", OptionalInfo);
    }
  }
}
