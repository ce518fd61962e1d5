/*
 * Holds user administration settings and converts them to and from a SerializationInfo by key
 * name. GetObjectData writes a version byte plus every setting except DatabaseId. The protected
 * constructor reads those settings back, fetching AuthenticationMode and DataIntegrity only when
 * the version byte is above zero. Equals and GetHashCode work over the same eleven settings and
 * leave out DatabaseId, so instances that differ only in DatabaseId compare equal.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities
{
   using System;
   using System.Runtime.Serialization;
   using System.Security.Permissions;
   using Interfaces.AccessControlService;
   
   [Serializable]
   public class UserAdminSettings : IUserAdminSettings
   {
      /// <summary>
      /// Written first under FdmVersionNumber. When reading, zero marks data without
      /// AuthenticationMode and DataIntegrity, so any newly added keys need a higher number and a
      /// matching gated read.
      /// </summary>
      private const byte FDM_VERSION_NUMBER = 1;

      /// <summary>
      /// Only DatabaseId and AuthenticationMode get explicit starting values; every other setting
      /// starts at its type default (false or zero).
      /// </summary>
      public UserAdminSettings()
      {
         DatabaseId = 1;
         AuthenticationMode = UserAuthenticationMode.Fdm;
      }

      /// <summary>
      /// Does not chain to the public constructor, so DatabaseId ends at 0. For version-0 data,
      /// AuthenticationMode and DataIntegrity also stay at the enum value 0. Each GetByte,
      /// GetBoolean or GetValue throws SerializationException when its key is absent.
      /// </summary>
      protected UserAdminSettings(SerializationInfo info, StreamingContext context)
      {
         byte fdmVersionNumber = info.GetByte("FdmVersionNumber");

         Enabled = info.GetBoolean("Enabled");
         Fda21Enabled = info.GetBoolean("Fda21Enabled");
         MaxRetries = (MaxRetriesType) info.GetValue("MaxRetries", typeof(MaxRetriesType));
         Expiration = (PasswordExpirationType) info.GetValue("Expiration", typeof(PasswordExpirationType));
         MaxDifferentPasswords = info.GetByte("MaxDifferentPasswords");
         MinimumLength = info.GetByte("MinimumLength");
         RequiresNumbers = info.GetBoolean("RequiresNumbers");
         RequiresSpecialCharacters = info.GetBoolean("RequiresSpecialCharacters");
         RequiresUpperLowerCase = info.GetBoolean("RequiresUpperLowerCase");

         // Data written by GetObjectData carries version 1 and takes this branch; a stream whose
         // version byte is 0 skips it.
         if (fdmVersionNumber > 0)
         {
            AuthenticationMode = (UserAuthenticationMode) info.GetValue("AuthenticationMode", typeof(UserAuthenticationMode));
            DataIntegrity = (Interfaces.Enums.DataIntegrityType) info.GetValue("DataIntegrity", typeof(Interfaces.Enums.DataIntegrityType));
         }
      }

      #region IUserAdminSettings Members

      public long DatabaseId { get; set; }

      public Interfaces.Enums.DataIntegrityType DataIntegrity { get; set; }
      
      public bool Enabled { get; set; }

      public UserAuthenticationMode AuthenticationMode { get; set; }

      public bool Fda21Enabled { get; set; }

      public MaxRetriesType MaxRetries { get; set; }
      
      public PasswordExpirationType Expiration { get; set; }
      
      public byte MaxDifferentPasswords { get; set; }
      
      public byte MinimumLength { get; set; }
      
      public bool RequiresNumbers { get; set; }
      
      public bool RequiresSpecialCharacters { get; set; }
      
      public bool RequiresUpperLowerCase { get; set; }

      #endregion

      #region ISerializable Members

      /// <summary>
      /// Demands the SerializationFormatter permission from callers. Every key the deserializing
      /// constructor reads is written here, and the version is fixed at 1, so a round trip restores
      /// both gated settings.
      /// </summary>
      [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true) ]
      public void GetObjectData(SerializationInfo info, StreamingContext context)
      {
         info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);

         info.AddValue("Enabled", Enabled);
         info.AddValue("Fda21Enabled", Fda21Enabled);
         info.AddValue("MaxRetries", MaxRetries);
         info.AddValue("Expiration", Expiration);
         info.AddValue("MaxDifferentPasswords", MaxDifferentPasswords);
         info.AddValue("MinimumLength", MinimumLength);
         info.AddValue("RequiresNumbers", RequiresNumbers);
         info.AddValue("RequiresSpecialCharacters", RequiresSpecialCharacters);
         info.AddValue("RequiresUpperLowerCase", RequiresUpperLowerCase);
         info.AddValue("DataIntegrity", DataIntegrity);
         info.AddValue("AuthenticationMode", AuthenticationMode);
      }

      #endregion

      #region IEquatable<IUserAdminSettings> Members

      /// <summary>
      /// Compares through the interface, so an instance of any IUserAdminSettings implementation
      /// can match; DatabaseId is not part of the comparison.
      /// </summary>
      public bool Equals(IUserAdminSettings other)
      {
         if (ReferenceEquals(null, other))
            return false;
         if (ReferenceEquals(this, other))
            return true;

         return DataIntegrity == other.DataIntegrity
                && Enabled == other.Enabled
                && AuthenticationMode == other.AuthenticationMode
                && Fda21Enabled == other.Fda21Enabled
                && MaxRetries == other.MaxRetries
                && Expiration == other.Expiration
                && MaxDifferentPasswords == other.MaxDifferentPasswords
                && MinimumLength == other.MinimumLength
                && RequiresNumbers == other.RequiresNumbers
                && RequiresSpecialCharacters == other.RequiresSpecialCharacters
                && RequiresUpperLowerCase == other.RequiresUpperLowerCase;
      }

      /// <summary>
      /// Requires the exact same runtime type, so an instance of another type returns false here
      /// even where the typed overload would return true.
      /// </summary>
      public override bool Equals(object obj)
      {
         if (ReferenceEquals(null, obj))
            return false;
         if (ReferenceEquals(this, obj))
            return true;
         if (obj.GetType() != GetType())
            return false;

         return Equals((UserAdminSettings) obj);
      }

      /// <summary>
      /// Folds the same eleven settings as Equals by multiplying the running value by 397 and
      /// XOR-ing in the next one. For example, DataIntegrity 2 then Enabled true gives 2*397 = 794,
      /// and 794 XOR 1 = 795. Every property is settable, so changing one on an instance used as a
      /// dictionary key changes its hash.
      /// </summary>
      public override int GetHashCode()
      {
         int hashCode = (int)DataIntegrity;
         hashCode = (hashCode*397) ^ Enabled.GetHashCode();
         hashCode = (hashCode*397) ^ (int) AuthenticationMode;
         hashCode = (hashCode*397) ^ Fda21Enabled.GetHashCode();
         hashCode = (hashCode*397) ^ (int)MaxRetries;
         hashCode = (hashCode*397) ^ (int)Expiration;
         hashCode = (hashCode*397) ^ MaxDifferentPasswords.GetHashCode();
         hashCode = (hashCode*397) ^ MinimumLength.GetHashCode();
         hashCode = (hashCode*397) ^ RequiresNumbers.GetHashCode();
         hashCode = (hashCode*397) ^ RequiresSpecialCharacters.GetHashCode();
         hashCode = (hashCode*397) ^ RequiresUpperLowerCase.GetHashCode();
         return hashCode;
      }

      #endregion
   }
}
