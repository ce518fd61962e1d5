/*
 * Describes one plant node that read data is assigned to, either as a new device with no IDevice
 * or as an existing device. Instances come only from the two factory methods, which share a
 * private constructor that turns the optional period into display strings. Equality and hashing
 * use the type, device and node name, never the times.
 */
using System;
using System.ComponentModel;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard
{
    public class AssignedDevice : IEquatable<AssignedDevice>
    {
        #region ctors

        private AssignedDevice(AssignedDeviceType assignedType
            , IDevice device
            , string plantNodeName
            , IPeriod range)
        {
            AssignedType = assignedType;
            Device = device;
            PlantNodeName = plantNodeName;

            // A null period leaves both times as empty strings instead of formatting anything.
            if (range != null)
            {
                StartTime = DateTimeFormatter.DateTimeFullString(range.StartTime);
                StopTime = DateTimeFormatter.DateTimeFullString(range.StopTime);
            }
            else
            {
                StartTime = string.Empty;
                StopTime = string.Empty;
            }
        }
        #endregion

        #region factory methods
        /// <summary>
        /// New devices carry a null Device, so two new-device entries with the same node name
        /// compare equal.
        /// </summary>
        public static AssignedDevice CreateNewDevice(string plantNodeName, IPeriod range)
        {
            return new AssignedDevice(AssignedDeviceType.NewDevice, null, plantNodeName, range);
        }

        public static AssignedDevice CreateExistingDevice(IDevice device, string plantNodeName, IPeriod range)
        {
            return new AssignedDevice(AssignedDeviceType.ExistingDevice, device, plantNodeName, range);
        }
        #endregion

        public string PlantNodeName { get; set; }

        /// <summary>
        /// Browsable(false) hides these two properties from property grids and similar
        /// attribute-driven views.
        /// </summary>
        [Browsable(false)]
        public AssignedDeviceType AssignedType { get; private set; }

        [Browsable(false)]
        public IDevice Device { get; private set; }

        public string StartTime { get; private set; }

        public string StopTime { get; private set; }


        public override string ToString()
        {
            return PlantNodeName;
        }

        public bool Equals(AssignedDevice other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return AssignedType == other.AssignedType && Equals(Device, other.Device) && string.Equals(PlantNodeName, other.PlantNodeName);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check keeps a derived instance from equalling a base one with the
            // same fields.
            if (obj.GetType() != GetType()) return false;
            return Equals((AssignedDevice)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each step multiplies by 397 and XORs in the next field, wrapping on overflow
                // under unchecked, and null members add 0, as Equals treats two nulls as equal.
                int hashCode = (int)AssignedType;
                hashCode = (hashCode * 397) ^ (Device != null ? Device.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (PlantNodeName != null ? PlantNodeName.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
