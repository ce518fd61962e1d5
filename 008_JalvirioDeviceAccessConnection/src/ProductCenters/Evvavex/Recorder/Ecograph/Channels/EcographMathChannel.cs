using System;
using System.Linq;
using System.Runtime.Serialization;
using Jalvirio.Shared.Logging;
using Jalvirio.Shared.Serialization;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Channels
{
  /// <summary>
  /// Defines the <see cref="EcographMathChannel" />
  /// </summary>
  public sealed class EcographMathChannel : RecorderMathChannel
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EcographMathChannel"/> class.
    /// Initializes a new instance of the <see cref="EcographMathChannel" /> class.
    /// </summary>
    public EcographMathChannel() : base() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="EcographMathChannel"/> by copying it from another <see cref="EcographMathChannel"/> class.
    /// Initializes a new instance of the <see cref="EcographMathChannel" /> class.
    /// </summary>
    /// <param name="orig">The orig<see cref="EcographMathChannel"/></param>
    private EcographMathChannel(EcographMathChannel orig) : base(orig)
    {
      this.ReferenzTemp = orig.ReferenzTemp;
      this.KKS_Description = orig.KKS_Description;
      this.LowerScale = orig.LowerScale;
      this.UpperScale = orig.UpperScale;
      this.FilterTime = orig.FilterTime;
      this.Integration = orig.Integration;
      this.Resolution = orig.Resolution;
      this.Diff = orig.Diff;
      if ((orig.DummyS != null) && (orig.DummyS.Length > 1))
      {
        this.DummyS = new byte[orig.DummyS.Length];
        Array.Copy(orig.DummyS, this.DummyS, orig.DummyS.Length);
      }
      else
      {
        this.DummyS = new byte[0];
      }
    }
    #endregion
    #region Properties

    /// <summary>
    /// Gets the ReferenzTemp
    /// </summary>
    public UInt16 ReferenzTemp { get; internal set; }

    /// <summary>
    /// Gets the LowerScale
    /// </summary>
    public float LowerScale { get; internal set; }

    /// <summary>
    /// Gets the UpperScale
    /// </summary>
    public float UpperScale { get; internal set; }

    /// <summary>
    /// Gets the FilterTime
    /// </summary>
    public UInt32 FilterTime { get; internal set; }

    /// <summary>
    /// Gets the Integration
    /// </summary>
    public UInt16 Integration { get; internal set; }

    /// <summary>
    /// Gets the Resolution
    /// </summary>
    public UInt16 Resolution { get; internal set; }

    /// <summary>
    /// Gets the Diff
    /// </summary>
    public float Diff { get; internal set; }

    /// <summary>
    /// Gets the DummyS
    /// </summary>
    public byte[] DummyS { get; internal set; }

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
      return new EcographMathChannel(this);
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
        sw.Write(this.ReferenzTemp);
        sw.Write(this.KKS_Description);
        sw.Write(this.LowerScale);
        sw.Write(this.UpperScale);
        sw.Write(this.FilterTime);
        sw.Write(this.Integration);
        sw.Write(this.Resolution);
        sw.Write(this.Diff);
        sw.Write(this.DummyS);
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
        this.ReferenzTemp = sr.ReadUInt16();
        this.KKS_Description = sr.ReadString();
        this.LowerScale = sr.ReadSingle();
        this.UpperScale = sr.ReadSingle();
        this.FilterTime = sr.ReadUInt32();
        this.Integration = sr.ReadUInt16();
        this.Resolution = sr.ReadUInt16();
        this.Diff = sr.ReadSingle();
        this.DummyS = sr.ReadByteArray();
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
