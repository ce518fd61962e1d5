namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Reports
{
  using System;
  using System.Runtime.Serialization;  
  using Jalvirio.Shared.Serialization;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;

  /// <summary>
  /// Defines the <see cref="EcographT_RSG35AnalogReport" />
  /// </summary>
  public sealed class EcographT_RSG35AnalogReport : RecorderAnalogReport
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EcographT_RSG35AnalogReport"/> class.
    /// Initializes a new instance of the <see cref="EcographT_RSG35AnalogReport" /> class.
    /// </summary>
    public EcographT_RSG35AnalogReport() : base() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="EcographT_RSG35AnalogReport"/> by copying it from another <see cref="EcographT_RSG35AnalogReport"/> class.
    /// Initializes a new instance of the <see cref="EcographT_RSG35AnalogReport" /> class.
    /// </summary>
    /// <param name="orig">The orig<see cref="EcographT_RSG35AnalogReport"/></param>
    private EcographT_RSG35AnalogReport(EcographT_RSG35AnalogReport orig) : base(orig) { }
    #endregion
    #region IClone

    /// <summary>
    /// Clone this object
    /// </summary>
    /// <returns>A copy of this object or a new object</returns>
    public override object Clone()
    {
      return new EcographT_RSG35AnalogReport(this);
    }
    #endregion
    #region IManualSerializable

    /// <summary>
    /// Serialize the object into the given <see cref="SerializationWriter"/>
    /// </summary>
    /// <param name="sw">Target <see cref="SerializationWriter"/></param>
    /// <exception cref="ArgumentNullException">Thrown if sw is null</exception>
    /// <exception cref="NotSupportedException">Thrown if Version is not supported</exception>
    public override void Serialize(SerializationWriter sw)
    {
      try
      {
        base.Serialize(sw);
      }
      catch (SerializationException)  
      {
        // Do not throw any exception if serialization fails
        // Serialization should not break application flow as it is used
        // i.e. to copy the object
      }
    }

    /// <summary>
    /// Deserialize the object from the given <see cref="SerializationReader"/>
    /// </summary>
    /// <param name="sr">Target <see cref="SerializationReader"/></param>
    /// <exception cref="ArgumentNullException">Thrown if sr is null</exception>
    /// <exception cref="NotSupportedException">Thrown if version is not supported</exception>
    public override void Deserialize(SerializationReader sr)
    {
      try
      {
        base.Deserialize(sr);
      }
      catch (SerializationException)
      {
        // Do not throw any exception if serialization fails
        // Serialization should not break application flow as it is used
        // i.e. to copy the object
      }
    }
    #endregion
  }
}
