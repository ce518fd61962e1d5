using System;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
    /// <summary>
    /// Wertekanalstruktur.
    /// </summary>
    public interface IDeviceAnalogChannel: IDeviceChannel
    {
        /// <summary>
        /// Nachkommastellenanzeige.
        /// </summary>
        UInt16 CommaDigits { get; }
    }
}
