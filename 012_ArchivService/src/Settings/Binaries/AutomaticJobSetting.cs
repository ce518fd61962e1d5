/*
 * Wraps an automatic job with its template settings and a device setting so the three can be
 * written to and read back from a binary store through ISerializable. The protected constructor
 * reads back the same three keys that GetObjectData writes, and the version byte is written
 * alongside them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Binaries
{
	[Serializable]
	internal class AutomaticJobSetting : ISerializable
	{
		private const byte FDM_VERSION_NUMBER = 0x0;

		public AutomaticJobSetting(AutomaticJobBase job)
		{
			Job = job;
			// Starts with an empty template list so callers can add templates directly; Device
			// stays null until a caller assigns it.
			Templates = new List<TemplateSetting>();
		}

		/// <summary>
		/// The formatter calls this constructor during deserialization, and each cast requires the
		/// stored object to match the declared type.
		/// </summary>
		protected AutomaticJobSetting(SerializationInfo info, StreamingContext context)
		{
			Job = (AutomaticJobBase)info.GetValue("Job", typeof(AutomaticJobBase));
			Templates = (List<TemplateSetting>)info.GetValue("Templates", typeof(List<TemplateSetting>));
			Device = (DeviceSetting)info.GetValue("Device", typeof(DeviceSetting));
		}

		public AutomaticJobBase Job { get; private set; }

		public List<TemplateSetting> Templates { get; set; }

		public DeviceSetting Device { get; set; }

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
			info.AddValue("Job", Job);
			info.AddValue("Templates", Templates);
			info.AddValue("Device", Device);
		}
	}
}
