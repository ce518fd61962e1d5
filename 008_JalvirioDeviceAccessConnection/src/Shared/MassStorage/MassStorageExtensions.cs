using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;

namespace Jalvirio.DeviceAccess.Connection.Shared.MassStorage
{
	public static class MassStorageExtensions
	{
		/// <summary>
		/// Returns the object in the list where DeviceConfiguration is equal. First
		/// is the reference (this object)
		/// </summary>
		/// <param name="list">list of MassStorageDeviceRecordInfo</param>
		public static MassStorageDeviceRecordInfo GetByConfig(this List<MassStorageDeviceRecordInfo> list, IDeviceConfiguration config)
		{
			if (config == null)
			{
				return null;
			}
			foreach (MassStorageDeviceRecordInfo item in list)
			{
				IDeviceConfiguration ic = item.DeviceConfiguration;
				if (ic != null && ic.SerialNumber != null && ic.SerialNumber.Equals(config.SerialNumber) &&
				    ic.Tag != null && ic.Tag.Equals(config.Tag) && ic.Id == config.Id && ic.GetType() == config.GetType())
				{
					return item;
				}
			}
			return null;
		}
	}
}
