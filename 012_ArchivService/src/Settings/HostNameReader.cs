using System;
using System.Collections.Generic;
using System.IO;

using Jalvirio.Fdm.Common.ArchivService.Settings.Files;
using ComponentAce.Compression.Archiver;
using ComponentAce.Compression.ZipForge;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;

using CancellationToken = Jalvirio.Fdm.Common.Interfaces.BusinessEntities.CancellationToken;


namespace Jalvirio.Fdm.Common.ArchivService.Settings
{
    /// <summary>
    /// Provides functionality to read host names from files.
    /// </summary>
    internal class HostNameReader
    {
        /// <summary>
        /// The settings file sections.
        /// </summary>
        private readonly IList<ISettingsFile> _settingsFiles;

        /// <summary>
        /// The file names to read.
        /// </summary>
        private readonly IList<string> _fileNames;

        /// <summary>
        /// The progress.
        /// </summary>
        private readonly IReadHostNamesProgress _progress;

        /// <summary>The token to signal cancellation.</summary>
        private readonly CancellationToken _cancellationToken;

        /// <summary>
        /// The database service.
        /// </summary>
        private readonly IDatabaseService _databaseService;

        /// <summary>
        /// The list of all found host names.
        /// </summary>
        private readonly List<string> _hostNames = new List<string>();

        /// <summary>
        /// The Logger.
        /// </summary>
        private readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="HostNameReader"/> class.
        /// </summary>
        /// <param name="settingsFiles">The settings files.</param>
        /// <param name="fileNames">The file names.</param>
        /// <param name="progress">The progress.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="databaseService">The database service.</param>
        public HostNameReader(IList<ISettingsFile> settingsFiles, IList<string> fileNames, IReadHostNamesProgress progress, CancellationToken cancellationToken, IDatabaseService databaseService)
        {
            _settingsFiles = settingsFiles;
            _fileNames = fileNames;
            _progress = progress;
            _cancellationToken = cancellationToken;
            _databaseService = databaseService;
        }

        /// <summary>
        /// Gets the name of the local host.
        /// </summary>
        /// <value>The name of the local host.</value>
        private static string LocalHostName
        {
            get { return Environment.MachineName; }
        }

        /// <summary>
        /// Performs the host names reading.
        /// </summary>
        public void ReadHostNames()
        {
            if (_fileNames.Count == 1 && string.Equals(Path.GetExtension(_fileNames[0]), ".zip", StringComparison.OrdinalIgnoreCase))
            {
                ReadHostNamesFromZipFile(_fileNames[0]);
            }
            else
            {
                ReadHostNamesFromSettingsFiles(_fileNames);
            }
        }

        /// <summary>
        /// Reads the host names from a zip file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        private void ReadHostNamesFromZipFile(string fileName)
        {
            using (var zip = new ZipForge())
            {
                try
                {
                    zip.FileName = fileName;
                    zip.OpenArchive(FileMode.Open);

                    var counter = 0;
                    var maximum = zip.FileCount;
                    foreach (ArchiveItem item in zip)
                    {
                        counter++;
                        var progress = (double)counter / maximum * 100;
                        _progress.OnProgress((byte)progress);

                        if (_cancellationToken.IsCancellationRequested)
                        {
                            zip.EndUpdate();
                            zip.CloseArchive();
                            RaiseOnCompleted();
                            return;
                        }

                        using (var sourceStream = new MemoryStream())
                        {
                            zip.ExtractToStream(item.FullName, sourceStream);
                            sourceStream.Seek(0, SeekOrigin.Begin);

                            ReadFromStream(item.FileName, sourceStream);
                        }
                    }

                    zip.CloseArchive();
                }
                catch (Exception ex)
                {
                    _logger.Exception("Cannot open file " + fileName, ex);
                }

                _progress.OnProgress(100);
                RaiseOnCompleted();
            }
        }


        /// <summary>
        /// Reads the host names from the settings files in file system.
        /// </summary>
        /// <param name="fileNames">The file names.</param>
        private void ReadHostNamesFromSettingsFiles(IList<string> fileNames)
        {
            var counter = 0;
            long maximum = fileNames.Count;
            foreach (var fileName in fileNames)
            {
                counter++;
                var progress = (double)counter / maximum * 100;
                _progress.OnProgress((byte)progress);

                if (_cancellationToken.IsCancellationRequested)
                {
                    RaiseOnCompleted();
                    return;
                }

                try
                {
                    using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        ReadFromStream(Path.GetFileName(fileName), stream);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Exception("Cannot open file " + fileName, ex);
                }
            }

            _progress.OnProgress(100);
            RaiseOnCompleted();
        }

        /// <summary>
        /// Reads the host names from stream.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="stream">The stream.</param>
        private void ReadFromStream(string fileName, Stream stream)
        {
            foreach (var section in _settingsFiles)
            {
                try
                {
                    if (section.CanImport(fileName, stream))
                    {
                        stream.Seek(0, SeekOrigin.Begin);

                        var names = section.GetHostNames(fileName, stream);
                        _hostNames.AddRange(names);
                    }

                    stream.Seek(0, SeekOrigin.Begin);
                }
                catch (Exception ex)
                {
                    _logger.Exception("Cannot import file " + fileName, ex);
                    return;
                }
            }
        }

        /// <summary>
        /// Informs the observer of all successfully read host names.
        /// </summary>
        private void RaiseOnCompleted()
        {
            var distinctNames = _hostNames.Distinct().ToList();
            var databaseHostNames = ReadHostNamesFromDatabase();
            var result = new ReadHostNamesResult(distinctNames, databaseHostNames, LocalHostName);

            _progress.OnCompleted(result);
        }

        /// <summary>
        /// Reads the already existing hosts from the database.
        /// </summary>
        /// <returns>List of all existing host names.</returns>
        private IList<string> ReadHostNamesFromDatabase()
        {
            try
            {
                if (!_databaseService.IsDatabaseLayerAvailable)
                {
                    return new List<string>();
                }

                return _databaseService.AutomaticDatabaseLayer.GetAutomaticHostNames();
            }
            catch (DatabaseException ex)
            {
                _logger.Exception("Cannot access database.", ex);
            }

            return new List<string>();
        }
    }
}
