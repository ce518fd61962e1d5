/*
 * Exports each visualization template in the template tree as a binary-serialized TemplateSetting
 * entry inside an in-memory zip, and imports either that whole zip or a single serialized entry.
 * Export walks the tree from the template service root and records each template's folder path.
 * Entry names carry a running number, so templates with the same name still get distinct entries.
 * On import the file name decides the path: a name equal to FileName (ignoring case) is read as
 * the nested zip and each of its entries is imported on its own, while any other name is
 * deserialized directly. A template that already exists yields a UserAction result and is not
 * added; new ones go through the TemplateCreator built in the constructor.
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
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Logging;

using ITemplateService = Jalvirio.Fdm.Common.Interfaces.TemplateService.ITemplateService;
using ITopologyService = Jalvirio.Fdm.Common.Interfaces.ITopologyService;


namespace Jalvirio.Fdm.Common.ArchivService.Settings.Files
{
    using Jalvirio.Fdm.Common.Resources.Import;

    /// <summary>
    /// Imports/exports visualization templates.
    /// </summary>
    public class VisualizationTemplatesFile : ISettingsFile
    {
        /// <summary>
        /// The database service.
        /// </summary>
        private readonly IDatabaseService _databaseService;

        /// <summary>
        /// The template service.
        /// </summary>
        private readonly ITemplateService _templateService;

        /// <summary>
        /// The template creator.
        /// </summary>
        private readonly TemplateCreator _templateCreator;

        /// <summary>
        /// The topology service.
        /// </summary>
        private readonly ITopologyService _topologyService;

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;


        /// <summary>
        /// Initializes a new instance of the <see cref="VisualizationTemplatesFile"/> class.
        /// </summary>
        /// <param name="databaseService">The database service.</param>
        /// <param name="templateService">The template service.</param>
        /// <param name="accessControlService">The access control service.</param>
        /// <param name="auditTrailService">The audit trail service.</param>
        /// <param name="topologyService">The Topology Service.</param>
        public VisualizationTemplatesFile(IDatabaseService databaseService, ITemplateService templateService, IAccessControlService accessControlService, IAuditTrailService auditTrailService, ITopologyService topologyService)
        {
            _databaseService = databaseService;
            _templateService = templateService;
            _topologyService = topologyService;

            // The access control and audit trail services are used only to build this
            // DeviceCreator, which the TemplateCreator receives.
            var devCreator = new DeviceCreator(databaseService, accessControlService, auditTrailService);
            _templateCreator = new TemplateCreator(databaseService, topologyService, templateService, devCreator);
        }


        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string FileName
        {
            // CanImport and ImportFromStream compare incoming names with this one to recognize the
            // nested zip.
            get { return "Templates.zip.settings"; }
        }

        /// <summary>
        /// Gets the settings category.
        /// </summary>
        public SettingsCategory Category
        {
            get
            {
                return SettingsCategory.VisualizationTemplates;
            }
        }


        /// <summary>
        /// Determines whether this instance can export.
        /// </summary>
        public bool CanExport
        {
            get
            {
                // Always true, so the exporter always includes this file.
                return true;
            }
        }

        /// <summary>
        /// Creates the export stream.
        /// </summary>
        public Stream CreateExportStream(ExportSettingsOptions options)
        {
            // A null DeviceSettings falls back to a default settings object instead of failing.
            var exportSettings = options.DeviceSettings ?? new CustomDeviceExportSettings();
            var allTemplates = GetAllTemplates(exportSettings);

            // The memory stream is not disposed here. The caller owns it, and the exporter
            // disposes it after adding the entry.
            var stream = new MemoryStream();

            using (var zip = new ZipForge())
            {
                zip.CompressionLevel = CompressionLevel.Max;
                zip.OpenArchive(stream, true);

                var counter = 0;
                foreach (var templateSetting in allTemplates)
                {
                    counter++;
                    using (var templateStream = CreateStream(templateSetting))
                    {
                        // The counter counts every template, not each name. Two templates named
                        // Flow at positions 1 and 3 become "Flow_1.settings" and
                        // "Flow_3.settings".
                        var fileName = string.Format(CultureInfo.InvariantCulture, "{0}_{1}.settings", templateSetting.Template.Name, counter);
                        // Characters that are not allowed in file names become underscores, so
                        // "A/B_2.settings" becomes "A_B_2.settings".
                        var validFileName = CreateValidFileName(fileName);
                        zip.AddFromStream(validFileName, templateStream);
                    }
                }

                zip.CloseArchive();
            }

            // The stream is rewound so the caller reads the archive from its start.
            stream.Seek(0, SeekOrigin.Begin);

            return stream;
        }


        /// <summary>
        /// Determines whether this instance can import the specified stream.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stream">The stream.</param>
        public bool CanImport(string fileName, Stream stream)
        {
            try
            {
                // A matching name short-circuits without reading the stream. Otherwise a trial
                // deserialization decides, and that read moves the stream's position. Any
                // exception, including a failed cast, means the file is not importable.
                return string.Equals(FileName, fileName, StringComparison.OrdinalIgnoreCase) || CreateFromStream(stream) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Imports from stream.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="importState">State of the import.</param>
        public IList<SettingsProgressResult> ImportFromStream(string fileName, Stream stream, ImportState importState)
        {
            var info = new List<SettingsProgressResult>();
            // The case-insensitive name match selects the nested-zip path; every other name is
            // treated as one serialized template.
            if (string.Equals(FileName, fileName, StringComparison.OrdinalIgnoreCase))
            {
                var importResults = ImportZipFile(stream, importState);
                info.AddRange(importResults);
            }
            else
            {
                info.AddRange(ImportSingleFile(fileName, stream, importState));
            }

            return info;
        }

        /// <summary>
        /// Gets the host names.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stream">The stream.</param>
        public IEnumerable<string> GetHostNames(string fileName, Stream stream)
        {
            // This settings file contributes no host names for any input.
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Creates the stream.
        /// </summary>
        /// <param name="templateSetting">The template setting box.</param>
        /// <returns>The stream.</returns>
        private Stream CreateStream(TemplateSetting templateSetting)
        {
            var binaryFormatter = new BinaryFormatter();
            var stream = new MemoryStream();
            binaryFormatter.Serialize(stream, templateSetting);
            // The stream is rewound so AddFromStream reads the serialized bytes from the start.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// Gets all templates.
        /// </summary>
        /// <param name="exportSettings">The export settings.</param>
        private IList<TemplateSetting> GetAllTemplates(CustomDeviceExportSettings exportSettings)
        {
            // The walk starts at the tree root with no folder path.
            return GetAllTemplates(_templateService.RootNode, new List<string>(), exportSettings);
        }

        /// <summary>
        /// Gets all templates.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="folders">The folders.</param>
        private IList<TemplateSetting> GetAllTemplates(ITemplateNode root, List<string> folders, CustomDeviceExportSettings exportSettings)
        {
            var settings = new List<TemplateSetting>();

            // Only these two node types produce entries. A null template from the service is
            // skipped without a result.
            if (root.NodeType == TemplateNodeType.CustomVisualization || root.NodeType == TemplateNodeType.FlowLineVisualization)
            {
                var template = _templateService.GetVisualizationTemplate(root);

                if (template != null)
                {
                    // The template object from the service is renamed to the tree node's name
                    // before it is packed.
                    template.Name = root.Name;
                    settings.Add(TemplateSetting.Create(template, folders, _databaseService, _topologyService, exportSettings));
                }
            }

            if (root.NodeType == TemplateNodeType.FolderNode)
            {
                // A copy is made so that sibling subtrees do not share the path. For Root > A > B
                // > T, T is exported with folders [A, B].
                var newFolders = new List<string>(folders) { root.Name };
                foreach (var child in root.Children)
                {
                    settings.AddRange(GetAllTemplates(child, newFolders, exportSettings));
                }
            }

            // The root node adds no folder name of its own. Any other node type yields an empty
            // list.
            if (root.NodeType == TemplateNodeType.RootNode)
            {
                foreach (var child in root.Children)
                {
                    settings.AddRange(GetAllTemplates(child, folders, exportSettings));
                }
            }

            return settings;
        }

        /// <summary>
        /// Creates a valid file name.
        /// </summary>
        /// <param name="name">The name.</param>
        private string CreateValidFileName(string name)
        {
            foreach (var ch in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(ch, '_');
            }

            return name;
        }

        /// <summary>
        /// Creates from stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>The template setting box.</returns>
        private TemplateSetting CreateFromStream(Stream stream)
        {
            // Type lookup during deserialization goes through DeserializationBinder. The simple
            // assembly format matches assemblies by name without their full identity.
            var binaryFormatter = new BinaryFormatter()
                {
                    Binder = new DeserializationBinder(),
                    AssemblyFormat = FormatterAssemblyStyle.Simple
                };

            // The cast throws if the stream holds a different type. CanImport turns that into
            // false, and ImportZipFile turns it into a warning.
            return (TemplateSetting)binaryFormatter.Deserialize(stream);
        }

        /// <summary>
        /// Imports the zip file.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="importState">State of the import.</param>
        private IList<SettingsProgressResult> ImportZipFile(Stream stream, ImportState importState)
        {
            var info = new List<SettingsProgressResult>();
            using (var zip = new ZipForge())
            {
                zip.OpenArchive(stream, false);
                // Each entry has its own try block, so one bad entry becomes a warning and the
                // remaining entries are still imported.
                foreach (ArchiveItem item in zip)
                {
                    try
                    {
                        using (var sourceStream = new MemoryStream())
                        {
                            // The entry is extracted by its full name into memory, then rewound
                            // before it is deserialized.
                            zip.ExtractToStream(item.FullName, sourceStream);
                            sourceStream.Seek(0, SeekOrigin.Begin);
                            info.AddRange(ImportSingleFile(item.FileName, sourceStream, importState));
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex, "Import of visualization template file failed. File name: " + item.FileName);

                        var result = string.Format(CultureInfo.InvariantCulture, Resources.ImportSettings_CannotImportFileWithError, item.FileName, ex.Message);
                        info.Add(new SettingsProgressResult(SettingsResult.Warning, SettingsCategory.VisualizationTemplates, result, item.FileName));
                    }
                }

                zip.CloseArchive();
            }

            return info;
        }

        /// <summary>
        /// Imports the single file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="sourceStream">The source stream.</param>
        /// <param name="importState">State of the import.</param>
        private IList<SettingsProgressResult> ImportSingleFile(string fileName, Stream sourceStream, ImportState importState)
        {
            // A deserialization failure here is not caught. Inside ImportZipFile it becomes a
            // per-entry warning; when called directly from ImportFromStream it propagates to the
            // caller.
            var template = CreateFromStream(sourceStream);

            ITemplate existingTemplate;
            // When a template already exists, it is left alone and the user is asked to act
            // through a UserAction result.
            if (_templateCreator.TryGetExistingTemplate(template, out existingTemplate))
            {
                var progressDescription = string.Format(CultureInfo.InvariantCulture, Resources.ImportSettings_TemplateAlreadyExists, template.Template.Name);
                return new List<SettingsProgressResult>() { new SettingsProgressResult(SettingsResult.UserAction, Category, progressDescription, fileName) };
            }

            // New templates are added by TemplateCreator, which produces the progress results for
            // this file.
            return _templateCreator.AddTemplateToDatabase(template, fileName, importState);
        }
    }
}
