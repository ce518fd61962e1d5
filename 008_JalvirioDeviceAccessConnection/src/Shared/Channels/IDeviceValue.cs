using System;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
    /// <summary>
    /// Basiswertestruktur eines Wertes.
    /// </summary>
    public interface IDeviceValue : ICloneable, IFastSerializer
    {
        /// <summary>
        /// Zeitstempel UTC.
        /// </summary>
        DateTime TimeStamp { get; }

        /// <summary>
        /// Zeitstempel UTC Offset.
        /// </summary>
        TimeSpan TimeUTCOffset { get; }

        /// <summary>
        /// Kanalnummer.
        /// </summary>
        UInt16 ChannelNr { get; }

        /// <summary>
        /// 25 Stunden-Zähler.
        /// </summary>
        bool IsHour25 { get; }
    }
}
