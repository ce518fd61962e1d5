/*
 * Exports and imports one settings file whose path comes from PathUtilities and branding
 * resources. Export hands out a read stream on that file and is offered only when the file exists;
 * import accepts only the exact file name, case-insensitive. On import the incoming stream is
 * validated by the option service, copied over the file, and the option service is then reloaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.Resources.Import;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Files
{
    internal class FdmSettingsFile : ISettingsFile
    {
        private readonly IOptionService _optionService;
        private readonly EventLogger _logger = EventLogger.Instance;

        public FdmSettingsFile(IOptionService optionService)
        {
            _optionService = optionService;
        }

        public string FileName
        {
            get { return "FdmSettings.xml.settings"; }
        }

        public SettingsCategory Category
        {
            get { return SettingsCategory.Fdm; }
        }

        public bool CanExport
        {
            get { return File.Exists(SettingsFileName); }
        }

        public Stream CreateExportStream(ExportSettingsOptions options)
        {
            // The file stays open with read sharing until the caller disposes the returned stream.
            var stream = File.Open(SettingsFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            
            return stream;
        }

        public bool CanImport(string fileName, Stream stream)
        {
            return String.Equals(fileName, FileName, StringComparison.OrdinalIgnoreCase);
        }

        public IList<SettingsProgressResult> ImportFromStream(string fileName, Stream stream, ImportState importState)
        {
            // Validation happens before the file on disk is touched, so invalid content leaves the
            // current file unchanged; the error names the target file rather than the incoming
            // one.
            if (!_optionService.ValidateFile(stream))
            {
                _logger.Error("Import of settings file failed. File name: " + Path.GetFileName(SettingsFileName));
                var message = string.Format(CultureInfo.InvariantCulture, Resources.Import.Resources.ImportSettings_CannotImportFile, Path.GetFileName(SettingsFileName));
                return new List<SettingsProgressResult>{new SettingsProgressResult(SettingsResult.Error, SettingsCategory.Fdm, message, Path.GetFileName(SettingsFileName)) };
            }
            
            // Validation was given the same stream, so it is rewound so the copy starts at byte 0;
            // this requires a seekable stream.
            stream.Seek(0, SeekOrigin.Begin);

            var buffer = new byte[1024];
            // FileMode.Create creates or truncates the file, and the loop copies in 1024-byte
            // chunks until Read returns 0.
            using(var targetStream = new FileStream(SettingsFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                int count; 
                while((count = stream.Read(buffer, 0, buffer.Length)) > 0) 
                {
                    targetStream.Write(buffer, 0, count);
                }
                targetStream.Flush();
            }

            // Reload runs after the file is closed, so the option service sees the complete new
            // contents.
            _optionService.Reload();

            var msg = String.Format(CultureInfo.InvariantCulture, Resources.Import.Resources.ImportSettings_ImportSuccessful, Path.GetFileName(fileName));
            return new List<SettingsProgressResult>{new SettingsProgressResult(SettingsResult.Success, Category, msg, Path.GetFileName(fileName)) };
        }
        public IEnumerable<string> GetHostNames(string fileName, Stream stream)
        {
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// The path is resolved anew on each access.
        /// </summary>
        public string SettingsFileName
        {
            get
            {
                return PathUtilities.GetLoadFile(LANLAVAN.Fdm.Common.Branding.Properties.Resources.SettingsPath, LANLAVAN.Fdm.Common.Branding.Properties.Resources.SettingsFileName);
            }
        }
    }
}
