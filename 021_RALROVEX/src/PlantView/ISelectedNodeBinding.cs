namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
	/// <summary>
	/// A property Interface for selected devices and channels.
	/// </summary>
	public interface ISelectedNodeBinding
	{
		/// <summary>
		/// Gets the device name of the device or channel.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the Type name of the device or channel.
		/// </summary>
		string DeviceType { get; }

		/// <summary>
		/// Gets the Start time of the monitored device.
		/// </summary>
		string StartTime { get; }

		/// <summary>
		/// Gets the Stop time of the monitored device.
		/// </summary>
		string StopTime { get; }

		/// <summary>
		/// Gets the Serialnumber of the device or channel.
		/// </summary>
		string SerialNumber { get; }
	}
}
