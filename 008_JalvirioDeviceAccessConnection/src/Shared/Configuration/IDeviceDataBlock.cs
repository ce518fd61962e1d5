/*
 * Describes a read-only block of logged device data: its number, its time span, the device
 * configuration, its messages, reports and values, and a storage quality. Blocks can be cloned and
 * fast-serialized.
 */
using System;
using System.Collections.Generic;

using Jalvirio.Shared.Serialization;

using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using System.IO;

namespace Jalvirio.DeviceAccess.Connection.Shared.Configuration
{
	/// <summary>
    /// Loggdatenblock.
	/// </summary>
    public interface IDeviceDataBlock : ICloneable, IFastSerializer
    {
        uint Number { get; }

        /// <summary>
        /// Each timestamp keeps its UTC offset in a separate property, so both are needed to place
        /// the time exactly.
        /// </summary>
        DateTime Begin { get; }
        TimeSpan BeginUTCOffset { get; }

        DateTime End { get; }
        TimeSpan EndUTCOffset { get; }

        IDeviceConfiguration DeviceConfiguration { get; }

        List<IDeviceMessage> Messages { get; }
        List<IDeviceReport> Reports { get; }
        List<IDeviceValue> Values { get; }

        /// <summary>
        /// Access to device record data file, if any, otherwise null.
        /// </summary>
        string File { get; }
        DeviceRecordData.MassStorageQuality Quality { get; }
	}
}
