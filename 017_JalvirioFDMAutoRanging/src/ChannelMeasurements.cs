/*
 * Pairs a configured channel with its device channel and the measurements gathered for it;
 * ConfigurationData creates exactly one of the two lists per instance.
 */
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using System.Collections.Generic;
namespace Jalvirio.Fdm.Common.DeviceAccessService {
    internal class ChannelMeasurements {
        public IChannel Channel { get; set; }
        public IDeviceChannel DeviceChannel { get; set; }
        public IList<IAnalogMeasurement> AnalogMeasurements { get; set; }
        public IList<IDigitalMeasurement> DigitalMeasurements { get; set; }
    }
}
