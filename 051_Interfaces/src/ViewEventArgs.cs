/*
 * Event arguments with no data of their own, used for view events.
 */
using System;

namespace Jalvirio.Diagramer.Interfaces
{
    public class ViewEventArgs : EventArgs
    {
        public ViewEventArgs()
        {
        }
    }
}
