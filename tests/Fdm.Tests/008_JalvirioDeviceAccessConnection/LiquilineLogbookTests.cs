/*
 * Builds Liquiline data logbook files byte by byte in a temporary folder and checks that the
 * mass-storage browser and the Liquiline storage interpreter accept them. The constructor creates
 * the folder and Dispose deletes it with its contents. WriteDataLogbook writes the header, one pH
 * channel and the measurements. It then reopens the file to append a CRC-32 computed over
 * everything already written. The checksum test relies on that order: it changes one byte after
 * the CRC is stored, so the stored value no longer fits.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using AutoRanging;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.Shared.CRC;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    public class LiquilineLogbookTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test class instance gives each test its own folder, so tests never read
        /// each other's logbook files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "liquiline-" + Guid.NewGuid().ToString("N"));

        public LiquilineLogbookTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The recursive flag is required because the folder still holds LB_data.dat; deleting
            // a non-empty directory without it throws.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Length-prefixed ASCII: one count byte, then one byte per character. The empty string
        /// writes only a zero byte, and a string over 255 characters would wrap the count.
        /// </summary>
        private static void WriteString(BinaryWriter writer, string text)
        {
            writer.Write((byte)text.Length);
            writer.Write(Encoding.ASCII.GetBytes(text));
        }

        /// <summary>
        /// Writes a data logbook: start block, channel, measurements and CRC-32; file version 2 adds the version
        /// structures (no major versions, one data set of 10 bytes), the unit version header and the data set id.
        /// </summary>
        private string WriteDataLogbook(ushort fileVersion, params Tuple<DateTime, float>[] values)
        {
            // The name is fixed, so a second call in the same test overwrites the first file
            // instead of adding another.
            var path = Path.Combine(_dir, "LB_data.dat");
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                // BinaryWriter writes little-endian, so the version takes two bytes, low byte
                // first.
                writer.Write(fileVersion);
                // Only version 2 has these four zero bytes between the version and the logbook
                // type.
                if (fileVersion == 2)
                {
                    writer.Write(new byte[] { 0, 0, 0, 0 });
                }

                writer.Write((byte)LogbookType.DataLogbook);
                // The record count must equal the number of measurement sets written in the loop
                // below.
                writer.Write((uint)values.Length);
                WriteString(writer, "K1000A05G00");
                WriteString(writer, "CM442-AAM2A2F010");
                WriteString(writer, "");
                writer.Write(0x010203u);
                writer.Write((ushort)7);
                WriteString(writer, "01.02.03");
                WriteString(writer, "Basin 1");
                WriteString(writer, "CM442");
                writer.Write((ushort)17);
                if (fileVersion == 2)
                {
                    writer.Write(new byte[] { 1, 0, 0, 10, 0, 0, 0, 0 });
                    // Each ushort becomes two bytes through BitConverter, giving six bytes that
                    // start with the 4.
                    writer.Write(new ushort[] { 4, 0, 0 }.SelectMany(BitConverter.GetBytes).ToArray());
                }

                WriteString(writer, "pH");
                WriteString(writer, "CH1");
                WriteString(writer, "pH value");
                writer.Write(0.01f);
                writer.Write((ushort)UnitId.Ph);
                writer.Write((ushort)UnitId.Ph);
                writer.Write((byte)FormatId.FLOAT_X_XX);
                writer.Write((byte)FormatId.FLOAT_X_XX);
                WriteString(writer, "");

                foreach (var value in values)
                {
                    // Each set is 4 + 1 + 4 + 1 = 10 bytes: unsigned seconds since 1970, a zero
                    // byte, the float value and the state. The DateTime has no time-zone kind, so
                    // the test gets back exactly the DateTime it passed in.
                    writer.Write((uint)(value.Item1 - new DateTime(1970, 1, 1)).TotalSeconds);
                    writer.Write((byte)0);
                    writer.Write(value.Item2);
                    writer.Write((byte)ValueStates.Good);
                }

                if (fileVersion == 2)
                {
                    // Written after the last measurement and before the CRC, so it is included in
                    // the checksum.
                    writer.Write(0u);
                }
            }

            // The using block above has already closed and flushed the file, so the hash covers
            // every byte written so far.
            var crc = new CRC32().ComputeFileHash(path);
            // FileMode.Append positions the stream at the end, so the CRC follows the logbook
            // content.
            using (var writer = new BinaryWriter(new FileStream(path, FileMode.Append)))
            {
                writer.Write(crc);
            }

            return path;
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void BrowsedDataLogbookNamesTheSamplerAndItsValuesParse(ushort fileVersion)
        {
            var first = new DateTime(2026, 5, 4, 10, 0, 0);
            // Two values ten minutes apart; the browser must report the first as RecordBegin and
            // the second as RecordEnd.
            var file = WriteDataLogbook(fileVersion, Tuple.Create(first, 7.1f), Tuple.Create(first.AddMinutes(10), 7.3f));

            var browsed = new MassStorageFileBrowser().Browse(_dir);

            Assert.Equal(DeviceRecordData.MassStorageQuality.Ok, browsed.Quality);
            var info = Assert.Single(browsed.Result);
            Assert.Equal(typeof(LiquilineClient), info.DeviceClient);
            Assert.Equal(first, info.RecordBegin);
            Assert.Equal(first.AddMinutes(10), info.RecordEnd);

            var recordData = new MassStorageDeviceRecordData();
            // ParseRecordData fills the supplied recordData and returns the quality separately, so
            // both are checked.
            Assert.Equal(DeviceRecordData.MassStorageQuality.Ok, new LiquilineStorageInterpreter().ParseRecordData(file, recordData));
            var values = recordData.DataBlock.Single().Values.Cast<DataLogbookAnalogValue>().ToList();
            Assert.Equal(new[] { 7.1f, 7.3f }, values.Select(v => v.Value));
            Assert.Equal(first, values[0].TimeStamp);
        }

        [Fact]
        public void AlteredLogbookFailsItsChecksum()
        {
            var file = WriteDataLogbook(1, Tuple.Create(new DateTime(2026, 5, 4, 10, 0, 0), 7.1f));
            var bytes = File.ReadAllBytes(file);
            // Flips bit 0x40 in a content byte just before the appended CRC-32. The file stays the
            // same length, but its checksum no longer matches.
            bytes[bytes.Length - 8] ^= 0x40;
            File.WriteAllBytes(file, bytes);

            var browsed = new MassStorageFileBrowser().Browse(_dir);

            Assert.Equal(DeviceRecordData.MassStorageQuality.MassStorageDamaged, browsed.Quality);
            // The browser names the failing file in ErrorFiles as well as lowering the overall
            // quality.
            Assert.Contains("LB_data.dat", browsed.ErrorFiles);
        }
    }
}
