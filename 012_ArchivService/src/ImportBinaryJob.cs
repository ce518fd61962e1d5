/*
 * Imports one binary archive file into the database under the current license. When the normal
 * import fails with an end-of-stream, I/O or null-reference error, it falls back to an importer
 * for damaged files. Every other failure, and any failure of the fallback, is logged and reported
 * through the archive service's action-failed event instead of being thrown.
 */
using System;
using Jalvirio.Fdm.Common.ArchivService.BinaryFile;
using Jalvirio.Fdm.Common.ArchivService.BinaryFile.ImporterDamagedFile;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.ArchivService
{
    internal class ImportBinaryJob
    {
        private readonly String _fullFileName;
        private readonly IDatabaseService _databaseService;
        private readonly ArchivService _archiveService;
        private readonly ITopologyService _topologyService;
        private readonly IAccessControlService _accessControlService;
        private readonly EventLogger _logger = EventLogger.Instance;

        public ImportBinaryJob(String fullFileName, IDatabaseService databaseService, ArchivService archiveService, ITopologyService topologyService, IAccessControlService accessControlService)
        {
            _fullFileName = fullFileName;
            _databaseService = databaseService;
            _archiveService = archiveService;
            _topologyService = topologyService;
            _accessControlService = accessControlService;
        }

        public void Execute()
        {
            // Read outside the try, so a failure while reading the license leaves Execute as an
            // exception rather than as an action-failed event.
            LicenseType currentLicense = _accessControlService.Licensing.CurrentLicense;        
            try
            {
                var importer = new BinaryFileImporter(_databaseService, _topologyService, _archiveService, currentLicense);
                importer.ImportFromBinary(_fullFileName);
            }
            catch (DatabaseException ex)
            {
                _logger.Error(ex);
                _archiveService.RaiseActionFailedEvent();
            }
            catch (System.IO.EndOfStreamException ex)
            {
                // EndOfStreamException derives from IOException and therefore has to be caught
                // before it. Both cases, like the null-reference case, treat the file as damaged
                // and retry it.
                _logger.Error(ex);
                TryImportDamagedFile(currentLicense);
            }
            catch (System.IO.IOException ex)
            {
                _logger.Error(ex);
                TryImportDamagedFile(currentLicense);
            }
            catch (NullReferenceException ex)
            {
                _logger.Error(ex);
                TryImportDamagedFile(currentLicense);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                _archiveService.RaiseActionFailedEvent();
            }
        }

        private void TryImportDamagedFile(LicenseType currentLicense)
        {
            try
            {
                // Progress is set back to 0 because a new importer runs over the same file.
                _archiveService.RaiseProgressEvent(0);
                // The fallback has no further fallback: any exception here ends the job with an
                // action-failed event.
                var importer = new BinaryFileImporterForDamagedFile(_databaseService, _topologyService, _archiveService, currentLicense);
                importer.ImportFromBinary(_fullFileName);
            }
            catch (DatabaseException ex)
            {
                _logger.Error(ex);
                _archiveService.RaiseActionFailedEvent();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                _archiveService.RaiseActionFailedEvent();
            }
        }
    }
}
