/*
 * Describes one detected serial device: its device info, serial port settings, client id and
 * address. Only code in the same assembly can set these properties.
 */
#region

using System;
using Jalvirio.DeviceAccess.Transport.Serial;

#endregion

namespace Jalvirio.DeviceAccess.Connection.Shared.Detection
{
    public sealed class SerialDeviceSettings
    {
        #region properties

        public IDeviceInfo Device { get; internal set; }

        public SerialBasicSettings ComPort { get; internal set; }

        public Guid ClientId { get; internal set; }

        public int Address { get; internal set; }

        #endregion

        /// <summary>
        /// Puts all four properties on one line; a null Device or ComPort prints as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Device: {0}, ComPort: {1}, ClientId: {2}, Address: {3}", Device, ComPort,
                                 ClientId, Address);
        }
    }
}
