/*
 * Uses WMI on a named computer to find which of the built-in Administrators, Power Users and Users
 * local groups contain an account name. Both public methods list the local Win32_Group instances
 * and pick out those three by well-known SID. For each one, they query Win32_GroupUser for its
 * members and record the group when a member name matches case-insensitively. GetLocalUserRights
 * returns the highest-ranked matching group's name, while HasAdminRights reports only
 * Administrators membership.
 */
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
            var userGroups = new Dictionary<string, string>();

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

            // Built-in SIDs need no domain SID. Their Value strings, such as S-1-5-32-544, are
            // compared with each group's SID text, so matching does not depend on localized group
            // names.
            var adminSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);

            var powerUsersSid = new SecurityIdentifier(WellKnownSidType.BuiltinPowerUsersSid, null);

            var localUserSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

            foreach (var group in searcher.Get())
            {
                if ((@group["SID"].ToString() == adminSid.Value) | (@group["SID"].ToString() == powerUsersSid.Value) | (@group["SID"].ToString() == localUserSid.Value))
                {

                    // The object path keys the group by the computer name as Domain and the
                    // group's Name, both escaped for the nested quoting.
                    var relatedGroupQuery =
                        new ManagementObjectSearcher(@"SELECT * FROM Win32_GroupUser Where GroupComponent = ""Win32_Group.Domain='" + EscapeKeyValue(computerName) + @"',Name='" +
                                                     EscapeKeyValue(Convert.ToString(@group["Name"])) + @"'""")
                        { Scope = scope };

                    // Any exception while querying or reading this group's members is swallowed
                    // and the loop moves on; matches already added stay recorded.
                    try
                    {
                        relatedGroupQuery.Scope.Connect();
                        foreach (var right in relatedGroupQuery.Get())
                        {
                            // For a path ending Win32_UserAccount.Domain="PC",Name="alice", the
                            // first cut keeps the text after Domain=, the second keeps the text
                            // after Name=, and stripping quotes leaves alice. The domain is
                            // dropped, so only the account name is compared.
                            var name = right["PartComponent"].ToString();
                            name = name.Substring(name.IndexOf("=") + 1);
                            name = name.Substring(name.IndexOf("=") + 1).Replace("\"", "");
                            if (string.Equals(name, userName, StringComparison.OrdinalIgnoreCase))
                            {
                                userGroups.Add(@group["SID"].ToString(), @group["Name"].ToString());
                            }

                        }

                    }
                    catch (Exception)
                    {

                    }
                }
            }

            // Ranking is Administrators, then Power Users, then Users, regardless of the order the
            // groups came back in.
            if (userGroups.ContainsKey(adminSid.Value))
            {
                return userGroups[adminSid.Value];
            }

            if (userGroups.ContainsKey(powerUsersSid.Value))
            {
                return userGroups[powerUsersSid.Value];
            }

            if (userGroups.ContainsKey(localUserSid.Value))
            {
                return userGroups[localUserSid.Value];
            }

            // When no group matched, the Users SID is translated to an account such as
            // BUILTIN\Users, and the part after the backslash is returned.
            var usersGroupName = localUserSid.Translate(typeof(NTAccount)).Value;
            return usersGroupName.Substring(usersGroupName.IndexOf("\\") + 1);
        }

        public static bool HasAdminRights(string computerName, string userName)
        {
            try
            {
                // Repeats the enumeration in GetLocalUserRights, but here any failure, including
                // the connection, yields false.
                var userGroups = new Dictionary<string, string>();

                var query = new ObjectQuery("SELECT * FROM Win32_Group WHERE LocalAccount = TRUE");

                var scope = new ManagementScope(@"\\" + computerName + @"\root\cimv2");

                var searcher = new ManagementObjectSearcher(query) { Scope = scope };
                searcher.Scope.Connect();

                var adminSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);

                var powerUsersSid = new SecurityIdentifier(WellKnownSidType.BuiltinPowerUsersSid, null);

                var localUserSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

                foreach (var group in searcher.Get())
                {
                    if ((@group["SID"].ToString() == adminSid.Value) | (@group["SID"].ToString() == powerUsersSid.Value) | (@group["SID"].ToString() == localUserSid.Value))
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
                                    userGroups.Add(@group["SID"].ToString(), @group["Name"].ToString());
                                }

                            }

                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                return userGroups.ContainsKey(adminSid.Value);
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

            // The first pass doubles each backslash and turns ' into \' for the object-path key.
            // The second pass doubles every backslash again and escapes " for the enclosing WQL
            // string. O'Neil becomes O\'Neil, then O\\'Neil.
            var pathValue = value.Replace("\\", "\\\\").Replace("'", "\\'");
            return pathValue.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
