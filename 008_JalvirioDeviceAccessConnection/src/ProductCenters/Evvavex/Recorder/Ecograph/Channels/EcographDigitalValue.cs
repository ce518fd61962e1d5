namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Channels
{
  using System;
  using System.Runtime.Serialization;
  using Jalvirio.Shared.Serialization;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;

  /// <summary>
  /// Defines the <see cref="EcographDigitalValue" />
  /// </summary>
  public sealed class EcographDigitalValue : RecorderDigitalValue
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EcographDigitalValue"/> class.
    /// </summary>
    public EcographDigitalValue() : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EcographDigitalValue"/> class.
    /// </summary>
    /// <param name="orig">The orig<see cref="EcographDigitalValue"/></param>
    private EcographDigitalValue(EcographDigitalValue orig) : base(orig)
    {
      this.IsHighSpeed = orig.IsHighSpeed;
    }
    #endregion
    #region Properties

    public bool IsHighSpeed { get; internal set; }
    #endregion
    #region IClone

    /// <summary>
    /// Clone this object
    /// </summary>
    /// <returns>A copy of this object or a new object</returns>
    public override object Clone()
    {
      return new EcographDigitalValue(this);
    }

    public override string ToString()
    {
      return $"{base.ToString()}, IsHighSpeed: {IsHighSpeed}";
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
        sw.Write(this.IsHighSpeed);
      }
      catch (SerializationException e)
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
        IsHighSpeed = sr.ReadBoolean();
      }
      catch (SerializationException e)
      {
        // Do not throw any exception if serialization fails
        // Serialization should not break application flow as it is used
        // i.e. to copy the object
      }
    }
    #endregion
  }
}
