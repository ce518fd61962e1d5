/*
 * Shifts UTC timestamps into device time by adding Offset, but only for device types that
 * DeviceSupportsUtc accepts; that choice is fixed once from the device given to the constructor.
 */
using System;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    public class UtcConverter
    {
        private readonly bool _utcIsSupported;

        public UtcConverter(IDevice device)
        {
            _utcIsSupported = DeviceSupportsUtc(device.DeviceType);
        }

        /// <summary>
        /// Only the three listed types return true; any other value, including enum members added
        /// later, returns false.
        /// </summary>
        public static bool DeviceSupportsUtc(DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.FidoRoll:
                case DeviceType.ManualRoll:
                case DeviceType.RadarFlex:
                    return true;

                default:
                    return false;
            }
        }

        public TimeSpan Offset { get; private set; }

        public bool OffsetIsNotZero => Offset != TimeSpan.Zero;

        public DateTime UtcToDeviceTime(DateTime utcTimestamp)
        {
            if (!_utcIsSupported)
            {
                // Unsupported devices get the timestamp back unchanged, whatever Offset holds.
                return utcTimestamp;
            }
            return utcTimestamp + Offset;
        }
    }
}
