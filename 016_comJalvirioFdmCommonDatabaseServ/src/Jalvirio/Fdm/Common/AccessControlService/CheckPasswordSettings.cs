/*
 * Checks a candidate password against the password rules in the user administration settings and
 * turns a failure into a message for the user. CheckPassword reads the settings from the database
 * service, tests the rules one at a time and returns the first rule that fails, or None. It can
 * also compare the password with the user's recently used passwords. GetLoginFailureString formats
 * the resource text for that failure, filling in the limits from the settings.
 */
using System.Globalization;
using System.Linq;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using UserAdministrationResources = Jalvirio.Fdm.Common.Resources.UserAdministration.Resources;

namespace Jalvirio.Fdm.Common.AccessControlService
{
    /// <summary>
    /// Checks a new password against the password rules of the user administration settings.
    /// </summary>
    public class CheckPasswordSettings : ICheckPasswordSettings
    {
        private readonly IDatabaseService _databaseService;

        public CheckPasswordSettings(IDatabaseService databaseService)
        {
            _databaseService = databaseService;
        }

        public PasswordFailureType CheckPassword(IUser user, string password)
        {
            return CheckPassword(user, password, true);
        }

        /// <summary>
        /// The rules are tested in a fixed order, and only the first failure is reported. For
        /// example, "ab" with a minimum length of 8 and digits required returns MinimumLength.
        /// </summary>
        public PasswordFailureType CheckPassword(IUser user, string password, bool differFromLastPasswords)
        {
            IUserAdminSettings settings = _databaseService.StructuralDatabaseLayer.UserAdminSettings;
            // With no settings stored, every password passes.
            if (settings == null)
                return PasswordFailureType.None;

            // A null password is checked as the empty string.
            password = password ?? string.Empty;
            if (password.Length < settings.MinimumLength)
                return PasswordFailureType.MinimumLength;
            if (settings.RequiresNumbers && !password.Any(char.IsDigit))
                return PasswordFailureType.RequiresNumbers;
            // Any character that is not a letter or digit counts as special. For example, "abc1"
            // fails this rule.
            if (settings.RequiresSpecialCharacters && password.All(char.IsLetterOrDigit))
                return PasswordFailureType.RequiresSpecialCharacters;
            // At least one upper-case and one lower-case letter are both required.
            if (settings.RequiresUpperLowerCase && !(password.Any(char.IsUpper) && password.Any(char.IsLower)))
                return PasswordFailureType.RequiresUpperLowerCase;

            // The history check runs only for a user who already has a database id and when a
            // limit above zero is set. A new user skips it.
            if (differFromLastPasswords && settings.MaxDifferentPasswords > 0 && user != null && user.DatabaseId > 0)
            {
                // Only the first MaxDifferentPasswords entries, in the order GetUsedPasswords
                // returns them, are tested. Each entry is matched with
                // AccessControlService.VerifyPassword, not by string equality.
                if (_databaseService.StructuralDatabaseLayer.GetUsedPasswords(user).Take(settings.MaxDifferentPasswords).Any(used => AccessControlService.VerifyPassword(password, used)))
                    return PasswordFailureType.MaxDifferentPasswords;
            }
            return PasswordFailureType.None;
        }

        /// <summary>
        /// The settings argument supplies the numbers for the formatted messages. isAdmin changes
        /// only the minimum-length text. None and any other value give an empty string.
        /// </summary>
        public string GetLoginFailureString(PasswordFailureType failureType, IUserAdminSettings userAdminSettings, bool isAdmin)
        {
            switch (failureType)
            {
                case PasswordFailureType.MaxDifferentPasswords:
                    return string.Format(CultureInfo.CurrentCulture, UserAdministrationResources.Str_PwMaxDifferentPasswords, userAdminSettings.MaxDifferentPasswords);
                case PasswordFailureType.MinimumLength:
                    return string.Format(CultureInfo.CurrentCulture, isAdmin ? UserAdministrationResources.Str_PwMinimumLengthAdmin : UserAdministrationResources.Str_PwMinimumLength, userAdminSettings.MinimumLength);
                case PasswordFailureType.RequiresNumbers:
                    return UserAdministrationResources.Str_PwRequiresNumbers;
                case PasswordFailureType.RequiresSpecialCharacters:
                    return UserAdministrationResources.Str_PwRequiresSpecialCharacters;
                case PasswordFailureType.RequiresUpperLowerCase:
                    return UserAdministrationResources.Str_PwRequiresUpperLowerCase;
                default:
                    return string.Empty;
            }
        }
    }
}
