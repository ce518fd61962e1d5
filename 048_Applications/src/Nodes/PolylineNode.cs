/*
 * Defines a serializable polyline diagram node that adds no serialized state of its own. Its text
 * members come from resource strings. Copying goes through a private copy constructor used by
 * Clone, and serialization is handled entirely by the base class.
 */
#region Usings

using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Jalvirio.Diagramer.Interfaces; 

#endregion //Usings

namespace Jalvirio.Diagramer.Application.Nodes
{
    /// <summary>
    /// Polyline node
    /// </summary>
    [Serializable]
    public class PolylineNode : GlobalizedNodeBase
    {
        /// <summary>
        /// Initializes a new instance of the Diagramer.Nodes.Polyline class.
        /// </summary>
        public PolylineNode(ITarget target)
            : base(target)
        {
        }

        /// <summary>
        /// Initializes a new instance of the Diagramer.Nodes.Polyline class.
        /// </summary>
        /// <param name="orig">Node for copy.</param>
        private PolylineNode(PolylineNode orig)
            : base(orig)
        {
        }

        /// <summary>
        /// Deserialization constructor; the base class restores all stored state before the null
        /// check runs.
        /// </summary>
        public PolylineNode(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
        }

        /// <summary>
        /// Localized text shared by every polyline node.
        /// </summary>
        public override string Description { get { return Resources.Strings.PolylineNodeDescription; } }

        /// <summary>
        /// The attribute makes a globalizing property descriptor show this under the common
        /// document category with display order 0. The resource name is followed by the node Id, so
        /// an Id of 7 gives the resource text, a space, then 7.
        /// </summary>
        [GlobalizedProperty("NodeBaseNameName", "NodeBaseNameDescription", "DocumentCommonCategory", 0)]
        public override string Name { get { return string.Format("{0} {1}", Resources.Strings.PolylineNodeName, Id); } }
        public override string Tooltip { get { return Resources.Strings.PolylineNodeTooltip; } }

        /// <summary>
        /// Hidden from property browsing; neither the copy constructor nor GetObjectData here
        /// handles this value.
        /// </summary>
        [Browsable(false)]
        public Color Background { get; set; }

        [Browsable(false)]
        public string BackgroundImagePath { get; set; }

        /// <summary>
        /// Returns a new node built by the private copy constructor, so the base class decides what
        /// is copied.
        /// </summary>
        public override object Clone()
        {
            return new PolylineNode(this);
        }

        #region Serialization

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Only the base class writes data, which matches the deserialization constructor
            // reading nothing extra.
            base.GetObjectData(info, context);
        }

        #endregion // Serialization
    }
}
