namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
	/// <summary>
	/// Contains all deviceEvents which will be logged.
	/// </summary>
	public enum DeviceEventType
	{
		/// <summary>
		/// No device Event;
		/// </summary>
		None			= 0,

		/// <summary>
		/// DeviceEvent.
		/// </summary>
		DeviceEvent		= 1 << 0,

		/// <summary>
		/// Logbook.
		/// </summary>
		Logbook			= 1 << 1
	}
}
