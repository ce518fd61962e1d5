/*
 * Turns a plant node and its device into a read-only set of display strings and references; the
 * overload taking an IConfiguration also keeps that configuration. Both constructors validate
 * their input, copy values from the node and device, translate the device type into a name and
 * format the node's time range. No property can change after construction.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.WebAccessService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    public class SelectedNodeBinding : ISelectedNodeBinding
    {
        public SelectedNodeBinding(string name, IPlantNode node, IDevice device)
        {
            // Node and device are checked before any property is set, so a null in either throws
            // ArgumentNullException and no half-filled binding exists; name is not checked and may
            // be null.
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            Name = name;
            Node = node;
            // TranslationHelper builds the displayed type name from the device's type, subtype and
            // human-readable name together, rather than from any one of them alone.
            DeviceType = TranslationHelper.GetDeviceTypeName(device.DeviceType, device.Subtype, device.HumanReadableDeviceName);
            SerialNumber = device.SerialNumber;
            Device = device;

            // Without a range, StartTime and StopTime stay null rather than becoming empty
            // strings.
            if (node.Range != null)
            {
                StartTime = DateTimeFormatter.DateTimeFullString(node.Range.StartTime);
                StopTime = DateTimeFormatter.DateTimeFullString(node.Range.StopTime);
            }
        }

        public SelectedNodeBinding(string name, IPlantNode node, IDevice device, IConfiguration configuration)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            Name = name;
            Node = node;
            DeviceType = TranslationHelper.GetDeviceTypeName(device.DeviceType, device.Subtype, device.HumanReadableDeviceName);
            SerialNumber = device.SerialNumber;
            // Configuration is stored as given and may be null; the first constructor always
            // leaves it null.
            Configuration = configuration;
            Device = device;

            if (node.Range != null)
            {
                StartTime = DateTimeFormatter.DateTimeFullString(node.Range.StartTime);
                StopTime = DateTimeFormatter.DateTimeFullString(node.Range.StopTime);
            }
        }

        public string Name
        {
            get;
            private set;
        }

        public string DeviceType
        {
            get;
            private set;
        }

        public string StartTime
        {
            get;
            private set;
        }

        public string StopTime
        {
            get;
            private set;
        }

        public string SerialNumber
        {
            get;
            private set;
        }

        public IPlantNode Node
        {
            get;
            private set;
        }

        public IConfiguration Configuration
        {
            get;
            private set;
        }

        public IDevice Device
        {
            get;
            private set;
        }
    }
}
