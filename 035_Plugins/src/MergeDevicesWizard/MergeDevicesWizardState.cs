using System;
using System.Collections.ObjectModel;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;

namespace Jalvirio.Fdm.Plugin.DataManagementPlugin.MergeDevicesWizard
{
  /// <summary>
  /// This class groups the services to which the merge devices wizard have access.
  /// </summary>
  public class MergeDevicesWizardState
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MergeDevicesWizardState"/> class.
    /// </summary>
    /// <param name="topologyService">The topology service.</param>
    /// <param name="databaseService">The database service.</param>
    /// <param name="accessControlService">The access control service.</param>
    /// <param name="auditTrailService">The audit trail service.</param>
    /// <param name="optionService">The option service.</param>
    /// <param name="deviceAccessService">The device access service.</param>
    public MergeDevicesWizardState(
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
      OpionService = optionService;
      DeviceAccessService = deviceAccessService;
      SelectedDevices = new Collection<IPlantNode>();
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
    public IOptionService OpionService { get; private set; }

    /// <summary>
    /// Gets the device access service.
    /// </summary>
    /// <value>The device access service.</value>
    public IDeviceAccessService DeviceAccessService { get; private set; }

		/// <summary>
		/// Add a range to the selected Devices.
		/// </summary>
		/// <param name="selectedDevices">The selected Devices.</param>
    public void AddRange(Collection<IPlantNode> selectedDevices)
    {
      if(selectedDevices == null)
      {
        throw new ArgumentNullException("selectedDevices");
      }

	    foreach (var item in selectedDevices)
	    {
		    SelectedDevices.Add(item);
	    }
    }

		/// <summary>
		/// Clears the SelectedDevices collection.
		/// </summary>
    public void Clear()
    {
      SelectedDevices.Clear();
    }

    /// <summary>
    /// Gets the SelectedDevices.
    /// </summary>
    /// <value>The SelectedDevices.</value>
    public Collection<IPlantNode> SelectedDevices { get; private set; }
  }
}
