using System;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// This struct stores the informations about a user.
    /// </summary>
    [Serializable]
    public class User : IUser
    {
        private const byte FDM_VERSION_NUMBER = 0;

        /// <summary>
        /// Constructor.
        /// </summary>
        public User()
        {
            Enabled = true;
        }

        #region Serializable

        /// <summary>
        /// Deserializes the class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected User(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            UserId = info.GetString("UserId");
            RealName = info.GetString("RealName");
            AccessRole = (UserRoleType)info.GetInt32("AccessRole");
            Password = info.GetString("Password");
            ChangePasswordAfterFirstLogin = info.GetBoolean("ChangePasswordAfterFirstLogin");
            FailedLogins = info.GetByte("FailedLogins");
            LoginTimeStamp = info.GetDateTime("LoginTimeStamp");
            PasswordTimestamp = info.GetDateTime("PasswordTimestamp");
            Enabled = info.GetBoolean("Enabled");
        }

        /// <summary>
        /// Serializes the class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null) throw new System.ArgumentNullException("info");
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
            info.AddValue("UserId", UserId);
            info.AddValue("RealName", RealName);
            info.AddValue("AccessRole", (int)AccessRole);
            info.AddValue("Password", Password);
            info.AddValue("ChangePasswordAfterFirstLogin", ChangePasswordAfterFirstLogin);
            info.AddValue("FailedLogins", FailedLogins);
            info.AddValue("LoginTimeStamp", LoginTimeStamp);
            info.AddValue("PasswordTimestamp", PasswordTimestamp);
            info.AddValue("Enabled", Enabled);
        }

        #endregion Serializable

        #region IUser Members

        /// <summary>
        /// Gets or sets the database identifier.
        /// </summary>
        public long DatabaseId { get; set; }

        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the real name of the user.
        /// </summary>
        public string RealName { get; set; }

        /// <summary>
        /// Gets or sets the access role.
        /// </summary>
        public UserRoleType AccessRole { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets whether the password must be changed after the first login.
        /// </summary>
        public bool ChangePasswordAfterFirstLogin { get; set; }

        /// <summary>
        /// Gets or sets the number of failed logins.
        /// </summary>
        public byte FailedLogins { get; set; }

        /// <summary>
        /// Gets or sets the time of the last login.
        /// </summary>
        public DateTime LoginTimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the time the password was set.
        /// </summary>
        public DateTime PasswordTimestamp { get; set; }

        /// <summary>
        /// Gets or sets whether the user is enabled.
        /// </summary>
        public bool Enabled { get; set; }

        #endregion IUser Members

        #region ICloneable Member

        /// <summary>
        /// Create a copy of an new instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new User
            {
                DatabaseId = DatabaseId,
                UserId = UserId,
                RealName = RealName,
                AccessRole = AccessRole,
                Password = Password,
                ChangePasswordAfterFirstLogin = ChangePasswordAfterFirstLogin,
                FailedLogins = FailedLogins,
                LoginTimeStamp = LoginTimeStamp,
                PasswordTimestamp = PasswordTimestamp,
                Enabled = Enabled
            };
        }

        #endregion ICloneable Member

        #region UserType

        public UserAuthenticationMode UserType
        {
            get
            {
                   return !String.IsNullOrEmpty(Password) ? UserAuthenticationMode.LocalAccess : UserAuthenticationMode.NoLogin;
            }
        }
        #endregion UserType        
    }
}
