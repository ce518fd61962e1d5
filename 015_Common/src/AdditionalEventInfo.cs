/*
 * Holds the extra measurements attached to an event and moves them through two persistence paths:
 * .NET ISerializable serialization and a hand-ordered BinaryWriter/BinaryReader format. Both paths
 * start with a version byte, written as 1, and read StartTimeOffset only when that byte is above
 * 0, so version 0 data loads with a zero offset. The packed Flags field carries a precision in its
 * low four bits and one availability bit per optional value, which the read-only properties
 * decode.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

    [Serializable]
    public class AdditionalEventInfo : IAdditionalEventInfo, IEquatable<IAdditionalEventInfo>, IBinaryDataAccess, ISerializable
    {
        /// <summary>
        /// Written first by both writers; when fields are appended, raise it and guard the new
        /// reads on it, as the StartTimeOffset reads are guarded.
        /// </summary>
        private const byte FdmVersionNumber = 1;

        /// <summary>
        /// The dimension backing fields may hold null; their getters turn null into an empty string
        /// on first read.
        /// </summary>
        private string _highValueDimension;

        private string _amountDimension;

        public AdditionalEventInfo()
        {
        }

        /// <summary>
        /// Called by the formatter during deserialization. Key names must match GetObjectData
        /// exactly, including "Amout". A missing key makes SerializationInfo throw, which is why
        /// the StartTimeOffset key is read only for version 1 or later.
        /// </summary>
        public AdditionalEventInfo(SerializationInfo info, StreamingContext context)
        {
            byte fdmVersionNumber = info.GetByte("FdmVersionNumber");

            this.Flags = info.GetInt16("Flags");
            this.ChannelNumber = info.GetInt32("ChannelNumber");
            this.StartTime = info.GetDateTime("StartTime");
            this.Duration = info.GetUInt32("Duration");
            this.HighValue = info.GetSingle("HighValue");
            this.HighValueDimension = info.GetString("HighValueDimension");
            this.Amount = info.GetDouble("Amout");
            this.AmountDimension = info.GetString("AmountDimension");

            // Version 0 data has no offset entry, so the property keeps TimeSpan.Zero.
            if (fdmVersionNumber > 0)
            {
                this.StartTimeOffset = new TimeSpan(info.GetInt64("StartTimeOffset"));
            }
        }

        public short Flags { get; set; }

        public int ChannelNumber { get; set; }

        public DateTime StartTime { get; set; }

        public TimeSpan StartTimeOffset { get; set; }

        public uint Duration { get; set; }

        public float HighValue { get; set; }

        public string HighValueDimension
        {
            get
            {
                // Normalising on read means the binary writer, which throws on a null string, and
                // Equals always get a string, so a null and an empty dimension compare equal.
                return this._highValueDimension ?? (this._highValueDimension = string.Empty);
            }

            set
            {
                this._highValueDimension = value;
            }
        }

        public double Amount { get; set; }

        public string AmountDimension
        {
            get
            {
                return this._amountDimension ?? (this._amountDimension = string.Empty);
            }

            set
            {
                this._amountDimension = value;
            }
        }

        /// <summary>
        /// Low nibble of Flags, range 0 to 15. For example, Flags 0x0153 gives precision 3 and
        /// marks start time (0x10), amount (0x40) and channel number (0x100) available, while high
        /// value (0x20) and duration (0x80) are not.
        /// </summary>
        public byte Precision
        {
            get
            {
                return Convert.ToByte(this.Flags & 0xF, CultureInfo.InvariantCulture);
            }
        }

        public bool IsStartTimeAvailable
        {
            get
            {
                return (this.Flags & 0x10) == 0x10;
            }
        }

        public bool IsHighValueAvailable
        {
            get
            {
                return (this.Flags & 0x20) == 0x20;
            }
        }

        public bool IsAmountAvailable
        {
            get
            {
                return (this.Flags & 0x40) == 0x40;
            }
        }

        public bool IsDurationAvailable
        {
            get
            {
                return (this.Flags & 0x80) == 0x80;
            }
        }

        public bool IsChannelNumberAvailable
        {
            get
            {
                return (this.Flags & 0x100) == 0x100;
            }
        }

        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The key set must stay in step with the serialization constructor; StartTimeOffset is
            // stored as raw ticks.
            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            info.AddValue("Flags", this.Flags);
            info.AddValue("ChannelNumber", this.ChannelNumber);
            info.AddValue("StartTime", this.StartTime);
            info.AddValue("Duration", this.Duration);
            info.AddValue("HighValue", this.HighValue);
            info.AddValue("HighValueDimension", this.HighValueDimension);
            info.AddValue("Amout", this.Amount);
            info.AddValue("AmountDimension", this.AmountDimension);
            info.AddValue("StartTimeOffset", this.StartTimeOffset.Ticks);
        }

        /// <summary>
        /// Compares every stored value, including StartTimeOffset; the dimension strings go through
        /// the normalising getters and compare by value.
        /// </summary>
        public bool Equals(IAdditionalEventInfo other)
        {
            if (other == null)
            {
                return false;
            }

            bool isEquals =
                this.Flags == other.Flags
                && this.ChannelNumber == other.ChannelNumber
                && this.StartTime == other.StartTime
                && this.StartTimeOffset == other.StartTimeOffset
                && this.Duration == other.Duration
                && this.HighValue == other.HighValue
                && this.HighValueDimension == other.HighValueDimension
                && this.Amount == other.Amount
                && this.AmountDimension == other.AmountDimension;

            return isEquals;
        }

        /// <summary>
        /// Writes fields in a fixed order that ReadBinaryData consumes in exactly the same
        /// sequence, so any change must be mirrored there. A null writer writes nothing.
        /// </summary>
        public void WriteBinaryData(BinaryWriter writer)
        {
            if (writer == null)
            {
                return;
            }

            writer.Write(FdmVersionNumber);

            writer.Write(this.Flags);
            writer.Write(this.ChannelNumber);
            // ToBinary keeps the DateTimeKind so that FromBinary restores it on read.
            writer.Write(this.StartTime.ToBinary());
            writer.Write(this.Duration);
            writer.Write(this.HighValue);
            // BinaryWriter prefixes each string with its length, which ReadString relies on to
            // find the next field.
            writer.Write(this.HighValueDimension);
            writer.Write(this.Amount);
            writer.Write(this.AmountDimension);
            writer.Write(this.StartTimeOffset.Ticks);
        }

        public void ReadBinaryData(BinaryReader reader)
        {
            if (reader == null)
            {
                return;
            }

            // Read before any field so that the version check below can decide whether the
            // trailing offset exists.
            byte fdmVersionNumber = reader.ReadByte();

            this.Flags = reader.ReadInt16();
            this.ChannelNumber = reader.ReadInt32();
            this.StartTime = DateTime.FromBinary(reader.ReadInt64());
            this.Duration = reader.ReadUInt32();
            this.HighValue = reader.ReadSingle();
            this.HighValueDimension = reader.ReadString();
            this.Amount = reader.ReadDouble();
            this.AmountDimension = reader.ReadString();

            // A stream written at version 0 ends after AmountDimension, so reading further would
            // run past it.
            if (fdmVersionNumber > 0)
            {
                this.StartTimeOffset = new TimeSpan(reader.ReadInt64());
            }
        }
    }
}
