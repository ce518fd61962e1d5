using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
    /// <summary>
    /// Helper to manipulate 64 bit registry values. Calling into unmanaged code via P/Invoke is intentional here. 
    /// </summary>
    public static class Registry64
    {
        // See HKEY in winreg.h 
        private static class RegHive
        {
            // HKEY_LOCAL_MACHINE
            public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002);
            // HKEY_CURRENT_USER
            public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001);
        }

        private const int MAX_REG_KEYNAME_SIZE = 255;

        /// <summary>
        /// Get a registry value of a key.
        /// </summary>
        /// <param name="inKeyName">Full name of the registry key. (Path)</param>
        /// <param name="inPropertyName">Name of the value being retrieved from the key. Passing null or empty string will return the '(Default)' value of the key.</param>
        /// <returns>The value retrieved or null if the value doesn't exist.</returns>
        public static string GetRegKey64(string inKeyName, string inPropertyName)
        {
            UIntPtr hKey = UIntPtr.Zero;

            try
            {
                int iResult = NativeMethods.RegOpenKeyEx(RegHive.HKEY_LOCAL_MACHINE, inKeyName, 0,
                    (int)RegSAM.QueryValue | (int)RegSAM.WOW64_64Key, out hKey);

                if (iResult != 0)
                {
                    return null;
                }

                var type = 0u;
                uint size = 1024;

                var outputSb = new StringBuilder(1024);

                NativeMethods.RegQueryValueEx(hKey, inPropertyName, 0, ref type, outputSb, ref size);

                if (type == 4U)
                {
                    var byteArray = new byte[4];
                    uint dataSize = 4;
                    NativeMethods.RegQueryValueEx(hKey, inPropertyName, 0, ref type, byteArray, ref dataSize);

                    return BitConverter.ToUInt32(byteArray, 0).ToString(CultureInfo.InvariantCulture);
                }
                
                if (type == 11)
                {
                    var byteArray = new byte[8];
                    uint dataSize = 8;
                    NativeMethods.RegQueryValueEx(hKey, inPropertyName, 0, ref type, byteArray, ref dataSize);

                    return BitConverter.ToUInt64(byteArray, 0).ToString(CultureInfo.InvariantCulture);
                }
                    
                if (type == 1 || type == 2)
                {
                    return outputSb.ToString();
                }

                // A value for <inPropertyName> doesn't exist!
                return string.Empty;
            }
            finally
            {
                if (hKey != UIntPtr.Zero)
                {
                    NativeMethods.RegCloseKey(hKey);
                }
            }
        }

        /// <summary>
        /// Set a value of a key.
        /// </summary>
        /// <param name="inKeyName">Full name of the registry key. (Path)</param>
        /// <param name="inPropertyName">Name of the value being retrieved from the key. Passing null or empty string will set the value of '(Default)'</param>
        /// <param name="value">The new value for the key.</param>
        /// <returns>True if value has been set.</returns>
        public static bool SetRegKey64(string inKeyName, string inPropertyName, string value)
        {
            UIntPtr hKey = UIntPtr.Zero;

            try
            {
                int iResult = NativeMethods.RegOpenKeyEx(RegHive.HKEY_LOCAL_MACHINE, inKeyName, 0,
                    (int)(RegSAM.AllAccess | RegSAM.WOW64_64Key), out hKey);

                if (iResult != 0)
                {
                    return false;
                }

                int size = Encoding.Default.GetByteCount(value) + 1;
                iResult = NativeMethods.RegSetValueEx(hKey, inPropertyName, 0, RegistryValueKind.String, value, size);
                return (iResult == 0);
            }
            finally
            {
                if (hKey != UIntPtr.Zero)
                {
                    NativeMethods.RegCloseKey(hKey);
                }
            }
        }

        /// <summary>
        /// Retrieve all values below a key as enumerable.
        /// </summary>
        /// <param name="inKeyName">Full name of the registry key. (Path)</param>
        /// <returns></returns>
        public static IEnumerable<string> GetValueNames(string inKeyName)
        {
            UIntPtr hKey = UIntPtr.Zero;

            try
            {
                int iResult = NativeMethods.RegOpenKeyEx(RegHive.HKEY_LOCAL_MACHINE, inKeyName, 0,
                    (int)(RegSAM.QueryValue | RegSAM.EnumerateSubKeys | RegSAM.Read | RegSAM.WOW64_64Key), out hKey);

                if (iResult != 0)
                {
                    yield break;
                }

                uint value = 0;
                while (true)
                {
                    uint valueSize = 256;
                    var sb = new StringBuilder((int)valueSize);
                    uint ret = NativeMethods.RegEnumValue(hKey, value, sb, ref valueSize, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                    if (ret != 0)
                    {
                        break;
                    }

                    yield return sb.ToString();

                    value++;
                }
            }
            finally
            {
                if (hKey != UIntPtr.Zero)
                {
                    NativeMethods.RegCloseKey(hKey);
                }
            }
        }

        /// <summary>
        /// Delete a specific value below a registry key.
        /// </summary>
        /// <param name="inKeyName">Full name of the registry key.</param>
        /// <param name="inPropertyName">Name of the value.</param>
        /// <returns></returns>
        public static bool DeleteValue(string inKeyName, string inPropertyName)
        {
            UIntPtr hKey = UIntPtr.Zero;

            try
            {
                int iResult = NativeMethods.RegOpenKeyEx(RegHive.HKEY_LOCAL_MACHINE, inKeyName, 0,
                    (int) (RegSAM.AllAccess | RegSAM.WOW64_64Key), out hKey);

                if (iResult != 0)
                {
                    return false;
                }

                // Delete the value.
                iResult = NativeMethods.RegDeleteValue(hKey, inPropertyName);

                return (iResult == 0);
            }
            finally
            {
                if (hKey != UIntPtr.Zero)
                {
                    NativeMethods.RegCloseKey(hKey);
                }
            }
        }

        /// <summary>
        /// Helper to wrap unsafe imports from advapi32.dll in a single class.
        /// </summary>
        private static class NativeMethods
        {
            [DllImport("Advapi32.dll")]
            public static extern int RegOpenKeyEx(
                UIntPtr hKey,
                string lpSubKey,
                int ulOptions,
                int samDesired,
                out UIntPtr phkResult);

            [DllImport("Advapi32.dll")]
            public static extern uint RegCloseKey(UIntPtr hKey);

            [DllImport("advapi32.dll")]
            public static extern int RegQueryValueEx(
                UIntPtr hKey,
                string lpValueName,
                int lpReserved,
                ref uint lpType,
                StringBuilder lpData,
                ref uint lpcbData);

            [DllImport("advapi32.dll")]
            public static extern int RegQueryValueEx(
                UIntPtr hKey,
                string lpValueName,
                int lpReserved,
                ref uint lpType,
                byte[] lpData,
                ref uint lpcbData);


            [DllImport("advapi32.dll", SetLastError = true)]
            public static extern int RegSetValueEx(
                UIntPtr hKey,
                [MarshalAs(UnmanagedType.LPStr)]string lpValueName,
                int reserved,
                RegistryValueKind dwType,
                [MarshalAs(UnmanagedType.LPStr)]string lpData,
                int cbData);

            [DllImport("advapi32.dll", SetLastError = true)]
            public static extern uint RegEnumValue(
                UIntPtr hKey,
                uint dwIndex,
                StringBuilder lpValueName,
                ref uint lpcValueName,
                IntPtr lpReserved,
                IntPtr lpType,
                IntPtr lpData,
                IntPtr lpcbData);

            [DllImport("advapi32.dll")]
            public static extern int RegDeleteValue(UIntPtr hKey, string lpValueName);
        }

        // See winnt.h
        [Flags]
        private enum RegSAM
        {
            QueryValue = 0x0001,          // KEY_QUERY_VALUE
            SetValue = 0x0002,            // KEY_SET_VALUE
            CreateSubKey = 0x0004,        // KEY_CREATE_SUB_KEY
            EnumerateSubKeys = 0x0008,    // KEY_ENUMERATE_SUB_KEYS
            Notify = 0x0010,              // KEY_NOTIFY
            CreateLink = 0x0020,          // KEY_CREATE_LINK
            WOW64_32Key = 0x0200,         // KEY_WOW64_32KEY
            WOW64_64Key = 0x0100,         // KEY_WOW64_64KEY
            WOW64_Res = 0x0300,           // KEY_WOW64_RES
            Read = 0x00020019,            // KEY_READ
            Write = 0x00020006,           // KEY_WRITE
            Execute = 0x00020019,         // KEY_EXECUTE
            AllAccess = 0x000F003F        // KEY_ALL_ACCESS
        }
    }
}
