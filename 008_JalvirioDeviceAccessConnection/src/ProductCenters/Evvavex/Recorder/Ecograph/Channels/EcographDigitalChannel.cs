namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Channels
{
  using System;
  using System.Runtime.Serialization;
  using Jalvirio.Shared.Serialization;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;

  /// <summary>
  /// Defines the <see cref="EcographDigitalChannel" />
  /// </summary>
  public sealed class EcographDigitalChannel : RecorderDigitalChannel
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EcographDigitalChannel"/> class.
    /// Initializes a new instance of the <see cref="EcographDigitalChannel" /> class.
    /// </summary>
    public EcographDigitalChannel() : base() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="EcographDigitalChannel"/> by copying it from another <see cref="EcographDigitalChannel"/> class.
    /// Initializes a new instance of the <see cref="EcographDigitalChannel" /> class.
    /// </summary>
    /// <param name="orig">The orig<see cref="EcographDigitalChannel"/></param>
    private EcographDigitalChannel(EcographDigitalChannel orig) : base(orig)
    {
      this.KKS_Description = orig.KKS_Description;
      this.Typ = orig.Typ;
      this.ControlFunction = orig.ControlFunction;
      this.Message_0_1 = orig.Message_0_1;
      this.Message_1_0 = orig.Message_1_0;
      this.CommitMessage = orig.CommitMessage;
      this.PulseFactor = orig.PulseFactor;

      if ((orig.DummyB != null) && (orig.DummyB.Length > 1))
      {
        this.DummyB = new byte[orig.DummyB.Length];
        Array.Copy(orig.DummyB, this.DummyB, orig.DummyB.Length);
      }
      else
      {
        this.DummyB = new byte[0];
      }
    }
    #endregion
    #region Properties

    /// <summary>
    /// Gets the Typ
    /// </summary>
    public UInt16 Typ { get; internal set; }

    /// <summary>
    /// Gets the ControlFunction
    /// </summary>
    public UInt16 ControlFunction { get; internal set; }

    /// <summary>
    /// Gets the PulseFactor
    /// </summary>
    public Int16 PulseFactor { get; internal set; }

    /// <summary>
    /// Gets the Message_0_1
    /// </summary>
    public UInt16 Message_0_1 { get; internal set; }

    /// <summary>
    /// Gets the Message_1_0
    /// </summary>
    public UInt16 Message_1_0 { get; internal set; }

    /// <summary>
    /// Gets the CommitMessage
    /// </summary>
    public Int16 CommitMessage { get; internal set; }

    /// <summary>
    /// Gets or sets the DummyB
    /// </summary>
    public byte[] DummyB { get; internal set; }

    /// <summary>
    /// Gets the KKS_Description
    /// </summary>
    public string KKS_Description { get; internal set; }
    #endregion
    #region IClone

    /// <summary>
    /// Clone this object
    /// </summary>
    /// <returns>A copy of this object or a new object</returns>
    public override object Clone()
    {
      return new EcographDigitalChannel(this);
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
        sw.Write(this.KKS_Description);
        sw.Write(this.Typ);
        sw.Write(this.ControlFunction);
        sw.Write(this.Message_0_1);
        sw.Write(this.Message_1_0);
        sw.Write(this.CommitMessage);
        sw.Write(this.PulseFactor);
        sw.Write(this.DummyB);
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
        this.KKS_Description = sr.ReadString();
        this.Typ = sr.ReadUInt16();
        this.ControlFunction = sr.ReadUInt16();
        this.Message_0_1 = sr.ReadUInt16();
        this.Message_1_0 = sr.ReadUInt16();
        this.CommitMessage = sr.ReadInt16();
        this.PulseFactor = sr.ReadInt16();
        this.DummyB = sr.ReadByteArray();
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
