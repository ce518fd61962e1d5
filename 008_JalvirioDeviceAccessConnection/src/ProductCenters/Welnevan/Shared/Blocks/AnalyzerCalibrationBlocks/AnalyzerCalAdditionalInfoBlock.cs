using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks
{
  [Serializable]
  public class AnalyzerCalAdditionalInfoBlock : IAnalyzerCalAdditionalInfoBlock    
  {
    #region Constants
    private const byte FdmVersionNumber = 1;
    #endregion

    #region Public properties

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    public string Description { get; set; }

    #region Either or
    /// <summary>
    /// Gets or sets a value indicating whether this instance is text info.
    /// </summary>
    public bool IsTextInfo { get; set; }

    /// <summary>
    /// Gets or sets the textual information.
    /// </summary>
    public string TextualInformation { get; set; }

    /// <summary>
    /// Gets or sets the counter value.
    /// </summary>
    public float CounterValue { get; set; }

    /// <summary>
    /// Gets or sets the counter value unit.
    /// </summary>
    public UnitId CounterValueUnit { get; set; }

    /// <summary>
    /// Gets or sets the gui unit of the counter value.
    /// </summary>
    public UnitId CounterValueGuiUnit { get; set; }

    /// <summary>
    /// Gets or sets the gui precision of the counter value.
    /// </summary>
    public byte CounterValueGuiPrecision { get; set; }     
    #endregion
    #endregion

    #region Construction

    /// <summary>
    /// The default constructor
    /// </summary>
    public AnalyzerCalAdditionalInfoBlock()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AnalyzerCalAdditionalInfoBlock"/> class. 
    /// Used for deserialization
    /// </summary>
    /// <param name="info">The serialization object which contains all serialized data.</param>
    /// <param name="context">The context of the serialization (us this to get infos about the source of serialization</param>
    /// <remarks>This constructor is required for deserialization</remarks>
    protected AnalyzerCalAdditionalInfoBlock(SerializationInfo info, StreamingContext context)
    {
      var fdmVersionNumber = info.GetByte("FdmVersionNumber");
      Description = info.GetString("Description");
      foreach (SerializationEntry entry in info)
      {
        if (entry.Name == "TextualInformation")
        {
          IsTextInfo = true;
        }
      }
      if (IsTextInfo)
      {
        TextualInformation = info.GetString("TextualInformation");
      }
      else
      {
        CounterValue = info.GetSingle("CounterValue");
        CounterValueUnit = (UnitId)info.GetValue("CounterValueUnit", typeof(UnitId));
        CounterValueGuiUnit = (UnitId)info.GetValue("CounterValueGuiUnit", typeof(UnitId));
        CounterValueGuiPrecision = info.GetByte("CounterValueGuiPrecision");
      }
    }
    #endregion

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
      info.AddValue("Description", Description);
      if (IsTextInfo)
      {
        info.AddValue("TextualInformation", TextualInformation);
      }
      else
      {
        info.AddValue("CounterValue", CounterValue);
        info.AddValue("CounterValueUnit", CounterValueUnit);
        info.AddValue("CounterValueGuiUnit", CounterValueGuiUnit);
        info.AddValue("CounterValueGuiPrecision", CounterValueGuiPrecision);
      }
    }
    #endregion
  }
}
