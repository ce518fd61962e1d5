using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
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
        private static readonly DateTime Start = new DateTime(2024, 1, 1);

        /// <summary>A recorder with one analog channel and ten values a minute apart from Start.</summary>
        private static IDevice CreateRecorder(IDatabaseService database)
        {
            var deviceInfo = new DeviceInfo
            {
                Name = "Recorder", HumanReadableDeviceName = "Recorder 1", PlantNodeName = "Recorder 1", DeviceType = DeviceType.MemographM,
                SerialNumber = "SN-1", VersionNumber = "1.0", OnlineSetting = new OnlineCommunicationSetting(string.Empty),
                OrderCode = string.Empty, OrderIdent = string.Empty, ProgramInformation = string.Empty, EnpVersion = string.Empty
            };
            var configInfo = new ConfigurationInfo { Tag = "cfg", PlantNodeName = "cfg", ConfigNumber = 1 };
            configInfo.AddChannels(new IChannel[] { new AnalogChannel { ChannelNumber = 1, Tag = "T1", MeasurementUnit = "C", IntegrationDimension = string.Empty, Precision = 1 } });
            var created = database.StructuralDatabaseLayer.CreateIfNewDevice(new AccessControlService(database), deviceInfo, configInfo);
            var channel = (IAnalogChannel)created.Device.Configurations[0].Channels[0];
            database.MeasurementDatabaseLayer.StoreIfNewAnalogMeasurements(
                Enumerable.Range(0, 10).Select(i => (IAnalogMeasurement)new AnalogMeasurement { Timestamp = Start.AddMinutes(i), Value = i * 1.5f }).ToList(), channel);
            return database.StructuralDatabaseLayer.GetDevice(created.Device.DatabaseId).Result;
        }

        private static Jalvirio.Fdm.Common.ArchivService.ArchivService CreateService(IDatabaseService database)
        {
            var accessControl = new AccessControlService(database);
            var auditTrail = new Jalvirio.Fdm.Common.AuditTrailService.AuditTrailService(database, accessControl);
            var topology = new Jalvirio.Fdm.Common.TopologyService.TopologyService(database, auditTrail, accessControl);
            return new Jalvirio.Fdm.Common.ArchivService.ArchivService(new Jalvirio.Fdm.Common.OptionService.OptionService(), database, topology, auditTrail, accessControl);
        }

        /// <summary>Runs the job and waits for its ActionComplete.</summary>
        private static ArchivingCompleteEventArgs Run(Jalvirio.Fdm.Common.ArchivService.ArchivService service, Action<Jalvirio.Fdm.Common.ArchivService.ArchivService> job)
        {
            ArchivingCompleteEventArgs result = null;
            var done = new ManualResetEvent(false);
            service.ActionComplete += (s, e) => { result = e; done.Set(); };
            service.ActionFailed += (s, e) => done.Set();
            job(service);
            Assert.True(done.WaitOne(60000), "the archive job did not end");
            return result;
        }

        private static IVisualizationTemplate CreateTemplate(IDevice device)
        {
            var configuration = device.Configurations[0];
            var template = new VisualizationTemplate(AnalysisType.Instantaneous) { Name = "Boiler" };
            template.AddTemplateData(new List<ITemplateData> { new TemplateData(device.DatabaseId, configuration.DatabaseId, AnalysisType.Instantaneous, new List<ITemplateChannelData> { new TemplateChannelData(configuration.Channels[0]) }) });
            return template;
        }

        [Fact]
        public void BinaryExport_ImportedIntoAnEmptyDatabase_GivesTheSameDeviceConfigurationAndValues()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fdm_binary_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                using (var source = new ArchiveDatabase())
                using (var target = new ArchiveDatabase())
                {
                    var device = CreateRecorder(source.Service);
                    var exported = Run(CreateService(source.Service), s => s.ExportToBinary(new List<IDevice> { device }, "archive", dir, Start, Start.AddHours(1), MaxFileSizeTypes.Unlimited, FileExportMode.CreateNew));
                    Assert.Equal(ActivityResultState.Success, exported.ResultState);
                    string file = Directory.GetFiles(dir).Single();

                    var imported = Run(CreateService(target.Service), s => s.ImportFromBinary(file));

                    Assert.Equal(ActivityResultState.Success, imported.ResultState);
                    var copy = target.Service.StructuralDatabaseLayer.GetAllDevices().Results.Single();
                    Assert.Equal("SN-1", copy.SerialNumber);
                    var channel = copy.Configurations.Single().Channels.Single();
                    Assert.Equal("T1", channel.Tag);
                    var values = target.Service.MeasurementDatabaseLayer.GetAnalogMeasurements((IAnalogChannel)channel, new Period(Start, Start.AddHours(1)), 100).Results;
                    Assert.Equal(Enumerable.Range(0, 10).Select(i => i * 1.5f), values.Select(v => v.Value));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
