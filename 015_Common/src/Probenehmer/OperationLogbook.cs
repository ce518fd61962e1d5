namespace Jalvirio.Fdm.Common.BusinessEntities.Probenehmer
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    /// <summary>
    /// Business entity representing a operation logbook entry.
    /// </summary>
    public class OperationLogbook : IOperationLogbook
    {
        //// Private constants
        private const byte FdmVersionNumber = 0;

        //// Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="OperationLogbook"/> class.
        /// </summary>
        public OperationLogbook()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OperationLogbook"/> class.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="daylightSavingTime">if set to <c>true</c> Time is daylight saving time.</param>
        /// <param name="parameterInformation">The parameter information.</param>
        public OperationLogbook(
            DateTime timestamp,
            bool daylightSavingTime,
            IParamBlock parameterInformation)
        {
            this.Timestamp = timestamp;
            this.DaylightSavingTime = daylightSavingTime;
            this.ParameterBlock = parameterInformation;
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
            get { return LogbookType.OperationLogbook; } 
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public string Message
        {
            get
            {
                var message = new System.Text.StringBuilder();
                if (this.ParameterBlock.UserId != ushort.MaxValue)
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookAnalyzerCalibrationUserID).Append(": ").AppendLine(
                        this.ParameterBlock.UserId.ToString(CultureInfo.InvariantCulture));

                    if (!string.IsNullOrEmpty(this.ParameterBlock.UserName))
                    {
                        message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookAnalyzerCalibrationUserName).Append(": ").AppendLine(
                           this.ParameterBlock.UserName);
                    }
                }

                if (!string.IsNullOrEmpty(this.ParameterBlock.ProjectType))
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookFunctionArea).Append(": ");
                    message.AppendLine(this.ParameterBlock.ProjectType);
                }

                if (!string.IsNullOrEmpty(this.ParameterBlock.MeasuredChannel))
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookChannel).Append(": ");
                    message.AppendLine(this.ParameterBlock.MeasuredChannel);
                }

                if (!string.IsNullOrEmpty(this.ParameterBlock.ParameterName))
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookParameterName).Append(": ");
                    message.Append(this.ParameterBlock.ParameterName);
                }

                return message.ToString().TrimEnd('\r', '\n');
            }
        }

        /// <summary>
        /// Gets the parameter block.
        /// </summary>
        public IParamBlock ParameterBlock { get; private set; }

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
                formatter.Serialize(stream, this.ParameterBlock);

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
                this.ParameterBlock = (IParamBlock)formatter.Deserialize(stream);
            }
        }
    }
}
