using System;

namespace Jalvirio.Diagramer.Interfaces
{
    public class ModelEventArgs : EventArgs
    {
        public ModelEventArgs()
        {
        }

        public ModelEventArgs(ModelPropertyKeys key, object value)
        {
            Key     = key;
            Value   = value;
        }

        /// <summary>
        /// Gets the property key
        /// </summary>
        public ModelPropertyKeys Key { get; private set; }

        /// <summary>
        /// Gets the value
        /// </summary>
        public object Value { get; private set; }
    }
}
