namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
	/// <summary>
	/// Event Binding Status
	/// </summary>
	public enum EventBindingStatus
	{
		/// <summary>
		/// None.
		/// </summary>
		None				= 0,

		/// <summary>
		/// IsSavedLater.
		/// </summary>
		IsSavedLater		= 1
	}
}
