/*
 * A cloneable user account record. It holds ids, real name, role and password, login bookkeeping
 * with two timestamps, an enabled flag and a read-only authentication mode.
 */
using System;

using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
	public interface IUser : ICloneable
	{
        long DatabaseId { get; set; }

        string UserId { get; set; }

		string RealName { get; set; }

		UserRoleType AccessRole { get; set; }

		string Password { get; set; }

		bool ChangePasswordAfterFirstLogin { get; set; }
		
        /// <summary>
        /// FailedLogins is a byte, so it holds values from 0 to 255.
        /// </summary>
        byte FailedLogins { get; set; }

		DateTime LoginTimeStamp { get; set; }
		
        DateTime PasswordTimestamp { get; set; }
		
        bool Enabled { get; set; }

		UserAuthenticationMode UserType {  get; }
	}
}
