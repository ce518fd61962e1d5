/*
 * Lists connection states with fixed integer values from 0 to 42. The numbers, not the names, are
 * what get written. Two pairs of names share a value, so converting such a value back to text may
 * give either name.
 */
namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// Additional information about the state of a server or device connection (written as Int32).
	/// </summary>
	public enum ConnectInfoKeys
	{
		Ok = 0,
		/// <summary>
		/// Equals Ok (0), which is also what an unset field holds.
		/// </summary>
		Connected = Ok,
		NoInfo = 1,
		/// <summary>
		/// Equals NoInfo (1), not Ok, so a NoError state does not compare equal to Ok.
		/// </summary>
		NoError = NoInfo,
		Error = 2,
		Timeout = 3,
		Reconnecting = 4,
		CouldNotConnect = 5,
		ServerRefused = 6,
		NoSuchHost = 7,
		BadServerAddress = 8,
		DeviceNotResponding = 9,
		Com_port_in_use = 10,
		Com_port_missing = 11,
		Access_denied = 12,
		Device_disconnected = 13,
		Device_not_supported = 14,
		Unknown_device = 15,
		Invalid_argument = 16,
		No_response_but_sonde_found = 17,
		No_response_response = 18,
		No_sonde_or_sensor_found = 19,
		/// <summary>
		/// Value 20; default(ConnectInfoKeys) is Ok (0), not this member.
		/// </summary>
		Default = 20,
		/// <summary>
		/// Value 21, distinct from Ok, so Success and Ok compare unequal.
		/// </summary>
		Success = 21,
		UnexpectedError = 22,
		DeviceConnectionError = 23,
		InvalidIpAddress = 24,
		HostNotFound = 25,
		NetworkMiddlewareError = 26,
		PingTimeout = 27,
		UnknownServiceDataSource = 28,
		NotSupportedServiceDataSource = 29,
		ConnectionAlreadyOpened = 30,
		DeviceCommunicationPortError = 31,
		NetworkAccessError = 32,
		ServerNotFound = 33,
		HardwareLinkError = 34,
		ConnectionBroken = 35,
		DeviceBrowsingError = 36,
		ServerRestart = 37,
		ServerOpenConnectionSucceeded = 38,
		ServerDataSync = 39,
		DeviceOpenConnectionSucceeded = 40,
		DeviceCloseConnectionSucceeded = 41,
		DeviceDataStateSuccess = 42
	}
}
