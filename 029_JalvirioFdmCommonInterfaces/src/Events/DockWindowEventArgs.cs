using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// The event arguments class passed for dock window related events.
    /// </summary>
    public class DockWindowEventArgs : EventArgs
    {
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="eventTypes">The type of dock window event.</param>
		/// <param name="isForced">A flag indicating wether the event is a forced event.</param>
		public DockWindowEventArgs(DockWindowEventTypes eventTypes, bool isForced)
		{
			DockWindowEvent = eventTypes;
			IsForced = isForced;
			AllowEvent = true; // implicitly allow all events
		}

		/// <summary>
		/// A boolean indicating if the event should be allowed.
		/// </summary>
		public bool AllowEvent { get; set; }

		/// <summary>
		/// A boolean indicating if the event is enforced.
		/// Use with caution since the intended behavior of the dialog
		/// window is compromised if set to true.
		/// </summary>
		public bool IsForced { get; private set; }

		/// <summary>
		/// The type of dock window event.
		/// </summary>
		public DockWindowEventTypes DockWindowEvent { get; private set; }
	}
}
