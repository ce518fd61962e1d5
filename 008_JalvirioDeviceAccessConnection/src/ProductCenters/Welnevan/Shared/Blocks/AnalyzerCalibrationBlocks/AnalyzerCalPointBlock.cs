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
  public class AnalyzerCalPointBlock : IAnalyzerCalPointBlock 
  {
    private const byte FdmVersionNumber = 0x01;

    #region Public properties
    /// <summary>
    /// Gets or sets the measurement value.
    /// </summary>
    public float MeasurementValue { get; set; }

    /// <summary>
    /// Gets or sets the measurement value unit.
    /// </summary>
    public UnitId MeasurementValueUnit { get; set; }

    /// <summary>
    /// Gets or sets the measurement value GUI unit.
    /// </summary>
    public UnitId MeasurementValueGuiUnit { get; set; }

    /// <summary>
    /// Gets or sets the measurement value precision.
    /// </summary>
    public byte MeasurementValuePrecision { get; set; }

    /// <summary>
    /// Gets or sets the nominal value.
    /// </summary>
    public float NominalValue { get; set; }

    /// <summary>
    /// Gets or sets the nominal value unit.
    /// </summary>
    public UnitId NominialValueUnit { get; set; }

    /// <summary>
    /// Gets or sets the nominal value GUI unit.
    /// </summary>
    public UnitId NominalValueGuiUnit { get; set; }

    /// <summary>
    /// Gets or sets the nominal value precision.
    /// </summary>
    public byte NominalValuePrecision { get; set; }      
    #endregion

    #region Construction
    /// <summary>
    /// The default constructor
    /// </summary>
    public AnalyzerCalPointBlock()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AnalyzerCalPointBlock"/> class. 
    /// Used for deserialization
    /// </summary>
    /// <param name="info">The serialization object which contains all serialized data.</param>
    /// <param name="context">The context of the serialization (us this to get infos about the source of serialization</param>
    /// <remarks>This constructor is required for deserialization</remarks>
    protected AnalyzerCalPointBlock(SerializationInfo info, StreamingContext context)
    {
      var fdmVersionNumber = info.GetByte("FdmVersionNumber");

      MeasurementValue = info.GetSingle("MeasurementValue");
      MeasurementValueUnit = (UnitId)info.GetValue("MeasurementValueUnit", typeof(UnitId));
      MeasurementValueGuiUnit = (UnitId)info.GetValue("MeasurementValueGuiUnit", typeof(UnitId));
      MeasurementValuePrecision = info.GetByte("MeasurementValuePrecision");

      NominalValue = info.GetSingle("NominalValue");
      NominialValueUnit = (UnitId)info.GetValue("NominialValueUnit", typeof(UnitId));
      NominalValueGuiUnit = (UnitId)info.GetValue("NominalValueGuiUnit", typeof(UnitId));
      NominalValuePrecision = info.GetByte("NominalValuePrecision");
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

      info.AddValue("MeasurementValue", MeasurementValue);
      info.AddValue("MeasurementValueUnit", MeasurementValueUnit);
      info.AddValue("MeasurementValueGuiUnit", MeasurementValueGuiUnit);
      info.AddValue("MeasurementValuePrecision", MeasurementValuePrecision);

      info.AddValue("NominalValue", NominalValue);
      info.AddValue("NominialValueUnit", NominialValueUnit);
      info.AddValue("NominalValueGuiUnit", NominalValueGuiUnit);
      info.AddValue("NominalValuePrecision", NominalValuePrecision);
    }
    #endregion
  }
}
