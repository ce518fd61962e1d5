using System.Collections.ObjectModel;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeConfigurationsWizard
{
	/// <summary>
	/// This class groups the services to which the merge configurations wizard have access.
	/// </summary>
	public class MergeConfigurationsWizardState
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MergeConfigurationsWizardState"/> class.
		/// </summary>
		/// <param name="topologyService">The topology service.</param>
		/// <param name="databaseService">The database service.</param>
		/// <param name="accessControlService">The access control service.</param>
		/// <param name="auditTrailService">The audit trail service.</param>
		/// <param name="optionService">The option service.</param>
		/// <param name="deviceAccessService">The device access service.</param>
		public MergeConfigurationsWizardState(
			ITopologyService topologyService,
			IDatabaseService databaseService,
			IAccessControlService accessControlService,
			IAuditTrailService auditTrailService,
			IOptionService optionService,
			IDeviceAccessService deviceAccessService)
		{
			TopologyService = topologyService;
			DatabaseService = databaseService;
			AccessControlService = accessControlService;
			AuditTrailService = auditTrailService;
			OptionService = optionService;
			DeviceAccessService = deviceAccessService;
			SelectedConfigurations = new Collection<IConfiguration>();
		}

		/// <summary>
		/// Gets the topology service.
		/// </summary>
		/// <value>The topology service.</value>
		public ITopologyService TopologyService { get; private set; }

		/// <summary>
		/// Gets the database service.
		/// </summary>
		/// <value>The database service.</value>
		public IDatabaseService DatabaseService { get; private set; }

		/// <summary>
		/// Gets the access control service.
		/// </summary>
		/// <value>The access control service.</value>
		public IAccessControlService AccessControlService { get; private set; }

		/// <summary>
		/// Gets the audit trail service.
		/// </summary>
		/// <value>The audit trail service.</value>
		public IAuditTrailService AuditTrailService { get; private set; }

		/// <summary>
		/// Gets the option service.
		/// </summary>
		/// <value>The option service.</value>
		public IOptionService OptionService { get; private set; }

		/// <summary>
		/// Gets the device access service.
		/// </summary>
		/// <value>The device access service.</value>
		public IDeviceAccessService DeviceAccessService { get; private set; }

		/// <summary>
		/// Gets or sets the selected device.
		/// </summary>
		/// <value>The selected device.</value>
		public IDevice SelectedDevice { get; set; }

		/// <summary>
		/// Gets the selected configurations.
		/// </summary>
		/// <value>The selected configurations.</value>
		public Collection<IConfiguration> SelectedConfigurations { get; private set; }

		/// <summary>
		/// Gets or sets the selected node in the plantview.
		/// </summary>
		/// <value>The selected node.</value>
		public IPlantNode SelectedNode { get; set; }

	}
}
