namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// The device types of the live data library.
	/// </summary>
	public enum DeviceTypes
	{
		Unknown = 0,
		PhysicalDevice = 1,
		ServicePort05 = 0x05,
		LogicalDevice08 = 0x08,
		LogicalDevice0B = 0x0B,
		LogicalDevice0C = 0x0C,
		PC10F = 0x10,
		PC16F = 0x11,
		CP15M = 0x12,
		CP18M = 0x13,
		CP20M = 0x14,
		DataGate = 0x15,
		DataLogger = 0x16,
		PressureConverter = 0x17,
		Rfx400 = 0x18,
		Rx30 = 0x19,
		Ec30 = 0x1A,
		Air6A = 0x1B,
		Urr = 0x1C
	}
}
