/*
 * Serializes the list of database users together with the user authentication mode, and still
 * reads older data that has no mode. GetObjectData writes version 1 with both values. The
 * constructor reads Users in every case but reads AuthenticationMode only when the stored version
 * is above 0.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Binaries
{
	[Serializable]
	internal class UsersSetting : ISerializable
	{
		/// <summary>
		/// Version 1 introduced AuthenticationMode, and the reading constructor relies on this byte
		/// to decide whether that entry exists.
		/// </summary>
		private const byte FDM_VERSION_NUMBER = 0x1;

		public UsersSetting(IList<DatabaseUser> users, UserAuthenticationMode authenticationMode)
		{
			Users = users;
			AuthenticationMode = authenticationMode;
		}

		protected UsersSetting(SerializationInfo info, StreamingContext context)
		{
			// This is the fallback for version 0 data, which has no AuthenticationMode entry; the
			// stored value overwrites it when the entry exists.
			AuthenticationMode = UserAuthenticationMode.ConstantSuffixPrefix;
			var version = info.GetByte("FdmVersionNumber");
			Users = (IList<DatabaseUser>)info.GetValue("Users", typeof(IList<DatabaseUser>));

            if (version > 0)
			{
				AuthenticationMode = (UserAuthenticationMode)info.GetValue("AuthenticationMode", typeof(UserAuthenticationMode));
			}
		}

		public IList<DatabaseUser> Users { get; private set; }

		public UserAuthenticationMode AuthenticationMode { get; private set; }

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
			// The formatter serializes each DatabaseUser in the list through that user's own
			// GetObjectData.
			info.AddValue("Users", Users);
			info.AddValue("AuthenticationMode", AuthenticationMode);
		}
	}
}
