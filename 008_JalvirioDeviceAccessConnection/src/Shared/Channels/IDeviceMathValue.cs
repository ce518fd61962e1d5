using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
    /// <summary>
    /// Wertestruktur.
    /// </summary>
    public interface IDeviceMathValue : IDeviceValue
    {
        /// <summary>
        /// Wert.
        /// </summary>
        float Value { get; }
    }
}
