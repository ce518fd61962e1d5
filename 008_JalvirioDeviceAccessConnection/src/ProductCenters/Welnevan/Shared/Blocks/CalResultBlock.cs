using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
  /// <summary>
  /// A class that hold all calibration measurement results
  /// </summary>
  [Serializable]
  public class CalResultBlock : ICalResultBlock
  {
    // see comment in CalDataSetBlock
    private const byte FdmVersionNumber = 0x00;

    #region Public properties

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// Gets or sets the result.
    /// </summary>
    public float Result { get; set; }

    /// <summary>
    /// Gets or sets the result unit.
    /// </summary>
    public UnitId ResultUnit { get; set; }

    /// <summary>
    /// Gets or sets the gui unit.
    /// </summary>
    public UnitId GuiUnit { get; set; }

    /// <summary>
    /// Gets or sets the gui precision.
    /// </summary>
    public byte GuiPrecision { get; set; }
    #endregion
    #region Construction
    /// <summary>
    /// The default constructor
    /// </summary>
    public CalResultBlock()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CalResultBlock"/> class. 
    /// Used for deserialization
    /// </summary>
    /// <param name="info">The serialization object which contains all serialized data.</param>
    /// <param name="context">The context of the serialization (us this to get infos about the source of serialization</param>
    /// <remarks>This constructor is required for deserialization</remarks>
    public CalResultBlock(SerializationInfo info, StreamingContext context)
    {
      var fdmVersionNumber = info.GetByte("FdmVersionNumber");
      Description = info.GetString("Description");
      Result = info.GetSingle("Result");
      ResultUnit = (UnitId)info.GetValue("ResultUnit", typeof(UnitId));
      GuiUnit = (UnitId)info.GetValue("GuiUnit", typeof(UnitId));
      GuiPrecision = info.GetByte("GuiPrecision");
    }
    #endregion

    #region From ISerializable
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
      info.AddValue("Description", Description);
      info.AddValue("Result", Result);
      info.AddValue("ResultUnit", ResultUnit);
      info.AddValue("GuiUnit", GuiUnit);
      info.AddValue("GuiPrecision", GuiPrecision);
    }
    #endregion
  }
}
