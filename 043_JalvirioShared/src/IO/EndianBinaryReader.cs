using System;
using System.IO;
using System.Text;

namespace Jalvirio.Shared.IO
{
    /// <summary>
    /// A <see cref="BinaryReader"/> that reads multi-byte values in the byte order of the given
    /// <see cref="EndianBitConverter"/>.
    /// </summary>
    public class EndianBinaryReader : BinaryReader
    {
        private readonly EndianBitConverter bitConverter;

        public EndianBinaryReader(EndianBitConverter bitConverter, Stream stream, Encoding encoding)
            : base(stream, encoding)
        {
            this.bitConverter = bitConverter;
        }

        public void Seek(long offset, SeekOrigin origin)
        {
            BaseStream.Seek(offset, origin);
        }

        public override short ReadInt16()
        {
            return BitConverter.ToInt16(ReadOrdered(2), 0);
        }

        public override ushort ReadUInt16()
        {
            return BitConverter.ToUInt16(ReadOrdered(2), 0);
        }

        public override int ReadInt32()
        {
            return BitConverter.ToInt32(ReadOrdered(4), 0);
        }

        public override uint ReadUInt32()
        {
            return BitConverter.ToUInt32(ReadOrdered(4), 0);
        }

        public override long ReadInt64()
        {
            return BitConverter.ToInt64(ReadOrdered(8), 0);
        }

        public override ulong ReadUInt64()
        {
            return BitConverter.ToUInt64(ReadOrdered(8), 0);
        }

        public override float ReadSingle()
        {
            return BitConverter.ToSingle(ReadOrdered(4), 0);
        }

        public override double ReadDouble()
        {
            return BitConverter.ToDouble(ReadOrdered(8), 0);
        }

        /// <summary>
        /// Reads a recorder time stamp: days since 01.01.1984 (2 bytes), milliseconds of the day
        /// (4 bytes) and one byte holding the UTC offset in quarter hours (bits 0-5, bit 6 the sign)
        /// and the flag of the repeated hour when the clock is set back (bit 7).
        /// </summary>
        public StDateTimeUtc ReadStDateTimeUtc()
        {
            ushort days = ReadUInt16();
            uint milliseconds = ReadUInt32();
            byte offset = ReadByte();
            int quarterHours = (offset & 0x40) == 0x40 ? (sbyte)((offset & 0x3F) | 0xC0) : offset & 0x3F;
            return new StDateTimeUtc(days, milliseconds, quarterHours, (offset & 0x80) == 0x80);
        }

        private byte[] ReadOrdered(int count)
        {
            byte[] bytes = ReadBytes(count);
            if (bytes.Length < count)
            {
                throw new EndOfStreamException();
            }
            return bitConverter.ToMachineOrder(bytes);
        }
    }
}
