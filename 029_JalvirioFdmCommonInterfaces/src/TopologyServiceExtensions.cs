/*
 * Finds the display name of a live device by searching the plant topology for a device node with
 * the same database id. If no node matches, the device's own name is used.
 */
namespace Jalvirio.Fdm.Common.Interfaces
{
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.LiveDataInterfaces;

    public static class TopologyServiceExtensions
    {
        /// <summary>
        /// With no topology service, or with no match, liveDevice.Name is returned. The search
        /// starts at the root's children, so the root node itself is never matched.
        /// </summary>
        public static string GetDeviceName(this ITopologyService topologyService, ILiveDevice liveDevice)
        {
            if (topologyService == null)
            {
                return liveDevice.Name;
            }

            foreach (var child in topologyService.RootNode.Children)
            {
                var name = GetDeviceName(child, liveDevice);
                if (name != null)
                {
                    return name;
                }
            }

            return liveDevice.Name;
        }

        /// <summary>
        /// Depth-first, pre-order search: a device node is checked before its children, and devices
        /// that don't match are still searched below. The first match wins, and null means none was
        /// found. For example, a match under the root's second child is reached only after the
        /// whole first subtree has been searched.
        /// </summary>
        private static string GetDeviceName(IPlantNode rootNode, ILiveDevice liveDevice)
        {
            if (rootNode.PlantNodeType == PlantNodeType.Device)
            {
                if (rootNode.DeviceOrConfigurationId == liveDevice.DatabaseId)
                {
                    return rootNode.Name;
                }
            }

            foreach (var node in rootNode.Children)
            {
                var name = GetDeviceName(node, liveDevice);
                if (name != null)
                {
                    return name;
                }
            }

            return null;
        }
    }
}
