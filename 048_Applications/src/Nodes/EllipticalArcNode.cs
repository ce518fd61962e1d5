/*
 * Models an elliptical arc shape. Its state, change events and property grid behaviour come from
 * GlobalizedNodeBase, and this class supplies only the localized description, name and tooltip.
 * Clone copies through the private constructor, so the copy gets a new Uuid and Id 0.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Nodes
{
    /// <summary>
    /// The model of a elliptical arc shape of the drawing.
    /// </summary>
    [Serializable]
    public class EllipticalArcNode : GlobalizedNodeBase
    {
        public EllipticalArcNode(ITarget target)
            : base(target)
        {
        }

        private EllipticalArcNode(EllipticalArcNode orig)
            : base(orig)
        {
        }

        public EllipticalArcNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string Description { get { return Strings.EllipticalArcNodeDescription; } }

        /// <summary>
        /// The displayed name is the localized arc name followed by Id, so Id 7 gives that name
        /// followed by 7; display order 0 lists it first.
        /// </summary>
        [GlobalizedProperty("NodeBaseNameName", "NodeBaseNameDescription", "DocumentCommonCategory", 0)]
        public override string Name { get { return string.Format("{0} {1}", Strings.EllipticalArcNodeName, Id); } }

        public override string Tooltip { get { return Strings.EllipticalArcNodeTooltip; } }

        public override object Clone()
        {
            return new EllipticalArcNode(this);
        }
    }
}
