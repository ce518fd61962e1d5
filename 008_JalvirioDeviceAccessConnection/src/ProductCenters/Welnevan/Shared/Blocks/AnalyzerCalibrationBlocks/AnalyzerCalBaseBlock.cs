using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks
{
  /// <summary>
  /// A class that hold all data common for all calibration modes
  /// </summary>
  [Serializable]
  public class AnalyzerCalBaseBlock : CalBaseBlock, IAnalyzerCalBaseBlock
  {
    // Hint: Version length must match with CalBaseBlock!
    private const byte FdmVersionNumber = 0x01;

    #region Public properties
    /// <summary>
    /// Gets or sets the main value.
    /// </summary>
    public string MainValue { get; set; }

    /// <summary>
    /// Gets or sets the calibration operation.
    /// </summary>
    public string CalibrationOperation { get; set; }
    #endregion

    #region Construction
    /// <summary>
    /// The default constructor
    /// </summary>
    public AnalyzerCalBaseBlock()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AnalyzerCalBaseBlock"/> class. 
    /// Used for deserialization
    /// </summary>
    /// <param name="info">The serialization object which contains all serialized data.</param>
    /// <param name="context">The context of the serialization (us this to get infos about the source of serialization</param>
    /// <remarks>This constructor is required for deserialization.</remarks>
    protected AnalyzerCalBaseBlock(SerializationInfo info, StreamingContext context)
    {
      var fdmVersionNumber = info.GetByte("FdmVersionNumber");

      TimeStamp = info.GetDateTime("TimeStamp");
      DaylightSavingTime = info.GetBoolean("DaylightSavingTime");
      UserId = info.GetUInt16("UserId");
      UserName = info.GetString("UserName");
      CalibrationMode = info.GetByte("CalibrationMode");
      MeasuredParameter = info.GetString("MeasuredParameter");
      MainValue = info.GetString("MainValue");
      CalibrationMethod = info.GetString("CalibrationMethod");
      CalibrationOperation = info.GetString("CalibrationOperation");
    }
    #endregion

    #region From ISerializable

    /// <summary>
    /// Implementation of <see cref="System.Runtime.Serialization.ISerializable"/>
    /// </summary>
    /// <param name="info">Holds all data necessary for serialization.</param>
    /// <param name="context">The context of the serialization action.</param>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }

      info.AddValue("FdmVersionNumber", FdmVersionNumber);
      info.AddValue("TimeStamp", TimeStamp);
      info.AddValue("DaylightSavingTime", DaylightSavingTime);
      info.AddValue("UserId", UserId);
      info.AddValue("UserName", UserName);
      info.AddValue("CalibrationMode", CalibrationMode);
      info.AddValue("MeasuredParameter", MeasuredParameter);
      info.AddValue("MainValue", MainValue);
      info.AddValue("CalibrationMethod", CalibrationMethod);
      info.AddValue("CalibrationOperation", CalibrationOperation);
    }
    #endregion
  }
}
