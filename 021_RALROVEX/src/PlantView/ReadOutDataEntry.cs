namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
	/// <summary>
	/// Contains the sources the device information was read out from.
	/// </summary>
	public enum ReadOutDataEntry
	{
		/// <summary>
		/// Default value. No information available.
		/// </summary>
		None = 0,

		/// <summary>
		/// The device information was readout from memory card.
		/// </summary>
		MemoryCard = 1,

		/// <summary>
		/// The device information was readout from device memory.
		/// </summary>
		DeviceMemory = 2
	}
}
