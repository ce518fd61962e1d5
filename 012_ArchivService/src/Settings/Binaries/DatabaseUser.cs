/*
 * Bundles a user with a list of used passwords and a list of PlantNodeInfo access rights for
 * binary serialization. The public constructor sets only the user, so both lists start null and
 * callers assign them before GetObjectData writes all three entries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.ArchivService.Settings.Binaries
{
	[Serializable]
	internal class DatabaseUser : ISerializable
	{
		private const byte FDM_VERSION_NUMBER = 0x0;

		public DatabaseUser(IUser user)
		{
			User = user;
		}

		protected DatabaseUser(SerializationInfo info, StreamingContext context)
		{
			User = (IUser)info.GetValue("User", typeof(IUser));
			// A list that was null when written comes back as null here, so readers must not
			// assume the lists exist.
			UsedPasswords = (IList<string>)info.GetValue("UsedPasswords", typeof(IList<string>));
			AccessRights = (IList<PlantNodeInfo>)info.GetValue("AccessRights", typeof(IList<PlantNodeInfo>));
		}

		public IList<string> UsedPasswords { get; set; }

		public IUser User { get; private set; }

		public IList<PlantNodeInfo> AccessRights { get; set; }

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
			info.AddValue("User", User);
			info.AddValue("UsedPasswords", UsedPasswords);
			info.AddValue("AccessRights", AccessRights);
		}
	}
}
