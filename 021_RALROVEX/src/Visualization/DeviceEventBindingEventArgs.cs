using System;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// Extends the EventArgs class so that it also contains an EventBinding for the Live Data Transmitter.
    /// This is needed for custom alarm / event hierarchy implementation
    /// </summary>
    public class DeviceEventBindingEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the event binding.
        /// </summary>
        public EventBinding2 EventBinding { get; set; }
    }
}
