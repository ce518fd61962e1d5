/*
 * Bundles the services and shared values used by an automatic wizard. The constructor takes nine
 * service interfaces and stores each in a property that only this class can reassign. The device
 * id, view selection, job info and docking window are set freely by callers. The template id list
 * is created once, empty, and only its contents change afterwards. SetTabHeaderTitle passes a
 * title to the docking window when one has been assigned.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard;

namespace Jalvirio.Fdm.Plugin.AutomaticPlugin.Wizard
{
    public class AutomaticWizardState
    {
        /// <summary>
        /// No argument is checked, so any null passed in is stored as is and shows up only when
        /// that service is used.
        /// </summary>
        public AutomaticWizardState(ITopologyService topologyService,
                                    IDeviceAccessService deviceAccessService,
                                    IDatabaseService databaseService,
                                    IOptionService optionService,
                                    IPrintService printService,
                                    IArchivService archivService,
                                    ITemplateService templateService,
                                    IAuditTrailService auditTrailService,
                                    IAccessControlService accessControlService)
        {
            TopologyService = topologyService;
            DeviceAccessService = deviceAccessService;
            DatabaseService = databaseService;
            OptionService = optionService;
            PrintService = printService;
            ArchivService = archivService;
            TemplateService = templateService;
            AuditTrailService = auditTrailService;
            AccessControlService = accessControlService;

            // Creating the list here keeps TemplateIds from ever being null; callers add or remove
            // ids rather than swapping the list.
            TemplateIds = new List<long>();
        }

        public ITopologyService TopologyService { get; private set; }

        public IDeviceAccessService DeviceAccessService { get; private set; }

        public IDatabaseService DatabaseService { get; private set; }

        public IArchivService ArchivService { get; private set; }

        public IOptionService OptionService { get; private set; }

        public IPrintService PrintService { get; private set; }

        public ITemplateService TemplateService { get; private set; }

        public IAuditTrailService AuditTrailService { get; private set; }

        public IAccessControlService AccessControlService { get; private set; }
        
        /// <summary>
        /// Stays null until a caller assigns it, and while null SetTabHeaderTitle does nothing.
        /// </summary>
        public DockingWindow DockingWindow { get; set; }

        public long DeviceId { get; set; }

        public IList<long> TemplateIds { get; private set; }

        public AutomaticWizardSelection ViewSelection { get; set; }

        public MultiTemplateJobInfo MultiTemplateJobInfo { get; set; }

        public void SetTabHeaderTitle(string title)
        {
            // Without a window the title is dropped quietly instead of throwing.
            if (DockingWindow != null)
            {
                DockingWindow.ApplyTitle(title);
            }
            
        }
    }
}
