/*
 * Models an ellipse shape. GlobalizedNodeBase holds its position, size, colours and text, and this
 * class adds only the localized description, name and tooltip. Clone goes through the private copy
 * constructor, which copies the base fields but not Id or Uuid.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Nodes
{
    /// <summary>
    /// The model of a ellipse shape of the drawing.
    /// </summary>
    [Serializable]
    public class EllipseNode : GlobalizedNodeBase
    {
        public EllipseNode(ITarget target)
            : base(target)
        {
        }

        private EllipseNode(EllipseNode orig)
            : base(orig)
        {
        }

        public EllipseNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string Description { get { return Strings.EllipseNodeDescription; } }

        /// <summary>
        /// Joins the localized shape name with Id, so Id 3 gives that name followed by 3; display
        /// order 0 places it first in the property grid.
        /// </summary>
        [GlobalizedProperty("NodeBaseNameName", "NodeBaseNameDescription", "DocumentCommonCategory", 0)]
        public override string Name { get { return string.Format("{0} {1}", Strings.EllipseNodeName, Id); } }

        public override string Tooltip { get { return Strings.EllipseNodeTooltip; } }

        public override object Clone()
        {
            return new EllipseNode(this);
        }
    }
}
