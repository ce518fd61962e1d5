using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
  /// <summary>
  /// A class that holds grouped version info related to calibration data
  /// </summary>
  [Serializable]
  public class UnitVersionHeader : ISerializable
  {
    // see comment in CalDataSetBlock.cs
    private const byte FdmVersionNumber = 0x00;

    /// <summary>
    /// The default constructor
    /// </summary>
    public UnitVersionHeader()
    {
    }

    /// <summary>Serialization constructor</summary>
    /// <param name="info">Serialization info</param>
    /// <param name="context">Serialization context</param>
    protected UnitVersionHeader(SerializationInfo info, StreamingContext context)
    {
      var fdmVersionNumber = info.GetByte("FdmVersionNumber");
      FormatIdVersion = info.GetUInt16("FormatIdVersion");
      UnitIdVersion = info.GetUInt16("UnitIdVersion");
    }

    /// <summary>
    /// Gets or sets the format version.
    /// </summary>
    /// <value>The format version.</value>
    public UInt16 FormatIdVersion { get; set; }

    /// <summary>
    /// Gets or sets the unit ID version.
    /// </summary>
    /// <value>The unit ID version.</value>
    public UInt16 UnitIdVersion { get; set; }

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
      info.AddValue("FormatIdVersion", FormatIdVersion);
      info.AddValue("UnitIdVersion", UnitIdVersion);
    }
  }
}
