/*
 * Stores the alarm e-mail settings as string values under keys that share one prefix in the
 * database's settings table. ReadFromDatabase starts from the constructor defaults and overwrites
 * each value whose key is found. WriteToDatabase writes every value back, encrypting the password
 * with AutomaticSecurityHelper, and ReadFromDatabase decrypts it with the same flag. Equals
 * compares all values field by field.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;

namespace Jalvirio.Fdm.Automatic.WindowsService.Email
{
  /// <summary>
  /// The alarm e-mail settings, kept in the database's settings table so that the service and the FDM application share them.
  /// </summary>
  public class EmailOptions : IEmailOptions
  {
    /// <summary>
    /// Each key is this prefix plus a name, for example "SETTING_KEY_EMAIL_PORT".
    /// </summary>
    private const string KeyPrefix = "SETTING_KEY_EMAIL_";

    /// <summary>
    /// These defaults stay in place when the database has no value for the key.
    /// </summary>
    public EmailOptions()
    {
      Receivers = new List<string>();
      Port = 25;
      Authentication = EmailAuthentication.Automatic;
    }

    public bool IsEnabled { get; set; }

    public List<string> Receivers { get; set; }

    public string Sender { get; set; }

    public string SmtpServer { get; set; }

    public UInt16 Port { get; set; }

    public EmailAuthentication Authentication { get; set; }

    public string AuthenticationUserName { get; set; }

    public string AuthenticationPassword { get; set; }

    /// <summary>Reads the settings; null if the database can't be read.</summary>
    public static EmailOptions ReadFromDatabase(IStructuralDatabaseLayer database)
    {
      if (database == null)
      {
        return null;
      }

      var options = new EmailOptions();
      string value;
      if (database.TryGetSetting(KeyPrefix + "ENABLED", out value))
      {
        // bool.Parse accepts the "True"/"False" text that WriteToDatabase stores and throws on
        // anything else.
        options.IsEnabled = bool.Parse(value);
      }
      if (database.TryGetSetting(KeyPrefix + "RECEIVERS", out value) && !string.IsNullOrEmpty(value))
      {
        // Values are separated by semicolons, and empty entries are dropped. For example,
        // "a@x;;b@x;" gives two receivers.
        options.Receivers.AddRange(value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
      }
      if (database.TryGetSetting(KeyPrefix + "PORT", out value))
      {
        // A value outside 0 to 65535, such as "70000", throws an OverflowException.
        options.Port = UInt16.Parse(value);
      }
      if (database.TryGetSetting(KeyPrefix + "AUTHENTICATION", out value))
      {
        // This accepts the enum name that ToString writes. An unknown name throws.
        options.Authentication = (EmailAuthentication)Enum.Parse(typeof(EmailAuthentication), value);
      }
      // The result of TryGetSetting is ignored here. The property takes whatever the out value
      // holds, even when the key is absent.
      database.TryGetSetting(KeyPrefix + "SENDER", out value);
      options.Sender = value;
      database.TryGetSetting(KeyPrefix + "SMTP_SERVER", out value);
      options.SmtpServer = value;
      database.TryGetSetting(KeyPrefix + "USER_NAME", out value);
      options.AuthenticationUserName = value;
      database.TryGetSetting(KeyPrefix + "PASSWORD", out value);
      // A null or empty value is kept as it is and not decrypted.
      options.AuthenticationPassword = string.IsNullOrEmpty(value) ? value : AutomaticSecurityHelper.Decrypt(value, true);
      return options;
    }

    /// <summary>
    /// The &amp;&amp; chain stops at the first failed write and returns false. Keys written before
    /// the failure keep their new values. Null strings are stored as empty.
    /// </summary>
    public bool WriteToDatabase(IStructuralDatabaseLayer database)
    {
      return database.SetSetting(KeyPrefix + "ENABLED", IsEnabled.ToString())
             && database.SetSetting(KeyPrefix + "RECEIVERS", string.Join(";", Receivers.ToArray()))
             && database.SetSetting(KeyPrefix + "PORT", Port.ToString())
             && database.SetSetting(KeyPrefix + "AUTHENTICATION", Authentication.ToString())
             && database.SetSetting(KeyPrefix + "SENDER", Sender ?? string.Empty)
             && database.SetSetting(KeyPrefix + "SMTP_SERVER", SmtpServer ?? string.Empty)
             && database.SetSetting(KeyPrefix + "USER_NAME", AuthenticationUserName ?? string.Empty)
             && database.SetSetting(KeyPrefix + "PASSWORD", AutomaticSecurityHelper.Encrypt(AuthenticationPassword, true));
    }

    public bool Equals(IEmailOptions other)
    {
      // Receivers are compared as one joined string, so order matters. For example, ["a","b"] does
      // not equal ["b","a"].
      return other != null
             && IsEnabled == other.IsEnabled
             && string.Join(";", Receivers.ToArray()) == string.Join(";", other.Receivers.ToArray())
             && Sender == other.Sender
             && SmtpServer == other.SmtpServer
             && Port == other.Port
             && Authentication == other.Authentication
             && AuthenticationUserName == other.AuthenticationUserName
             && AuthenticationPassword == other.AuthenticationPassword;
    }
  }
}
