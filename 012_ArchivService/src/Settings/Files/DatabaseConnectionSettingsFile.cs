using System;
using System.Collections.Generic;
using System.IO;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Resources.Import;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Files
{
    /// <summary>
    /// This class manages the database connection settings file.
    /// </summary>
    internal class DatabaseConnectionSettingsFile : ISettingsFile
    {
        /// <summary>
        /// Name of the settings file.
        /// </summary>
        public string FileName { get { return LANLAVAN.Fdm.Common.Branding.Properties.Resources.DbConfigName + ".settings"; } }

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
            // Get file that should be exported.
            return File.Open(SettingsFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        /// <summary>
        /// Determines whether this instance can import the specified file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stream">The stream.</param>
        /// <returns>
        ///   <c>true</c> if this instance can import the specified file name; otherwise, <c>false</c>.
        /// </returns>
        public bool CanImport(string fileName, Stream stream)
        {
            return false;
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="importState">State of the import</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">Not supported for this settingsfile.</exception>
        public IList<SettingsProgressResult> ImportFromStream(string fileName, Stream stream, ImportState importState)
        {
            throw new InvalidOperationException();
        }

        public IEnumerable<string> GetHostNames(string fileName, Stream stream)
        {
            return Common.BusinessEntities.Linq.Enumerable.Empty<string>();
        }

        private string SettingsFileName { get { return PathUtilities.GetLoadFile(LANLAVAN.Fdm.Common.Branding.Properties.Resources.DbConfigPath, LANLAVAN.Fdm.Common.Branding.Properties.Resources.DbConfigName); } }
    }
}
