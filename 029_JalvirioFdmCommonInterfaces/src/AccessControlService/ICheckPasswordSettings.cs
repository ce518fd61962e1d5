using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  public interface ICheckPasswordSettings
  {
    /// <summary>
    /// Checks if a specific user's password is a valid one to create.
    /// </summary>
    /// <param name="user">user's data</param>
    /// <param name="differFromLastPasswords">if true, the password will be checked if it differs form the five last passwords</param>
    /// <returns>PasswordFailureType represents the specific cause to fail, PasswordFailureType.None is the successfull return.</returns>
    PasswordFailureType CheckPassword(IUser user, string password, bool differFromLastPasswords);

    /// <summary>
    /// Checks if a specific user's password is a valid one to create.
    /// </summary>
    /// <param name="user">user's data</param>
    /// <returns>PasswordFailureType represents the specific cause to fail, PasswordFailureType.None is the successfull return.</returns>
    PasswordFailureType CheckPassword(IUser user, string password);

    string GetLoginFailureString(PasswordFailureType failureType, IUserAdminSettings userAdminSettings, bool isAdmin);
  }
}
