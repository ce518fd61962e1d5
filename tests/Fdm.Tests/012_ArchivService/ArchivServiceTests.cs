/*
 * Tests the archive service's binary, CSV and Excel exports and imports against throwaway test
 * databases. CreateRecorder seeds one device with ten analog values, and CreateTemplate selects
 * its single channel. CreateService wires one access-control service into the audit trail,
 * topology and archive services. Jobs run asynchronously, so Run blocks until ActionComplete or
 * ActionFailed fires and returns null on failure. Files use unique names under the temp folder and
 * are deleted in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Xunit;

namespace Fdm.Tests.ArchivServiceTests
{
    public class ArchivServiceTests
    {
        /// <summary>
        /// Start of the seeded values; the CSV and Excel import inputs use 01.01.2024, so their
        /// times fall in the hour after it as well.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 1, 1);

        /// <summary>A recorder with one analog channel and ten values a minute apart from Start.</summary>
        internal static IDevice CreateRecorder(IDatabaseService database, string serialNumber = "SN-1", string channelTag = "T1", string name = "Recorder")
        {
            var deviceInfo = new DeviceInfo
            {
                Name = name, HumanReadableDeviceName = "Recorder 1", PlantNodeName = "Recorder 1", DeviceType = DeviceType.MemographM,
                SerialNumber = serialNumber, VersionNumber = "1.0", OnlineSetting = new OnlineCommunicationSetting(string.Empty),
                OrderCode = string.Empty, OrderIdent = string.Empty, ProgramInformation = string.Empty, EnpVersion = string.Empty
            };
            var configInfo = new ConfigurationInfo { Tag = "cfg", PlantNodeName = "cfg", ConfigNumber = 1 };
            configInfo.AddChannels(new IChannel[] { new AnalogChannel { ChannelNumber = 1, Tag = channelTag, MeasurementUnit = "C", IntegrationDimension = string.Empty, Precision = 1 } });
            // A fresh AccessControlService is used for creation. The returned device's first
            // configuration holds the one channel just added.
            var created = database.StructuralDatabaseLayer.CreateIfNewDevice(new AccessControlService(database), deviceInfo, configInfo);
            var channel = (IAnalogChannel)created.Device.Configurations[0].Channels[0];
            // Ten values at Start + i minutes with value i × 1.5: 0, 1.5, …, 13.5, all within
            // Start to Start + 9 min.
            database.MeasurementDatabaseLayer.StoreIfNewAnalogMeasurements(
                Enumerable.Range(0, 10).Select(i => (IAnalogMeasurement)new AnalogMeasurement { Timestamp = Start.AddMinutes(i), Value = i * 1.5f }).ToList(), channel);
            // Reloaded from the database so the caller gets the device with its database ids,
            // which CreateTemplate and the exports depend on.
            return database.StructuralDatabaseLayer.GetDevice(created.Device.DatabaseId).Result;
        }

        private static Jalvirio.Fdm.Common.ArchivService.ArchivService CreateService(IDatabaseService database, Jalvirio.Fdm.Common.OptionService.OptionService options = null)
        {
            // For callers that need only the archive service; the topology service is discarded.
            return CreateService(database, out _, options);
        }

        private static Jalvirio.Fdm.Common.ArchivService.ArchivService CreateService(IDatabaseService database, out ITopologyService topology, Jalvirio.Fdm.Common.OptionService.OptionService options = null, AccessControlService accessControl = null)
        {
            // One access-control instance is shared by the audit trail, topology and archive
            // service. Passing LicensedAccessControl therefore changes the licence all three see.
            accessControl = accessControl ?? new AccessControlService(database);
            var auditTrail = new Jalvirio.Fdm.Common.AuditTrailService.AuditTrailService(database, accessControl);
            topology = new Jalvirio.Fdm.Common.TopologyService.TopologyService(database, auditTrail, accessControl);
            // A default OptionService is used unless a test supplies one, e.g. with a lower
            // CsvExportMaxRows.
            return new Jalvirio.Fdm.Common.ArchivService.ArchivService(options ?? new Jalvirio.Fdm.Common.OptionService.OptionService(), database, topology, auditTrail, accessControl);
        }

        /// <summary>Exports the recorder's values of the hour from <paramref name="begin"/> to CSV or Excel (by the file's extension) and returns the job's outcome.</summary>
        private static ArchivingCompleteEventArgs Export(string extension, DateTime begin, Jalvirio.Fdm.Common.OptionService.OptionService options = null)
        {
            // A unique name per export. More numbered files may be added beside it, so tests
            // delete everything listed in FileNames.
            string file = Path.Combine(Path.GetTempPath(), "fdm_export_" + Guid.NewGuid().ToString("N") + extension);
            using (var source = new TestDatabase())
            {
                // Each export seeds its own database, which is disposed on return; the written
                // files stay on disk for the test to read.
                var template = CreateTemplate(CreateRecorder(source.Service));
                var settings = new ExportSettings { ExportData = true };
                return Run(CreateService(source.Service, options), s =>
                {
                    // Only ".csv" selects the CSV export; any other extension goes to the Excel
                    // export.
                    if (extension == ".csv")
                        s.ExportToCsv(template, file, begin, begin.AddHours(1), settings);
                    else
                        s.ExportToExcel(template, file, begin, begin.AddHours(1), settings);
                });
            }
        }

        private static ArchivingCompleteEventArgs ImportCsv(TestDatabase target, params string[] lines)
        {
            // With no lines, no file is written at all; the missing-file test relies on this.
            return Import(target, ".csv", file => { if (lines.Length > 0) File.WriteAllLines(file, lines); });
        }

        /// <summary>Writes the file to import (CSV, or Excel by its extension) and imports it under the plant view's root.</summary>
        private static ArchivingCompleteEventArgs Import(TestDatabase target, string extension, Action<string> write)
        {
            string file = Path.Combine(Path.GetTempPath(), "fdm_import_" + Guid.NewGuid().ToString("N") + extension);
            write(file);
            try
            {
                var service = CreateService(target.Service, out ITopologyService topology);
                // Refreshed before RootNode is read; the imported device goes under that node.
                topology.Refresh();
                return Run(service, s =>
                {
                    if (extension == ".csv")
                        s.ImportFromCsv(topology.RootNode, file);
                    else
                        s.ImportFromXls(topology.RootNode, file);
                });
            }
            finally
            {
                // Runs even when the job fails; File.Delete does not throw for a file that was
                // never written.
                File.Delete(file);
            }
        }

        /// <summary>Runs the job and waits for its ActionComplete.</summary>
        private static ArchivingCompleteEventArgs Run(Jalvirio.Fdm.Common.ArchivService.ArchivService service, Action<Jalvirio.Fdm.Common.ArchivService.ArchivService> job)
        {
            ArchivingCompleteEventArgs result = null;
            var done = new ManualResetEvent(false);
            // Handlers are attached before the job starts so an early completion is not missed. On
            // ActionFailed, result stays null, and callers take that as failure.
            service.ActionComplete += (s, e) => { result = e; done.Set(); };
            service.ActionFailed += (s, e) => done.Set();
            job(service);
            // A job that raises neither event fails the test after 60 seconds.
            Assert.True(done.WaitOne(60000), "the archive job did not end");
            return result;
        }

        private static IVisualizationTemplate CreateTemplate(IDevice device)
        {
            // Only the first configuration and its first channel are used, and both template and
            // template data ask for instantaneous values.
            var configuration = device.Configurations[0];
            var template = new VisualizationTemplate(AnalysisType.Instantaneous) { Name = "Boiler" };
            template.AddTemplateData(new List<ITemplateData> { new TemplateData(device.DatabaseId, configuration.DatabaseId, AnalysisType.Instantaneous, new List<ITemplateChannelData> { new TemplateChannelData(configuration.Channels[0]) }) });
            return template;
        }

        /// <summary>The access-control service with a licence granted by the test (the licence check itself stays as written).</summary>
        private sealed class LicensedAccessControl : AccessControlService
        {
            public LicensedAccessControl(IDatabaseService database) : base(database) { }

            public override Jalvirio.Fdm.Common.Interfaces.AccessControlService.ILicensing Licensing
            {
                // A new fake is built on every read. Its CurrentLicense getter returns FamilyPack,
                // and the rest of the access-control service runs unchanged.
                get { return new InterfaceFake<Jalvirio.Fdm.Common.Interfaces.AccessControlService.ILicensing>().Returns("get_CurrentLicense", Jalvirio.Fdm.Common.Interfaces.AccessControlService.LicenseType.FamilyPack).Object; }
            }
        }

        [Fact]
        public void BinaryExport_ImportedIntoAnEmptyDatabase_GivesTheSameDeviceConfigurationAndValues()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fdm_binary_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                using (var source = new TestDatabase())
                using (var target = new TestDatabase())
                {
                    var device = CreateRecorder(source.Service);
                    // Exports the first hour, which holds all ten values, as a new file in dir;
                    // the single file found there is the archive.
                    var exported = Run(CreateService(source.Service), s => s.ExportToBinary(new List<IDevice> { device }, "archive", dir, Start, Start.AddHours(1), MaxFileSizeTypes.Unlimited, FileExportMode.CreateNew));
                    Assert.Equal(ActivityResultState.Success, exported.ResultState);
                    string file = Directory.GetFiles(dir).Single();

                    // The licence gate: CodeMeter's stand-in finds no licence, so the recorder is skipped.
                    var refused = Run(CreateService(target.Service), s => s.ImportFromBinary(file));
                    // The refused run still completes, reporting skipped input and the
                    // missing-licence reason. It leaves the target without devices, so the next
                    // import starts from empty.
                    Assert.Equal(ActivityResultState.CompletedSkippedSomeInputs, refused.ResultState);
                    Assert.Equal(ResultInfo.MissingLicenseForDeviceType, refused.ResultInfo);
                    Assert.Empty(target.Service.StructuralDatabaseLayer.GetAllDevices().Results);

                    // Behind the gate: a licence that covers the recorder.
                    var imported = Run(CreateService(target.Service, out _, null, new LicensedAccessControl(target.Service)), s => s.ImportFromBinary(file));
                    Assert.Equal(ActivityResultState.Success, imported.ResultState);
                    var copy = target.Service.StructuralDatabaseLayer.GetAllDevices().Results.Single();
                    Assert.Equal("SN-1", copy.SerialNumber);
                    var channel = copy.Configurations.Single().Channels.Single();
                    Assert.Equal("T1", channel.Tag);
                    var values = target.Service.MeasurementDatabaseLayer.GetAnalogMeasurements((IAnalogChannel)channel, new Period(Start, Start.AddHours(1)), 100).Results;
                    // Read back with a limit of 100, above the ten stored, they must equal 0, 1.5,
                    // …, 13.5 in order.
                    Assert.Equal(Enumerable.Range(0, 10).Select(i => i * 1.5f), values.Select(v => v.Value));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
            [Fact]
        public void CsvExportOfAPeriod_WritesTheChannelAndItsValues()
        {
            var exported = Export(".csv", Start);
            try
            {
                Assert.Equal(ActivityResultState.Success, exported.ResultState);
                // The second line (index 1) ends with the channel tag. Values start at index 4,
                // one row per minute, with the last comma-separated field formatted to one decimal
                // in the invariant culture.
                string[] lines = File.ReadAllLines(exported.FileNames.Single());
                Assert.EndsWith(",T1", lines[1]);
                Assert.Equal(Enumerable.Range(0, 10).Select(i => (i * 1.5).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture)), lines.Skip(4).Select(l => l.Split(',').Last()));
            }
            finally
            {
                exported.FileNames.ToList().ForEach(File.Delete);
            }
        }

        [Fact]
        public void ExcelExportOfAPeriod_WritesTheChannelAndItsValues()
        {
            var exported = Export(".xlsx", Start);
            try
            {
                Assert.Equal(ActivityResultState.Success, exported.ResultState);
                using (var stream = File.OpenRead(exported.FileNames.Single()))
                {
                    // Read back with NPOI: row 1's last cell holds the tag, and rows 4 to 13 hold
                    // the ten values as numbers.
                    var sheet = NPOI.SS.UserModel.WorkbookFactory.Create(stream).GetSheetAt(0);
                    Assert.Equal("T1", sheet.GetRow(1).Cells.Last().StringCellValue);
                    Assert.Equal(Enumerable.Range(0, 10).Select(i => i * 1.5), Enumerable.Range(4, 10).Select(r => sheet.GetRow(r).Cells.Last().NumericCellValue));
                }
            }
            finally
            {
                exported.FileNames.ToList().ForEach(File.Delete);
            }
        }

        [Fact]
        public void CsvExport_BeyondTheMaximumRowCount_GoesOnInANumberedFile_WithTheHeaderAgain()
        {
            // Ten rows per file splits the 14 lines (4 header, 10 values) into 10 lines (header +
            // 6 values) and 8 lines (header repeated + 4 values).
            var options = new Jalvirio.Fdm.Common.OptionService.OptionService { CsvExportMaxRows = 10 };
            var exported = Export(".csv", Start, options);
            try
            {
                Assert.Equal(2, exported.FileNames.Count);
                // The continuation file carries the _Value_1 suffix, and both files repeat the tag
                // line.
                Assert.EndsWith("_Value_1.csv", exported.FileNames[1]);
                var files = exported.FileNames.Select(File.ReadAllLines).ToList();
                Assert.All(files, lines => Assert.EndsWith(",T1", lines[1]));
                Assert.Equal(new[] { 10, 8 }, files.Select(lines => lines.Length));
            }
            finally
            {
                exported.FileNames.ToList().ForEach(File.Delete);
            }
        }

        [Fact]
        public void CsvExportAppendedToTheFileOfAnEarlierOne_AddsOnlyTheNewValues()
        {
            string file = Path.Combine(Path.GetTempPath(), "fdm_export_" + Guid.NewGuid().ToString("N") + ".csv");
            var settings = new ExportSettings { ExportData = true, AppendToExistingFile = true };
            ArchivingCompleteEventArgs appended = null;
            try
            {
                using (var source = new TestDatabase())
                {
                    var template = CreateTemplate(CreateRecorder(source.Service));
                    // The first run ends at Start + 4.5 min, so it holds minutes 0 to 4. The
                    // second run appends minutes 5 to 9 to the same file.
                    Run(CreateService(source.Service), s => s.ExportToCsv(template, file, Start, Start.AddMinutes(4.5), settings));
                    appended = Run(CreateService(source.Service), s => s.ExportToCsv(template, file, Start.AddMinutes(4.5), Start.AddHours(1), settings));
                }

                string[] lines = File.ReadAllLines(appended.FileNames.Single());
                // Appending must not repeat the header: exactly one tag line, and all ten values
                // in order from index 4.
                Assert.Single(lines, l => l.EndsWith(",T1"));
                Assert.Equal(Enumerable.Range(0, 10).Select(i => (i * 1.5).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture)), lines.Skip(4).Select(l => l.Split(',').Last()));
            }
            finally
            {
                // appended is null if setup throws before the second export, hence the
                // null-conditional call.
                appended?.FileNames.ToList().ForEach(File.Delete);
            }
        }

        [Fact]
        public void CsvExportOverwritingItsFile_KeepsTheTimestampedExportOfTheSameName()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fdm_export_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "boiler.csv");
            try
            {
                using (var source = new TestDatabase())
                {
                    var template = CreateTemplate(CreateRecorder(source.Service));
                    // The first export adds a timestamp. The two plain exports that follow write
                    // boiler.csv, the second over an existing file, and the stamped file must
                    // survive both.
                    var stamped = Run(CreateService(source.Service), s => s.ExportToCsv(template, file, Start, Start.AddHours(1), new ExportSettings { ExportData = true, AppendTimeStamp = true }));
                    for (int i = 0; i < 2; i++)
                        Run(CreateService(source.Service), s => s.ExportToCsv(template, file, Start, Start.AddHours(1), new ExportSettings { ExportData = true }));

                    Assert.True(File.Exists(stamped.FileNames.Single()));
                }
            }
            finally
            {
                // Removes the directory with every file the exports wrote.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ExportOfAPeriodWithoutValues_ReportsNoData_AndWritesNoFile()
        {
            // The period Start - 2 h to Start - 1 h ends before the first value at Start, so
            // nothing is exported.
            var exported = Export(".csv", Start.AddHours(-2));

            Assert.Equal(ActivityResultState.NoData, exported.ResultState);
            Assert.Equal(ResultInfo.NoDataAreAvailableForTheCurrentExportInterval, exported.ResultInfo);
            Assert.Empty(exported.FileNames);
        }

        [Fact]
        public void CsvImport_CreatesTheDeviceItsChannelsAndValues()
        {
            using (var target = new TestDatabase())
            {
                // Semicolon-separated input: the first row holds the time format and the tags, and
                // the second the units (C for T1, none for Pump). Then comes one row per time; the
                // on/off values make Pump a digital channel.
                var imported = ImportCsv(target, "dd.MM.yyyy HH:mm;T1;Pump", ";C;", "01.01.2024 00:00;1.5;on", "01.01.2024 00:01;3;off");

                Assert.Equal(ActivityResultState.Success, imported.ResultState);
                var channels = target.Service.StructuralDatabaseLayer.GetAllDevices().Results.Single().Configurations.Single().Channels;
                Assert.Equal(new[] { "T1", "Pump" }, channels.Select(c => c.Tag));
                Assert.Equal("C", channels[0].MeasurementUnit);
                Assert.False(channels[1].IsAnalog);
                var values = target.Service.MeasurementDatabaseLayer.GetAnalogMeasurements((IAnalogChannel)channels[0], new Period(Start, Start.AddHours(1)), 100).Results;
                // 01.01.2024 00:00 and 00:01 equal Start and Start + 1 min.
                Assert.Equal(new[] { Start, Start.AddMinutes(1) }, values.Select(v => v.Timestamp));
                Assert.Equal(new[] { 1.5f, 3f }, values.Select(v => v.Value));
                var states = target.Service.MeasurementDatabaseLayer.GetDigitalMeasurements((IDigitalChannel)channels[1], new Period(Start, Start.AddHours(1)), 100).Results;
                Assert.Equal(new[] { true, false }, states.Select(v => v.Value));
            }
        }

        [Fact]
        public void ExcelImport_CreatesTheDeviceAndValues()
        {
            using (var target = new TestDatabase())
            {
                var imported = Import(target, ".xlsx", file =>
                {
                    var workbook = new NPOI.XSSF.UserModel.XSSFWorkbook();
                    var sheet = workbook.CreateSheet("Values");
                    // The same layout as the CSV test, with every cell written as a string, times
                    // and values included.
                    string[][] cells = { new[] { "dd.MM.yyyy HH:mm", "T1" }, new[] { string.Empty, "C" }, new[] { "01.01.2024 00:00", "1.5" }, new[] { "01.01.2024 00:01", "3" } };
                    for (int r = 0; r < cells.Length; r++)
                    {
                        var row = sheet.CreateRow(r);
                        for (int c = 0; c < 2; c++)
                            row.CreateCell(c).SetCellValue(cells[r][c]);
                    }
                    using (var stream = File.Create(file))
                        workbook.Write(stream);
                });

                Assert.Equal(ActivityResultState.Success, imported.ResultState);
                var channel = (IAnalogChannel)target.Service.StructuralDatabaseLayer.GetAllDevices().Results.Single().Configurations.Single().Channels.Single();
                Assert.Equal("T1", channel.Tag);
                var values = target.Service.MeasurementDatabaseLayer.GetAnalogMeasurements(channel, new Period(Start, Start.AddHours(1)), 100).Results;
                Assert.Equal(new[] { 1.5f, 3f }, values.Select(v => v.Value));
            }
        }

        // The import wizard's activity runs the archive service's CSV import and shows the importer's own verdict.
        [Fact]
        public void ImportWizard_RefusesACsvFileWithoutValues_WithTheNoDataText_AndCreatesNoDevice()
        {
            using (var target = new TestDatabase())
            {
                string file = Path.Combine(Path.GetTempPath(), "fdm_import_" + Guid.NewGuid().ToString("N") + ".csv");
                // Tag and unit rows only, with no value rows.
                File.WriteAllLines(file, new[] { "dd.MM.yyyy HH:mm;T1", ";C" });
                var accessControl = new AccessControlService(target.Service);
                var service = CreateService(target.Service, out ITopologyService topology, accessControl: accessControl);
                var options = new InterfaceFake<Jalvirio.Fdm.Common.Interfaces.OptionService.IOptionService>().Object;
                // The wizard types are looked up by name in the import plugin's assembly and built
                // through reflection. The state's constructor gets topology, database, options,
                // archive service and access control, and the last three arguments are null.
                var import = typeof(Jalvirio.Fdm.Plugin.Import.ImportPlugin).Assembly;
                object state = Activator.CreateInstance(import.GetType("Jalvirio.Fdm.Plugin.Import.Wizard.ImportWizardState"),
                    topology, target.Service, options, service, accessControl, null, null, null);
                state.GetType().GetProperty("FullFileNames").SetValue(state, new List<string> { file });
                state.GetType().GetProperty("FileType").SetValue(state, FileFormatType.CSV);
                var activity = (IActivity)Activator.CreateInstance(import.GetType("Jalvirio.Fdm.Plugin.Import.Wizard.ImportWizardActivity"), state);
                ActivityResultInfo result = null;
                // Completed delivers the activity's verdict; result stays null until then.
                activity.Completed += r => result = r;

                activity.Begin();
                // Waits at most a minute, processing Windows Forms messages between 10 ms sleeps.
                // If Completed never fires, the first assert throws on the null result.
                for (DateTime until = DateTime.Now.AddMinutes(1); result == null && DateTime.Now < until; Thread.Sleep(10))
                    System.Windows.Forms.Application.DoEvents();
                // Deleted before the asserts, so a failing assert does not leave the file behind.
                File.Delete(file);

                Assert.Equal(Jalvirio.Fdm.Common.Resources.Import.Resources.Str_NoDataImported, result.ResultDescription);
                // A file without values gives a warning rather than a failure, and no device is
                // created.
                Assert.Equal(ActivityResultState.Warning, result.ResultState);
                Assert.Empty(target.Service.StructuralDatabaseLayer.GetAllDevices().Results);
            }
        }

        [Fact]
        public void CsvImport_OfAMissingFile_Fails()
        {
            using (var target = new TestDatabase())
            {
                // No file exists, so the job ends through ActionFailed and Run returns null.
                Assert.Null(ImportCsv(target));
            }
        }
    }
}
