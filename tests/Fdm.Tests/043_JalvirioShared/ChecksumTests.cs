/*
 * Checks the shared CRC helpers against the ASCII digits 1 to 9, the usual check input: CRC-16
 * with two start values, and CRC-32 read from a temporary file that finally deletes even when the
 * assert fails.
 */
using System.IO;
using System.Text;
using Jalvirio.Shared.CRC;
using Xunit;

namespace Fdm.Tests.JalvirioShared
{
    public class ChecksumTests
    {
        private static readonly byte[] Check = Encoding.ASCII.GetBytes("123456789");

        [Fact]
        public void Crc16GivesTheCcittCheckValue()
        {
            Assert.Equal(0x29B1, new CRC16Helper(CRC16Helper.InitialCrcValue.AllBits).ComputeChecksum(Check));
            // With no bytes to fold in, the result is the start register itself, which for
            // NonZero1 must be 0xFFFF.
            Assert.Equal(0xFFFF, new CRC16Helper(CRC16Helper.InitialCrcValue.NonZero1).ComputeChecksum(new byte[0]));
        }

        [Fact]
        public void Crc32OfAFileGivesTheStandardCheckValue()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, Check);
                Assert.Equal(0xCBF43926u, new CRC32().ComputeFileHash(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
