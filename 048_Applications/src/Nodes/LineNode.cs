/*
 * Model of a line shape whose description, name and tooltip come from the resource strings. Its
 * constructors create a node for a target, copy a node for Clone, or restore a node from
 * serialized data.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Nodes
{
    /// <summary>
    /// The model of a line shape of the drawing.
    /// </summary>
    [Serializable]
    public class LineNode : GlobalizedNodeBase
    {
        public LineNode(ITarget target)
            : base(target)
        {
        }

        /// <summary>
        /// Private, so within this class only Clone uses it; copying is left to the base
        /// constructor.
        /// </summary>
        private LineNode(LineNode orig)
            : base(orig)
        {
        }

        public LineNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string Description { get { return Strings.LineNodeDescription; } }

        /// <summary>
        /// The name is the line name text followed by a space and the node's Id, e.g. Id 5 ends in
        /// " 5".
        /// </summary>
        [GlobalizedProperty("NodeBaseNameName", "NodeBaseNameDescription", "DocumentCommonCategory", 0)]
        public override string Name { get { return string.Format("{0} {1}", Strings.LineNodeName, Id); } }

        public override string Tooltip { get { return Strings.LineNodeTooltip; } }

        public override object Clone()
        {
            return new LineNode(this);
        }
    }
}
