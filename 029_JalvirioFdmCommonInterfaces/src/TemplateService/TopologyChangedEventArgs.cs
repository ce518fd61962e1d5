using System;

namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
    /// <summary>
    /// Contains data from Topology
    /// </summary>
    public class TopologyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TopologyChangedEventArgs"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nodeName">Name of the node.</param>
        /// <param name="reason">The reason.</param>
        public TopologyChangedEventArgs(ITemplateNode node, string nodeName, TopologyChangeReason reason)
        {
            Node = node;
            NodeName = nodeName;
            Reason = reason;
        }

        /// <summary>
        /// Gets the node.
        /// </summary>
        /// <value>The node.</value>
        public ITemplateNode Node { get; private set; }

        /// <summary>
        /// Gets the name of the node.
        /// </summary>
        /// <value>The name of the node.</value>
        public string NodeName { get; private set; }

        /// <summary>
        /// Gets the reason.
        /// </summary>
        /// <value>The reason.</value>
        public TopologyChangeReason Reason { get; private set; }
    }
}
