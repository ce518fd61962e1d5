/*
 * Reads the service's automatic settings once at construction and exposes the user name and the
 * stored password, both raw and decrypted. Decryption base64-decodes the text, then runs Triple
 * DES in ECB mode with PKCS7 padding under a key derived from a fixed string. It returns an empty
 * string whenever decoding or decryption fails, so callers see a failure as a blank password.
 */
using System;
using System.Security.Cryptography;
using Jalvirio.Fdm.Automatic.WindowsService.Database;

namespace Jalvirio.Fdm.Automatic.WindowsService.Shared
{
    public class FdmAutomaticSecurity
    {
        #region Constructor
        public FdmAutomaticSecurity(FdmDatabaseAdapter dbConnector)
        {
            Initialize(dbConnector);
        }
        #endregion
        #region Public members
        /// <summary>
        /// Password yields an empty string on any decryption failure, so a stored password that
        /// cannot be decrypted makes this false, just like a missing one.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return ((Settings != null) && (!string.IsNullOrEmpty(UserName)) && (!string.IsNullOrEmpty(Password)));
            }
        }

        public string UserName
        {
            get
            {
                return (Settings == null) ? null : Settings.UserName;
            }
        }

        public string Password
        {
            get
            {
                // Decrypted again on every read; the plain text is not cached.
                return (Settings == null) ? null : Decrypt(Settings.Password, true);
            }
        }

        public string EncyrptPassword
        {
            get
            {
                // Returns the stored base64 ciphertext unchanged, without decrypting it.
                return (Settings == null) ? null : Settings.Password;
            }
        }

        public static string DecryptText(string text, bool useHash)
        {
            // Null or empty input is returned as is, so null stays null rather than becoming an
            // empty string.
            if (string.IsNullOrEmpty(text))
                return text;
            return Decrypt(text, true);
        }
        #endregion
        #region Private members
        private FdmDbAutomaticServiceSettings Settings { get; set; }
        #endregion
        #region Private methods
        private void Initialize(FdmDatabaseAdapter dbConnector)
        {
            // Settings are loaded only here, so later database changes are not seen by this
            // instance.
            Settings = dbConnector.GetAutomaticSettings();
        }
        #endregion
        #region Encryption and Decryption
        private static string Decrypt(string cypherString, bool useHasing)
        {
            byte[] keyArray;
            byte[] toEncryptArray;
            try
            {
                toEncryptArray = Convert.FromBase64String(cypherString);
            }
            catch (Exception)
            {
                return string.Empty;
            }

            if (useHasing)
            {
                //Hashing the password - hashing password key
                var hash = new MD5CryptoServiceProvider();
                // MD5 yields 16 bytes, which is a valid two-key Triple DES key length.
                keyArray = hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER"));
                //Always release the resources and flush data from the Cryptographic service provide
                hash.Clear();
            }
            else
            {
                keyArray = System.Text.Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER");
            }

            var tripledEs = new TripleDESCryptoServiceProvider
                                {
                                    Key = keyArray,
                                    Mode = CipherMode.ECB,
                                    Padding = PaddingMode.PKCS7
                                };
            var transform = tripledEs.CreateDecryptor();
            try
            {
                // A wrong key or corrupt data throws here, and the catch turns that into an empty
                // string.
                byte[] resultArray = transform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                tripledEs.Clear();
                return System.Text.Encoding.UTF8.GetString(resultArray, 0, resultArray.Length);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        #endregion
    }
}
