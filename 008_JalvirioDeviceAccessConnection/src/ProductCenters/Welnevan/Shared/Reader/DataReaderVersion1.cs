using System;
using System.Text;
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader
{
    /// <summary>
    /// Reads the data types of a Liquiline logbook file (little-endian numbers, strings with a length byte,
    /// time stamps in seconds since 1970-01-01).
    /// </summary>
    internal class DataReaderVersion1
    {
        private static readonly DateTime TimeStampOrigin = new DateTime(1970, 1, 1);

        public DataReaderVersion1(ByteReader byteReader)
        {
            ByteReader = byteReader;
        }

        public ByteReader ByteReader { get; private set; }

        public byte ReadUInt8()
        {
            return ByteReader.ReadBytes(1)[0];
        }

        public ushort ReadUInt16()
        {
            return BitConverter.ToUInt16(ReadLittleEndian(2), 0);
        }

        public uint ReadUInt32()
        {
            return BitConverter.ToUInt32(ReadLittleEndian(4), 0);
        }

        public float ReadFloat32()
        {
            return BitConverter.ToSingle(ReadLittleEndian(4), 0);
        }

        public bool ReadBool()
        {
            return ReadUInt8() != 0;
        }

        public char ReadChar8()
        {
            return (char)ReadUInt8();
        }

        public DateTime ReadTimeStamp()
        {
            return TimeStampOrigin.AddSeconds(ReadUInt32());
        }

        public string ReadAsciiString()
        {
            return Encoding.ASCII.GetString(ByteReader.ReadBytes(ReadUInt8()));
        }

        /// <summary>
        /// Reads an ASCII string, or returns null if the file ends before it.
        /// </summary>
        public string ReadAsciiStringSafe()
        {
            if (!ByteReader.ContainsByteCount(1))
            {
                return null;
            }

            var length = ReadUInt8();
            return ByteReader.ContainsByteCount(length) ? Encoding.ASCII.GetString(ByteReader.ReadBytes(length)) : null;
        }

        /// <summary>
        /// Reads a UTF-8 string with a length byte.
        /// </summary>
        public string ReadUnicodeString()
        {
            return Encoding.UTF8.GetString(ByteReader.ReadBytes(ReadUInt8()));
        }

        /// <summary>
        /// Reads a unit id; ids that the unit table doesn't hold give <see cref="UnitId.Undefined"/>.
        /// </summary>
        public UnitId ReadUnitId(uint unitIdVersion)
        {
            var value = ReadUInt16();
            return Enum.IsDefined(typeof(UnitId), (int)value) ? (UnitId)value : UnitId.Undefined;
        }

        /// <summary>
        /// Reads a format id; ids that the format table doesn't hold give <see cref="FormatId.Undefined"/>.
        /// </summary>
        public FormatId ReadFormatId()
        {
            var value = ReadUInt8();
            return Enum.IsDefined(typeof(FormatId), value) ? (FormatId)value : FormatId.Undefined;
        }

        private byte[] ReadLittleEndian(int count)
        {
            var bytes = ByteReader.ReadBytes(count);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            return bytes;
        }
    }
}
