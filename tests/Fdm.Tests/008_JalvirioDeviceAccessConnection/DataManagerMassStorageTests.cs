/*
 * Builds a small DataManager Compact memory file byte by byte and checks that
 * MassStorageFileBrowser recognises it and that DataManagerCompactStorageInterpreter parses its
 * message. One test also shows that a flipped content byte makes the file count as damaged. All
 * multi-byte fields are written big-endian, and text is either NUL-padded ASCII or NUL-padded
 * big-endian UTF-16. Each test instance gets its own temporary folder: the constructor creates it
 * and Dispose deletes it, since xUnit creates a new instance per test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.Shared.CRC;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    public class DataManagerMassStorageTests : IDisposable
    {
        /// <summary>
        /// Time fields hold whole seconds counted from this UTC Origin.
        /// </summary>
        private static readonly DateTime Origin = new DateTime(1984, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "datamanager-" + Guid.NewGuid().ToString("N"));

        public DataManagerMassStorageTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// This writes the high byte first; the uint overload below does the same for four bytes.
        /// </summary>
        private static byte[] BigEndian(ushort value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        private static byte[] BigEndian(uint value)
        {
            return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        /// <summary>
        /// PadRight never shortens, so the text must fit within length or the block layout shifts.
        /// </summary>
        private static byte[] Chars(string text, int length)
        {
            return Encoding.ASCII.GetBytes(text.PadRight(length, '\0'));
        }

        /// <summary>
        /// Here length counts bytes: 34 gives 17 UTF-16 characters, which is 34 bytes.
        /// </summary>
        private static byte[] Utf16(string text, int length)
        {
            return Encoding.BigEndianUnicode.GetBytes(text.PadRight(length / 2, '\0'));
        }

        /// <summary>
        /// The CRC covers count bytes from start, is computed with the NonZero1 initial value, and
        /// is returned as two big-endian bytes.
        /// </summary>
        private static byte[] Crc16(byte[] bytes, int start, int count)
        {
            return BigEndian(new CRC16Helper(CRC16Helper.InitialCrcValue.NonZero1).ComputeChecksum(bytes.Skip(start).Take(count).ToArray()));
        }

        /// <summary>
        /// A DataManager Compact memory file: a configuration block (basic settings, no channels) and a data block
        /// with one message data set. Blocks: tag, length, id, content, check word, CRC-16, end tag 0xFE09.
        /// </summary>
        private string WriteMemoryFile(DateTime messageTime, string text)
        {
            // The same id goes into the configuration block and the data block, which ties the
            // data to that configuration.
            const uint configId = 7;
            var basic = new[]
            {
                new byte[] { 0x10, 2, 0 }, Chars("RSG-DM-COMPACT", 61), Chars("ORD1", 21), Chars("Q1000105", 12),
                Chars("02.01.00", 15), Chars("01.00.00", 9), Chars("RFH01", 8), Utf16("Heat 1", 34), BigEndian((ushort)17),
                Utf16("Boiler", 66), BigEndian((ushort)1), new byte[] { 0, 0, 14, 0 }
            }.SelectMany(b => b).ToArray();
            // The length counts the four-byte id plus the content: 237 + 4 = 241.
            var configLength = (ushort)(basic.Length + 4);
            var config = new[] { BigEndian((ushort)0xFE01), BigEndian(configLength), BigEndian(configId), basic, new byte[2], new byte[2], BigEndian((ushort)0xFE09) }
                .SelectMany(b => b).ToArray();
            // The CRC covers offsets 2 to 246, from the length field through the first two-byte
            // word after the content (241 + 4 = 245 bytes). It is written at offset 247, which
            // fills the second two-byte word, just before the end tag.
            Crc16(config, 2, configLength + 4).CopyTo(config, configLength + 6);

            // The message holds the seconds since Origin, four bytes whose last is the character
            // count, then the text. For "Power on" that is 4 + 4 + 16 = 24 bytes.
            var message = new[] { BigEndian((uint)(messageTime - Origin).TotalSeconds), new byte[] { 0, 1, 2, (byte)text.Length }, Utf16(text, text.Length * 2) }
                .SelectMany(b => b).ToArray();
            var dataSetLength = (ushort)(message.Length + 1);
            // The data set carries its length both in front and behind: 24 + 1 = 25, giving 2 + 1
            // + 24 + 2 = 29 bytes in all.
            var dataSet = new[] { BigEndian(dataSetLength), new byte[] { 0x09 }, message, BigEndian(dataSetLength) }.SelectMany(b => b).ToArray();
            // With 29 bytes of data set, dataLength is 45.
            var dataLength = (ushort)(dataSet.Length + 16);
            var data = new[]
            {
                BigEndian((ushort)0xFE04), BigEndian(dataLength), new byte[4], BigEndian(configId), BigEndian((uint)(messageTime - Origin).TotalSeconds),
                dataSet, new byte[6], new byte[2], BigEndian((ushort)0xFE09)
            }.SelectMany(b => b).ToArray();
            // Here the CRC covers offsets 2 to 50 (45 + 4 bytes) and is written at offsets 51 and
            // 52, just before the end tag.
            Crc16(data, 2, dataLength + 4).CopyTo(data, dataLength + 6);

            var path = Path.Combine(_dir, "DM_0001.dat");
            // The configuration block comes first, then the data block, in one file.
            File.WriteAllBytes(path, config.Concat(data).ToArray());
            return path;
        }

        [Fact]
        public void BrowsedMemoryFileNamesTheDataManagerAndItsMessageParses()
        {
            var time = new DateTime(2026, 6, 1, 12, 0, 0, DateTimeKind.Utc);
            var file = WriteMemoryFile(time, "Power on");

            var browsed = new MassStorageFileBrowser().Browse(_dir);

            Assert.Equal(DeviceRecordData.MassStorageQuality.Ok, browsed.Quality);
            var info = Assert.Single(browsed.Result);
            Assert.Equal(typeof(DataManagerCompactClient), info.DeviceClient);
            // The serial comes from the twelve-byte field written as Q1000105 in the basic block.
            Assert.Equal("Q1000105", info.DeviceConfiguration.SerialNumber);
            // RecordBegin equals the message time, which the data block also carries in its
            // header.
            Assert.Equal(time, info.RecordBegin);

            var recordData = new MassStorageDeviceRecordData();
            Assert.Equal(DeviceRecordData.MassStorageQuality.Ok, new DataManagerCompactStorageInterpreter().ParseRecordData(file, recordData));
            Assert.Equal("Power on", recordData.DataBlock.Single().Messages.Single().Text);
        }

        [Fact]
        public void MemoryFileWithAlteredConfigurationIsDamaged()
        {
            var file = WriteMemoryFile(new DateTime(2026, 6, 1, 12, 0, 0, DateTimeKind.Utc), "Power on");
            var bytes = File.ReadAllBytes(file);
            // Offset 20 lies in the configuration content (offsets 8 to 244), so flipping one bit
            // there makes the stored CRC mismatch.
            bytes[20] ^= 0x01;
            File.WriteAllBytes(file, bytes);

            var recordData = new MassStorageDeviceRecordData();

            Assert.Equal(DeviceRecordData.MassStorageQuality.MassStorageDamaged, new DataManagerCompactStorageInterpreter().ParseRecordData(file, recordData));
        }
    }
}
