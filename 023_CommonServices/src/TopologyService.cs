using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Timers;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;
using AuditTrailResources = Jalvirio.Fdm.Common.Resources.AuditTrail.Resources;
using SharedUserInterfaceResources = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Jalvirio.Fdm.Common.TopologyService
{

    /// <summary>
    /// Service to hold and manage the plant topology.
    /// </summary>
    public class TopologyService : ITopologyService, IServiceBase, IDisposable
    {
        /// <summary>
        /// Time interval of the <see cref="AutoRefreshTimer"/>.
        /// </summary>
        private static readonly TimeSpan AutoRefreshInterval = TimeSpan.FromMinutes(5);

        /// <summary>
        /// The synchronization context that is used to determine which <see cref="SynchronizationContext"/> is used for an event invoke.
        /// </summary>
        private readonly SynchronizationContext _synchronizationContext;

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly EventLogger _logger;

        /// <summary>
        /// The database service used to access structural and automatic data.
        /// </summary>
        private readonly IDatabaseService _databaseService;

        /// <summary>
        /// Creates all audit trail entries; may be <c>null</c>.
        /// </summary>
        private readonly IAuditTrailService _auditTrailService;

        /// <summary>
        /// The access control service. May be <c>null</c>.
        /// </summary>
        private readonly IAccessControlService _accessControlService;

        /// <summary>
        /// The root node of the plant topology.
        /// </summary>
        private IPlantNode _rootNode;

        /// <summary>
        /// Indicates if initial refresh parameters has been edited.
        /// </summary>
        private bool _isInitialRefreshDone;

        /// <summary>
        /// The DeleteNodeHelper to delete the whole node tree in a separate thread.
        /// </summary>
        private DeleteNodeHelper _deleteNodeHelper;

        /// <summary>
        /// Guid to identify the deleting progress.
        /// </summary>
        private Guid _deleteNodeProgressGuid;

        /// <summary>
        /// The additional information for the plant view, such as the expanded/collapsed state of a node.
        /// </summary>
        private PlantViewSettings _plantViewSettings;

        /// <summary>
        /// The automatic refresh timer.
        /// </summary>
        private readonly System.Timers.Timer _autoRefreshTimer;

        /// <summary>
        /// Indicates if an automatic refresh is in progress.
        /// </summary>
        private bool _autoRefreshInProgress;

        /// <summary>
        /// Occures after the topology has changed.
        /// </summary>
        public event EventHandler<EventArgs> TopologyChanged;

        /// <summary>
        /// Occurs after a node's expand status was changed.
        /// </summary>
        public event EventHandler<PlantNodeEventArgs> NodeExpandStatusChanged;

        /// <summary>
        /// Occures after properties (e.g. name) of a plant node have changed.
        /// </summary>
        public event EventHandler<PlantNodeEventArgs> NodeChanged;

        /// <summary>
        /// Occurs for progress of deletion of node.
        /// </summary>
        public event EventHandler<ProgressEventArgs> DeletingNode;

        /// <summary>
        /// Occurs after deletion of node is complete.
        /// </summary>
        public event EventHandler<PlantNodeDeletedEventArgs> NodeDeleted;

        /// <summary>
        /// Creates a topology service.
        /// </summary>
        /// <param name="databaseService">The database service used to access structural and automatic data.</param>
        /// <param name="auditTrailService">Creates all audit trail entries.</param>
        /// <param name="accessControlService">The access control service used to check access rights. May be <c>null</c>.</param>
        public TopologyService(IDatabaseService databaseService, IAuditTrailService auditTrailService, IAccessControlService accessControlService)
        {
            _logger = EventLogger.Instance;
            _autoRefreshTimer = new System.Timers.Timer(AutoRefreshInterval.TotalMilliseconds);

            _synchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
            _databaseService = databaseService;
            _auditTrailService = auditTrailService;
            _accessControlService = accessControlService;

            try
            {
                InitialRefresh();
            }
            catch (DatabaseException ex)
            {
                _logger.Fatal(ex, "TopologyService constructor");
            }

            _databaseService.ConnectionSettingSaved += OnDatabaseServiceConnectionSettingSaved;
            if (_accessControlService != null)
            {
                _accessControlService.UserChanged += OnUserChanged;
            }
            _autoRefreshTimer.Elapsed += AutoRefreshTimerOnElapsed;
            _autoRefreshTimer.Start();
        }

        /// <summary>
        /// The name (unique identifier) of the service.
        /// </summary>
        public string Name { get { return "Jalvirio.Fdm.Common.TopologyService"; } }

        /// <summary>
        /// The root node of the plant topology.
        /// </summary>
        public IPlantNode RootNode { get { return _rootNode; } }

        /// <summary>
        /// Indicates if data is available (user has access rights etc.).
        /// This flag provides information in an easier form than dealing with the <see cref="IPlantNode.Children"/>.
        /// </summary>
        public bool IsDataAvailable
        {
            get
            {
                InitialRefresh();
                return IsConfigNodeAvailable(_rootNode);
            }
        }

        /// <summary>
        /// Gets the expanded/collapsed status of a node.
        /// </summary>
        /// <param name="plantNode">The node to query the status.</param>
        /// <returns>True, if the node is currently expanded, false otherwise.</returns>
        public bool GetNodeExpandedStatus(IPlantNode plantNode)
        {
            if (plantNode == null)
            {
                return false;
            }

            foreach (PlantNodeSetting setting in _plantViewSettings.PlantNodes)
            {
                if (setting.DatabaseId == plantNode.DatabaseId)
                {
                    return setting.IsExpanded;
                }
            }

            return plantNode.PlantNodeType == PlantNodeType.Enterprise;
        }

        /// <summary>
        /// Saves the expanded/collapsed status of a node.
        /// </summary>
        /// <param name="plantNode">The node to save the status.</param>
        public void SaveNodeExpandedStatus(IPlantNode plantNode)
        {
            if (plantNode == null)
            {
                return;
            }

            bool settingUpdated = false;
            foreach (PlantNodeSetting setting in _plantViewSettings.PlantNodes)
            {
                if (setting.DatabaseId == plantNode.DatabaseId)
                {
                    setting.IsExpanded = plantNode.IsExpanded;
                    settingUpdated = true;
                    break;
                }
            }

            if (!settingUpdated)
            {
                _plantViewSettings.PlantNodes.Add(new PlantNodeSetting { DatabaseId = plantNode.DatabaseId, IsExpanded = plantNode.IsExpanded });
            }

            TopologyBuilder.SavePlantViewSettings(_plantViewSettings);
            OnNodeExpandStatusChanged(plantNode);
        }

        /// <summary>
        /// Gets if the passed node exists in the topology.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>True, if the node exists, false otherwise.</returns>
        public bool ExistsNode(IPlantNode node)
        {
            IPlantNode foundNode = SearchNodeRecursively(RootNode, plantNode => plantNode.DatabaseId == node.DatabaseId);
            return foundNode != null;
        }

        /// <summary>
        /// Refreshes the whole topology. Has to be called after a database change.
        /// </summary>
        /// <returns>True, if topology has been loaded successfully.</returns>
        public bool Refresh()
        {
            if (!_databaseService.IsDatabaseLayerAvailable)
            {
                return false;
            }

            try
            {
                DataTable rawPlantView = _databaseService.StructuralDatabaseLayer.RawPlantView;

                TopologyBuilder topologyBuilder = new TopologyBuilder(_databaseService, _accessControlService.Licensing);
                IList<int> userAccessRights = _accessControlService.GetUserAccessRights();
                if (userAccessRights != null)
                {
                    _rootNode = topologyBuilder.GetPlantViewWithAccessRights(rawPlantView, userAccessRights);
                }
                else
                {
                    _rootNode = topologyBuilder.GetPlantView(rawPlantView);
                }

                _plantViewSettings = TopologyBuilder.LoadPlantViewSettings();

                OnTopologyChanged();
                return true;
            }
            catch (DatabaseException e)
            {
                _logger.Fatal(e, "TopologyService::Refresh");
                _rootNode = null;
            }

            return false;
        }

        /// <summary>
        /// Determines whether a new child node is allowed to be added to a plant node.
        /// </summary>
        /// <param name="childType">Type of child node.</param>
        /// <param name="parentType">Type of parent node.</param>
        /// <returns><c>True</c>, if child is allowed, <c>false</c> otherwise.</returns>
        public bool IsChildTypeAllowed(PlantNodeType childType, PlantNodeType parentType)
        {
            switch (childType)
            {
                default:
                    return false;

                case PlantNodeType.Site:
                case PlantNodeType.Area:
                case PlantNodeType.ProcessCell:
                case PlantNodeType.Unit:
                case PlantNodeType.Device:
                    return GetNodeSortNumber(childType) > GetNodeSortNumber(parentType);

                case PlantNodeType.Configuration:
                    return parentType == PlantNodeType.Device;
            }
        }

        /// <summary>
        /// Determines if the node can be moved to the target parent.
        /// </summary>
        /// <param name="movingNode">The moving node.</param>
        /// <param name="targetParent">The target parent node.</param>
        /// <returns><c>True</c>, if the node can be moved; <c>false</c> otherwise.</returns>
        public bool CanMoveNode(IPlantNode movingNode, IPlantNode targetParent)
        {
            if (movingNode == null || movingNode.Parent == null || targetParent == null)
            {
                return false;
            }

            if (movingNode.PlantNodeType == PlantNodeType.Configuration)
            {
                return false;
            }

            if (IsAncestor(movingNode, targetParent) ||
                Equals(movingNode, targetParent) ||
                Equals(movingNode.Parent, targetParent) ||
                !IsChildTypeAllowed(movingNode.PlantNodeType, targetParent.PlantNodeType))
            {
                return false;
            }

            if (_accessControlService.IsAllowed(PermissionType.EditPlantTopology))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves a node to a new target parent.
        /// </summary>
        /// <param name="movingNode">The moving node.</param>
        /// <param name="targetParent">The target parent node.</param>
        /// <returns>True, if moved successfully; false otherwise.</returns>
        public bool MoveNode(IPlantNode movingNode, IPlantNode targetParent)
        {
            return MoveNode(movingNode, targetParent, true);
        }

        /// <summary>
        /// Renames a node.
        /// </summary>
        /// <param name="node">The node to rename.</param>
        /// <param name="name">The new node name.</param>
        /// <returns>True, if renamed successfully; false otherwise.</returns>
        public bool RenameNode(IPlantNode node, string name)
        {
            return RenameNode(node, name, true);
        }

        /// <summary>
        /// Determines if a node has children.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>True, if node has children; false otherwise.</returns>
        public bool HasChildren(IPlantNode node)
        {
            return node != null && node.Children != null && node.Children.Count > 0;
        }

        /// <summary>
        /// Adds topology from an importet file to the plant view.
        /// </summary>
        /// <param name="fileName">File that should be imported.</param>
        /// <returns>A <see cref="ImportMessenger"/> object containig results of import.</returns>
        public IImportMessenger AddImportedTopology(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return new ImportMessenger { FileExceptionOccured = true };
            }

            try
            {
                IImportMessenger result = PlantViewImporter.ImportTopology(fileName, this, _databaseService);

                if (_auditTrailService != null && result.SuccessAmount > 0)
                {
                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TopologyImported);
                }

                return result;

            }
            catch (FileLoadException fle)
            {
                _logger.Error(fle);
                return new ImportMessenger { FileExceptionOccured = true };
            }
            catch (IOException ioe)
            {
                _logger.Error(ioe);
                return new ImportMessenger { FileExceptionOccured = true };
            }
            catch (DatabaseException de)
            {
                _logger.Error(de);
                return new ImportMessenger { DatabaseExceptionOccured = true };
            }
        }

        /// <summary>
        /// Creates a new node, adds it to the plant view and returns it.
        /// </summary>
        /// <param name="targetParent">The parent where to add the new node.</param>
        /// <param name="type">The type of node to create.</param>
        /// <param name="deviceOrConfigurationId">The Device or Configuration ID if type is Device or Configuration. Otherwise this parameter is ignored.</param>
        /// <returns>The newly created node or null if something went wrong.</returns>
        public IPlantNode CreateNodeAddTo(IPlantNode targetParent, PlantNodeType type, long deviceOrConfigurationId)
        {
            return CreateNodeAddTo(targetParent, type, deviceOrConfigurationId, true);
        }

        /// <summary>
        /// Gets the device associated to a node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>The device if one is associated to the node, or null otherwise.</returns>
        public IDevice GetDevice(IPlantNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (node.PlantNodeType != PlantNodeType.Device)
            {
                return null;
            }

            if (!_databaseService.IsDatabaseLayerAvailable)
            {
                return null;
            }

            try
            {
                return _databaseService.StructuralDatabaseLayer.GetDevice(node.DeviceOrConfigurationId).Result;
            }
            catch (DatabaseException e)
            {
                _logger.Fatal(e, "TopologyService::GetDevice");
            }

            return null;
        }

        /// <summary>
        /// Updates a Device info.
        /// </summary>
        /// <param name="device">The device to update.</param>
        /// <returns>True, if the device was updated successfully; false otherwise.</returns>
        public bool UpdateDevice(IDevice device)
        {
            if (!_databaseService.IsDatabaseLayerAvailable)
            {
                return false;
            }

            try
            {
                _databaseService.StructuralDatabaseLayer.UpdateDevice(device);
                return true;
            }
            catch (DatabaseException e)
            {
                _logger.Fatal(e, "TopologyService::UpdateDevice");
                return false;
            }
        }

        /// <summary>
        /// Removes a node (including his children) from the tree.
        /// </summary>
        /// <param name="node">The node to be removed.</param>
        /// <param name="timeRange">Period to remove.</param>
        /// <param name="deleteReason">The reason of deletion.</param>
        /// <returns>True, if node was removed successfully; false otherwise.</returns>
        public bool RemoveNode(IPlantNode node, IPeriod timeRange, string deleteReason = null)
        {
            if (node == null || node.Parent == null)
            {
                return false;
            }

            if (!_databaseService.IsDatabaseLayerAvailable)
            {
                return false;
            }

            if (_deleteNodeHelper != null)
            {
                // already deleting a node
                return false;
            }

            _deleteNodeHelper = new DeleteNodeHelper(node, timeRange, deleteReason, _databaseService, this);
            _deleteNodeHelper.NodeDeleted += OnDeleteNodeHelperNodeDeleted;

            ThreadStart threadStart = _deleteNodeHelper.DeleteNodeRecursive;
            Thread deleteThread = new Thread(threadStart)
            {
                CurrentCulture = CultureInfo.CurrentCulture,
                CurrentUICulture = CultureInfo.CurrentUICulture,
                Name = "DeleteNodeThread",
            };

            _deleteNodeProgressGuid = Guid.NewGuid();
            RaiseDeletingNodeEvent(10, _deleteNodeProgressGuid, true);
            deleteThread.Start();

            return true;
        }

        /// <summary>
        /// Removes a node (including his children) from the tree.
        /// </summary>
        /// <param name="node">The node to be removed.</param>
        /// <returns>True, if node was removed successfully; false otherwise.</returns>
        public bool RemoveNode(IPlantNode node)
        {
            return RemoveNode(node, null, null);
        }

        /// <summary>
        /// Gets the configuration node for a configuration from the plant view.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <returns>The plant node or null.</returns>
        public IPlantNode GetConfigurationNode(IConfiguration configuration)
        {
            return SearchConfigNodeRecursively(_rootNode, configuration);
        }

        /// <summary>
        /// Gets the device node from a device from the plant view.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The plant node or null.</returns>
        public IPlantNode GetDeviceNode(IDevice device)
        {
            return SearchDeviceNodeRecursively(_rootNode, device);
        }

        /// <summary>
        /// Gets the name of a device including names of device and parent configuration node.
        /// </summary>
        /// <param name="configurationNode">The configuration node for the device.</param>
        /// <returns>The name formatted as "configuration node name (configuration name)"; or empty string.</returns>
        public string GetDeviceNodeName(IPlantNode configurationNode)
        {
            if (configurationNode == null || configurationNode.PlantNodeType != PlantNodeType.Configuration || configurationNode.Parent == null)
            {
                return string.Empty;
            }

            if (configurationNode.Parent.Children.Count == 1)
            {
                return configurationNode.Parent.Name;
            }

            if (string.IsNullOrEmpty(configurationNode.Parent.Name))
            {
                return configurationNode.Name;
            }

            if (string.IsNullOrEmpty(configurationNode.Name))
            {
                return configurationNode.Parent.Name;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", configurationNode.Parent.Name, configurationNode.Name);
        }

        /// <summary>
        /// Gets the name of a device including names of device and parent configuration node. The name of the configuration node is appended when its name is not empty 
        /// (can happen for devices imported from older versions of the tool).
        /// </summary>
        /// <param name="configurationNode">The configuration node for the device.</param>
        /// <param name="appendConfigurationNameIfNecessary">When set, the configuration name will be appended after the device name.</param>
        /// <returns>The name formatted as "configuration node name (configuration name)"; or empty string.</returns>
        public string GetDeviceNodeName(IPlantNode configurationNode, bool appendConfigurationNameIfNecessary)
        {
            if (appendConfigurationNameIfNecessary)
            {
                return GetDeviceNodeName(configurationNode);
            }

            if (configurationNode == null || configurationNode.PlantNodeType != PlantNodeType.Configuration || configurationNode.Parent == null)
            {
                return string.Empty;
            }

            return configurationNode.Parent.Name ?? string.Empty;
        }

        /// <summary>
        /// Determines if a potential parent is an ancestor.
        /// </summary>
        /// <param name="node">The node to test.</param>
        /// <param name="potentialChild">The potential parent.</param>
        /// <returns>True, if the ancestor is an ancestor from the node; false otherwise.</returns>
        private static bool IsAncestor(IPlantNode node, IPlantNode potentialChild)
        {
            for (IPlantNode n = potentialChild.Parent; n != null; n = n.Parent)
            {
                if (Equals(node, n))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves a node to a new target parent.
        /// </summary>
        /// <param name="movingNode">The moving node.</param>
        /// <param name="targetParent">The target parent node.</param>
        /// <param name="writeAuditTrailEntry">True, if an audit trail entry should be written; false otherwise.</param>
        /// <returns>True, if moved successfully; false otherwise.</returns>
        private bool MoveNode(IPlantNode movingNode, IPlantNode targetParent, bool writeAuditTrailEntry)
        {
            if (CanMoveNode(movingNode, targetParent))
            {
                string oldName = movingNode.Name;
                IPlantNode oldParent = movingNode.Parent;

                movingNode.Name = PlantNode.CreateUniqueName(movingNode.Name, targetParent, null);
                movingNode.Parent.RemoveChild(movingNode);
                targetParent.AddChild(movingNode);

                try
                {
                    _databaseService.StructuralDatabaseLayer.UpdatePlantNode(movingNode);

                    //inform subscribers
                    OnTopologyChanged();

                    if (writeAuditTrailEntry && _auditTrailService != null)
                    {
                        switch (movingNode.PlantNodeType)
                        {
                            case PlantNodeType.Configuration:
                                _auditTrailService.CreateAuditTrailEventForConfiguration(AuditTrailEventType.TopologyNodeMoved, movingNode.Name, movingNode.DeviceOrConfigurationId);
                                break;
                            case PlantNodeType.Device:
                                _auditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.TopologyNodeMoved, movingNode.Name, movingNode.DeviceOrConfigurationId);
                                break;
                            default:
                                _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TopologyNodeMoved, movingNode.Name);
                                break;
                        }
                    }

                    return true;
                }
                catch (DatabaseException databaseException)
                {
                    _logger.Fatal(databaseException, "TopologyService::MoveNode");

                    //undo changes in tree
                    movingNode.Name = oldName;
                    movingNode.Parent.RemoveChild(movingNode);
                    oldParent.AddChild(movingNode);
                }
            }

            return false;
        }

        /// <summary>
        /// Renames a node.
        /// </summary>
        /// <param name="node">The node to rename.</param>
        /// <param name="name">The new node name.</param>
        /// <param name="createAuditTrailEntry">Indicates whether an Audit Trail entry should be written.</param>
        /// <returns>True, if renamed successfully; false otherwise.</returns>
        internal bool RenameNode(IPlantNode node, string name, bool createAuditTrailEntry)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            string oldName = node.Name;
            node.Name = name;

            try
            {
                _databaseService.StructuralDatabaseLayer.UpdatePlantNode(node);

                //inform subscribers
                OnTopologyChanged();

                if (createAuditTrailEntry && _auditTrailService != null)
                {
                    string names = string.Format(CultureInfo.InvariantCulture, AuditTrailResources.OldNameAndNewName, oldName, node.Name);
                    switch (node.PlantNodeType)
                    {
                        case PlantNodeType.Configuration:
                            _auditTrailService.CreateAuditTrailEventForConfiguration(AuditTrailEventType.TopologyNodeRenamed, names, node.DeviceOrConfigurationId);
                            break;
                        case PlantNodeType.Device:
                            _auditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.TopologyNodeRenamed, names, node.DeviceOrConfigurationId);
                            break;
                        default:
                            _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TopologyNodeRenamed, names);
                            break;
                    }
                }

                return true;
            }
            catch (DatabaseException)
            {
                node.Name = oldName;
                return false;
            }
        }

        /// <summary>
        /// Creates a new node, adds it to the plant view and returns it.
        /// </summary>
        /// <param name="targetParent">The parent where to add the new node.</param>
        /// <param name="type">The type of node to create.</param>
        /// <param name="deviceOrConfigurationId">The Device or Configuration ID if type is Device or Configuration. Otherwise this parameter is ignored.</param>
        /// <param name="writeAuditTrail">Indicates whether an Audit Trail entry should be written.</param>
        /// <returns>The newly created node or null if something went wrong.</returns>
        internal IPlantNode CreateNodeAddTo(IPlantNode targetParent, PlantNodeType type, long deviceOrConfigurationId, bool writeAuditTrail)
        {
            string typeString;
            switch (type)
            {
                case PlantNodeType.Site:
                    typeString = SharedUserInterfaceResources.Str_PlantNodeTypeNewSite;
                    break;

                case PlantNodeType.Area:
                    typeString = SharedUserInterfaceResources.Str_PlantNodeTypeNewArea;
                    break;

                case PlantNodeType.ProcessCell:
                    typeString = SharedUserInterfaceResources.Str_PlantNodeTypeNewProcessCell;
                    break;

                case PlantNodeType.Unit:
                    typeString = SharedUserInterfaceResources.Str_PlantNodeTypeNewUnit;
                    break;

                default:
                    typeString = type.ToString("G");
                    break;
            }

            string newNodeName = PlantNode.CreateUniqueName(typeString, targetParent, null);

            try
            {
                IPlantNode plantNode = _databaseService.StructuralDatabaseLayer.CreatePlantNode(targetParent.DatabaseId, newNodeName, type, deviceOrConfigurationId);

                targetParent.AddChild(plantNode);

                //inform subscribers
                OnTopologyChanged();

                if (writeAuditTrail && _auditTrailService != null)
                {
                    switch (plantNode.PlantNodeType)
                    {
                        case PlantNodeType.Configuration:
                            _auditTrailService.CreateAuditTrailEventForConfiguration(AuditTrailEventType.TopologyNodeCreated, newNodeName, plantNode.DeviceOrConfigurationId);
                            break;
                        case PlantNodeType.Device:
                            _auditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.TopologyNodeCreated, newNodeName, plantNode.DeviceOrConfigurationId);
                            break;
                        default:
                            _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TopologyNodeCreated, newNodeName);
                            break;
                    }
                }

                return plantNode;
            }
            catch (DatabaseException e)
            {
                _logger.Fatal(e, "TopologyService::CreateNodeAddTo");
            }

            return null;
        }

        /// <summary>
        /// Invokes the timer to automatically refresh the topology.
        /// </summary>
        /// <param name="sender">The source of the timer.</param>
        /// <param name="e">An <see cref="T:System.Timers.ElapsedEventArgs"/> that contains the event data.</param>
        private void AutoRefreshTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            if (_autoRefreshInProgress)
            {
                return;
            }

            _autoRefreshInProgress = true;

            try
            {
                if (!_databaseService.IsDatabaseLayerAvailable)
                {
                    return;
                }

                DataTable rawPlantView = _databaseService.StructuralDatabaseLayer.RawPlantView;

                TopologyBuilder topologyBuilder = new TopologyBuilder(_databaseService, _accessControlService.Licensing);
                IPlantNode updatedRootNode;
                IList<int> userAccessRights = _accessControlService.GetUserAccessRights();
                if (userAccessRights != null)
                {
                    updatedRootNode = topologyBuilder.GetPlantViewWithAccessRights(rawPlantView, userAccessRights);
                }
                else
                {
                    updatedRootNode = topologyBuilder.GetPlantView(rawPlantView);
                }

                UpdateNodeRecursively(updatedRootNode);
            }
            finally
            {
                _autoRefreshInProgress = false;
            }
        }

        /// <summary>
        /// Update a node and its children
        /// </summary>
        /// <param name="updatedNode">The updated Node.</param>
        private void UpdateNodeRecursively(IPlantNode updatedNode)
        {
            // otherwise, deleted nodes would be recreated; update only devices and configurations, as rootNode is recreated every time
            if (updatedNode.PlantNodeType == PlantNodeType.Device ||
                updatedNode.PlantNodeType == PlantNodeType.Configuration)
            {
                IPlantNode currentNode = SearchNodeRecursively(_rootNode, n => n.DatabaseId == updatedNode.DatabaseId);

                if (currentNode != null)
                {
                    bool somethingChanged = false;
                    // update range
                    if (!Equals(currentNode.Range, updatedNode.Range))
                    {
                        currentNode.Range = updatedNode.Range;
                        somethingChanged = true;
                    }

                    // update name
                    if (!string.Equals(currentNode.Name, updatedNode.Name))
                    {
                        currentNode.Name = updatedNode.Name;
                        somethingChanged = true;
                    }

                    if (somethingChanged)
                    {
                        OnNodeChanged(new PlantNodeEventArgs(currentNode));
                    }
                }
            }

            foreach (IPlantNode updatedChild in updatedNode.Children)
            {
                UpdateNodeRecursively(updatedChild);
            }
        }

        /// <summary>
        /// Gets the node sort number related to plant node type.
        /// </summary>
        /// <param name="nodeType">Type of the node.</param>
        /// <returns>The sort number.</returns>
        private static int GetNodeSortNumber(PlantNodeType nodeType)
        {
            switch (nodeType)
            {
                case PlantNodeType.Enterprise:
                    return 0;

                case PlantNodeType.Site:
                    return 1;

                case PlantNodeType.Area:
                    return 2;

                case PlantNodeType.ProcessCell:
                    return 3;

                case PlantNodeType.Unit:
                    return 4;

                case PlantNodeType.Device:
                    return 5;

                case PlantNodeType.Configuration:
                    return 6;

                case PlantNodeType.Relationship:
                    return 7;

                default:
                    return 100;
            }
        }

        /// <summary>
        /// Does initial refresh, but only once.
        /// </summary>
        private void InitialRefresh()
        {
            if (_isInitialRefreshDone)
            {
                return;
            }
            Refresh();
            _isInitialRefreshDone = true;
        }

        /// <summary>
        /// Recursively search a node.
        /// </summary>
        /// <param name="parent">The parent node to start searching.</param>
        /// <param name="matchFunc">The function to match the node and stop searching.</param>
        /// <returns>The node or null.</returns>
        private static IPlantNode SearchNodeRecursively(IPlantNode parent, Jalvirio.Fdm.Common.BusinessEntities.Helper.Func<IPlantNode, bool> matchFunc)
        {
            if (matchFunc(parent))
            {
                return parent;
            }

            foreach (IPlantNode child in parent.Children)
            {
                IPlantNode resultNode = SearchNodeRecursively(child, matchFunc);
                if (resultNode != null)
                {
                    return resultNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches for a config node in the plant tree.
        /// </summary>
        /// <param name="parent">The parent node to start searching.</param>
        /// <param name="configuration">The configuration to search for.</param>
        /// <returns>The corresponding <see cref="IPlantNode"/>.</returns>
        private static IPlantNode SearchConfigNodeRecursively(IPlantNode parent, IBusinessEntity configuration)
        {
            return SearchNodeRecursively(parent, node => node.PlantNodeType == PlantNodeType.Configuration && node.DeviceOrConfigurationId == configuration.DatabaseId);
        }

        /// <summary>
        /// Searches for a device node in the plant tree.
        /// </summary>
        /// <param name="parent">The parent node to start searching.</param>
        /// <param name="device">The device to search for.</param>
        /// <returns>The corresponding <see cref="IPlantNode"/>.</returns>
        private static IPlantNode SearchDeviceNodeRecursively(IPlantNode parent, IBusinessEntity device)
        {
            return SearchNodeRecursively(parent, node => node.PlantNodeType == PlantNodeType.Device && node.DeviceOrConfigurationId == device.DatabaseId);
        }

        /// <summary>
        /// Determines if configuration node is available in tree.
        /// </summary>
        /// <param name="parent">The parent node to start searching.</param>
        /// <returns>True, if configuration node was found; false otherwise.</returns>
        private static bool IsConfigNodeAvailable(IPlantNode parent)
        {
            if (parent == null)
            {
                return false;
            }

            if (parent.PlantNodeType == PlantNodeType.Configuration)
            {
                return true;
            }

            foreach (IPlantNode child in parent.Children)
            {
                bool hasConfigNode = IsConfigNodeAvailable(child);
                if (hasConfigNode)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Event to raise <see cref="TopologyChanged"/>.
        /// </summary>
        private void OnTopologyChanged()
        {
            if (TopologyChanged != null)
            {
                _synchronizationContext.Send(param => TopologyChanged(this, EventArgs.Empty), null);
            }
        }

        /// <summary>
        /// Event to raise <see cref="NodeChanged"/>.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        private void OnNodeChanged(PlantNodeEventArgs e)
        {
            EventHandler<PlantNodeEventArgs> eventHandler = NodeChanged;
            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }

        /// <summary>
        /// Event to raise <see cref="NodeExpandStatusChanged"/>.
        /// </summary>
        /// <param name="plantNode">The plant node.</param>
        private void OnNodeExpandStatusChanged(IPlantNode plantNode)
        {
            PlantNodeEventArgs plantNodeEventArgs = new PlantNodeEventArgs(plantNode);
            if (NodeExpandStatusChanged != null)
            {
                _synchronizationContext.Send(param => NodeExpandStatusChanged(this, plantNodeEventArgs), null);
            }
        }

        /// <summary>
        /// Event to raise <see cref="DeletingNode"/>.
        /// </summary>
        /// <param name="progress">The progress in percent. Should be in range of [0, ..., 100].</param>
        /// <param name="guid">The Guid.</param>
        /// <param name="enableMarqueMode">if set to <c>true</c> [enable marque mode].</param>
        private void RaiseDeletingNodeEvent(int progress, Guid guid, bool enableMarqueMode)
        {
            var deletingNode = DeletingNode;
            if (deletingNode == null)
            {
                return;
            }

            var args = new ProgressEventArgs(progress, guid)
            {
                EnableMarqueMode = enableMarqueMode
            };

            _synchronizationContext.Send(param => deletingNode(this, args), null);
        }

        /// <summary>
        /// Called after <see cref="_deleteNodeHelper"/> has deleted the node.
        /// </summary>
        /// <param name="sender">The sender (<see cref="_deleteNodeHelper"/>).</param>
        /// <param name="args">The arguments.</param>
        private void OnDeleteNodeHelperNodeDeleted(object sender, PlantNodeDeletedEventArgs args)
        {
            _deleteNodeHelper.NodeDeleted -= OnDeleteNodeHelperNodeDeleted;

            var nodeDeleted = NodeDeleted;
            if (nodeDeleted != null)
            {
                nodeDeleted(this, args);
            }

            if (args.Status == PlantNodeDeletedStatus.Successful)
            {
                // inform subscribers
                OnTopologyChanged();

                if (_auditTrailService != null)
                {
                    IPeriod timeRange = _deleteNodeHelper.TimeRange;
                    string nodeName = _deleteNodeHelper.NodeName ?? string.Empty;
                    string deleteReason = _deleteNodeHelper.DeleteReason;

                    if (timeRange == null || timeRange.Range == PeriodRange.AllReferences)
                    {
                        if (string.IsNullOrEmpty(deleteReason))
                        {
                            switch (_deleteNodeHelper.NodeType)
                            {
                                case PlantNodeType.Configuration:
                                    _auditTrailService.CreateAuditTrailEventForConfiguration(AuditTrailEventType.TopologyNodeDeleted, nodeName, _deleteNodeHelper.DeviceOrConfigurationId);
                                    break;
                                case PlantNodeType.Device:
                                    _auditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.TopologyNodeDeleted, nodeName, _deleteNodeHelper.DeviceOrConfigurationId);
                                    break;
                                default:
                                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TopologyNodeDeleted, nodeName);
                                    break;
                            }
                        }
                        else
                        {
                            // there is a delte reason available
                            string fullInfo = string.Format(CultureInfo.InvariantCulture, AuditTrailResources.NodeNameAndReason, nodeName, deleteReason);
                            switch (_deleteNodeHelper.NodeType)
                            {
                                case PlantNodeType.Configuration:
                                    _auditTrailService.CreateAuditTrailEventForConfiguration(AuditTrailEventType.TopologyNodeDeletedWithReason, fullInfo, _deleteNodeHelper.DeviceOrConfigurationId);
                                    break;
                                case PlantNodeType.Device:
                                    _auditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.TopologyNodeDeletedWithReason, fullInfo, _deleteNodeHelper.DeviceOrConfigurationId);
                                    break;
                                default:
                                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TopologyNodeDeletedWithReason, fullInfo);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // there is a time range as well, write an audit trail entry with time range as well
                        if (string.IsNullOrEmpty(deleteReason))
                        {
                            string fullInfo = string.Format(CultureInfo.InvariantCulture, AuditTrailResources.StrTopologyNodeInfo, nodeName, DateTimeFormatter.DateTimeFullString(timeRange.StartTime), DateTimeFormatter.DateTimeFullString(timeRange.StopTime));
                            switch (_deleteNodeHelper.NodeType)
                            {
                                case PlantNodeType.Configuration:
                                    _auditTrailService.CreateAuditTrailEventForConfiguration(AuditTrailEventType.TopologyNodeRangeDeleted, fullInfo, _deleteNodeHelper.DeviceOrConfigurationId);
                                    break;
                                case PlantNodeType.Device:
                                    _auditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.TopologyNodeRangeDeleted, fullInfo, _deleteNodeHelper.DeviceOrConfigurationId);
                                    break;
                                default:
                                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TopologyNodeRangeDeleted, fullInfo);
                                    break;
                            }
                        }
                        else
                        {
                            // there is name, reason and date
                            string allInfo = string.Format(CultureInfo.InvariantCulture, AuditTrailResources.NodeNameRangeAndReason, nodeName, DateTimeFormatter.DateTimeFullString(timeRange.StartTime), DateTimeFormatter.DateTimeFullString(timeRange.StopTime), deleteReason);
                            switch (_deleteNodeHelper.NodeType)
                            {
                                case PlantNodeType.Configuration:
                                    _auditTrailService.CreateAuditTrailEventForConfiguration(AuditTrailEventType.TopologyNodeRangeDeletedWithReason, allInfo, _deleteNodeHelper.DeviceOrConfigurationId);
                                    break;
                                case PlantNodeType.Device:
                                    _auditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.TopologyNodeRangeDeletedWithReason, allInfo, _deleteNodeHelper.DeviceOrConfigurationId);
                                    break;
                                default:
                                    _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.TopologyNodeRangeDeletedWithReason, allInfo);
                                    break;
                            }
                        }
                    }

                }
            }

            RaiseDeletingNodeEvent(100, _deleteNodeProgressGuid, false);
            _deleteNodeHelper = null;
        }

        /// <summary>
        /// Called after the database service has changed it's connection settings.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event data.</param>
        private void OnDatabaseServiceConnectionSettingSaved(object sender, EventArgs e)
        {
            try
            {
                Refresh();
            }
            catch (DatabaseException exception)
            {
                _logger.Fatal(exception, "TopologyService::OnDatabaseServiceConnectionSettingChanged");
            }
        }

        /// <summary>
        /// Called when the current active user has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event data.</param>
        private void OnUserChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        #region Dispose pattern

        /// <summary>
        /// Disposes the topology service and frees all unmanaged resources it holds.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs the tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">Determines if managed objects and properties have to be disposed, too.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _databaseService.ConnectionSettingSaved -= OnDatabaseServiceConnectionSettingSaved;
                if (_accessControlService != null)
                {
                    _accessControlService.UserChanged -= OnUserChanged;
                }
                _autoRefreshTimer.Stop();
                _autoRefreshTimer.Dispose();
            }
        }

        #endregion Dispose pattern

        /// <summary>
        /// Helper class for deleting a plant node in a separate thread.
        /// </summary>
        /// <seealso cref="Jalvirio.Fdm.Common.Interfaces.Events.PlantNodeDeletedEventArgs" />
        private class DeleteNodeHelper
        {
            /// <summary>
            /// The node to delete from tolopogy.
            /// </summary>
            private readonly IPlantNode _node;

            /// <summary>
            /// Period to be deleted from topology.
            /// </summary>
            private readonly IPeriod _timeRange;

            /// <summary>
            /// The database service.
            /// </summary>
            private readonly IDatabaseService _databaseService;

            /// <summary>
            /// The topology service.
            /// </summary>
            private readonly ITopologyService _topologyService;

            /// <summary>
            /// The logger.
            /// </summary>
            private readonly EventLogger _logger = EventLogger.Instance;

            /// <summary>
            /// Initializes a new instance of the <see cref="DeleteNodeHelper"/> class.
            /// </summary>
            /// <param name="node">The node that should be deleted.</param>
            /// <param name="timeRange">The period to be deleted.</param>
            /// <param name="deleteReason">The delete reason.</param>
            /// <param name="databaseService">The database service.</param>
            /// <param name="topologyService">The topology service.</param>
            public DeleteNodeHelper(IPlantNode node, IPeriod timeRange, string deleteReason, IDatabaseService databaseService, ITopologyService topologyService)
            {
                _node = node;
                _databaseService = databaseService;
                _topologyService = topologyService;
                _timeRange = timeRange;
                DeleteReason = deleteReason;

                NodeName = node.Name;
                NodeType = node.PlantNodeType;
                DeviceOrConfigurationId = node.DeviceOrConfigurationId;
            }

            #region Public members

            /// <summary>
            /// Occurs after deletion of node is complete.
            /// </summary>
            public event EventHandler<PlantNodeDeletedEventArgs> NodeDeleted;

            /// <summary>
            /// Gets the node's name.
            /// </summary>
            /// <value>
            /// The node's name.
            /// </value>
            public string NodeName { get; private set; }

            /// <summary>
            /// Gets the type of the node.
            /// </summary>
            /// <value>
            /// The type of the node.
            /// </value>
            public PlantNodeType NodeType { get; private set; }

            /// <summary>
            /// Gets the Device or Configuration ID.
            /// </summary>
            /// <value>
            /// The Device or Configuration ID.
            /// </value>
            public long DeviceOrConfigurationId { get; private set; }

            public IPeriod TimeRange { get { return _timeRange; } }

            public string DeleteReason { get; private set; }

            /// <summary>
            /// Recursively deletes the node related to the database service's <see cref="IStructuralDatabaseLayer"/>.
            /// </summary>
            public void DeleteNodeRecursive()
            {
                try
                {
                    DeleteNodeRec(_node, _timeRange);
                    UpdateNodeRange(_node); // must be called AFTER recursively deleting devices and configurations

                    if (_timeRange == null || _timeRange.Range == PeriodRange.AllReferences) // remove also the node from tree
                    {
                        _node.Parent.RemoveChild(_node);
                    }
                    else
                    {
                        // if it is a range, rebuild the topology
                        _topologyService.Refresh();
                    }
                    
                    Result = true;
                }
                catch (DatabaseException e)
                {
                    _logger.Fatal(e, "TopologyService::RemoveNode");

                    Result = false;
                }
                finally
                {
                    var nodeDeleted = NodeDeleted;
                    if (nodeDeleted != null)
                    {
                        // inform subscribers
                        var deletedEventArgs = new PlantNodeDeletedEventArgs { Status = Result ? PlantNodeDeletedStatus.Successful : PlantNodeDeletedStatus.ErrorOccured };
                        nodeDeleted(this, deletedEventArgs);
                    }
                }
            }

            /// <summary>
            /// Updates the node's range from its configurations and devices.
            /// </summary>
            /// <param name="node">The node.</param>
            private void UpdateNodeRange(IPlantNode node)
            {
                if (node == null)
                {
                    return;
                }

                _databaseService.StructuralDatabaseLayer.UpdateConfigurationRange(node.DeviceOrConfigurationId);
            }

            #endregion

            #region Private members

            /// <summary>
            /// Gets a value indicating whether no database error occurred during node deletion.
            /// </summary>
            private bool Result { get; set; }

            /// <summary>
            /// Recursively deletes all children and the node itself.
            /// </summary>
            /// <param name="node">The node.</param>
            /// <param name="timeRange">Period to remove.</param>
            private void DeleteNodeRec(IPlantNode node, IPeriod timeRange)
            {
                if (node == null)
                {
                    return;
                }

                foreach (IPlantNode child in node.Children)
                {
                    DeleteNodeRec(child, timeRange);
                }

                switch (node.PlantNodeType)
                {
                    // A complete (!) configuration or device is removed (including the configuration or device tables themselves)
                    case PlantNodeType.Configuration:
                        if (timeRange == null || timeRange.Range == PeriodRange.AllReferences)
                        {
                            _databaseService.StructuralDatabaseLayer.DeleteConfiguration(node.DeviceOrConfigurationId);
                        }
                        else
                        {
                            DatabaseResult<IConfiguration> configuration = _databaseService.StructuralDatabaseLayer.GetConfiguration(node.DeviceOrConfigurationId);

                            if (configuration != null && configuration.Result != null)
                            {
                                _databaseService.StructuralDatabaseLayer.DeleteConfiguration(configuration.Result, timeRange);
                            }
                        }
                        break;

                    case PlantNodeType.Device:
                        // remove all sessions and analysis jobs associated to this device first.
                        if (timeRange == null || timeRange.Range == PeriodRange.AllReferences)
                        {
                            _databaseService.AutomaticDatabaseLayer.DeleteAutomaticJobsByDevice(node.DeviceOrConfigurationId);
                            _databaseService.StructuralDatabaseLayer.DeleteDevice(node.DeviceOrConfigurationId);
                        }
                        else
                        {
                            DatabaseResult<IDevice> device = _databaseService.StructuralDatabaseLayer.GetDevice(node.DeviceOrConfigurationId);

                            if (device != null && device.Result != null)
                            {
                                _databaseService.StructuralDatabaseLayer.DeleteDevice(device.Result, timeRange);
                            }
                        }
                        break;

                    // Anything else means, that a plant topology node is removed as a whole (node + all existing children).
                    default:
                        _databaseService.StructuralDatabaseLayer.RemoveSubtree(node);
                        break;
                }
            }

            #endregion
        }
    }
}
