namespace Jalvirio.Fdm.Common.BusinessEntities.Probenehmer
{
  using System;
  using System.IO;
  using System.Runtime.Serialization.Formatters.Binary;
  using System.Text;

  using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
  using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
  using Jalvirio.Fdm.Common.Interfaces.Enums;
  using Jalvirio.Fdm.Common.Resources.BusinessEntities;
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

  /// <summary>
	/// Defines the <see cref="VersionLogbook"/> class.
	/// </summary>
	public class VersionLogbook : IVersionLogbook
  {
		/// <summary>
		/// Defines the FdmVersionNumber.
		/// </summary>
		private const byte FdmVersionNumber = 0;

    /// <summary>
    /// Initializes a new instance of the <see cref="VersionLogbook"/> class.
    /// </summary>
    public VersionLogbook()
    {
    }

    /// <summary>
		/// Initializes a new instance of the <see cref="VersionLogbook"/> class.
		/// </summary>
		/// <param name="timestamp">The timestamp<see cref="DateTime"/>.</param>
		/// <param name="daylightSavingTime">The daylightSavingTime<see cref="bool"/>.</param>
		/// <param name="versionInformation">The versionInformation<see cref="IVerBlock"/>.</param>
		public VersionLogbook(DateTime timestamp, bool daylightSavingTime, IVerBlock versionInformation)
    {
      this.Timestamp = timestamp;
      this.DaylightSavingTime = daylightSavingTime;
      this.VersionBlock = versionInformation;
    }

    /// <summary>
    /// Gets the DatabaseId.
    /// </summary>
    public long DatabaseId { get; set; }

    /// <summary>
    /// Gets or sets the DataIntegrity.
    /// </summary>
    public DataIntegrityType DataIntegrity { get; set; }

    /// <summary>
    /// Gets the Timestamp.
    /// </summary>
    public DateTime Timestamp { get; private set; }

    /// <summary>
    /// Gets the DaylightSavingTime.
    /// </summary>
    public bool DaylightSavingTime { get; private set; }

    /// <summary>
    /// Gets the LogbookType.
    /// </summary>
    public LogbookType LogbookType
    {
      get { return LogbookType.VersionLogbook; }
    }

    /// <summary>
    /// Gets the Message.
    /// </summary>
    public string Message
    {
      get
      {
        var builder = new StringBuilder();

        builder.Append(Resources.Str_LogbookFirmwareVersion).Append(": ");
        builder.AppendLine(MessageUtils.FormatVersion(this.VersionBlock.FirmwareVersion, this.VersionBlock.FirmwareBuildNumber));
        if (!string.IsNullOrEmpty(this.VersionBlock.SoftwareClass))
        {
          builder.Append(Resources.Str_LogbookSoftwareCategory).Append(": ");
          builder.AppendLine(this.VersionBlock.SoftwareClass);
        }

        if (!string.IsNullOrEmpty(this.VersionBlock.ModificationType))
        {
          builder.Append(Resources.Str_LogbookEvent).Append(": ");
          builder.AppendLine(this.VersionBlock.ModificationType);
        }

        if (!string.IsNullOrEmpty(this.VersionBlock.DeviceRevision))
        {
          builder.Append(Resources.Str_LogbookDeviceRevision).Append(": ");
          builder.Append(this.VersionBlock.DeviceRevision);
        }

        return builder.ToString().TrimEnd(new[] { '\n' });
      }
    }

    /// <summary>
    /// Gets the VersionBlock.
    /// </summary>
    public IVerBlock VersionBlock { get; private set; }

    /// <summary>
    /// The WriteBinaryData.
    /// </summary>
    /// <param name="writer">The writer<see cref="BinaryWriter"/>.</param>
    public void WriteBinaryData(BinaryWriter writer)
    {
      if (writer == null)
      {
        return;
      }

      writer.Write(FdmVersionNumber);
      writer.Write((byte)this.DataIntegrity);
      writer.Write(this.Timestamp.ToBinary());
      writer.Write(this.DaylightSavingTime);

      var formatter = new BinaryFormatter();
      using (var stream = new MemoryStream())
      {
        formatter.Serialize(stream, this.VersionBlock);
        byte[] buffer = stream.ToArray();

        writer.Write(buffer.Length);
        writer.Write(buffer);
      }
    }

    /// <summary>
    /// The ReadBinaryData.
    /// </summary>
    /// <param name="reader">The reader<see cref="BinaryReader"/>.</param>
    public void ReadBinaryData(BinaryReader reader)
    {
      if (reader == null)
      {
        return;
      }

      // Version is no longer needed
      reader.ReadByte();

      this.DataIntegrity = (DataIntegrityType)reader.ReadByte();
      this.Timestamp = DateTime.FromBinary(reader.ReadInt64());
      this.DaylightSavingTime = reader.ReadBoolean();

      var lenght = reader.ReadInt32();
      var data = reader.ReadBytes(lenght);

      var formatter = new BinaryFormatter { Binder = new LogbookBlockBinder() };
      using (var ms = new MemoryStream(data))
      {
        this.VersionBlock = (IVerBlock)formatter.Deserialize(ms);
      }
    }
  }
}
