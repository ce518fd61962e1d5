#region Using Directives

using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using System.Collections.Generic;
using Enums = Jalvirio.Fdm.Common.Interfaces.Enums;

#endregion

namespace Jalvirio.Fdm.Plugin.Import.Wizard
{
	/// <summary>
	/// Object with state information of the wizard. 
	/// </summary>
	internal class ImportWizardState
	{
		public ImportWizardState( ITopologyService topologyService, IDatabaseService databaseService, IOptionService optionService, 
		    IArchivService archivService, IAccessControlService accessControlService, IAuditTrailService auditTrailService,
		    IDeviceAccessService deviceAccessService, ISettingsArchiveService settingsArchiveService )
		{
		    TopologyService = topologyService;
		    DatabaseService = databaseService;
		    OptionService = optionService;
		    ArchivService = archivService;
		    AccessControlService = accessControlService;
		    AuditTrailService = auditTrailService;
		    DeviceAccessService = deviceAccessService;
		    SettingsArchiveService = settingsArchiveService;
		}

		/// <summary>
		/// Service for topology management, for example when importing components, it should be added to this service
		/// </summary>
		public ITopologyService TopologyService { get; private set; }

		/// <summary>
		/// Service for database management, Database queries, Database version, ...
		/// </summary>
		public IDatabaseService DatabaseService { get; private set; }

		/// <summary>
		/// Archiv service for access to the files system.
		/// </summary>
		public IArchivService ArchivService { get; private set; }

		/// <summary>
		/// Option service
		/// </summary>
		public IOptionService OptionService { get; private set; }

		/// <summary>
		/// Access Control service.
		/// </summary>
		public IAccessControlService AccessControlService { get; private set; }

		public IAuditTrailService AuditTrailService { get; private set; }

		public IDeviceAccessService DeviceAccessService { get; private set; }

		public ISettingsArchiveService SettingsArchiveService { get; private set; }

		/// <summary>
		/// Node with information on where the imported structures shall be inserted.
		/// </summary>
		public IPlantNode SelectedNode { get; set; }

		/// <summary>
		/// List with full-file names that are to be imported.
		/// </summary>
		public IList<string> FullFileNames { get; set; }

		/// <summary>
		/// Type of files that are to be imported.
		/// </summary>
		public Enums.FileFormatType FileType { get; set; }

	    public string HostName { get; set; }
	}
}
