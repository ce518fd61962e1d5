/*
 * Options for a device readout. A new instance resolves duplicate devices by assigning data to the
 * existing device, starts with a null ExistingDeviceDatabaseId and leaves the other fields at
 * their defaults.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.DeviceAccessService
{
    public class ReadoutOptions
    {
        public ReadoutOptions()
        {
            ResolveDuplicateDeviceConflict = DuplicateDeviceBehavior.AssignDataToExistingDevice;
        }

        public bool IsServiceFunctionalityActive { get; set; }

        public DuplicateDeviceBehavior ResolveDuplicateDeviceConflict { get; set; }

        public string NewDeviceName { get; set; }

        public Int64? ExistingDeviceDatabaseId { get; set; }
    }
}
