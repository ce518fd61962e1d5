using System;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
    /// <summary>
    /// Wertekanalstruktur.
    /// </summary>
    public interface IDeviceChannel : ICloneable, IFastSerializer
    {
        /// <summary>
        /// Physikalische Einheit.
        /// </summary>
        string Unit { get; }

        /// <summary>
        /// Kanalname.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Kanalnummer.
        /// </summary>
        UInt16 Number { get; }

        /// <summary>
        /// Kanalaktiv.
        /// </summary>
        bool Activ { get; }
	}
}
