/*
 * Holds one timestamped floating-point reading with its state and limit flags, and persists it two
 * ways: .NET ISerializable through GetObjectData and the deserializing constructor, and a fixed
 * hand-written binary layout through WriteBinaryData and ReadBinaryData. Both paths write a
 * version byte first, and both readers take the timestamp offset only when that byte is above
 * zero, so each writer and its reader must change together. Equality, duplicate detection and
 * Clone all work on the same six settable properties.
 */
using System;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    [Serializable]
    public class AnalogMeasurement : IAnalogMeasurement, ISerializable
    {
        /// <summary>
        /// Written first by both persistence paths; a stored 0 tells the readers that no
        /// TimestampOffset follows.
        /// </summary>
        const byte FdmVersionNumber = 1;

        #region Constructor

        public AnalogMeasurement()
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

        #region IAnalogMeasurement Members

        public float Value { get; set; }

        public StateType State { get; set; }

        public LimitType Limit { get; set; }

        /// <summary>
        /// Tests bit 0x02 of Limit cast to a byte, independently of IsLowerLimit: a Limit whose
        /// byte value is 3 makes both properties true, while 2 makes only this one true.
        /// </summary>
        public bool IsUpperLimit
        {
            get { return (((byte)Limit & 0x0002) == 0x0002); }
        }

        public bool IsLowerLimit
        {
            get { return (((byte)Limit & 0x0001) == 0x0001); }
        }

        /// <summary>
        /// Matches on time identity only: Timestamp, offset and the additional-hour flag. Value,
        /// State and Limit are ignored, so two readings at the same instant with different values
        /// still count as duplicates. otherMeasurement must not be null.
        /// </summary>
        public bool IsDuplicateTo(IAnalogMeasurement otherMeasurement)
        {
            return (Timestamp == otherMeasurement.Timestamp &&
                TimestampOffset == otherMeasurement.TimestampOffset &&
                IsAdditionalHour == otherMeasurement.IsAdditionalHour);
        }
        #endregion

        #region IEquatable<IAnalogMeasurement> Members

        /// <summary>
        /// Compares every persisted property, unlike IsDuplicateTo; because Value is compared with
        /// ==, a NaN Value never equals anything, including itself. other must not be null.
        /// </summary>
        public bool Equals(IAnalogMeasurement other)
        {
            return (Timestamp == other.Timestamp &&
                TimestampOffset == other.TimestampOffset &&
                MeasurementType == other.MeasurementType &&
                Value == other.Value &&
                State == other.State &&
                Limit == other.Limit);
        }

        #endregion
        #region Serialization / Deserialization

        /// <summary>
        /// Constructor for de-serialization.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Runtime.Serialization.SerializationInfo.set_AssemblyName(System.String)")]
        public AnalogMeasurement(SerializationInfo info, StreamingContext context)
        {
            byte version = info.GetByte("FdmVersionNumber");
            Timestamp = info.GetDateTime("Timestamp");
            MeasurementType = (MeasurementType)info.GetValue("MeasurementType",
                typeof(MeasurementType));
            Value = info.GetSingle("Value");
            State = (StateType)info.GetValue("State",
                typeof(StateType));
            Limit = (LimitType)info.GetValue("Limit",
                typeof(LimitType));

            // A version-0 payload has no TimestampOffset entry, so the property keeps its default
            // of zero.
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
            info.AddValue("State", State);
            info.AddValue("Limit", Limit);
            // Stored as raw ticks so the deserializing constructor can read it back with GetInt64
            // and rebuild the TimeSpan.
            info.AddValue("TimestampOffset", TimestampOffset.Ticks);
        }
        #endregion
        #region IBinaryDataAccess Members

        /// <summary>
        /// Layout, in order: version byte, 8-byte Timestamp from ToBinary (which keeps the
        /// DateTimeKind), MeasurementType byte, 4-byte float Value, State byte, Limit byte, 8-byte
        /// offset ticks, 24 bytes in all. A null writer writes nothing and raises no error.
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
            writer.Write((byte)State);
            writer.Write((byte)Limit);
            writer.Write(this.TimestampOffset.Ticks);
        }

        public void ReadBinaryData(BinaryReader reader)
        {
            if (reader == null)
            {
                return;
            }
            // The version is read first so that the trailing offset is consumed only when the
            // writer's version was above zero; otherwise the next record's bytes would be taken as
            // the offset. A stream shorter than the layout ends in an EndOfStreamException from
            // BinaryReader.
            byte version = reader.ReadByte();
            Timestamp = DateTime.FromBinary(reader.ReadInt64());
            MeasurementType = (MeasurementType)reader.ReadByte();
            Value = reader.ReadSingle();
            State = (StateType)reader.ReadByte();
            Limit = (LimitType)reader.ReadByte();

            if (version > 0)
            {
                TimestampOffset = new TimeSpan(reader.ReadInt64());
            }
        }
        #endregion
        #region ICloneable Members

        /// <summary>
        /// Copies all six settable properties into a new instance; each is a value type, so the
        /// copy shares no state with this one.
        /// </summary>
        public object Clone()
        {
            return new AnalogMeasurement()
                {
                    Timestamp = this.Timestamp,
                    TimestampOffset = this.TimestampOffset,
                    MeasurementType = this.MeasurementType,
                    Value = this.Value,
                    State = this.State,
                    Limit = this.Limit
                };
        }

        #endregion
    }
}
