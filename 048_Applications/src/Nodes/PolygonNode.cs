/*
 * Model of a polygon shape with localized description, name and tooltip. It can be created for a
 * target, cloned through the private copy constructor, or restored by serialization.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Nodes
{
    /// <summary>
    /// The model of a polygon shape of the drawing.
    /// </summary>
    [Serializable]
    public class PolygonNode : GlobalizedNodeBase
    {
        public PolygonNode(ITarget target)
            : base(target)
        {
        }

        /// <summary>
        /// Used by Clone; the base constructor copies the state of orig.
        /// </summary>
        private PolygonNode(PolygonNode orig)
            : base(orig)
        {
        }

        /// <summary>
        /// Called when a serialized polygon is read back; the base reads the stored values from
        /// info.
        /// </summary>
        public PolygonNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override string Description { get { return Strings.PolygonNodeDescription; } }

        [GlobalizedProperty("NodeBaseNameName", "NodeBaseNameDescription", "DocumentCommonCategory", 0)]
        public override string Name { get { return string.Format("{0} {1}", Strings.PolygonNodeName, Id); } }

        public override string Tooltip { get { return Strings.PolygonNodeTooltip; } }

        public override object Clone()
        {
            return new PolygonNode(this);
        }
    }
}
