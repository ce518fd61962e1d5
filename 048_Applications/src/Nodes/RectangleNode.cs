/*
 * Model of a rectangle shape whose texts come from the resource strings. Its constructors create a
 * node for a target, copy a node for Clone, or restore a node from serialized data.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Nodes
{
    /// <summary>
    /// The model of a rectangle shape of the drawing.
    /// </summary>
    [Serializable]
    public class RectangleNode : GlobalizedNodeBase
    {
        public RectangleNode(ITarget target)
            : base(target)
        {
        }

        /// <summary>
        /// Private copy constructor; within this class only Clone calls it, and the base does the
        /// copying.
        /// </summary>
        private RectangleNode(RectangleNode orig)
            : base(orig)
        {
        }

        public RectangleNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string Description { get { return Strings.RectangleNodeDescription; } }

        /// <summary>
        /// The displayed name joins the rectangle name text and the Id with a space, so Id 3 ends
        /// in " 3".
        /// </summary>
        [GlobalizedProperty("NodeBaseNameName", "NodeBaseNameDescription", "DocumentCommonCategory", 0)]
        public override string Name { get { return string.Format("{0} {1}", Strings.RectangleNodeName, Id); } }

        public override string Tooltip { get { return Strings.RectangleNodeTooltip; } }

        public override object Clone()
        {
            return new RectangleNode(this);
        }
    }
}
