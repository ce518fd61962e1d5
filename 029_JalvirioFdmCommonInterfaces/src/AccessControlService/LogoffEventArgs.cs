/*
 * Event data for a logoff, recording the user name, their role and whether the logoff happened
 * automatically; the constructor sets all three and nothing changes them afterwards.
 */
using System;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
    public class LogoffEventArgs : EventArgs
    {
        public LogoffEventArgs(string userName, UserRoleType userRole, bool isAutomaticallyLoggedOut)
        {
            UserName = userName;
            UserRole = userRole;
            IsAutomaticallyLoggedOut = isAutomaticallyLoggedOut;
        }

        public string UserName { get; private set; }
        public UserRoleType UserRole { get; private set; }
        public bool IsAutomaticallyLoggedOut { get; private set; }
    }
}
