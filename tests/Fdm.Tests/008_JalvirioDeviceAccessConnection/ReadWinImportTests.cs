/*
 * Builds ReadWin export archives byte by byte and runs them through the recorder import. Cabinet
 * packs named files into an uncompressed MSCF cabinet, and ExportSettings, DataIndexEntry and
 * AnalogRecord supply its entries. WriteArchive puts a header carrying the cabinet's CRC-32 in
 * front of it and writes the result as an .rsd file into the per-test temporary folder. That
 * folder is then imported either through the shared RecorderStorageConverter instance, waiting on
 * its events, or through a DeviceAccessService over a test database. AnalogRecord and WriteArchive
 * write temporary files with fixed names into the folder, so the constructor must have created it
 * before they run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Shared.CRC;
using Xunit;

namespace Fdm.Tests.DeviceAccessConnection
{
    /// <summary>
    /// Implements IDisposable so that xUnit deletes the per-test folder after each test.
    /// </summary>
    public class ReadWinImportTests : IDisposable
    {
        /// <summary>
        /// A fresh random folder name for each instance, and xUnit creates one instance per test,
        /// so each test's archives and temporary files stay apart from other tests and from earlier
        /// runs.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "readwin-" + Guid.NewGuid().ToString("N"));

        public ReadWinImportTests()
        {
            // Must run before any helper writes into the folder, because File.WriteAllBytes and
            // File.Create do not create a missing directory.
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Deletes recursively, so the .rsd archives the test wrote go with the folder.
            Directory.Delete(_dir, true);
        }

        /// <summary>An uncompressed cabinet (MSCF) with one folder holding the files.</summary>
        private static byte[] Cabinet(params KeyValuePair<string, byte[]>[] files)
        {
            // All file contents are laid end to end as one uncompressed folder, and a file's
            // position in this stream is the offset written into its file entry below.
            var data = files.SelectMany(f => f.Value).ToArray();
            // Splits the data into blocks of at most 32768 bytes, the largest uncompressed size of
            // a cabinet data block; the division rounds up, so 40000 bytes give 2 blocks of 32768
            // and 7232 bytes, and empty data gives no block.
            var blocks = Enumerable.Range(0, (data.Length + 32767) / 32768).Select(i => data.Skip(i * 32768).Take(32768).ToArray()).ToList();
            // Each file entry is 16 fixed bytes plus the ASCII name and its terminating zero, so
            // "ExpSettings.tmp" takes 16 + 15 + 1 = 32 bytes.
            var fileEntries = files.Sum(f => 16 + Encoding.ASCII.GetByteCount(f.Key) + 1);
            // The 36-byte cabinet header and the single 8-byte folder entry come before the file
            // entries, and the first data block starts right after those entries.
            var dataStart = 36 + 8 + fileEntries;
            // Each data block adds its own 8-byte header, and this total is the cabinet size
            // written into the header.
            var total = dataStart + blocks.Sum(b => 8 + b.Length);
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("MSCF"));
            writer.Write(0u);
            writer.Write((uint)total);
            writer.Write(0u);
            // Offset of the first file entry: 36 header bytes plus the 8-byte folder entry.
            writer.Write(44u);
            writer.Write(0u);
            // Format version 1.3, with the minor byte written first.
            writer.Write((byte)3);
            writer.Write((byte)1);
            // One folder, then the file count; flags, set id and cabinet index stay zero because
            // there are no reserved areas and no neighbouring cabinets.
            writer.Write((ushort)1);
            writer.Write((ushort)files.Length);
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            // Folder entry: where its data blocks start, how many there are, and compression type
            // 0, which means the data is stored without compression.
            writer.Write((uint)dataStart);
            writer.Write((ushort)blocks.Count);
            writer.Write((ushort)0);
            var offset = 0u;
            foreach (var file in files)
            {
                writer.Write((uint)file.Value.Length);
                // Offset of the file inside the folder's uncompressed data; every file lies in
                // folder 0, and the next fields are written as fixed values.
                writer.Write(offset);
                writer.Write((ushort)0);
                writer.Write((ushort)0x5821);
                writer.Write((ushort)0);
                writer.Write((ushort)0x20);
                writer.Write(Encoding.ASCII.GetBytes(file.Key + "\0"));
                offset += (uint)file.Value.Length;
            }

            foreach (var block in blocks)
            {
                // A block checksum of zero, which the cabinet format treats as no checksum;
                // compressed and uncompressed sizes are equal because the block is stored as is.
                writer.Write(0u);
                writer.Write((ushort)block.Length);
                writer.Write((ushort)block.Length);
                writer.Write(block);
            }

            return stream.ToArray();
        }

        /// <summary>
        /// ReadWin's export settings (ExpSettings.tmp) as the importer reads them: the unit settings (name at 4, type at 90,
        /// CPU number at 253, device-init string at 312; 2650 bytes), the flags and numbers of the optional records and the
        /// number of data files, then the records: the display settings of analog channel 1 "Level" (recorded instant
        /// values) and its group settings (group 1, instant values).
        /// </summary>
        private static byte[] ExportSettings(string unitName, byte unitType, int dataFileCount)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // The array is sized to 2722 bytes to hold the 2650-byte unit settings plus the fields
            // written below. Bytes that are not written stay zero, so every other setting reads as
            // zero or as an empty short string.
            var settings = new byte[2722];
            ShortString(settings, 4, unitName);
            settings[90] = unitType;
            ShortString(settings, 253, "Q1234567");
            ShortString(settings, 312, "GMA00001V2.01.00 Q1234567");
            // Sets each of these ints to 1; the batch test later writes its spare number and spare
            // strings into the same array.
            foreach (var offset in new[] { 2654, 2658, 2662, 2674, 2682 })
            {
                BitConverter.GetBytes(1).CopyTo(settings, offset);
            }

            BitConverter.GetBytes(dataFileCount).CopyTo(settings, 2694);
            writer.Write(settings);

            // The display settings take 3114 bytes, and only the fields below are set, so the
            // channel's other settings read as zero.
            var display = new byte[3 + 1899 + 1200 + 12];
            // Channel number 1 as a 16-bit value, matching the channel in the index entry and in
            // the value records.
            BitConverter.GetBytes((short)1).CopyTo(display, 1);
            ShortString(display, 5, "Level");
            ShortString(display, 127, "m");
            BitConverter.GetBytes(10.0).CopyTo(display, 162);
            BitConverter.GetBytes(1).CopyTo(display, 272);
            BitConverter.GetBytes(1).CopyTo(display, 296);
            writer.Write(display);

            // Group settings record: four 16-bit fields and an int, then 130 zero bytes for its
            // remaining fields.
            writer.Write((short)1);
            writer.Write((short)0);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(1);
            writer.Write(new byte[61 + 61 + 4 + 4]);
            return stream.ToArray();
        }

        /// <summary>A Delphi short string (length byte, then the characters) at the offset.</summary>
        private static void ShortString(byte[] record, int offset, string text)
        {
            // The length is cast to a byte, so the text must stay under 256 ASCII characters, and
            // the record needs room for length + 1 bytes from the offset.
            record[offset] = (byte)text.Length;
            Encoding.ASCII.GetBytes(text).CopyTo(record, offset + 1);
        }

        /// <summary>An entry of ExpDataIdx.tmp: store type (0 = analog), channel, report type, flags, count, file name.</summary>
        private static byte[] DataIndexEntry(string fileName)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // The entry is 75 bytes in all: 1 + 4 + 1 + 20 + 4, then the length byte, the name
            // zero-padded to 40 characters, and a closing 32-bit zero.
            writer.Write((byte)0);
            writer.Write(1);
            writer.Write((byte)0);
            writer.Write(new byte[20]);
            writer.Write(1);
            writer.Write((byte)fileName.Length);
            writer.Write(Encoding.ASCII.GetBytes(fileName.PadRight(40, '\0')));
            writer.Write(0u);
            return stream.ToArray();
        }

        /// <summary>An analog value record: time, channel, 25th hour, flags, instant/average/min/max value, CRC-32.</summary>
        private byte[] AnalogRecord(DateTime time, double value)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // The time is stored as an OLE Automation date, a double that counts days.
            writer.Write(time.ToOADate());
            writer.Write((short)1);
            writer.Write(0);
            writer.Write((ushort)0);
            // The same value fills all four value fields, and the record is 8 + 2 + 4 + 2 + 32 =
            // 48 bytes before the checksum.
            writer.Write(new[] { value, value, value, value }.SelectMany(BitConverter.GetBytes).ToArray());
            var record = stream.ToArray();
            // The CRC32 helper hashes a file, so the record is written to a temporary file in the
            // test folder, hashed and then removed. Because the name is fixed, records must not be
            // built concurrently within one test.
            var file = Path.Combine(_dir, "record.tmp");
            File.WriteAllBytes(file, record);
            var crc = new CRC32().ComputeFileHash(file);
            File.Delete(file);
            // Appends the checksum in the machine's byte order, which gives a 52-byte record.
            return record.Concat(BitConverter.GetBytes(crc)).ToArray();
        }

        /// <summary>Writes a .rsd archive: the 53 byte header with the cabinet's CRC-32 (bytes reversed), then the cabinet.</summary>
        private string WriteArchive(byte[] cabinet, Func<uint, uint> storedCrc, string name = "Line4.rsd")
        {
            var cabFile = Path.Combine(_dir, "ExpData.cab");
            File.WriteAllBytes(cabFile, cabinet);
            // The header needs the cabinet's checksum, which is again computed through a temporary
            // file. storedCrc decides what gets written: ReverseBytes gives a valid archive, and
            // any other mapping gives one whose checksum does not match.
            var crc = storedCrc(new CRC32().ComputeFileHash(cabFile));
            File.Delete(cabFile);

            var path = Path.Combine(_dir, name);
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                // The header fields total 8 + 4 + 4 + 4 + 1 + 20 + 4 + 4 + 4 = 53 bytes, and the
                // cabinet follows directly after the stored checksum.
                writer.Write(new DateTime(2026, 1, 2).ToOADate());
                writer.Write(1u);
                writer.Write(0u);
                writer.Write(0);
                writer.Write((byte)4);
                writer.Write(Encoding.ASCII.GetBytes("1.00".PadRight(20, '\0')));
                writer.Write(1);
                // The stored length equals the number of cabinet bytes written after the checksum.
                writer.Write((uint)cabinet.Length);
                writer.Write(crc);
                writer.Write(cabinet);
            }

            // The path is returned so the device-access tests can import a single file; the
            // converter tests import the whole folder instead.
            return path;
        }

        private static uint ReverseBytes(uint value)
        {
            // Swaps the byte order of a 32-bit value: 0x11223344 gives 0x11 | 0x2200 | 0x330000 |
            // 0x44000000 = 0x44332211.
            return (value >> 24) | ((value >> 8) & 0xFF00) | ((value << 8) & 0xFF0000) | (value << 24);
        }

        /// <summary>Imports the folder's archives as the application does and returns the first import result.</summary>
        private static OnDataImportedEventArgs Import(string folder)
        {
            OnDataImportedEventArgs imported = null;
            var done = new ManualResetEvent(false);
            // Keeps only the first result even if more archives report, and releases the wait on
            // every report.
            EventHandler<OnDataImportedEventArgs> onImported = (s, e) => { imported = imported ?? e; done.Set(); };
            // The converter is one shared instance, so the handler is detached in finally;
            // otherwise it would keep catching the imports of later tests.
            var converter = RecorderStorageConverter.Instance;
            converter.OnDataImported += onImported;
            try
            {
                // The call only starts the import, and the result arrives through OnDataImported,
                // so the test waits up to 60 seconds for it.
                Assert.True(converter.BeginImportFromReadWin(folder));
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)));
            }
            finally
            {
                converter.OnDataImported -= onImported;
            }

            return imported;
        }

        private static KeyValuePair<string, byte[]> Entry(string name, byte[] content)
        {
            return new KeyValuePair<string, byte[]>(name, content);
        }

        [Fact]
        public void ArchiveIsUnpackedAndItsUnitTypeChecked()
        {
            // Unit type 200 with a correct checksum is rejected on its unit type, unlike types 0
            // and 2 in the tests below.
            var cabinet = Cabinet(Entry("ExpSettings.tmp", ExportSettings("Line 4", 200, 0)), Entry("ExpDataIdx.tmp", new byte[0]));
            WriteArchive(cabinet, ReverseBytes);

            Assert.Equal(ImportKeys.UnSupportedDevice, Import(_dir).Key);
        }

        [Fact]
        public void ArchiveOfAMemographImportsItsDataFileUnderTheUnitsName()
        {
            // Unit type 0 with one index entry that names the single data file, which matches the
            // data-file count of 1 in the settings.
            var cabinet = Cabinet(
                Entry("ExpSettings.tmp", ExportSettings("Line 4", 0, 1)),
                Entry("ExpDataIdx.tmp", DataIndexEntry("ANLGI_0_001.dat")),
                Entry("ANLGI_0_001.dat", AnalogRecord(new DateTime(2026, 1, 2, 3, 0, 0), 1.5)));
            WriteArchive(cabinet, ReverseBytes);

            var result = Import(_dir);

            Assert.Equal(ImportKeys.Ok, result.Key);
            var block = Assert.Single(result.Data.Result.DataBlock);
            Assert.Equal("Line 4", block.DeviceConfiguration.Name);
            Assert.Equal("Level", Assert.Single(block.DeviceConfiguration.Channels).Name);
            // The double 1.5 comes back as a float, and a float holds 1.5 exactly, so the
            // comparison with 1.5f is exact.
            Assert.Equal(1.5f, ((RecorderAnalogValue)Assert.Single(block.Values)).Value);
        }

        // A Memograph M whose batch 1 is off and batches 2 and 3 on (two bits a batch from bit 12 of the unit settings'
        // second spare number, the names in its spare strings) gets batches 2 and 3, each under its own name.
        [Fact]
        public void MemographMBatchesAfterAnInactiveOneKeepTheirNumbersAndNames()
        {
            var settings = ExportSettings("Line 4", 2, 1);
            // Bits 14 and 16 give 0x14000 = 81920. Batch 1 reads bits 12–13 as 0, batch 2 reads
            // bits 14–15 as 1, batch 3 reads bits 16–17 as 1 and batch 4 reads bits 18–19 as 0.
            BitConverter.GetBytes((1 << 14) | (1 << 16)).CopyTo(settings, 2434);
            for (var i = 0; i < 4; i++)
            {
                // Short strings lie 21 bytes apart (a length byte plus 20 characters) at 2526,
                // 2547, 2568 and 2589. The expected names B and C show that a batch takes the name
                // at its own number, not at its rank among the active batches.
                ShortString(settings, 2526 + i * 21, "Batch " + "ABCD"[i]);
            }

            WriteArchive(Cabinet(
                Entry("ExpSettings.tmp", settings),
                Entry("ExpDataIdx.tmp", DataIndexEntry("ANLGI_0_001.dat")),
                Entry("ANLGI_0_001.dat", AnalogRecord(new DateTime(2026, 1, 2, 3, 0, 0), 1.5))), ReverseBytes);

            var configuration = (MemographMConfiguration)Assert.Single(Import(_dir).Data.Result.DataBlock).DeviceConfiguration;
            Assert.Equal(new ushort[] { 2, 3 }, configuration.Batches.Select(b => b.Id));
            Assert.Equal(new[] { "Batch B", "Batch C" }, configuration.Batches.Select(b => b.Description));
        }

        /// <summary>A Memograph's archive holding three hourly values of channel 1.</summary>
        private byte[] MemographArchive(string unitName)
        {
            // Three records an hour apart, with values 1.5, 2.5 and 3.5, go into one data file of
            // 3 × 52 = 156 bytes.
            var start = new DateTime(2026, 1, 2, 3, 0, 0);
            return Cabinet(
                Entry("ExpSettings.tmp", ExportSettings(unitName, 0, 1)),
                Entry("ExpDataIdx.tmp", DataIndexEntry("ANLGI_0_001.dat")),
                Entry("ANLGI_0_001.dat", Enumerable.Range(0, 3).SelectMany(h => AnalogRecord(start.AddHours(h), 1.5 + h)).ToArray()));
        }

        // Cancelling a folder's import on its first or second progress report (while the first archive is copied, or
        // before its data files are read) reports the cancel alone and imports no further archive.
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void CancelledImportReportsTheCancelAloneAndReadsNoFurtherArchive(int cancelAtReport)
        {
            // Two archives go into the same folder, so a cancel during the first one shows as the
            // second one never being imported.
            foreach (var unit in new[] { "Line 4", "Line 5" })
            {
                WriteArchive(MemographArchive(unit), ReverseBytes, unit + ".rsd");
            }

            var converter = RecorderStorageConverter.Instance;
            var keys = new List<ImportKeys>();
            var reports = 0;
            var done = new ManualResetEvent(false);
            // Collects every import result, so a result from the other archive would fail the
            // single-element assertion at the end.
            EventHandler<OnDataImportedEventArgs> onImported = (s, e) => keys.Add(e.Key);
            EventHandler<OnDataImportProgressEventArgs> onProgress = (s, e) =>
            {
                // The converter is shared, so reports for other folders are ignored and do not
                // count towards cancelAtReport.
                if (e.Path != _dir) { return; }
                // Cancels exactly once, on the report numbered cancelAtReport.
                if (++reports == cancelAtReport) { converter.BeginCancelImportFromReadWin(_dir); }
                // The wait ends only on a report of 100 percent, so the test relies on the
                // folder's import still reporting completion after a cancel.
                if (e.Progress >= 100) { done.Set(); }
            };
            converter.OnDataImported += onImported;
            converter.OnDataImportProgress += onProgress;
            try
            {
                Assert.True(converter.BeginImportFromReadWin(_dir));
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)));
            }
            finally
            {
                converter.OnDataImported -= onImported;
                converter.OnDataImportProgress -= onProgress;
            }

            // A single Canceled result and nothing else: neither archive reports Ok.
            Assert.Equal(ImportKeys.Canceled, Assert.Single(keys));
        }

        /// <summary>Imports the archive through the device-access service, as the import wizard does, until it reports the end.</summary>
        private static DeviceDataReadStateEventArgs Import(IDeviceAccessService service, string archive)
        {
            // A fresh identifier per call, so the handler picks up only the completion of this
            // import even when the service reports others.
            var user = Guid.NewGuid();
            DeviceDataReadStateEventArgs end = null;
            var done = new ManualResetEvent(false);
            EventHandler<DeviceDataReadStateEventArgs> onRead = (s, e) => { if (e.UserIdentifier == user && e.ImportCompleted) { end = e; done.Set(); } };
            service.DataBlockRead += onRead;
            try
            {
                service.BeginImportFromReadWin(archive, user);
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)));
            }
            finally
            {
                service.DataBlockRead -= onRead;
            }

            return end;
        }

        // Behind the licence check (a licence for every device type) the device-access service stores each archive's
        // device, channel and values in the database and reports the import as completed.
        [Fact]
        public void ArchivesAreImportedIntoTheDatabaseBehindTheLicenceCheck()
        {
            using (var database = new TestDatabase())
            {
                var service = new DeviceAccessService(database.Service, new LicensedAccessControl(database.Service, LicenseType.FamilyPack), null);
                foreach (var unit in new[] { "VerD Alpha", "VerD Beta" })
                {
                    // Each archive is written, imported and awaited before the next one is
                    // written.
                    Assert.Equal(RecordStateType.Ok, Import(service, WriteArchive(MemographArchive(unit), ReverseBytes, unit + ".rsd")).RecordState);
                }

                // Each archive creates its own device and its own Level channel, so both counts
                // are 2, and the values total 2 archives × 3 records = 6.
                Assert.Equal(2L, database.Scalar("SELECT count(*) FROM \"Device\" WHERE \"name\" LIKE 'VerD %';"));
                Assert.Equal(2L, database.Scalar("SELECT count(*) FROM \"AnalogChannel\" WHERE \"tag\" = 'Level';"));
                Assert.Equal(6L, database.Scalar("SELECT sum(\"valueCount\") FROM \"AnalogValue\";"));
            }
        }

        // Without a licence (the program's own access control, which finds none) the archive is refused with the
        // licence message and nothing is stored.
        [Fact]
        public void WithoutALicenceAnArchiveIsRefusedAndNothingStored()
        {
            using (var database = new TestDatabase())
            {
                var service = new DeviceAccessService(database.Service, new AccessControlService(database.Service), null);
                var end = Import(service, WriteArchive(MemographArchive("VerD Alpha"), ReverseBytes));

                // A refused licence shows up as ReadingDataFailed with the licence message among
                // the errors, not as an exception.
                Assert.Equal(RecordStateType.ReadingDataFailed, end.RecordState);
                Assert.Contains(Jalvirio.Fdm.Common.Resources.Import.Resources.Str_ImportLicenseError, end.Errors.Cast<string>());
                // No Device row at all, so the refusal comes before anything from the archive is
                // stored.
                Assert.Equal(0L, database.Scalar("SELECT count(*) FROM \"Device\";"));
            }
        }

        /// <summary>
        /// The unit type is 200 as in the first test, yet the key is FileManipulated rather than
        /// UnSupportedDevice, so the checksum is checked before the unit type.
        /// </summary>
        [Fact]
        public void ArchiveWithAnotherChecksumIsRefused()
        {
            var cabinet = Cabinet(Entry("ExpSettings.tmp", ExportSettings("Line 4", 200, 0)));
            // XOR with 1 flips the lowest bit of the correct stored value, so the stored and
            // computed checksums differ in one bit.
            WriteArchive(cabinet, crc => ReverseBytes(crc) ^ 1);

            Assert.Equal(ImportKeys.FileManipulated, Import(_dir).Key);
        }
    }
}
