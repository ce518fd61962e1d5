/*
 * Holds a channel's number and whether it is analog or digital, and compares two channels by both
 * values. It persists them in two ways: .NET ISerializable and a BinaryWriter/BinaryReader pair.
 * Each way writes a version byte first, then the number, then the flag, and each reader must take
 * the values in that same order.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// Channel identified by its number and type.
    /// </summary>
    [Serializable]
    public class ChannelNumber : IChannelNumber, IEquatable<IChannelNumber>, IBinaryDataAccess, ISerializable
    {
        /// <summary>
        /// Written first in both formats, so readers can skip past it before the channel fields.
        /// </summary>
        private const byte FdmVersionNumber = 0;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="channelNumber"></param>
        /// <param name="isAnalog"></param>
        public ChannelNumber(int channelNumber, bool isAnalog)
        {
            Number = channelNumber;
            IsAnalog = isAnalog;
        }
        /// <summary>
        /// Leaves Number at 0 and IsAnalog false until they are set or read from a stream.
        /// </summary>
        public ChannelNumber()
        {
        }

        /// <summary>
        /// Channel Number
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        /// if true it is Analog channel, if false it is Digital
        /// </summary>
        public bool IsAnalog { get; set; }

        /// <summary>
        /// Check for channel number equality
        /// </summary>
        public bool Equals(IChannelNumber other)
        {
            if (other == null)
            {
                return false;
            }

            // Both fields must match, so channel 5 analog and channel 5 digital are not equal.
            bool equal = (Number == other.Number) && (IsAnalog == other.IsAnalog);

            return equal;
        }

        #region serialization

        /// <summary>
        /// Deserialization constructor, so its keys must match the names added in GetObjectData.
        /// </summary>
        public ChannelNumber(SerializationInfo info, StreamingContext context)
        {
            byte version = info.GetByte("FdmVersionNumber");

            this.Number = info.GetInt32("Number");
            this.IsAnalog = info.GetBoolean("IsAnalog");
        }

        // note: var members are not required to be serialized
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("FdmVersionNumber", FdmVersionNumber);
            info.AddValue("Number", this.Number);
            info.AddValue("IsAnalog", this.IsAnalog);
        }

        #region BinaryData helpers

        public void WriteBinaryData(System.IO.BinaryWriter writer)
        {
            if (writer == null)
            {
                // A null writer writes nothing, without an error.
                return;
            }

            // Six bytes in all: one version byte, a four-byte little-endian int and a one-byte
            // bool.
            writer.Write(FdmVersionNumber);
            writer.Write(Number);
            writer.Write(IsAnalog);
        }

        public void ReadBinaryData(System.IO.BinaryReader reader)
        {
            if (reader == null)
            {
                return;
            }

            // The version byte must be consumed so the next reads line up with what
            // WriteBinaryData wrote.
            byte version = reader.ReadByte();

            Number = reader.ReadInt32();
            IsAnalog = reader.ReadBoolean();
        }

        #endregion
        #endregion
    }
}
