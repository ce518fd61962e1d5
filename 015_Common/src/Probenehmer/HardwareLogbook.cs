/*
 * Holds one hardware logbook entry: a timestamp, a daylight-saving flag, a data integrity value
 * and a hardware block, set either through the constructor or by ReadBinaryData on an instance
 * made with the parameterless constructor. Message turns the block into localized text, one label
 * and value per line, and looks up the device class through MessageUtils.GetDeviceClass when the
 * block has no display name for it. WriteBinaryData and ReadBinaryData share one record layout: a
 * format byte, the integrity byte, the timestamp as a 64-bit value, the flag, then the
 * BinaryFormatter bytes of the block behind an Int32 length. The reader finds fields only by
 * position, so both methods must keep the same field order.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Probenehmer
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    /// <summary>
    /// Business entity representing a hardware logbook entry.
    /// </summary>
    public class HardwareLogbook : IHardwareLogbook
    {
        //// Private constants
        private const byte FdmVersionNumber = 0;

        //// Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareLogbook"/> class.
        /// </summary>
        public HardwareLogbook()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareLogbook"/> class.
        /// </summary>
        /// <param name="timestamp">The timestamp.</param>
        /// <param name="daylightSavingTime">if set to <c>true</c> Time is daylight saving time.</param>
        /// <param name="hardwareInformation">The hardware information.</param>
        public HardwareLogbook(
            DateTime timestamp,
            bool daylightSavingTime,
            IHwBlock hardwareInformation)
        {
            // Timestamp and flag are stored exactly as given, and nothing here adjusts the time
            // using the flag.
            this.Timestamp = timestamp;
            this.DaylightSavingTime = daylightSavingTime;
            // Message and WriteBinaryData both read this block later, so passing null here makes
            // the Message getter throw.
            this.HardwareBlock = hardwareInformation;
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
            // Returns the same value for every instance, whatever the block contains.
            get { return LogbookType.HardwareLogbook; } 
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public string Message
        {
            get
            {
                // HardwareBlock must be set before this getter runs; after the parameterless
                // constructor alone it is null, and the first member access on it throws a
                // NullReferenceException.
                var message = new System.Text.StringBuilder();
                message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookCategory).Append(": ");

                // A display name from the device wins over the numeric class; a null name gives an
                // empty value line. Without one, the numeric class is mapped, e.g. 3 gives the
                // plug-in module label and 42 the unknown label.
                if (this.HardwareBlock.IsDeviceClassDisplayNameAvailable)
                {
                    message.AppendLine(this.HardwareBlock.DeviceClassDisplayName ?? string.Empty);
                }
                else
                {
                    message.AppendLine(MessageUtils.GetDeviceClass(this.HardwareBlock.DeviceClass));
                }

                // Optional text fields are skipped when null or empty, so no label is written
                // without a value.
                if (!string.IsNullOrEmpty(this.HardwareBlock.HardwareId))
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookHardwareId).Append(": ");
                    message.AppendLine(this.HardwareBlock.HardwareId);
                }

                // The hardware version line is always written, because no availability flag is
                // checked for it.
                message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookHardwareVersion).Append(": ");
				message.AppendLine(MessageUtilities.FormatVersion(this.HardwareBlock.HardwareVersion));

                // The firmware version is included only when the block reports it as available.
                if (this.HardwareBlock.IsFirmwareVersionAvailable)
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookFirmwareVersion).Append(": ");
                    message.AppendLine(MessageUtilities.FormatVersion(this.HardwareBlock.FirmwareVersion));
                }

                if (!string.IsNullOrEmpty(this.HardwareBlock.SerialNumber))
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookSerialNumber).Append(": ");
                    message.AppendLine(this.HardwareBlock.SerialNumber);
                }

                if (this.HardwareBlock.IsSlotAvailable)
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookSlotNumber).Append(": ");
                    message.AppendLine(this.HardwareBlock.Slot.ToString());
                }

                // The port number is formatted with the invariant culture, so its digits read the
                // same under any current culture.
                if (this.HardwareBlock.IsPortAvailable)
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookPortNumber).Append(": ");
                    message.AppendLine(this.HardwareBlock.Port.ToString(CultureInfo.InvariantCulture));
                }

                // Event is appended without a line break, so when it is present it ends the text.
                if (!string.IsNullOrEmpty(this.HardwareBlock.Event))
                {
                    message.Append(Jalvirio.Fdm.Common.Resources.BusinessEntities.Resources.Str_LogbookEvent).Append(": ");
                    message.Append(this.HardwareBlock.Event);
                }

                // Trailing line breaks are kept: when Event is empty, the text ends with the line
                // break of the last field written.
                return message.ToString();
            }
        }

        /// <summary>
        /// Gets the hardware.
        /// </summary>
        public IHwBlock HardwareBlock { get; private set; }

        /// <summary>
        /// Writes the binary data.
        /// Format Version: 0
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteBinaryData(BinaryWriter writer)
        {
            // A null writer makes this a no-op: nothing is written and no exception is raised.
            if (writer == null)
            {
                return;
            }

            // This order must match ReadBinaryData: version byte, integrity byte, eight-byte
            // timestamp, one-byte flag, four-byte length, then the block bytes.
            writer.Write(FdmVersionNumber);

            writer.Write((byte)this.DataIntegrity);
            // ToBinary stores the DateTimeKind together with the ticks, so FromBinary on read
            // restores the kind as well as the value.
            writer.Write(this.Timestamp.ToBinary());
            writer.Write(this.DaylightSavingTime);

            // The block is serialized into its own buffer first so that its byte count is known
            // and can be written ahead of it; the reader uses that count to stop exactly at the
            // end of this record.
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, this.HardwareBlock);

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
            // A null reader makes this a no-op, and the properties keep their previous values.
            if (reader == null)
            {
                return;
            }

            //// FdmVersionNumber
            reader.ReadByte();

            // After the leading version byte, the fields are read in the same order that
            // WriteBinaryData writes them.
            this.DataIntegrity = (DataIntegrityType)reader.ReadByte();
            this.Timestamp = DateTime.FromBinary(reader.ReadInt64());
            this.DaylightSavingTime = reader.ReadBoolean();

            // The length prefix bounds the block to the bytes written for it; ReadBytes returns
            // fewer bytes if the stream ends first.
            var length = reader.ReadInt32();
            byte[] buffer = reader.ReadBytes(length);

            // Type lookup during deserialization goes through LogbookBlockBinder as the
            // formatter's Binder; the result is then cast to IHwBlock, so a payload of another
            // type throws InvalidCastException.
            var formatter = new BinaryFormatter { Binder = new LogbookBlockBinder() };
            using (var stream = new MemoryStream(buffer))
            {
                this.HardwareBlock = (IHwBlock)formatter.Deserialize(stream);
            }
        }
    }
}
