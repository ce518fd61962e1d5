using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks
{
  /// <summary>
  /// A class that hold all calibration measurement results
  /// </summary>
  [Serializable]
  public class AnalyzerCalResultBlock : CalResultBlock, IAnalyzerCalResultBlock
  {
    private const byte FdmVersionNumber = 0x00;

    #region Construction
    /// <summary>
    /// The default constructor
    /// </summary>
    public AnalyzerCalResultBlock()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AnalyzerCalResultBlock"/> class. 
    /// Used for deserialization
    /// </summary>
    /// <param name="info">The serialization object which contains all serialized data.</param>
    /// <param name="context">The context of the serialization (us this to get infos about the source of serialization</param>
    /// <remarks>This constructor is required for deserialization</remarks>
    public AnalyzerCalResultBlock(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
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
      info.AddValue("Description", Description);
      info.AddValue("Result", Result);
      info.AddValue("ResultUnit", ResultUnit);
      info.AddValue("GuiUnit", GuiUnit);
      info.AddValue("GuiPrecision", GuiPrecision);
    }
    #endregion
  }
}
