/*
 * Wraps the user administration settings in a container that writes a version byte and the
 * settings object under the key "Settings". The protected constructor reads back only that one
 * entry.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Binaries
{
	[Serializable]
	internal class UserAdministrationSetting : ISerializable
	{
		private const byte FDM_VERSION_NUMBER = 0x0;

		public UserAdministrationSetting(IUserAdminSettings settings)
		{
			Settings = settings;
		}

		/// <summary>
		/// The formatter calls this constructor, and the cast requires the stored object to
		/// implement IUserAdminSettings.
		/// </summary>
		protected UserAdministrationSetting(SerializationInfo info, StreamingContext context)
		{
			Settings = (IUserAdminSettings)info.GetValue("Settings", typeof(IUserAdminSettings));
		}

		public IUserAdminSettings Settings { get; private set; }

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
			info.AddValue("Settings", Settings);
		}
	}
}
