/*
 * Pairs a device creation status with its plant node. Both are fixed once the object is
 * constructed.
 */
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    public class ReadDataDeviceInformation
    {
        public ReadDataDeviceInformation(CreateDeviceStatus status, IPlantNode plantNode)
        {
            DeviceStatus = status;
            DevicePlantNode = plantNode;
        }

        public CreateDeviceStatus DeviceStatus { get; private set; }

        public IPlantNode DevicePlantNode { get; private set; }
    }
}
