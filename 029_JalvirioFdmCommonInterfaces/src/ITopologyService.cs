using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using System;

namespace Jalvirio.Fdm.Common.Interfaces
{
  /// <summary>
  ///   Topology service, manages logical plant hierarchy in FDM
  /// </summary>
  public interface ITopologyService : IServiceBase, IDisposable
  {
    /// <summary>
    ///   Hierarchy change event, FDM DataManager sents this to clients.
    /// </summary>
    event EventHandler<EventArgs> TopologyChanged;

    /// <summary>
    ///   Deleting node event
    /// </summary>
    event EventHandler<ProgressEventArgs> DeletingNode;

    /// <summary>
    ///   Node has been deleted.
    /// </summary>
    event EventHandler<PlantNodeDeletedEventArgs> NodeDeleted;

    /// <summary>
    /// Node expand status has changed event
    /// </summary>
    event EventHandler<PlantNodeEventArgs> NodeExpandStatusChanged;

    /// <summary>
    ///   Node has been changed.
    /// </summary>
    event EventHandler<PlantNodeEventArgs> NodeChanged;

    /// <summary>
    ///   Returns root node of the topology.
    /// </summary>
    IPlantNode RootNode { get; }

    /// <summary>
    /// Indicates whether topology is ready and can be used.
    /// </summary>
    bool IsDataAvailable { get; }

    /// <summary>
    ///   Refreshes the hierarchy information
    /// </summary>
    /// <returns>True if successful</returns>
    bool Refresh();

    /// <summary>
    ///   Determines whether certain type if allowed for specified node.
    /// </summary>
    /// <param name="childType">The type of plant node.</param>
    /// <param name="parentType">Type of plant node.</param>
    /// <returns><c>true</c> if type is allowed; otherwise, <c>false</c>.</returns>
    bool IsChildTypeAllowed(PlantNodeType childType, PlantNodeType parentType);

    /// <summary>
    /// Checks if movingNode can be added as a child to the specified parent
    /// </summary>
    /// <param name="movingNode">The node which is going to be moved</param>
    /// <param name="targetParent">The target parent for the moving node</param>
    /// <returns>True if movingNode can be added as a child to the targetParent</returns>
    bool CanMoveNode(IPlantNode movingNode, IPlantNode targetParent);

    /// <summary>
    /// Moves the node to a new place in the logical structure
    /// </summary>
    /// <param name="movingNode">The node which is going to be moved</param>
    /// <param name="targetParent">The target parent for the moving node</param>
    /// <returns>True if moving has succeeded</returns>
    bool MoveNode(IPlantNode movingNode, IPlantNode targetParent);

    /// <summary>
    /// Renames a node
    /// </summary>
    /// <param name="node">Node to rename</param>
    /// <param name="name">New name for the node</param>
    /// <returns>True if operation succeeds</returns>
    bool RenameNode(IPlantNode node, string name);

    ///<summary>
    /// creates a new node with PlantNodeType type and name of node
    ///</summary>
    ///<param name="targetParent">target parent to whom new plant node will be added</param>
    ///<param name="type">type of node</param>
    ///<param name="deviceOrConfigurationId">Id of the configuration or device</param>
    ///<returns></returns>
    IPlantNode CreateNodeAddTo(IPlantNode targetParent, PlantNodeType type, long deviceOrConfigurationId);

    /// <summary>
    /// Removes a node and all its children from the logical structure
    /// </summary>
    /// <param name="node">Node to remove</param>
    /// <returns>True if the operation succeeded</returns>
    bool RemoveNode(IPlantNode node);

    /// <summary>
    /// Deletes node and all its data, if data belongs to timerange
    /// if node type is not device and data history is in effect
    /// data is deleted in that way that time ranges are updated and
    /// data which belongs to timerange of the device is not modified.
    /// </summary>
    /// <param name="node">Node to remove</param>
    /// <param name="timeRange">Time range on which node data has to be deleted</param>
    /// <param name="deleteReason">Reason to remove data</param>
    /// <returns>True if the operation succeeded</returns>
    bool RemoveNode(IPlantNode node, IPeriod timeRange, string deleteReason = null);

    /// <summary>
    /// Imports the plant hierarchy (devices, configurations)
    /// </summary>
    /// <param name="fileName">File name which has needed data</param>
    IImportMessenger AddImportedTopology(string fileName);

    /// <summary>
    /// Checks if specified node has any children
    /// </summary>
    /// <param name="node">Node to check for children</param>
    /// <returns>The calling node has children</returns>
    bool HasChildren(IPlantNode node);

    /// <summary>
    /// Gets device if the specifed node is of type device
    /// </summary>
    /// <param name="node">node to get the device from</param>
    /// <returns>device if the specifed node is of type device, else null</returns>
    IDevice GetDevice(IPlantNode node);

    /// <summary>
    /// If the specified node is of type Device, the device is updated
    /// </summary>
    /// <param name="device">device which will be updated if exists</param>
    /// <returns>true if the specifed node is of type device and is updated successfuly</returns>
    bool UpdateDevice(IDevice device);

    /// <summary>
    /// Find node by specified configuration
    /// </summary>
    /// <param name="configuration"> configuration </param>
    /// <returns> IPlantNode if node by specified configuraation exists</returns>
    IPlantNode GetConfigurationNode(IConfiguration configuration);

    /// <summary>
    /// Find node by specified device
    /// </summary>
    /// <param name="device"> device </param>
    /// <returns> IPlantNode if node by specified device exists</returns>
    IPlantNode GetDeviceNode(IDevice device);

    /// <summary>
    /// return full device name withb configuration name,
    /// example: device name : configuration name
    /// </summary>
    /// <param name="configurationNode"> node of type configuraiton</param>
    /// <returns> full device name </returns>
    string GetDeviceNodeName(IPlantNode configurationNode);

    /// <summary>
    /// return full device name withb configuration name,
    /// example: device name : configuration name
    /// </summary>
    /// <param name="configurationNode"> node of type configuraiton</param>
    /// <param name="appendConfigurationNameIfNecessary">Configuration Namt will be added only if more than one configuration exist</param>
    /// <returns> full device name </returns>
    string GetDeviceNodeName(IPlantNode configurationNode, bool appendConfigurationNameIfNecessary);

    /// <summary>
    /// Get expand status of device node
    /// </summary>
    /// <param name="plantNode"></param>
    /// <returns></returns>
    bool GetNodeExpandedStatus(IPlantNode plantNode);

    /// <summary>
    /// change expand status of node in table PlantNode
    /// </summary>
    /// <param name="plantNode"> node which expand status was changed </param>
    void SaveNodeExpandedStatus(IPlantNode plantNode);

    /// <summary>
    /// Returns a bool value which indicates whether a node exists
    /// </summary>
    /// <param name="node">The node with which a search will be performed</param>
    /// <returns>true if the node is found; otherwise, <c>false</c>.</returns>
    bool ExistsNode(IPlantNode node);
  }
}
