using System;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  public interface ILdapSettings : IEquatable<ILdapSettings>
  {
    /// <summary>
    /// Root path of LDAP organization.
    /// </summary>
    string RootPath { get; }

    /// <summary>
    /// LDAP server url.
    /// </summary>
    string HostUrl { get; set; }

    /// <summary>
    /// Distinguished name (for login).
    /// </summary>
    string DistinguishedName { get; set; }

    /// <summary>
    /// User identifier (user id attribute).
    /// </summary>
    string UserIdAttribute { get; set; }

    /// <summary>
    /// Name attribute.
    /// </summary>
    string NameAttribute { get; set; }

    /// <summary>
    /// Search filter.
    /// </summary>
    /// <example>
    /// (uniquemember=*)
    /// (&amp;(objectClass=inetOrgPerson)((sn=A*)|(sn=S*)))
    /// </example>
    string Filter { get; set; }

    /// <summary>
    /// Including child structures.
    /// </summary>
    bool SearchSubTree { get; set; }
  }
}
