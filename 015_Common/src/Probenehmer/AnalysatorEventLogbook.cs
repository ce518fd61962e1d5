using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.BusinessEntities;

namespace Jalvirio.Fdm.Common.BusinessEntities.Probenehmer
{
    using Resources = Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources;
    /// <summary>
    ///     Business entity for analysator event event logbooks.
    /// </summary>
    public class AnalysatorEventLogbook : IAnalysatorEventLogbook
    {
        private const byte FdmVersionNumber = 0;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AnalysatorEventLogbook" /> class.
        /// </summary>
        public AnalysatorEventLogbook()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="AnalysatorEventLogbook" /> class.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="daylightSavingTime">if set to <c>true</c> [daylight saving time].</param>
        /// <param name="analysatorEventInformation">The analysator event information.</param>
        public AnalysatorEventLogbook(DateTime timestamp, bool daylightSavingTime,
            IAnalysatorEventBlock analysatorEventInformation)
        {
            Timestamp = timestamp;
            DaylightSavingTime = daylightSavingTime;
            AnalysatorBlock = analysatorEventInformation;
        }

        #region IAnalysatorEventLogbook Members

        /// <summary>
        ///     Gets the logbook type.
        /// </summary>
        public LogbookType LogbookType
        {
            get { return LogbookType.AnalyzerEventLogbook; }
        }

        /// <summary>
        ///     Gets the analysator block that contains the analysator event informations.
        /// </summary>
        public IAnalysatorEventBlock AnalysatorBlock { get; private set; }

        #endregion

        #region ILogbook Members

        /// <summary>
        ///     Gets a short message based on the different logbook properties and values
        /// </summary>
        public string Message
        {
            get
            {
                var messageBuilder = new StringBuilder();

                if (!string.IsNullOrEmpty(AnalysatorBlock.Activity))
                {
                    messageBuilder.Append(Resources.Str_AnalysatorEventLogbookActivity).Append(": ");
                    messageBuilder.AppendLine(AnalysatorBlock.Activity);
                }

                if (!string.IsNullOrEmpty(AnalysatorBlock.Status))
                {
                    messageBuilder.Append(Resources.Str_AnalysatorEventLogbookStatus).Append(": ");
                    messageBuilder.AppendLine(AnalysatorBlock.Status);
                }

                if (!string.IsNullOrEmpty(AnalysatorBlock.Mode))
                {
                    messageBuilder.Append(Resources.Str_AnalysatorEventLogbookMode).Append(": ");
                    messageBuilder.AppendLine(AnalysatorBlock.Mode);
                }

                if (!string.IsNullOrEmpty(AnalysatorBlock.ChannelInfo))
                {
                    messageBuilder.Append(Resources.Str_AnalysatorEventLogbookChannel).Append(": ");
                    messageBuilder.AppendLine(AnalysatorBlock.ChannelInfo);
                }

                if (!string.IsNullOrEmpty(AnalysatorBlock.OptionalInfo))
                {
                    messageBuilder.Append(Resources.Str_AnalysatorEventLogbookAdditionalInformation).Append(": ");
                    messageBuilder.AppendLine(AnalysatorBlock.OptionalInfo);
                }

                return messageBuilder.ToString().TrimEnd(new[] {'\r', '\n'});
            }
        }
        #endregion

        #region ILogbookEntry Members

        /// <summary>
        /// Gets or sets the database id of the original logbook.
        /// </summary>
        public long DatabaseId { get; set; }

        /// <summary>
        ///     Gets or sets the data integrity of this logbook entry.
        /// </summary>
        public DataIntegrityType DataIntegrity { get; set; }

        /// <summary>
        ///     Gets the timestamp of the logbook entry.
        /// </summary>
        public DateTime Timestamp { get; private set; }

        /// <summary>
        ///     Gets a value indicating whether the logbook timestamp is in daylight saving time.
        /// </summary>
        /// <value>
        ///     <c>true</c> if daylight saving time was active; otherwise, <c>false</c>.
        /// </value>
        public bool DaylightSavingTime { get; private set; }

        #endregion

        #region IBinaryDataAccess Members

        /// <summary>
        ///     Writes the binary logbook data.
        /// </summary>
        /// <param name="writer">The binary writer.</param>
        public void WriteBinaryData(BinaryWriter writer)
        {
            if (writer == null)
            {
                return;
            }
            // Write fdm version number
            writer.Write(FdmVersionNumber);

            // Write the data integrity information.
            writer.Write((byte) DataIntegrity);

            // Write base information
            writer.Write(Timestamp.ToBinary());
            writer.Write(DaylightSavingTime);

            // Serialize the current event block and save the serialized data.
            var formatter = new BinaryFormatter();
            byte[] blockData;
            using (var memoryStream = new MemoryStream())
            {
                formatter.Serialize(memoryStream, AnalysatorBlock);
                blockData = memoryStream.ToArray();

                // Save block data
                writer.Write(blockData.Length);
                writer.Write(blockData);
            }
        }

        /// <summary>
        ///     Reads the binary logbook data.
        /// </summary>
        /// <param name="reader">The binary reader.</param>
        public void ReadBinaryData(BinaryReader reader)
        {
            if (reader == null)
            {
                return;
            }
            // Current FDM version
            reader.ReadByte();

            // Data integrity
            DataIntegrity = (DataIntegrityType) reader.ReadByte();

            // Base data
            Timestamp = DateTime.FromBinary(reader.ReadInt64());
            DaylightSavingTime = reader.ReadBoolean();

            // Event block
            var blockDataLength = reader.ReadInt32();
            var blockData = reader.ReadBytes(blockDataLength);

            var formatter = new BinaryFormatter { Binder = new LogbookBlockBinder() };
            using (var memoryStream = new MemoryStream(blockData))
            {
                AnalysatorBlock = (IAnalysatorEventBlock) formatter.Deserialize(memoryStream);
            }
        }
        #endregion
    }
}
