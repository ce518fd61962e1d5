/*
 * Prints a template's value table and the audit trail table to PDF files through the print
 * service, against a real PostgreSQL database. Each test instance creates its own uniquely named
 * database, updates its schema and wraps the adapter's layers in a faked database service; Dispose
 * deletes the output file and drops that database. CreateTemplate stores one recorder with one
 * analog channel and its values. PrintToPdf prints that template over one hour and returns the
 * failure events, and the tests check either the single failure's status or the file's PDF header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;
using Npgsql;
using Xunit;

namespace Fdm.Tests.PrintServiceTests
{
    public sealed class PrintServiceTests : IDisposable
    {
        private static readonly DateTime Start = new DateTime(2024, 1, 1);
        /// <summary>
        /// A new GUID for each instance keeps the database names of different tests apart, since
        /// xUnit creates one instance per test.
        /// </summary>
        private readonly string _name = "fdm_print_" + Guid.NewGuid().ToString("N");
        private readonly string _file = Path.Combine(Path.GetTempPath(), "fdm_print_" + Guid.NewGuid().ToString("N") + ".pdf");
        private readonly PostgreConnectionSetting _setting = new PostgreConnectionSetting(null);
        private readonly IDatabaseService _database;

        public PrintServiceTests()
        {
            // Pooling is off so that closed connections really close, because PostgreSQL refuses
            // to drop a database that still has open connections.
            _setting.ConnectionString = new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = _name, Pooling = false }.ConnectionString;
            var adapter = new PostgreDatabaseAdapter(_setting);
            adapter.UpdateDatabaseSchema(false);
            // The fake answers properties by their accessor method names, so the get_ prefix
            // selects the IsDatabaseLayerAvailable, StructuralDatabaseLayer and
            // MeasurementDatabaseLayer getters.
            _database = new InterfaceFake<IDatabaseService>()
                .Returns("get_IsDatabaseLayerAvailable", true)
                .Returns("get_StructuralDatabaseLayer", adapter.StructuralDatabaseLayer)
                .Returns("get_MeasurementDatabaseLayer", adapter.MeasurementDatabaseLayer).Object;
        }

        public void Dispose()
        {
            File.Delete(_file);
            // The drop runs over a connection to the postgres maintenance database, because a
            // database cannot be dropped from a connection to itself.
            using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(_setting.ConnectionString) { Database = "postgres" }.ConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + _name + "\";", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>A template on a recorder's analog channel that holds <paramref name="valueCount"/> values a minute apart.</summary>
        private IVisualizationTemplate CreateTemplate(AccessControlService accessControl, int valueCount)
        {
            var deviceInfo = new DeviceInfo
            {
                Name = "Recorder", HumanReadableDeviceName = "Recorder 1", PlantNodeName = "Recorder 1", DeviceType = DeviceType.MemographM,
                SerialNumber = "SN-1", VersionNumber = "1.0", OnlineSetting = new OnlineCommunicationSetting(string.Empty),
                OrderCode = string.Empty, OrderIdent = string.Empty, ProgramInformation = string.Empty, EnpVersion = string.Empty
            };
            var configInfo = new ConfigurationInfo { Tag = "cfg", PlantNodeName = "cfg", ConfigNumber = 1 };
            configInfo.AddChannels(new IChannel[] { new AnalogChannel { ChannelNumber = 1, Tag = "T1", MeasurementUnit = "C", IntegrationDimension = string.Empty, Precision = 1 } });
            // The device and its configuration come back from the structural layer, so their
            // database ids can be used in the template data below.
            var device = _database.StructuralDatabaseLayer.CreateIfNewDevice(accessControl, deviceInfo, configInfo).Device;
            var configuration = device.Configurations[0];
            var channel = (IAnalogChannel)configuration.Channels[0];
            // Value i is stored at Start plus i minutes with the value i times 1.5, so ten values
            // cover minutes 0 to 9 with values 0 to 13.5, all inside the one-hour period that
            // PrintToPdf prints; a count of zero stores an empty list.
            _database.MeasurementDatabaseLayer.StoreIfNewAnalogMeasurements(
                Enumerable.Range(0, valueCount).Select(i => (IAnalogMeasurement)new AnalogMeasurement { Timestamp = Start.AddMinutes(i), Value = i * 1.5f }).ToList(), channel);

            var template = new VisualizationTemplate(AnalysisType.Instantaneous) { Name = "Boiler", CustomFont = new System.Drawing.Font("Arial", 8), PdfSetting = new PrinterSettings { PrintValues = true, PrintEvents = false, PrintReports = true } };
            template.AddTemplateData(new List<ITemplateData> { new TemplateData(device.DatabaseId, configuration.DatabaseId, AnalysisType.Instantaneous, new List<ITemplateChannelData> { new TemplateChannelData(channel) }) });
            return template;
        }

        private List<PrintServiceEventArgs> PrintToPdf(int valueCount)
        {
            var accessControl = new AccessControlService(_database);
            var auditTrail = new Jalvirio.Fdm.Common.AuditTrailService.AuditTrailService(_database, accessControl);
            var topology = new Jalvirio.Fdm.Common.TopologyService.TopologyService(_database, auditTrail, accessControl);
            var template = CreateTemplate(accessControl, valueCount);
            var service = new Jalvirio.Fdm.Common.PrintService.PrintService(_database, new Jalvirio.Fdm.Common.OptionService.OptionService(), accessControl, auditTrail, topology);
            // Failures are collected from ActionFailed, so an empty list means the print raised
            // none.
            var failures = new List<PrintServiceEventArgs>();
            service.ActionFailed += (s, e) => failures.Add(e);

            service.PrintToPdf(new[] { template }, new IPeriod[] { new Period(Start, Start.AddHours(1)) }, _file, new OutputSettings());
            return failures;
        }

        [Fact]
        public void TheAuditTrailTable_IsWrittenAsPdf()
        {
            var accessControl = new AccessControlService(_database);
            var auditTrail = new Jalvirio.Fdm.Common.AuditTrailService.AuditTrailService(_database, accessControl);
            // One audit trail event is created so that the table to print has a row.
            auditTrail.CreateAuditTrailEvent(AuditTrailEventType.SettingsExported, "backup.zip");
            // No topology service is passed, because only the audit trail is printed here.
            var service = new Jalvirio.Fdm.Common.PrintService.PrintService(_database, new Jalvirio.Fdm.Common.OptionService.OptionService(), accessControl, auditTrail, null);
            var failures = new List<PrintServiceEventArgs>();
            service.ActionFailed += (s, e) => failures.Add(e);

            service.PrintAuditTrailToPdf(new Jalvirio.Fdm.Common.AuditTrailService.AuditTrailEventFilter(), Path.GetDirectoryName(_file), Path.GetFileName(_file));

            Assert.Empty(failures);
            // A PDF file starts with the ASCII bytes %PDF, so the first four bytes show whether
            // PDF content was written.
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(_file), 0, 4));
        }

        [Fact]
        public void ATemplateWithoutValues_GivesNoPdf_ButNoDataAvailable()
        {
            // With zero values the print raises exactly one failure, whose status is
            // NoDataAvailable, and it writes no file.
            Assert.Equal(PrintServiceStatus.NoDataAvailable, PrintToPdf(0).Single().Status);
            Assert.False(File.Exists(_file));
        }

        [Fact]
        public void TheValueTableOfATemplate_IsWrittenAsPdf()
        {
            Assert.Empty(PrintToPdf(10));
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(_file), 0, 4));
        }
    }
}
