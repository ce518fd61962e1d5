using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.ArchivService.BinaryFile;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.ArchivService
{
    /// <summary>
    /// This class is responsible to export the topology and measurementdata to an archived binary
    /// file.
    /// </summary>
    internal class ExportBinaryJob : IJobState
    {
        /// <summary>
        /// The devices to be exported.
        /// </summary>
        private readonly IList<IDevice> m_devices;

        /// <summary>
        /// Path and name of the file where the topology will be exported.
        /// </summary>
        private readonly String m_fileName;

        /// <summary>
        /// The absolute path to the directory where the binary file will be exported.
        /// </summary>
        private readonly String m_dirName;

        /// <summary>
        /// The timestamp for the first measurement
        /// </summary>
        private readonly DateTime m_beginTimestamp;

        /// <summary>
        /// The timestamp for the last measurement
        /// </summary>
        private readonly DateTime m_endTimestamp;

        /// <summary>
        /// The max filesize that the splitted export should be.
        /// </summary>
        private readonly MaxFileSizeTypes m_maxFileSize;
        /// <summary>
        /// The fileexport mode
        /// </summary>
        private readonly FileExportMode m_fileExportMode;
        /// <summary>
        /// A reference to the eventlogger
        /// </summary>
        private readonly EventLogger m_logger = EventLogger.Instance;

        /// <summary>
        /// The database service used by the archiv service.
        /// </summary>
        private readonly IDatabaseService m_databaseService;

        private readonly ArchivService m_archiveService;

        /// <summary>
        /// Instance of the topology service
        /// </summary>
        private readonly ITopologyService m_topologyService;

        private readonly IAuditTrailService m_auditTrailService;

        private BinaryFileExporter m_exporter;

        public ExportBinaryJob(IList<IDevice> devices, String fileName, String dirName, DateTime beginTimestamp,
            DateTime endTimestamp, MaxFileSizeTypes maxFileSize, FileExportMode fileExportMode, IDatabaseService databaseService,
            ArchivService archivService, ITopologyService topologyService, IAuditTrailService auditTrailService)
        {
            m_devices = devices;
            m_fileName = fileName;
            m_dirName = dirName;
            m_beginTimestamp = beginTimestamp;
            m_endTimestamp = endTimestamp;
            m_maxFileSize = maxFileSize;
            m_fileExportMode = fileExportMode;
            m_auditTrailService = auditTrailService;
            m_databaseService = databaseService;
            m_archiveService = archivService;
            m_topologyService = topologyService;
        }

        public void Execute()
        {
            try
            {
                // Export the topology and measurementdata to binary format.
                m_exporter = new BinaryFileExporter(m_databaseService, m_topologyService, m_archiveService, m_auditTrailService);
                m_exporter.ExportToBinary(m_devices, m_fileName, m_dirName, m_beginTimestamp, m_endTimestamp, m_maxFileSize, m_fileExportMode);
            }
            catch (DatabaseException ex)
            {
                m_logger.Error(ex);
                m_archiveService.RaiseActionFailedEvent();
            }
            catch (Exception ex)
            {
                m_logger.Error(ex);
                m_archiveService.RaiseActionFailedEvent();
            }
        }

        public void Cancel()
        {
            if (m_exporter != null && m_exporter.Canceled == false)
            {
                m_exporter.Canceled = true;
            }
        }

    }
}
