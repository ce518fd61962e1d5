using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces
{
  public interface IPlantNode: System.Runtime.Serialization.ISerializable
  {
    int DatabaseId { get; set; }

    string Name { get; set; }

    bool CanSee { get; set; }

    IPeriod Range { get; set; }

    /// <summary>
    /// Id of the device or configuration (only used for Device and Configuration plant nodes)
    /// </summary>
    long DeviceOrConfigurationId { get; set; }

    /// <summary>
    /// Type of this plant node see <see cref="PlantNodeType"/>.
    /// </summary>
    /// <seealso cref="PlantNodeType"/>
    PlantNodeType PlantNodeType { get; set; }

    /// <summary>
    /// Parent node of this plant node.
    /// </summary>
    IPlantNode Parent { get; set; }

    /// <summary>
    /// list of all children of this plant node
    /// </summary>
    IList<IPlantNode> Children { get; }

    AccessLevel Access { get; set; }

    /// <summary>
    /// Adds a child node
    /// </summary>
    /// <param name="child">Elemnt to add</param>
    void AddChild(IPlantNode child);

    /// <summary>
    /// Removes a child node
    /// </summary>
    /// <param name="child">Element to remove</param>
    void RemoveChild(IPlantNode child);

    /// <summary>
    /// Finds node which satisfies the given predicate
    /// </summary>
    /// <param name="predicate">The predicate method</param>
    /// <returns>The found node, else null</returns>
    IPlantNode Find(System.Predicate<IPlantNode> predicate);

    bool IsExpanded { get; set; }
  }
}
