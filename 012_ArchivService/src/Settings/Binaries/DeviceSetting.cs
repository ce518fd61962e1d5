/*
 * Captures a device, the name of its plant node and a DeviceChanges value for binary
 * serialization, and reads data versions in order. Version 1 added Changes, which is stored as an
 * Int32, and the reading constructor checks the stored version byte so that data written as
 * version 0 still loads.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Binaries
{
	[Serializable]
	public class DeviceSetting : ISerializable
	{
		/// <summary>
		/// Raise this value when adding entries, and gate reading those entries on the stored
		/// version in the constructor.
		/// </summary>
		private const byte FDM_VERSION_NUMBER = 0x01;

		public DeviceSetting(IDevice device, string plantNodeName, DeviceChanges changes)
		{
			Device = device;
			PlantNodeName = plantNodeName;
			Changes = changes;
		}

		protected DeviceSetting(SerializationInfo info, StreamingContext context)
		{
			var version = info.GetByte("FdmVersionNumber");
			Device = (IDevice)info.GetValue("Device", typeof(IDevice));
			PlantNodeName = info.GetString("PlantNodeName");

			// Version 0 data has no "Changes" entry, and GetInt32 would throw on it. In that case
			// Changes keeps the enum's default value of zero.
			if (version > 0)
			{
				Changes = (DeviceChanges)info.GetInt32("Changes");
			}
		}

		public IDevice Device { get; private set; }

		public string PlantNodeName { get; private set; }

		public DeviceChanges Changes { get; private set; }

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
			info.AddValue("Device", Device);
			info.AddValue("PlantNodeName", PlantNodeName);
			// The enum is written as its Int32 value and cast back on read, so the numeric values
			// of its members must stay stable.
			info.AddValue("Changes", (Int32)Changes);
		}
	}
}
