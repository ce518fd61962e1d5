/*
 * Names four LDAP result outcomes; Success is the zero default value.
 */
namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
    public enum LdapResultType
    {
        Success,
        ErrorInvalidSettings,
        FailAuthentication,
        PendingUserCredentials
    }
}
