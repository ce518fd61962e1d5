/*
 * Holds an LDAP query outcome: a result type, the found users, and how many there are.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
    public class LdapResult
    {
        public LdapResult(LdapResultType result, IList<IUser> users)
        {
            Result = result;
            Users = users;
            // The count is read once here, so a null list throws at construction and later changes
            // to the list leave this number unchanged.
            NumberOfFoundUsers = users.Count;
        }

        public LdapResultType Result { get; private set; }
        public Int32 NumberOfFoundUsers { get; private set; }
        public IList<IUser> Users { get; private set; }
    }
}
