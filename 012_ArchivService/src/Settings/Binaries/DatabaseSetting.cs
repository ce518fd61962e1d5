/*
 * Holds a string-to-string dictionary of database settings and serializes it as a single entry
 * next to a version byte. The key "Settings" has to match between GetObjectData and the protected
 * constructor, or reading fails.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Binaries
{
	[Serializable]
	public class DatabaseSetting : ISerializable
	{
		private const byte FDM_VERSION_NUMBER = 0x0;

		public DatabaseSetting(IDictionary<string, string> settings)
		{
			Settings = settings;
		}

		protected DatabaseSetting(SerializationInfo info, StreamingContext context)
		{
			// The stored dictionary object is cast back to the interface, so its concrete type
			// must itself be serializable.
			Settings = (IDictionary<string, string>)info.GetValue("Settings", typeof(IDictionary<string, string>));
		}

		public IDictionary<string, string> Settings { get; private set; }

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
			info.AddValue("Settings", Settings);
		}
	}
}
