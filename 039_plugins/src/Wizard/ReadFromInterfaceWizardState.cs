using System;
using System.Collections.Generic;

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard
{
    /// <summary>
    /// contains all data for the wizard engine and pages
    /// </summary>
    internal class ReadFromInterfaceWizardState
    {
        /// <summary>
        /// initializes a new instance of the <see cref="ReadFromInterfaceWizardState"/> class.
        /// </summary>
        /// <param name="topologyService">The topology service.</param>
        /// <param name="deviceAccessService">The device access service.</param>
        /// <param name="databaseService">The database service.</param>
        /// <param name="accessControlService">The access control service.</param>
        /// <param name="auditTrailService">The audit trail service.</param>
        /// <param name="optionService">The option service.</param>
        /// <param name="templateService">The template service.</param>
        public ReadFromInterfaceWizardState(ITopologyService topologyService, IDeviceAccessService deviceAccessService, IDatabaseService databaseService, IAccessControlService accessControlService, IAuditTrailService auditTrailService, IOptionService optionService, ITemplateService templateService)
        {
            this.TopologyService = topologyService;
            this.DeviceAccessService = deviceAccessService;
            this.DatabaseService = databaseService;
            this.AccessControlService = accessControlService;
            this.AuditTrailService = auditTrailService;
            this.OptionService = optionService;
            this.TemplateService = templateService;

            ServiceFunctionActivated = false;
            UserIdentifier = Guid.Empty;
        }

        /// <summary>
        /// Sends the progress.
        /// </summary>
        /// <param name="args">The args.</param>
        public void SendProgress(ProgressEventArgs args)
        {
            if (this.Progress != null)
                this.Progress(this, args);
        }

        /// <summary>
        /// occures when progress should be started, suspended or stopped
        /// </summary>
        public event EventHandler<ProgressEventArgs> Progress;


        /// <summary>
        /// Gets the topology service.
        /// </summary>
        /// <value>The topology service.</value>
        public ITopologyService TopologyService
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the Device Access service.
        /// </summary>
        /// <value>The Device Access service.</value>
        public IDeviceAccessService DeviceAccessService
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the database service.
        /// </summary>
        /// <value>The database service.</value>
        public IDatabaseService DatabaseService
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the audit trail service.
        /// </summary>
        /// <value>The audit trail service.</value>
        public IAuditTrailService AuditTrailService
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the option service.
        /// </summary>
        /// <value>The option service.</value>
        public IOptionService OptionService
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the template service.
        /// </summary>
        /// <value>The template service.</value>
        public ITemplateService TemplateService
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the access control service.
        /// </summary>
        /// <value>The access control service.</value>
        public IAccessControlService AccessControlService
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the selected node.
        /// </summary>
        /// <value>The selected node.</value>
        public IPlantNode SelectedNode
        {
            get;
            set;
        }

        /// <summary>
        /// true when an existing device was selected
        /// </summary>
        public bool IsDeviceSelected
        {
            get;
            set;
        }

        /// <summary>
        /// interface/add device settings
        /// </summary>
        /// <value>The online communication setting.</value>
        public IOnlineCommunicationSetting OnlineCommunicationSetting
        {
            get;
            set;
        }

        /// <summary>
        /// contains true when the custom service function was activated (after the user knows the service password)
        /// </summary>
        public bool ServiceFunctionActivated
        {
            get;
            set;
        }

        /// <summary>
        /// if path is new: the file name in the server
        /// </summary>
        public string NewDeviceName
        {
            get;
            set;
        }

        /// <summary>
        /// if path is existing use this device id to attach the transfer
        /// </summary>
        public long? ExistingDeviceDatabaseId
        {
            get;
            set;
        }

        /// <summary>
        /// behavior on duplicate name detection
        /// </summary>
        public DuplicateDeviceBehavior DuplicateDeviceBehavior
        {
            get;
            set;
        }

        /// <summary>
        /// was the selection repeat readout =jobs or not
        /// </summary>
        public bool IsReadoutRepeated
        {
            get;
            set;
        }

        /// <summary>
        /// the Sync Date and time job settings
        /// </summary>
        /// <value>The repeat job settings.</value>
        public AutomaticTimeSynchronizeJob SyncTimeJobSettings
        {
            get;
            set;
        }

        /// <summary>
        /// was the job settings modified and needs an confirm (synch time)
        /// </summary>
        /// <value><c>true</c> if this instance is repeat job settings dirty; otherwise, <c>false</c>.</value>
        public bool IsTimeSyncDirty
        {
            get;
            set;
        }

        /// <summary>
        /// the Automatic Read out job settings
        /// </summary>
        /// <value>The repeat job settings.</value>
        public AutomaticReadJob ReadOutJobSettings
        {
            get;
            set;
        }

        /// <summary>
        /// was the job settings modified and needs an confirm
        /// </summary>
        /// <value><c>true</c> if this instance is repeat job settings dirty; otherwise, <c>false</c>.</value>
        public bool IsReadOutDirty
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public Guid UserIdentifier
        {
            get;
            set;
        }
        
        /// <summary>
        /// When this device is read via the memory card only, then the user can provide
        /// the tag manually.
        /// </summary>
        public string DeviceTag
        {
            get;
            set;
        }
            
        /// <summary>
        /// The selected device memory source
        /// </summary>
        public DeviceMemorySource? DeviceMemorySource
        {
            get;
            set;
        }

        /// <summary>
        /// when the user select "memory card sync", these file are provided from the memory card
        /// </summary>
        private readonly List<MemoryCardFile> _selectedMemoryCardFiles = new List<MemoryCardFile>();
        public IList<MemoryCardFile> SelectedMemoryCardFiles
        {
            get
            {
                return _selectedMemoryCardFiles;
            }
        }
        public void AddMemoryCardFiles(IEnumerable<MemoryCardFile> files)
        {
            _selectedMemoryCardFiles.AddRange(files);
        }
        public void ClearMemoryCardFiles()
        {
            _selectedMemoryCardFiles.Clear();
        }

    }
}
