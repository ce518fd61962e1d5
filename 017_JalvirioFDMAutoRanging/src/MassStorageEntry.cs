/*
 * Holds what is known about one mass-storage read: status, start and stop times, record file
 * names, the device's identity and any matching existing devices. Most setters are internal, so
 * only code in this assembly fills those properties. The duplicate-device choice, the tag and the
 * existing database id stay writable by any caller. The constructor sets only the duplicate-device
 * choice, so both lists start as null until they are assigned.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.DeviceAccessService
{
    /// <summary>
    /// container class for mass storage data
    /// </summary>
    internal class MassStorageEntry : IMassStorageEntry
    {
        public MassStorageEntry()
        {
            // No duplicate-device choice is made until a caller sets one.
            ResolveDuplicateDeviceConflict = DuplicateDeviceBehavior.DoNotSpecified;
        }

        #region IMassStorageEntry Members

        public MassStorageStatus Status { get; internal set; }

        public DuplicateDeviceBehavior ResolveDuplicateDeviceConflict { get; set; }

        public DateTime StartTime { get; internal set; }

        public DateTime StopTime { get; internal set; }

        public List<string> RecordFullFileNames { get; internal set; }

        public string Tag { get; set; }

        public string SerialNumber { get; internal set; }

        public IList<IDevice> ExistingDevices { get; internal set; }

        public string Version { get; internal set; }

        public DeviceType DeviceType { get; internal set; }

        public short SubDeviceType { get; internal set; }

        /// <summary>
        /// Gets the device specific MassStorageClient
        /// </summary>
        public Type DeviceClient { get; internal set; }

        public string HumanReadableName { get; internal set; }

        public string ProgramInformation { get; internal set; }

        public long? ExistingDeviceDatabaseId { get; set; }
        #endregion
    }
}
