/*
 * Holds the connection and search settings for an LDAP directory, joins host and distinguished
 * name into one root path, and gives value equality over the six settable properties so instances
 * with the same settings compare and hash alike.
 */
using System;
using System.Globalization;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    public class LdapSettings : ILdapSettings
    {
        /// <summary>
        /// Both HostUrl and DistinguishedName must be non-null before this is read, since each is
        /// trimmed; for example host "dir " and name " dc=x" give "dir/dc=x".
        /// </summary>
        public string RootPath => string.Format(CultureInfo.InvariantCulture, "{0}/{1}",
            HostUrl.Trim(), DistinguishedName.Trim());

        public string HostUrl { get; set; }
        public string DistinguishedName { get; set; }
        public string UserIdAttribute { get; set; }
        public string NameAttribute { get; set; }
        public string Filter { get; set; }
        public bool SearchSubTree { get; set; }

        #region IEquatable<LdapSettings>

        public bool Equals(ILdapSettings other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Strings compare by exact, untrimmed value, so settings that differ only in
            // surrounding spaces are unequal even though their RootPath matches; RootPath itself
            // is not compared.
            return HostUrl == other.HostUrl &&
                   DistinguishedName == other.DistinguishedName &&
                   UserIdAttribute == other.UserIdAttribute &&
                   NameAttribute == other.NameAttribute &&
                   Filter == other.Filter &&
                   SearchSubTree == other.SearchSubTree;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact runtime type, so a subclass instance never equals a base instance
            // here.
            return obj.GetType() == GetType() && Equals((LdapSettings)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null string adds 0; with every string null and SearchSubTree true, each step
                // stays 0 until the last gives 0 ^ 1 = 1.
                var hashCode = HostUrl != null ? HostUrl.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (DistinguishedName != null ? DistinguishedName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (UserIdAttribute != null ? UserIdAttribute.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (NameAttribute != null ? NameAttribute.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Filter != null ? Filter.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ SearchSubTree.GetHashCode();
                return hashCode;
            }
        }

        #endregion
    }
}
