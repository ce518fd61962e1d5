using System;

namespace Jalvirio.Diagramer.Application.View.Targets
{
    /// <summary>
    /// Raised when the input of the target settings changes; tells whether the input is invalid.
    /// </summary>
    public class InputChangedEventArgs : EventArgs
    {
        public InputChangedEventArgs(bool isDirty)
        {
            IsDirty = isDirty;
        }

        public bool IsDirty { get; private set; }
    }
}
