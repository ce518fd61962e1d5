using System;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
  public enum UserAuthenticationMode : byte
  {
    None = 0x00,
    Fdm = 0x01,
    Ldap = 0x02,
    Active_Directory = 0x03,
    ConstantSuffixPrefix = 0x04,
    LocalAccess = 0x05,
    NoLogin = 0x06,
    NotSet = 0x07,
    WindowsLdap = 0x08,
    WindowsUser = 0x09
  }

  /// <summary>
  /// User administration settings needed from outside.
  /// </summary>
  public interface IUserAdminSettings : IBusinessEntity, IEquatable<IUserAdminSettings>
  {
    /// <summary>
    /// Indicates whether user administration is enabled.
    /// </summary>
    bool Enabled { get; set; }

    /// <summary>
    /// Retrieves or sets the current user authentication mode.
    /// </summary>
    UserAuthenticationMode AuthenticationMode { get; set; }

    /// <summary>
    /// Indicates whether 21cfrPart11 is enabled.
    /// </summary>
    bool Fda21Enabled { get; set; }

    MaxRetriesType MaxRetries { get; set; }

    PasswordExpirationType Expiration { get; set; }
    byte MaxDifferentPasswords { get; set; }
    byte MinimumLength { get; set; }
    bool RequiresNumbers { get; set; }
    bool RequiresSpecialCharacters { get; set; }
    bool RequiresUpperLowerCase { get; set; }
  }
}
