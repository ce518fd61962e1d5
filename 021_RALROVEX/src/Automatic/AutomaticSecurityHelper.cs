/*
 * Encrypts strings to Base64 text and decrypts them back using TripleDES in ECB mode with PKCS7
 * padding. Both methods build the same key from one fixed string. The useHasing flag picks that
 * key: either the string's MD5 hash (16 bytes) or its raw UTF-8 bytes. A value therefore only
 * decrypts when the same flag is used for both calls.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic {

  using System;
  using System.Security.Cryptography;
  using System.Text;

  /// <summary>
  /// Helper class for encrypting and decrytpiung strings.
  /// </summary>
  public class AutomaticSecurityHelper {
    public static string Decrypt(string cypherString, bool useHasing) {
      byte[] keyArray;
      // Base64 decoding runs before the try block, so malformed or null input throws instead of
      // returning empty.
      byte[] toEncryptArray = Convert.FromBase64String(cypherString);
      if (useHasing) {
        MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();

        keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER"));

        hashmd5.Clear();
      } else {
        keyArray = UTF8Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER");
      }
      TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
      // TripleDES accepts only 16- or 24-byte keys, so the unhashed path throws here if the
      // string's UTF-8 length differs.
      tdes.Key = keyArray;
      tdes.Mode = CipherMode.ECB;
      tdes.Padding = PaddingMode.PKCS7;
      ICryptoTransform cTransform = tdes.CreateDecryptor();
      try {

        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        tdes.Clear();
        return UTF8Encoding.UTF8.GetString(resultArray, 0, resultArray.Length);
      } catch (Exception) {
        return string.Empty;
      }
    }

    /// <summary>
    /// Encrypts the clear text and uses a hashed key as base for encrytpion
    /// </summary>
    /// <param name="ToEncrypt">The encryption text</param>
    /// <param name="useHasing">Should the encrytpion use hashed key based on the key.</param>
    /// <returns>Encrypted clear text.</returns>
    /// <remarks>Based on base64</remarks>
    public static string Encrypt(string ToEncrypt, bool useHasing) {
      // Null and empty input both yield empty, so the cipher is never given zero bytes.
      if (string.IsNullOrEmpty(ToEncrypt)) {
        return string.Empty;
      }
      byte[] keyArray;
      byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(ToEncrypt);

      if (useHasing) {
        MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();

        keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER"));
        hashmd5.Clear();
      } else {
        keyArray = UTF8Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER");
      }

      TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
      tdes.Key = keyArray;
      tdes.Mode = CipherMode.ECB;
      tdes.Padding = PaddingMode.PKCS7;
      ICryptoTransform cTransform = tdes.CreateEncryptor();
      // PKCS7 pads up to whole 8-byte blocks and always adds at least one byte: 5 bytes become 8
      // (12 Base64 chars), and 8 bytes become 16 (24 chars).
      byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
      tdes.Clear();
      return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }
  }
}
