/*
 * Models a recorder configuration block header, made of a ConfigControlChars value and a 16-bit
 * length. It can be read from a raw stream through a BinaryReader, copied with Clone, or written
 * and read back with the fast serializer, whose Serialize and Deserialize must keep the same field
 * order.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration
{
    internal class RecorderBlockHeader : ICloneable, IFastSerializer
    {
        internal struct TConfigBlockHeader
        {
            // BlockCtrl_t Structure of newer configurations
            public ConfigControlChars control_char;
            public ushort length;
        }

        #region ENUM ConfigControlChar (Common/BlockCtrl.h)

        public enum ConfigControlChars
        {
            Basic = 0x10,
            Analog = 0x11,
            Digital = 0x12,
            Math = 0x13,
            Group = 0x14,
            Message = 0x15,
            Analysis = 0x16,
            Limit = 0x17,
            Batch = 0x18,
            Abwasser = 0x19,
            GroupV2 = 0x20,
            ApplicationSettings = 0x21,
            NoMore = 0xFF
        }
        #endregion

        #region Konstrutcors
        public RecorderBlockHeader()
        {
        }

        /// <summary>
        /// Consumes four bytes from the reader: a signed 16-bit control value, then an unsigned
        /// 16-bit length. A null reader throws ArgumentException.
        /// </summary>
        public RecorderBlockHeader(BinaryReader br)
        {
            if (br == null)
            {
                throw new ArgumentException("Cannot initialize RecorderBlockHeader with BinaryReader == null.");
            }

            // The enum cast does no range check, so a value not listed in ConfigControlChars is
            // stored unchanged.
            Flags = (ConfigControlChars)br.ReadInt16();
            Length = br.ReadUInt16();
        }

        protected RecorderBlockHeader(RecorderBlockHeader orig)
        {
            Flags = orig.Flags;
            Length = orig.Length;
        }
        #endregion Konstrutcors

        #region Properties
        public ConfigControlChars Flags { get; set; }

        public ushort Length { get; set; }


        #endregion
        #region Cloning and Printing
        public virtual object Clone()
        {
            return new RecorderBlockHeader(this);
        }

        public override string ToString()
        {
            return String.Format("Flags: {0}, Length: {1}", Flags, Length);
        }
        #endregion Cloning and Printing

        #region IFastSerializable Member

        public void Serialize(SerializationWriter sw)
        {
            try
            {
                // Flags goes out as a 32-bit int here, not the 16-bit field the BinaryReader
                // constructor reads, so the two byte layouts differ; Deserialize reads the int32
                // back first, then the uint16.
                sw.Write((int)Flags);
                sw.Write(Length);
            }
            catch (SerializationException)
            {
                // NOP
            }
        }

        public void Deserialize(SerializationReader sr)
        {
            // A SerializationException is swallowed, so a failed read leaves any field not yet
            // assigned at its earlier value.
            try
            {
                Flags = (ConfigControlChars)sr.ReadInt32();
                Length = sr.ReadUInt16();
            }
            catch (SerializationException)
            {
                // NOP
            }
        }
        #endregion
    }
}
