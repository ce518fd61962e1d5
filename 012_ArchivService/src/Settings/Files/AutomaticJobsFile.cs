/*
 * Writes every automatic job in the database into one zip archive and reads such archives, or a
 * single job file, back in. Each archive entry is a binary-serialized AutomaticJobSetting that
 * carries export data for the visualization template or the device the job points to. On import,
 * ReadSettings turns the input into file name and setting pairs. Each job is then checked for
 * duplicates, gets its template or device created or reused, has its host adapted if needed, and
 * is inserted as a new job. The device creator built in the constructor is handed to the template
 * creator, so both paths share one instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using ComponentAce.Compression.Archiver;
using ComponentAce.Compression.ZipForge;
using Jalvirio.Fdm.Common.ArchivService.Settings.Binaries;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Files
{
    using Resources = Jalvirio.Fdm.Common.Resources.Import.Resources;

    /// <summary>
    /// Imports/exports the automatic jobs, each with the visualization template or the device it works on.
    /// </summary>
    public class AutomaticJobsFile : ISettingsFile
    {
        private readonly IDatabaseService _databaseService;
        private readonly ITopologyService _topologyService;
        private readonly DeviceCreator _deviceCreator;
        private readonly TemplateCreator _templateCreator;
        private readonly EventLogger _logger = EventLogger.Instance;

        public AutomaticJobsFile(IDatabaseService databaseService, IAccessControlService accessControlService, IAuditTrailService auditTrailService,
            ITopologyService topologyService, ITemplateService templateService)
        {
            _databaseService = databaseService;
            _topologyService = topologyService;
            _deviceCreator = new DeviceCreator(databaseService, accessControlService, auditTrailService);
            // The device creator must be built first because the template creator takes it as an
            // argument.
            _templateCreator = new TemplateCreator(databaseService, topologyService, templateService, _deviceCreator);
        }

        public string FileName
        {
            // Only this exact name, compared case-insensitively by CanImport and ReadSettings, is
            // read as a whole archive; any other name is read as one single job file.
            get { return "AutomaticJobs.zip.settings"; }
        }

        public SettingsCategory Category
        {
            get { return SettingsCategory.AutomaticJobs; }
        }

        public bool CanExport
        {
            get { return true; }
        }

        public Stream CreateExportStream(ExportSettingsOptions options)
        {
            // Without device options a default CustomDeviceExportSettings is used, so
            // CreateSetting never receives null.
            var exportSettings = options.DeviceSettings ?? new CustomDeviceExportSettings();
            // This stream is not disposed here; it is returned open, and the caller owns it.
            var stream = new MemoryStream();
            using (var zip = new ZipForge())
            {
                zip.CompressionLevel = CompressionLevel.Normal;
                // True here and false in ReadSettings distinguish writing a new archive into the
                // stream from reading an existing one.
                zip.OpenArchive(stream, true);

                // The counter keeps entry names unique: two jobs both named "Daily" of different
                // types become "Daily_1.settings" and "Daily_2.settings".
                var counter = 0;
                foreach (var job in GetAllJobs())
                {
                    counter++;
                    var setting = CreateSetting(job, exportSettings);
                    using (var jobStream = new MemoryStream())
                    {
                        new BinaryFormatter().Serialize(jobStream, setting);
                        // Rewound so AddFromStream reads the serialized job from its first byte.
                        jobStream.Seek(0, SeekOrigin.Begin);
                        var fileName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}.settings", job.Name, counter);
                        zip.AddFromStream(CreateValidFileName(fileName), jobStream);
                    }
                }

                // The archive is closed before the outer stream is rewound, so the returned bytes
                // hold the finished zip.
                zip.CloseArchive();
            }

            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        public bool CanImport(string fileName, Stream stream)
        {
            try
            {
                // A matching name is enough; otherwise the whole stream must deserialize as one
                // AutomaticJobSetting, and any exception from that attempt yields false.
                return string.Equals(FileName, fileName, StringComparison.OrdinalIgnoreCase) || CreateFromStream(stream) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public IList<SettingsProgressResult> ImportFromStream(string fileName, Stream stream, ImportState importState)
        {
            var results = new List<SettingsProgressResult>();
            // An exception inside ReadSettings happens before the per-entry try, so it leaves this
            // method instead of becoming an error result.
            foreach (var entry in ReadSettings(fileName, stream))
            {
                try
                {
                    results.AddRange(ImportSingleJob(entry.Key, entry.Value, importState));
                }
                catch (Exception ex)
                {
                    // A failing entry is logged and reported as an Error result under its entry
                    // name, and the loop goes on with the next entry.
                    _logger.Error(ex, "Import of automatic job failed. File name: " + entry.Key);
                    var message = string.Format(CultureInfo.InvariantCulture, Resources.ImportSettings_CannotImportFileWithError, entry.Key, ex.Message);
                    results.Add(new SettingsProgressResult(SettingsResult.Error, Category, message, entry.Key));
                }
            }

            return results;
        }

        public IEnumerable<string> GetHostNames(string fileName, Stream stream)
        {
            // Returns each distinct non-empty host once, in the order it first appears.
            var hostNames = new List<string>();
            foreach (var entry in ReadSettings(fileName, stream))
            {
                var host = entry.Value.Job.Host;
                if (!string.IsNullOrEmpty(host) && !hostNames.Contains(host))
                {
                    hostNames.Add(host);
                }
            }

            return hostNames;
        }

        /// <summary>
        /// Reads nine job types, each by its own query. The list serves both the export and the
        /// duplicate check in ImportSingleJob.
        /// </summary>
        private IEnumerable<AutomaticJobBase> GetAllJobs()
        {
            var layer = _databaseService.AutomaticDatabaseLayer;
            var jobs = new List<AutomaticJobBase>();
            jobs.AddRange(layer.GetAutomaticJobs<AutomaticReadJob>());
            jobs.AddRange(layer.GetAutomaticJobs<AutomaticPrintJob>());
            jobs.AddRange(layer.GetAutomaticJobs<AutomaticPdfExportJob>());
            jobs.AddRange(layer.GetAutomaticJobs<AutomaticExcelExportJob>());
            jobs.AddRange(layer.GetAutomaticJobs<AutomaticBinaryExportJob>());
            jobs.AddRange(layer.GetAutomaticJobs<AutomaticWebExportJob>());
            jobs.AddRange(layer.GetAutomaticJobs<AutomaticCertificationExportJob>());
            jobs.AddRange(layer.GetAutomaticJobs<AutomaticTimeSynchronizeJob>());
            jobs.AddRange(layer.GetAutomaticJobs<AutomaticDeleteValuesJob>());
            return jobs;
        }

        private AutomaticJobSetting CreateSetting(AutomaticJobBase job, CustomDeviceExportSettings exportSettings)
        {
            var setting = new AutomaticJobSetting(job);
            var template = GetTemplate(job);
            if (template != null)
            {
                setting.Templates.Add(TemplateSetting.Create(template, new List<string>(), _databaseService, _topologyService, exportSettings));
            }

            var device = GetDevice(job);
            if (device != null)
            {
                var node = _topologyService.GetDeviceNode(device);
                // The plant node name is preferred; if the topology has no node for the device,
                // the device's own name is used.
                setting.Device = DeviceCreator.CreateExportSetting(device, node != null ? node.Name : device.Name, exportSettings);
            }

            return setting;
        }

        private IList<SettingsProgressResult> ImportSingleJob(string fileName, AutomaticJobSetting setting, ImportState importState)
        {
            var results = new List<SettingsProgressResult>();
            var job = setting.Job;

            // Duplicates need the same runtime type and the same name. A read job and a print job
            // both named "X" do not block each other. The job list is queried again for every
            // imported job.
            if (Enumerable.Any<AutomaticJobBase>(GetAllJobs(), j => j.GetType() == job.GetType() && j.Name == job.Name))
            {
                var exists = string.Format(CultureInfo.InvariantCulture, Resources.ImportSettings_AutomaticJobAlreadyExists, job.Name);
                results.Add(new SettingsProgressResult(SettingsResult.UserAction, Category, exists, fileName));
                return results;
            }

            foreach (var templateSetting in setting.Templates)
            {
                ITemplate template;
                // If no matching template exists, it is added to the database and then looked up
                // again, so the job gets the stored instance.
                if (!_templateCreator.TryGetExistingTemplate(templateSetting, out template))
                {
                    results.AddRange(_templateCreator.AddTemplateToDatabase(templateSetting, fileName, importState));
                    _templateCreator.TryGetExistingTemplate(templateSetting, out template);
                }

                // The "as" cast gives null when the found template is not a visualization
                // template.
                SetTemplate(job, template as IVisualizationTemplate);
            }

            if (setting.Device != null)
            {
                var deviceResult = _deviceCreator.CreateDevice(setting.Device);
                // Only a newly created device is recorded in importState and reported; an existing
                // device is reused without an extra result.
                if (deviceResult.Status == CreateDeviceStatus.NewDeviceCreated)
                {
                    importState.NewlyImportedDevices.Add(setting.Device);
                    var created = string.Format(CultureInfo.InvariantCulture, Resources.ImportSettings_CreatedDevice, setting.Device.PlantNodeName);
                    results.Add(new SettingsProgressResult(SettingsResult.Information, Category, created, fileName));
                }

                SetDevice(job, deviceResult.Device);
                // The topology is refreshed after each job that carries a device, whether the
                // device was new or not.
                _topologyService.Refresh();
            }

            // Example: with fallback "PC2" and database hosts {"PC1"}, a job for "PC9" is moved to
            // "PC2", while a job for "PC1" keeps its host. An empty fallback never changes the
            // host. A null host list changes every job.
            var hostChanged = !string.IsNullOrEmpty(importState.FallbackHostName)
                && (importState.HostNamesFromDatabase == null || !importState.HostNamesFromDatabase.Contains(job.Host));
            if (hostChanged)
            {
                HostNameReplacement.AdaptAutomaticJobToLocalMachine(job, importState.FallbackHostName);
            }

            // Clearing the id keeps the id from the exporting database out of the stored job.
            job.Id = 0;
            _databaseService.AutomaticDatabaseLayer.InsertOrUpdateAutomaticJob(job);

            // The success text also tells the user when the host was replaced.
            var text = hostChanged ? Resources.ImportSettings_AutomaticJobImportSuccessfulHostChanged : Resources.ImportSettings_AutomaticJobImportSuccessful;
            results.Add(new SettingsProgressResult(SettingsResult.Success, Category, string.Format(CultureInfo.InvariantCulture, text, job.Name), fileName));
            return results;
        }

        private static IVisualizationTemplate GetTemplate(AutomaticJobBase job)
        {
            // Only print, PDF, Excel and web export jobs carry a template, and GetDevice covers
            // the other five types. Together the two cover the nine types that GetAllJobs reads,
            // and each type falls in exactly one of them.
            if (job is AutomaticPrintJob) return ((AutomaticPrintJob)job).Template;
            if (job is AutomaticPdfExportJob) return ((AutomaticPdfExportJob)job).Template;
            if (job is AutomaticExcelExportJob) return ((AutomaticExcelExportJob)job).Template;
            if (job is AutomaticWebExportJob) return ((AutomaticWebExportJob)job).Template;
            return null;
        }

        private static void SetTemplate(AutomaticJobBase job, IVisualizationTemplate template)
        {
            // Separate ifs are used instead of else branches. Only one can match, and for device
            // jobs the method does nothing.
            if (job is AutomaticPrintJob) ((AutomaticPrintJob)job).Template = template;
            if (job is AutomaticPdfExportJob) ((AutomaticPdfExportJob)job).Template = template;
            if (job is AutomaticExcelExportJob) ((AutomaticExcelExportJob)job).Template = template;
            if (job is AutomaticWebExportJob) ((AutomaticWebExportJob)job).Template = template;
        }

        private static IDevice GetDevice(AutomaticJobBase job)
        {
            if (job is AutomaticReadJob) return ((AutomaticReadJob)job).Device;
            if (job is AutomaticBinaryExportJob) return ((AutomaticBinaryExportJob)job).Device;
            if (job is AutomaticCertificationExportJob) return ((AutomaticCertificationExportJob)job).Device;
            if (job is AutomaticTimeSynchronizeJob) return ((AutomaticTimeSynchronizeJob)job).Device;
            if (job is AutomaticDeleteValuesJob) return ((AutomaticDeleteValuesJob)job).Device;
            return null;
        }

        private static void SetDevice(AutomaticJobBase job, IDevice device)
        {
            if (job is AutomaticReadJob) ((AutomaticReadJob)job).Device = device;
            if (job is AutomaticBinaryExportJob) ((AutomaticBinaryExportJob)job).Device = device;
            if (job is AutomaticCertificationExportJob) ((AutomaticCertificationExportJob)job).Device = device;
            if (job is AutomaticTimeSynchronizeJob) ((AutomaticTimeSynchronizeJob)job).Device = device;
            if (job is AutomaticDeleteValuesJob) ((AutomaticDeleteValuesJob)job).Device = device;
        }

        /// <summary>
        /// Reads the job settings of the zip file that <see cref="CreateExportStream"/> writes, or of one single job file.
        /// </summary>
        private IList<KeyValuePair<string, AutomaticJobSetting>> ReadSettings(string fileName, Stream stream)
        {
            var settings = new List<KeyValuePair<string, AutomaticJobSetting>>();
            // Any name other than FileName is taken as one serialized job, keyed by the given
            // name.
            if (!string.Equals(FileName, fileName, StringComparison.OrdinalIgnoreCase))
            {
                settings.Add(new KeyValuePair<string, AutomaticJobSetting>(fileName, CreateFromStream(stream)));
                return settings;
            }

            using (var zip = new ZipForge())
            {
                zip.OpenArchive(stream, false);
                foreach (ArchiveItem item in zip)
                {
                    using (var itemStream = new MemoryStream())
                    {
                        // Extraction uses the item's full path, while the result is keyed by its
                        // file name.
                        zip.ExtractToStream(item.FullName, itemStream);
                        itemStream.Seek(0, SeekOrigin.Begin);
                        settings.Add(new KeyValuePair<string, AutomaticJobSetting>(item.FileName, CreateFromStream(itemStream)));
                    }
                }

                zip.CloseArchive();
            }

            return settings;
        }

        private static AutomaticJobSetting CreateFromStream(Stream stream)
        {
            // The DeserializationBinder takes part in resolving the stored type names. The simple
            // assembly style drops version details from assembly names.
            var formatter = new BinaryFormatter
            {
                Binder = new DeserializationBinder(),
                AssemblyFormat = FormatterAssemblyStyle.Simple
            };
            // A stream that holds another type throws at this cast; CanImport turns that into
            // false.
            return (AutomaticJobSetting)formatter.Deserialize(stream);
        }

        private static string CreateValidFileName(string name)
        {
            // Each character that Path reports as invalid in a file name becomes an underscore, so
            // a job named "A:B" in third place is stored as "A_B_3.settings" where ':' is invalid.
            foreach (var invalidFileNameChar in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(invalidFileNameChar, '_');
            }

            return name;
        }
    }
}
