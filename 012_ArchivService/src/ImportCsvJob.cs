/*
 * Runs a CSV import of one file into the given plant node through ImportService. Any exception
 * from creating the service or importing is logged and reported through the archive service's
 * action-failed event, so exceptions from the import are not passed to the caller.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.ArchivService
{
    internal class ImportCsvJob
    {
        private readonly String m_fullFileName;
        private readonly ArchivService m_archiveService;
        private readonly IPlantNode m_topologyNode;
        private readonly EventLogger m_logger = EventLogger.Instance;

        public ImportCsvJob(IPlantNode topologyNode, String fullFileName, ArchivService archiveService)
        {
            m_topologyNode = topologyNode;
            m_fullFileName = fullFileName;
            m_archiveService = archiveService;
        }

        public void Execute()
        {
            try
            {
                var importService = new ImportService(m_archiveService);
                importService.ImportFromCsv(m_topologyNode, m_fullFileName);
            }
            catch (DatabaseException ex)
            {
                // Database errors get the same handling as all other exceptions below.
                m_logger.Error(ex);
                m_archiveService.RaiseActionFailedEvent();
            }
            catch (Exception ex)
            {
                m_logger.Error(ex);
                m_archiveService.RaiseActionFailedEvent();
            }
        }
    }
}
