/*
 * Event data that carries a command's previous and new enabled flag, both fixed when the object is
 * constructed.
 */
using System;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Commands
{
    public class EnabledChangedEventArgs : EventArgs
    {
        public EnabledChangedEventArgs(bool oldValue, bool newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public bool OldValue { get; private set; }
        public bool NewValue { get; private set; }
    }
}
