using System;
using System.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader
{
    /// <summary>
    /// Reads the raw bytes of a Liquiline logbook file and keeps the CRC-32 (zip polynomial) of the bytes
    /// read while <see cref="EnableChecksumCalculation"/> is set.
    /// </summary>
    internal class ByteReader
    {
        private static readonly uint[] CrcTable = CreateCrcTable();

        private readonly Stream _stream;

        private uint _crc = 0xFFFFFFFF;

        public ByteReader(Stream stream, LogFileVersion logFileVersion)
        {
            _stream = stream;
            LogFileVersion = logFileVersion;
        }

        public LogFileVersion LogFileVersion { get; private set; }

        public bool EnableChecksumCalculation { get; set; }

        /// <summary>
        /// The CRC-32 of the bytes read with the checksum calculation enabled.
        /// </summary>
        public uint Crc32
        {
            get { return ~_crc; }
        }

        public bool ContainsByteCount(long count)
        {
            return _stream.Length - _stream.Position >= count;
        }

        public byte[] ReadBytes(int count)
        {
            var bytes = new byte[count];
            var offset = 0;
            while (offset < count)
            {
                var read = _stream.Read(bytes, offset, count - offset);
                if (read <= 0)
                {
                    throw new EndOfStreamException("Unexpected end of the logbook file.");
                }

                offset += read;
            }

            if (EnableChecksumCalculation)
            {
                foreach (var b in bytes)
                {
                    _crc = (_crc >> 8) ^ CrcTable[(_crc ^ b) & 0xFF];
                }
            }

            return bytes;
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
