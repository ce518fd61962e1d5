using System;
using System.Runtime.Serialization;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
  /// <summary>
  /// Channel definition typically used with Analysators
  /// </summary>
  [Serializable]
  internal class AnalysatorDataChannelConfigurationBlock : IAnalysatorDataChannelConfigurationBlock
  {
    private const byte FdmVersionNumber = 0x00;

    /// <summary>
    /// Default c'tor
    /// </summary>
    public AnalysatorDataChannelConfigurationBlock()
    {
    }

    /// <summary>
    /// Serialization constructor
    /// </summary>
    /// <param name="info">Serialization info</param>
    /// <param name="context">Serialization context</param>
    public AnalysatorDataChannelConfigurationBlock(SerializationInfo info, StreamingContext context)
    {
      var fdmVersionNumber = info.GetByte("FdmVersionNumber");

      Parameter = info.GetString("Parameter");
      Channel = info.GetString("Channel");
      ProcessValue = info.GetString("ProcessValue");
      Precision = info.GetSingle("Precision");
      StandardUnit = (UnitId)info.GetValue("StandardUnit", typeof(UnitId));
      GuiUnit = (UnitId)info.GetValue("GuiUnit", typeof(UnitId));
      ValueFormat = (FormatId)info.GetValue("ValueFormat", typeof(FormatId));
      GuiFormat = (FormatId)info.GetValue("GuiFormat", typeof(FormatId));
    }

    /// <summary>
    /// Copy c'tor
    /// </summary>
    /// <param name="orig">Copy instance</param>
    private AnalysatorDataChannelConfigurationBlock(AnalysatorDataChannelConfigurationBlock orig)
    {
      Parameter = orig.Parameter;
      Channel = orig.Channel;
      ProcessValue = orig.ProcessValue;
      Precision = orig.Precision;
      StandardUnit = orig.StandardUnit;
      GuiUnit = orig.GuiUnit;
      ValueFormat = orig.ValueFormat;
      GuiFormat = orig.GuiFormat;
    }

    /// <summary>
    /// Parameter string
    /// </summary>
    public string Parameter { get; set; }

    /// <summary>
    /// Channel string
    /// </summary>
    public string Channel { get; set; }

    /// <summary>
    /// Process value string
    /// </summary>
    public string ProcessValue { get; set; }

    /// <summary>
    /// Precision of autorange
    /// </summary>
    public float Precision { get; set; }

    /// <summary>
    /// Standard data unit
    /// </summary>
    public UnitId StandardUnit { get; set; }

    /// <summary>
    /// GUI unit
    /// </summary>
    public UnitId GuiUnit { get; set; }

    /// <summary>
    /// Value format
    /// </summary>
    public FormatId ValueFormat { get; set; }

    /// <summary>
    /// GUI format
    /// </summary>
    public FormatId GuiFormat { get; set; }

    /// <summary>Implementation of <see cref="System.Runtime.Serialization.ISerializable"/></summary>
    /// <param name="info">Serialization info</param>
    /// <param name="context">Serialization context</param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }

      info.AddValue("FdmVersionNumber", FdmVersionNumber);
      info.AddValue("Parameter", Parameter);
      info.AddValue("Channel", Channel);
      info.AddValue("ProcessValue", ProcessValue);
      info.AddValue("Precision", Precision);
      info.AddValue("StandardUnit", StandardUnit);
      info.AddValue("GuiUnit", GuiUnit);
      info.AddValue("ValueFormat", ValueFormat);
      info.AddValue("GuiFormat", GuiFormat);
    }

    /// <summary>Clone implementation</summary>
    /// <returns>Clone instance</returns>
    public object Clone()
    {
      return new AnalysatorDataChannelConfigurationBlock(this);
    }
  }
}
