using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Resources.Export;
using Jalvirio.Fdm.Common.Resources.Import;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Files
{
    internal class CodeMeterSettingsFile : ISettingsFile
    {
        /// <summary>
        /// The CodeMeter file validation.
        /// </summary>
        private readonly ICodeMeterFileValidation _codeMeterFileValidation;

        /// <summary>
        /// The log.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;

        public CodeMeterSettingsFile(IAccessControlService accessControlService)
        {
            _codeMeterFileValidation = accessControlService.Licensing as ICodeMeterFileValidation;
        }

        /// <summary>
        /// Filename of the settings file.
        /// </summary>
        public string FileName { get { return "CodeMeterSettings.xml.settings"; } }

        /// <summary>
        /// Category of the settings in the settings file.
        /// </summary>
        public SettingsCategory Category { get { return SettingsCategory.Codemeter; } }

        /// <summary>
        /// Returns is information in the settings file can be exported.
        /// </summary>
        public bool CanExport
        {
            get
            {
                // If file is there, than it can be exported.
                return File.Exists(SettingsFileName);
            }
        }

        /// <summary>
        /// Creates Stream out of the settings for the export.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <returns>
        /// A stream with the content in binary form.
        /// </returns>
        public Stream CreateExportStream(ExportSettingsOptions options)
        {
            // Get file that should be in exported.
            return File.Open(SettingsFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// Determines whether this instance can import the specified file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stream">Stream with file content.</param>
        /// <returns>
        ///   <c>true</c> if this instance can import the specified file name; otherwise, <c>false</c>.
        /// </returns>
        public bool CanImport(string fileName, Stream stream)
        {
            return _codeMeterFileValidation != null
                   && string.Equals(fileName, FileName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Imports from stream.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="importState">State of the import</param>
        /// <returns></returns>
        public IList<SettingsProgressResult> ImportFromStream(string fileName, Stream stream, ImportState importState)
        {
            // If the file in this class is not active or if the codemeter file for import is not valid
            if (_codeMeterFileValidation == null || !_codeMeterFileValidation.ValidateFile(stream))
            {
                _logger.Error("Import of Codemeter settings file failed. File name: ", Path.GetFileName(SettingsFileName));
                string message = string.Format(CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Import.Resources.ImportSettings_CannotImportFile, Path.GetFileName(SettingsFileName));
                return new List<SettingsProgressResult>
                           {
                               new SettingsProgressResult(SettingsResult.Error, SettingsCategory.Codemeter, message, Path.GetFileName(SettingsFileName))
                           };
            }

            stream.Seek(0, SeekOrigin.Begin);

            byte[] buffer = new byte[1024];
            using (FileStream fs = new FileStream(SettingsFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                int readBytes;
                while ((readBytes = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fs.Write(buffer, 0, readBytes);
                }

                fs.Flush();
            }

            // All is done.
            {
                string message = string.Format(CultureInfo.InvariantCulture, Jalvirio.Fdm.Common.Resources.Import.Resources.ImportSettings_ImportSuccessful, Path.GetFileName(fileName));
                return new List<SettingsProgressResult>
                           {
                               new SettingsProgressResult(SettingsResult.Success, Category, message, Path.GetFileName(fileName))
                           };
            }
        }

        public IEnumerable<string> GetHostNames(string fileName, Stream stream)
        {
            return Common.BusinessEntities.Linq.Enumerable.Empty<string>();
        }

        /// <summary>
        /// Name of the settings file.
        /// </summary>
        private string SettingsFileName { get { return PathUtilities.GetLoadFile(LANLAVAN.Fdm.Common.Branding.Properties.Resources.SettingsPath, "CodeMeterSettings.xml"); } }
    }
}
