using System;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    /// <summary>
    /// Event argument class for <see cref="IReadOutDataUserInterface.ReadOutData"/> event.
    /// </summary>
    public class ReadOutDataEventArgs : EventArgs
    {
        /// <summary>
        /// The selected context menu entry, which triggered the execution of the event.
        /// </summary>
        public ReadOutDataEntry MenuEntry { get; set; }
    }
}
