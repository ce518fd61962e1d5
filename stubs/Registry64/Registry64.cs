// Stand-in for 015's Helper/Registry64, which reads the 64-bit view of HKEY_LOCAL_MACHINE through advapi32
// (RegOpenKeyEx, RegQueryValueEx), a library Mono doesn't have. Off Windows 015 compiles this file in its place
// (on Windows src/Common/BusinessEntities/Helper/Registry64.cs is built as it is); it reads the same key and value
// from Mono's registry (/etc/mono/registry), which has only one view. Only the member FDM calls is here.
using System;
using System.Globalization;
using Microsoft.Win32;

namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
    /// <summary>
    /// Reads registry values of HKEY_LOCAL_MACHINE.
    /// </summary>
    public static class Registry64
    {
        /// <summary>
        /// Get a registry value of a key.
        /// </summary>
        /// <param name="inKeyName">Full name of the registry key below HKEY_LOCAL_MACHINE. (Path)</param>
        /// <param name="inPropertyName">Name of the value; null or empty reads the '(Default)' value of the key.</param>
        /// <returns>The value (a number as its decimal text), an empty string if the key has no such value, or null if the key doesn't exist.</returns>
        public static string GetRegKey64(string inKeyName, string inPropertyName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(inKeyName))
            {
                if (key == null)
                {
                    return null;
                }

                return Convert.ToString(key.GetValue(inPropertyName ?? string.Empty), CultureInfo.InvariantCulture) ?? string.Empty;
            }
        }
    }
}
