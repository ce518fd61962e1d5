using System.Security.Principal;

namespace Jalvirio.Fdm.Common.DatabaseService
{
    /// <summary>
    /// Rights of the Windows user that runs the program.
    /// </summary>
    public static class UserAccessHelper
    {
        /// <summary>
        /// Whether the current Windows user is a member of the administrators.
        /// </summary>
        public static bool IsCurrentUserAdministrator()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
