/*
 * Model of a group shape whose texts come from the resource strings. Its three constructors build
 * a node for a target, copy an existing node for Clone, and rebuild a node from serialized data.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Nodes
{
    /// <summary>
    /// The model of a group shape of the drawing.
    /// </summary>
    [Serializable]
    public class GroupNode : GlobalizedNodeBase
    {
        public GroupNode(ITarget target)
            : base(target)
        {
        }

        /// <summary>
        /// Reached only through Clone; the base copy constructor does the copying.
        /// </summary>
        private GroupNode(GroupNode orig)
            : base(orig)
        {
        }

        public GroupNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string Description { get { return Strings.GroupNodeDescription; } }

        /// <summary>
        /// For Id 12 the name is the group name text, a space and 12.
        /// </summary>
        [GlobalizedProperty("NodeBaseNameName", "NodeBaseNameDescription", "DocumentCommonCategory", 0)]
        public override string Name { get { return string.Format("{0} {1}", Strings.GroupNodeName, Id); } }

        public override string Tooltip { get { return Strings.GroupNodeTooltip; } }

        public override object Clone()
        {
            return new GroupNode(this);
        }
    }
}
