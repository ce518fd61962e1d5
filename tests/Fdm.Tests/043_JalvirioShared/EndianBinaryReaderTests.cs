/*
 * Reads the same bytes with a big-endian and a little-endian converter, so only the byte order
 * differs between the two results. It also reads two recorder time stamps one after the other.
 */
using System;
using System.IO;
using System.Text;
using Jalvirio.Shared.IO;
using Xunit;

namespace Fdm.Tests.JalvirioShared
{
    public class EndianBinaryReaderTests
    {
        /// <summary>
        /// Each call wraps the bytes in its own MemoryStream, so every reader starts at offset 0
        /// over the same array.
        /// </summary>
        private static EndianBinaryReader Reader(EndianBitConverter converter, params byte[] bytes)
        {
            return new EndianBinaryReader(converter, new MemoryStream(bytes), Encoding.Default);
        }

        [Fact]
        public void ReadsMultiByteValuesInTheGivenByteOrder()
        {
            byte[] bytes = { 0x12, 0x34, 0x80, 0x00, 0x00, 0x01, 0x3F, 0xF0, 0, 0, 0, 0, 0, 0 };
            using (var big = Reader(EndianBitConverter.Big, bytes))
            {
                // Big-endian takes the first byte as the high one: 0x12, 0x34 gives 0x1234, while
                // the little-endian reader below gets 0x3412 from the same two bytes.
                Assert.Equal(0x1234, big.ReadUInt16());
                Assert.Equal(int.MinValue + 1, big.ReadInt32());
                Assert.Equal(1.0, big.ReadDouble());
            }
            using (var little = Reader(EndianBitConverter.Little, bytes))
            {
                Assert.Equal(0x3412, little.ReadUInt16());
                Assert.Equal(0x01000080, little.ReadInt32());
                // Seeking -8 from the end of the 14 bytes puts the reader at offset 6; after one
                // byte is read only seven remain, one short of what ReadInt64 needs, so it throws
                // EndOfStreamException.
                little.Seek(-8, SeekOrigin.End);
                Assert.Equal(0x3F, little.ReadByte());
                Assert.Throws<EndOfStreamException>(() => little.ReadInt64());
            }
        }

        [Fact]
        public void ReadsARecorderTimeStampWithItsUtcOffsetAndRepeatedHourFlag()
        {
            // 14000 days, 3 600 500 ms, offset byte 0x80 | 0x40 | 0x3C: -4 quarter hours in the repeated hour.
            using (var br = Reader(EndianBitConverter.Big, 0x36, 0xB0, 0x00, 0x36, 0xF0, 0x74, 0xFC, 0x02, 0x00, 0x00, 0x00, 0x00, 0x00, 0x08))
            {
                StDateTimeUtc first = br.ReadStDateTimeUtc();
                Assert.Equal(14000, first.Days);
                Assert.Equal(3600500u, first.Milliseconds);
                Assert.Equal(-4, first.Offset);
                Assert.True(first.Is25Hour);

                // The second stamp is read from where the first one ended, so a wrong field width
                // in the first would shift every value here.
                StDateTimeUtc second = br.ReadStDateTimeUtc();
                Assert.Equal(512, second.Days);
                Assert.Equal(0u, second.Milliseconds);
                Assert.Equal(8, second.Offset);
                Assert.False(second.Is25Hour);
            }
        }
    }
}
