using System;
using System.Collections.Generic;
using System.Management;
using System.Security.Principal;

namespace Jalvirio.Shared.User
{
    public class UserSecurityHelper
    {
        public static string GetLocalUserRights(string computerName, string userName)
        {
            var u = new Dictionary<string, string>();

            var query = new ObjectQuery("SELECT * FROM Win32_Group WHERE LocalAccount = TRUE");

            var scope = new ManagementScope(@"\\" + computerName + @"\root\cimv2");

            var searcher = new ManagementObjectSearcher(query) { Scope = scope };
            try
            {
                searcher.Scope.Connect();
            }
            catch (Exception)
            {
                return null;
            }

            var adminSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);

            var poweUsersSid = new SecurityIdentifier(WellKnownSidType.BuiltinPowerUsersSid, null);

            var localUserSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

            foreach (var group in searcher.Get())
            {
                if ((@group["SID"].ToString() == adminSid.Value) | (@group["SID"].ToString() == poweUsersSid.Value) | (@group["SID"].ToString() == localUserSid.Value))
                {

                    var relatedGroupQuery =
                        new ManagementObjectSearcher(@"SELECT * FROM Win32_GroupUser Where GroupComponent = ""Win32_Group.Domain='" + EscapeKeyValue(computerName) + @"',Name='" +
                                                     EscapeKeyValue(Convert.ToString(@group["Name"])) + @"'""")
                        { Scope = scope };

                    try
                    {
                        relatedGroupQuery.Scope.Connect();
                        foreach (var right in relatedGroupQuery.Get())
                        {
                            var name = right["PartComponent"].ToString();
                            name = name.Substring(name.IndexOf("=") + 1);
                            name = name.Substring(name.IndexOf("=") + 1).Replace("\"", "");
                            if (string.Equals(name, userName, StringComparison.OrdinalIgnoreCase))
                            {
                                u.Add(@group["SID"].ToString(), @group["Name"].ToString());
                            }

                        }

                    }
                    catch (Exception)
                    {

                    }
                }
            }

            if (u.ContainsKey(adminSid.Value))
            {
                return u[adminSid.Value];
            }

            if (u.ContainsKey(poweUsersSid.Value))
            {
                return u[poweUsersSid.Value];
            }

            if (u.ContainsKey(localUserSid.Value))
            {
                return u[localUserSid.Value];
            }

            var userName1 = localUserSid.Translate(typeof(NTAccount)).Value;
            return userName1.Substring(userName1.IndexOf("\\") + 1);
        }

        public static bool HasAdminRights(string computerName, string userName)
        {
            try
            {
                var u = new Dictionary<string, string>();

                var query = new ObjectQuery("SELECT * FROM Win32_Group WHERE LocalAccount = TRUE");

                var scope = new ManagementScope(@"\\" + computerName + @"\root\cimv2");

                var searcher = new ManagementObjectSearcher(query) { Scope = scope };
                searcher.Scope.Connect();

                var adminSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);

                var poweUsersSid = new SecurityIdentifier(WellKnownSidType.BuiltinPowerUsersSid, null);

                var localUserSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

                foreach (var group in searcher.Get())
                {
                    if ((@group["SID"].ToString() == adminSid.Value) | (@group["SID"].ToString() == poweUsersSid.Value) | (@group["SID"].ToString() == localUserSid.Value))
                    {

                        var relatedGroupQuery =
                            new ManagementObjectSearcher(
                                @"SELECT * FROM Win32_GroupUser Where GroupComponent = ""Win32_Group.Domain='" + EscapeKeyValue(computerName) + @"',Name='" +
                                EscapeKeyValue(Convert.ToString(@group["Name"])) + @"'""") { Scope = searcher.Scope };

                        try
                        {
                            relatedGroupQuery.Scope.Connect();
                            foreach (var right in relatedGroupQuery.Get())
                            {
                                var name = right["PartComponent"].ToString();
                                name = name.Substring(name.IndexOf("=") + 1);
                                name = name.Substring(name.IndexOf("=") + 1).Replace("\"", "");
                                if (string.Equals(name, userName, StringComparison.OrdinalIgnoreCase))
                                {
                                    u.Add(@group["SID"].ToString(), @group["Name"].ToString());
                                }

                            }

                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                return u.ContainsKey(adminSid.Value);
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Escapes a key value of an object path that is itself embedded in a double-quoted WQL string.
        private static string EscapeKeyValue(string value)
        {
            if (value == null)
            {
                return null;
            }

            var pathValue = value.Replace("\\", "\\\\").Replace("'", "\\'");
            return pathValue.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
