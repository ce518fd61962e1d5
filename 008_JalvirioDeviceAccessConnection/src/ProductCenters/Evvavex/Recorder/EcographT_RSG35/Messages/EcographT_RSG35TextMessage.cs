namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT_RSG35.Messages
{
  using System;
  using System.Runtime.Serialization;
  using Jalvirio.Shared.Serialization;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;

  /// <summary>
  /// Defines the <see cref="EcographT_RSG35TextMessage" />
  /// </summary>
  public sealed class EcographT_RSG35TextMessage : RecorderTextMessage
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EcographT_RSG35TextMessage"/> class.
    /// Initializes a new instance of the <see cref="EcographT_RSG35TextMessage" /> class.
    /// </summary>
    public EcographT_RSG35TextMessage() : base() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="EcographT_RSG35TextMessage"/> by copying it from another <see cref="EcographT_RSG35TextMessage"/> class.
    /// Initializes a new instance of the <see cref="EcographT_RSG35TextMessage" /> class.
    /// </summary>
    /// <param name="orig">The orig<see cref="RecorderTextMessage"/></param>
    private EcographT_RSG35TextMessage(RecorderTextMessage orig) : base(orig)  { }
    #endregion
    #region IClone

    /// <summary>
    /// Clone this object
    /// </summary>
    /// <returns>A copy of this object or a new object</returns>
    public override object Clone()
    {
      return new EcographT_RSG35TextMessage(this);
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
