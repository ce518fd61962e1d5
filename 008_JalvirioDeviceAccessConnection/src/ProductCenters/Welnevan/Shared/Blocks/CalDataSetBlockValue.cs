using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
  /// <summary>
  /// A class that holds the value obtained from a "nominal value/calibration value" pair.
  /// </summary>
  [Serializable]
  public class CalDataSetBlockValue : ISerializable, ICalDataSetBlockValue
  {
    /// <summary>    
    /// 0x00 1st version of block version
    /// </summary>
    /// <seealso cref="CalDataSetBlock"/>
    private const byte FdmVersionNumber = 0x00;

    /// <summary>
    /// The default constructor
    /// </summary>
    public CalDataSetBlockValue()
    {
    }
    #region Implementation of ICalDataSetBlockValue

    /// <summary>
    /// Initializes a new instance of the <see cref="CalDataSetBlockValue"/> class. 
    /// Used for deserialization
    /// </summary>
    /// <param name="info">The serialization object which contains all serialized data.</param>
    /// <param name="context">The context of the serialization (us this to get infos about the source of serialization</param>
    /// <remarks>This constructor is required for deserialization</remarks>
    protected CalDataSetBlockValue(SerializationInfo info, StreamingContext context)
    {
      var fdmVersionNumber = info.GetByte("FdmVersionNumber");
      Value = info.GetSingle("Value");
      NominalValue = info.GetSingle("NominalValue");
    }
    #endregion

    /// <summary>
    /// Gets or sets the measured value.
    /// </summary>
    /// <value>The measured value.</value>
    public float Value { get; set; }

    /// <summary>
    /// Gets or sets the nominal concentration.
    /// </summary>
    /// <value>The nominal concentration.</value>
    public float NominalValue { get; set; }

    #region From ISerializable
    /// <summary>
    /// Implementation of <see cref="System.Runtime.Serialization.ISerializable"/>
    /// </summary>
    /// <param name="info">Holds all data necessary for serialization.</param>
    /// <param name="context">The context of the serialization action.</param>
    [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }

      info.AddValue("FdmVersionNumber", FdmVersionNumber);
      info.AddValue("Value", Value);
      info.AddValue("NominalValue", NominalValue);
    }
    #endregion
  }
}
