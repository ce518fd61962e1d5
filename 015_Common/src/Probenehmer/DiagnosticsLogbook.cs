namespace Jalvirio.Fdm.Common.BusinessEntities.Probenehmer
{
    using System;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    /// <summary>
    /// Business entity representing a diagnostics logbook entry.
    /// </summary>
    public class DiagnosticsLogbook : IDiagnosticsLogbook
    {
        //// Private constants
        private const byte FdmVersionNumber = 0;

        //// Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsLogbook"/> class.
        /// </summary>
        public DiagnosticsLogbook()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsLogbook"/> class.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="daylightSavingTime">if set to <c>true</c> Time is daylight saving time.</param>
        /// <param name="diagnosticsInformation">The diagnostics information.</param>
        public DiagnosticsLogbook(
            DateTime timestamp,
            bool daylightSavingTime,
            IDiagBlock diagnosticsInformation)
        {
            this.Timestamp = timestamp;
            this.DaylightSavingTime = daylightSavingTime;
            this.DiagnosticsBlock = diagnosticsInformation;
        }

        //// Public properties
        /// <summary>
        /// Gets or sets the database id.
        /// </summary>
        public long DatabaseId { get; set; }

        /// <summary>
        /// Gets or sets the data integrity.
        /// </summary>
        public DataIntegrityType DataIntegrity { get; set; }

        /// <summary>
        /// Gets the timestamp.
        /// </summary>
        public DateTime Timestamp { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [daylight saving time].
        /// </summary>
        public bool DaylightSavingTime { get; private set; }

        /// <summary>
        /// Gets the type of the logbook.
        /// </summary>
        public LogbookType LogbookType 
        { 
            get { return LogbookType.DiagnosticsLogbook; } 
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public string Message
        {
            get
            {
                var message = new System.Text.StringBuilder();
                message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookDiagnosticCode).Append(": ");
                message.Append(this.DiagnosticsBlock.DiagnosisCategory.ToString())
                       .AppendLine(this.DiagnosticsBlock.DiagnosisNumber.ToString());

                if (!string.IsNullOrEmpty(this.DiagnosticsBlock.ShortDescription))
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookShortText).Append(": ");
                    message.AppendLine(this.DiagnosticsBlock.ShortDescription);
                }

                if (!string.IsNullOrEmpty(this.DiagnosticsBlock.LongDescription))
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookLongText).Append(": ");
                    message.AppendLine(this.DiagnosticsBlock.LongDescription);
                }

                if (!string.IsNullOrEmpty(this.DiagnosticsBlock.DetailDescription))
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookDetail).Append(": ");
                    message.AppendLine(this.DiagnosticsBlock.DetailDescription);
                }

                if (!string.IsNullOrEmpty(this.DiagnosticsBlock.AdditionalInformation))
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookSource).Append(": ");
                    message.AppendLine(this.DiagnosticsBlock.AdditionalInformation);
                }

                if (!string.IsNullOrEmpty(this.DiagnosticsBlock.EventState))
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookEvent).Append(": ");
                    message.Append(this.DiagnosticsBlock.EventState);
                }

                return message.ToString().TrimEnd('\r', '\n');
            }
        }

        /// <summary>
        /// Gets the diagnostics block.
        /// </summary>
        public IDiagBlock DiagnosticsBlock { get; private set; }

        /// <summary>
        /// Writes the binary data.
        /// Format Version: 0
        /// </summary>
        /// <param name="writer">The writer.</param>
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
                formatter.Serialize(stream, this.DiagnosticsBlock);

                byte[] buffer = stream.ToArray();
                writer.Write(buffer.Length);
                writer.Write(buffer);
            }
        }

        /// <summary>
        /// Reads the binary data.
        /// Format Version: 0
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void ReadBinaryData(BinaryReader reader)
        {
            if (reader == null)
            {
                return;
            }

            //// FdmVersionNumber
            reader.ReadByte();

            this.DataIntegrity = (DataIntegrityType)reader.ReadByte();
            this.Timestamp = DateTime.FromBinary(reader.ReadInt64());
            this.DaylightSavingTime = reader.ReadBoolean();

            var length = reader.ReadInt32();
            byte[] buffer = reader.ReadBytes(length);

            var formatter = new BinaryFormatter { Binder = new LogbookBlockBinder() };
            using (var stream = new MemoryStream(buffer))
            {
                this.DiagnosticsBlock = (IDiagBlock)formatter.Deserialize(stream);
            }
        }
    }
}
