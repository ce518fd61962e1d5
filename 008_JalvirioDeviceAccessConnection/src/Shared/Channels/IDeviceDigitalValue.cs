using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
    /// <summary>
    /// Wertestruktur.
    /// </summary>
	public interface IDeviceDigitalValue: IDeviceValue
	{
        /// <summary>
        /// Wert.
        /// </summary>
        bool Value { get; }
	}
}
