/*
 * Holds one timestamped on/off reading and persists it two ways: ISerializable through
 * GetObjectData and the deserializing constructor, and a fixed binary layout through
 * WriteBinaryData and ReadBinaryData. Each path leads with a version byte, and the readers take
 * the timestamp offset only when that byte is above zero, so each writer and its reader must stay
 * in step. Unlike AnalogMeasurement it carries no state or limit and has no Clone.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using System.Runtime.Serialization;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    [Serializable]
    public class DigitalMeasurement : IDigitalMeasurement, ISerializable
    {
        /// <summary>
        /// Both persistence paths write this first; a stored 0 means no TimestampOffset follows.
        /// </summary>
        const byte FdmVersionNumber = 1;

        #region Constructor

        public DigitalMeasurement()
            : base()
        {
        }

        #endregion

        #region IMeasurement Members

        public DateTime Timestamp { get; set; }

        public TimeSpan TimestampOffset { get; set; }

        public MeasurementType MeasurementType { get; set; }

        public bool IsAdditionalHour
        {
            get
            {
                return MeasurementType.IsAdditionalHour();
            }
        }

        public bool IsHighspeed
        {
            get
            {
                return MeasurementType.IsHighspeed();
            }
        }

        #endregion

        #region IDigitalMeasurement Members

        public bool Value { get; set; }

        /// <summary>
        /// The same instant means a duplicate: Value is ignored, and MeasurementType counts only
        /// through the additional-hour flag, so opposite values at one timestamp are still
        /// duplicates. otherMeasurement must not be null.
        /// </summary>
        public bool IsDuplicateTo(IDigitalMeasurement otherMeasurement)
        {
            return (Timestamp == otherMeasurement.Timestamp &&
                TimestampOffset == otherMeasurement.TimestampOffset &&
                IsAdditionalHour == otherMeasurement.IsAdditionalHour);
        }

        #endregion

        #region IEquatable<IDigitalMeasurement> Members

        /// <summary>
        /// Full comparison of all four persisted properties, unlike IsDuplicateTo; other must not
        /// be null.
        /// </summary>
        public bool Equals(IDigitalMeasurement other)
        {
            return (Timestamp == other.Timestamp &&
                TimestampOffset == other.TimestampOffset &&
                MeasurementType == other.MeasurementType &&
                Value == other.Value);
        }

        #endregion
        #region Serialization / Deserialization

        /// <summary>
        /// Constructor for de-serialization
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Runtime.Serialization.SerializationInfo.set_AssemblyName(System.String)")]
        public DigitalMeasurement(SerializationInfo info, StreamingContext context)
        {
            byte version = info.GetByte("FdmVersionNumber");
            Timestamp = info.GetDateTime("Timestamp");
            MeasurementType = (MeasurementType)info.GetValue("MeasurementType",
                typeof(MeasurementType));
            Value = info.GetBoolean("Value");

            // A version-0 payload has no offset entry, which leaves TimestampOffset at zero.
            if (version > 0)
            {
                this.TimestampOffset = new TimeSpan(info.GetInt64("TimestampOffset"));
            }
        }

        /// <summary>
        /// Used to only serialize desired fields
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("FdmVersionNumber", FdmVersionNumber);
            info.AddValue("Timestamp", Timestamp);
            info.AddValue("MeasurementType", MeasurementType);
            info.AddValue("Value", Value);
            info.AddValue("TimestampOffset", TimestampOffset.Ticks);
        }
        #endregion
        #region IBinaryDataAccess Members

        /// <summary>
        /// Layout: version byte, 8-byte ToBinary timestamp, MeasurementType byte, Value as one bool
        /// byte, 8-byte offset ticks, 19 bytes in all. ReadBinaryData must read the fields in
        /// exactly this order. A null writer is silently ignored.
        /// </summary>
        public void WriteBinaryData(BinaryWriter writer)
        {
            if (writer == null)
            {
                return;
            }
            writer.Write(FdmVersionNumber);
            writer.Write(Timestamp.ToBinary());
            writer.Write((byte)MeasurementType);
            writer.Write(Value);
            writer.Write(this.TimestampOffset.Ticks);
        }

        public void ReadBinaryData(BinaryReader reader)
        {
            // A null reader leaves every property unchanged, without error.
            if (reader == null)
            {
                return;
            }
            // Read first so that the trailing offset is consumed only for versions above zero;
            // otherwise the bytes of a following record would be misread as the offset.
            byte version = reader.ReadByte();
            Timestamp = DateTime.FromBinary(reader.ReadInt64());
            MeasurementType = (MeasurementType)reader.ReadByte();
            Value = reader.ReadBoolean();

            if (version > 0)
            {
                this.TimestampOffset = new TimeSpan(reader.ReadInt64());
            }
        }

        #endregion
    }
}
