using System;
using System.Drawing;

namespace Jalvirio.Diagramer.Interfaces
{
    public class NodePropertyChangeArgs : EventArgs
    {
        public NodePropertyChangeArgs(NodePropertyChangeKeys key, Guid uuid, Single value)
        {
            this.Uuid  = uuid;
            this.Key   = key;
            this.Float = value;
        }

        public NodePropertyChangeArgs(NodePropertyChangeKeys key, Guid uuid, Color color)
        {
            this.Uuid  = uuid;
            this.Key   = key;
            this.Color = color;
        }

        public NodePropertyChangeArgs(NodePropertyChangeKeys key, Guid uuid, Int32 value)
        {
            this.Uuid     = uuid;
            this.Key      = key;
            this.Integer  = value;
        }

        public NodePropertyChangeArgs(NodePropertyChangeKeys key, Guid uuid, String value)
        {
            this.Uuid    = uuid;
            this.Key     = key;
            this.String  = value;
        }

        public NodePropertyChangeArgs(NodePropertyChangeKeys key, Guid uuid, Boolean value)
        {
            this.Uuid  = uuid;
            this.Key   = key;
            this.Bool  = value;
        }

        /// <summary>
        /// Gets or sets the property key
        /// </summary>
        public NodePropertyChangeKeys Key { get; set; }

        /// <summary>
        /// Gets the node Uuid
        /// </summary>
        public Guid Uuid { get; private set; }

        /// <summary>
        /// Gets the string value of the property
        /// </summary>
        public String String { get; private set; }

        /// <summary>
        /// Gets the int value of the property
        /// </summary>
        public Int32 Integer { get; private set; }

        /// <summary>
        /// Gets the float value of the property
        /// </summary>
        public Single Float { get; private set; }

        /// <summary>
        /// Gets the bool value of the property
        /// </summary>
        public Boolean Bool { get; private set; }

        /// <summary>
        /// Gets the Color value of the property
        /// </summary>
        public Color Color { get; private set; }
    }
}
