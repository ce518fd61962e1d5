using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
  /// <summary>
  /// A class that hold all data common for all calibration modes
  /// </summary>
  [Serializable]
  public class CalBaseBlock : ICalBaseBlock
  {
    // see comment in CalDataSetBlock
    private const byte FdmVersionNumber = 0x01;

    /// <summary>
    /// The default constructor
    /// </summary>
    public CalBaseBlock()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CalBaseBlock"/> class. 
    /// Used for deserialization
    /// </summary>
    /// <param name="info">The serialization object which contains all serialized data.</param>
    /// <param name="context">The context of the serialization (us this to get infos about the source of serialization</param>
    /// <remarks>This constructor is required for deserialization</remarks>
    protected CalBaseBlock(SerializationInfo info, StreamingContext context)
    {
      var fdmVersionNumber = info.GetByte("FdmVersionNumber");

      TimeStamp = info.GetDateTime("TimeStamp");
      DaylightSavingTime = info.GetBoolean("DaylightSavingTime");
      CalibrationDate = info.GetDateTime("CalibrationDate");
      SensorSerialNumber = info.GetString("SensorSerialNumber");
      UserId = info.GetUInt16("UserId");
      UserName = info.GetString("UserName");
      CalibrationMode = info.GetByte("CalibrationMode");
      MeasuredParameter = info.GetString("MeasuredParameter");
      MeasuredChannel = info.GetString("MeasuredChannel");
      CalibrationMethod = info.GetString("CalibrationMethod");
      CalibrationType = info.GetString("CalibrationType");

      if (fdmVersionNumber > 0)
      {
        try
        {
          // optional value
          LogbookHeader = (UnitVersionHeader)info.GetValue("LogbookHeader", typeof(UnitVersionHeader));
        }
        catch (SerializationException) { } // Continue without header data

        // mandatory value
        CalibrationDataSetType = (CalibrationDataSetType)info.GetInt32("CalibrationDataSetType");
      }
    }

    /// <summary>
    /// Gets or sets the logbook header.
    /// </summary>
    /// <value>The logbook header.</value>
    public UnitVersionHeader LogbookHeader { get; set; }

    /// <summary>Stores the data set type of the data sets used for the calibration. Without ModuleID</summary>
    public CalibrationDataSetType CalibrationDataSetType { get; set; }

    /// <summary>
    /// Gets or sets the timestamp.
    /// </summary>
    /// <value>The timestamp.</value>
    public DateTime TimeStamp { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether assumed daylight saving time.
    /// </summary>
    /// <value>
    /// <c>true</c> if daylight; otherwise, <c>false</c>.
    /// </value>
    public bool DaylightSavingTime { get; set; }

    /// <summary>
    /// Gets or sets the calibration date.
    /// </summary>
    /// <value>The calibration date.</value>
    public DateTime CalibrationDate { get; set; }

    /// <summary>
    /// Gets or sets the sensor serial number.
    /// </summary>
    /// <value>The sensor serial number.</value>
    public string SensorSerialNumber { get; set; }

    /// <summary>
    /// Gets or sets the user id.
    /// </summary>
    /// <value>The user id.</value>
    public ushort UserId { get; set; }

    /// <summary>
    /// Gets or sets the name of the user.
    /// </summary>
    /// <value>The name of the user.</value>
    public string UserName { get; set; }

    /// <summary>
    /// Gets or sets the calibration mode.
    /// </summary>
    /// <value>The calibration mode.</value>
    public byte CalibrationMode { get; set; }

    /// <summary>
    /// Gets or sets the name of the measured parameter.
    /// </summary>
    /// <value>The name of the measured parameter.</value>
    public string MeasuredParameter { get; set; }

    /// <summary>
    /// Gets or sets the measured channel.
    /// </summary>
    /// <value>The measured channel.</value>
    public string MeasuredChannel { get; set; }

    /// <summary>
    /// Gets or sets the calibration method.
    /// </summary>
    /// <value>The calibration method.</value>
    public string CalibrationMethod { get; set; }

    /// <summary>
    /// Get or sets the calibration type.
    /// </summary>
    public string CalibrationType { get; set; }

    /// <summary>
    /// Implementation of <see cref="System.Runtime.Serialization.ISerializable"/>
    /// </summary>
    /// <param name="info">Holds all data necessary for serialization.</param>
    /// <param name="context">The context of the serialization action.</param>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }

      info.AddValue("FdmVersionNumber", FdmVersionNumber);
      info.AddValue("TimeStamp", TimeStamp);
      info.AddValue("DaylightSavingTime", DaylightSavingTime);
      info.AddValue("CalibrationDate", CalibrationDate);
      info.AddValue("SensorSerialNumber", SensorSerialNumber);
      info.AddValue("UserId", UserId);
      info.AddValue("UserName", UserName);
      info.AddValue("CalibrationMode", CalibrationMode);
      info.AddValue("MeasuredParameter", MeasuredParameter);
      info.AddValue("MeasuredChannel", MeasuredChannel);
      info.AddValue("CalibrationMethod", CalibrationMethod);
      info.AddValue("CalibrationType", CalibrationType);
      
      if (LogbookHeader != null)
      {
        info.AddValue("LogbookHeader", LogbookHeader);
      }     
      info.AddValue("CalibrationDataSetType", (int)CalibrationDataSetType);
    }
  }
}
