/*
 * Event data carrying a deletion status that can be set.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    public class PlantNodeDeletedEventArgs : EventArgs
    {
        public PlantNodeDeletedStatus Status { get; set; }
    }
}
