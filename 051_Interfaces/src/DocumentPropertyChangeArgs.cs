using System;

namespace Jalvirio.Diagramer.Interfaces
{
    public class DocumentPropertyChangeArgs: EventArgs
    {
        public DocumentPropertyChangeArgs(DocumentPropertyChangeKeys key, String value)
        {
            this.Key     = key;
            this.String  = value;
        }

        public DocumentPropertyChangeArgs(DocumentPropertyChangeKeys key, Boolean value)
        {
            this.Key      = key;
            this.Boolean  = value;
        }

        public DocumentPropertyChangeArgs(DocumentPropertyChangeKeys key, int value)
        {
            this.Key      = key;
            this.Integer  = value;
        }

        /// <summary>
        /// Gets the property key
        /// </summary>
        public DocumentPropertyChangeKeys Key { get; private set; }

        /// <summary>
        /// Gets the string value of the property
        /// </summary>
        public String String { get; private set; }

        /// <summary>
        /// Gets the bool value of the property
        /// </summary>
        public Boolean Boolean { get; private set; }

        /// <summary>
        /// Gets the int value of the property
        /// </summary>
        public Int32 Integer { get; private set; }
    }
}
