using System;

namespace Jalvirio.Diagramer.Interfaces
{
    public class TargetChangeEventArgs : EventArgs
    {
        public TargetChangeEventArgs(String name, Object value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Gets the property key
        /// </summary>
        public String Name { get; private set; }

        /// <summary>
        /// Gets the value
        /// </summary>
        public Object Value { get; private set; }
    }
}
