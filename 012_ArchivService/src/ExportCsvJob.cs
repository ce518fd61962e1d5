/*
 * Runs one CSV export of a visualization template over a time range as a job. The constructor only
 * stores the services and arguments. Execute builds a fresh export service, forwards the job's
 * four events to it, runs the export and detaches the handlers afterwards. Cancel only sets a flag
 * on the export service that Execute created, so Execute must have started first.
 */
using System;
using System.ComponentModel;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Shared.Logging;
using Exc = Jalvirio.Fdm.Common.ArchivService.Export;

namespace Jalvirio.Fdm.Common.ArchivService
{
    internal class ExportCsvJob : IJobState
    {
        private readonly IVisualizationTemplate m_visualizationTemplate;
        private readonly string m_fullFileName;
        private readonly DateTime m_beginTimestamp;
        private readonly DateTime m_endTimestamp;
        private readonly IOptionService m_optionService;
        private readonly IDatabaseService m_databaseService;
        private readonly ArchivService m_archivService;
        private readonly ITopologyService m_topologyService;
        private readonly IAccessControlService m_accessControlService;
        /// <summary>
        /// Not readonly because every Execute call creates a new instance; it is null until then
        /// and keeps the last instance afterwards.
        /// </summary>
        private Exc.ExportService m_exportService;
        private readonly Jalvirio.Fdm.Common.Interfaces.ArchivService.ExportSettings m_exportSettings;
        private readonly IAuditTrailService m_auditTrailService;

        private readonly EventLogger m_logger = EventLogger.Instance;

        public ExportCsvJob(IVisualizationTemplate visualizationTemplate, string fullFileName,
            DateTime beginTimestamp, DateTime endTimestamp,
            IOptionService optionService,
            IDatabaseService databaseService, ArchivService archivService, ITopologyService topologyService,
            ExportSettings exportSettings, IAuditTrailService auditTrailService,
            IAccessControlService accessControlService)
        {
            m_exportSettings = exportSettings;
            m_visualizationTemplate = visualizationTemplate;
            m_fullFileName = fullFileName;
            m_beginTimestamp = beginTimestamp;
            m_endTimestamp = endTimestamp;
            m_auditTrailService = auditTrailService;
            m_optionService = optionService;
            m_databaseService = databaseService;
            m_archivService = archivService;
            m_topologyService = topologyService;
            m_accessControlService = accessControlService;
        }

        public event EventHandler<ArchivingProgressEventArgs> ProgressInfo;

        public event EventHandler<EventArgs> ActionFailed;

        public event EventHandler<ArchivingCompleteEventArgs> ActionComplete;

        public event DoWorkEventHandler OverrideExistingFile;

        public void Cancel()
        {
            // Sets a flag on the running export service; calling this before Execute has assigned
            // the field throws a NullReferenceException.
            m_exportService.Cancel = true;
        }

        public void Execute()
        {
            m_exportService = new Exc.ExportService(m_databaseService, m_optionService, m_topologyService, m_auditTrailService, m_accessControlService);

            // Copies the job's current handler lists onto the export service, so only subscribers
            // added before Execute receive its events; an event with no subscribers is null and
            // adds nothing.
            m_exportService.ActionComplete += ActionComplete;
            m_exportService.ActionFailed += ActionFailed;
            m_exportService.OverrideExistingFile += OverrideExistingFile;
            m_exportService.ProgressInfo += ProgressInfo;

            try
            {
                m_exportService.ExportToCsv(m_visualizationTemplate, m_fullFileName, 
                    m_beginTimestamp, m_endTimestamp, m_exportSettings);
            }
            catch (DatabaseException dbException)
            {
                // A failure is logged and reported through the archive service's
                // RaiseActionFailedEvent, not through this job's ActionFailed event, and is not
                // rethrown.
                m_logger.Error(dbException);

                m_archivService.RaiseActionFailedEvent();
            }
            catch (Exception ex)
            {
                // Any other exception is handled the same way, so no exception from the export
                // itself leaves Execute.
                m_logger.Error(ex);

                m_archivService.RaiseActionFailedEvent();
            }

            // Runs after success and after either handled failure, detaching the job's handlers so
            // the retained export service no longer calls into this job's subscribers.
            m_exportService.ActionComplete -= ActionComplete;
            m_exportService.ActionFailed -= ActionFailed;
            m_exportService.OverrideExistingFile -= OverrideExistingFile;
            m_exportService.ProgressInfo -= ProgressInfo;
        }
    }
}
