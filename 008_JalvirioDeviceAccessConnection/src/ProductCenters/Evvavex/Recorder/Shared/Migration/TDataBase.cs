using System;
using System.IO;
using Jalvirio.Shared.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration
{
    /// <summary>
    /// Base of the ReadWin records that end with a block check (TEndStream): the CRC-32 of the record's data bytes.
    /// The constructor reads the CRC of the next dataSize bytes and leaves the stream where it was, so that the
    /// derived record reads its data and sets <see cref="TBcc"/>.
    /// </summary>
    internal abstract class TDataBase
    {
        private static readonly uint[] CrcTable = CreateCrcTable();

        private readonly uint crc;

        protected TDataBase(EndianBinaryReader br, int dataSize)
        {
            var stream = br.BaseStream;
            var fileStream = stream as FileStream;
            FileName = fileStream != null ? fileStream.Name : null;

            var position = stream.Position;
            crc = 0xFFFFFFFF;
            for (var i = 0; i < dataSize; i++)
            {
                var b = stream.ReadByte();
                if (b < 0)
                {
                    throw new EndOfStreamException();
                }

                crc = (crc >> 8) ^ CrcTable[(crc ^ (uint)b) & 0xFF];
            }

            crc = ~crc;
            stream.Position = position;
        }

        /// <summary>
        /// The block check stored after the record's data.
        /// </summary>
        public uint TBcc { get; set; }

        /// <summary>
        /// The file the record was read from.
        /// </summary>
        public string FileName { get; private set; }

        public bool IsValid
        {
            get { return TBcc == crc; }
        }

        /// <summary>
        /// True when the block check was stored with its bytes in reverse order.
        /// </summary>
        public bool IsHackCrcValid
        {
            get { return TBcc == (uint)RecorderStorageConverter.ReCalculateCRC(crc); }
        }

        /// <summary>
        /// Reads a Delphi string[maxLength]: a length byte and maxLength characters.
        /// </summary>
        protected static string ReadShortString(EndianBinaryReader br, int maxLength)
        {
            int length = br.ReadByte();
            return new string(br.ReadChars(maxLength)).Substring(0, Math.Min(length, maxLength));
        }

        protected static DateTime ReadDateTime(EndianBinaryReader br)
        {
            return DateTime.FromOADate(br.ReadDouble());
        }

        private static uint[] CreateCrcTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < table.Length; i++)
            {
                var value = i;
                for (var bit = 0; bit < 8; bit++)
                {
                    value = (value & 1) != 0 ? (value >> 1) ^ 0xEDB88320 : value >> 1;
                }

                table[i] = value;
            }

            return table;
        }
    }
}
