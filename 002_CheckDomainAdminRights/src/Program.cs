/*
 * Detects locally installed PostgreSQL servers and whether the current Windows user is a domain
 * administrator, using the managed registry API, Active Directory and direct Advapi32 calls. The
 * PostgreSQL check ORs four registry probes, each of which swallows exceptions and reports false.
 * The 64-bit probe goes through GetRegKey64, which opens HKEY_LOCAL_MACHINE in the 64-bit view and
 * turns the queried value into a string. Main returns 0 and calls none of these helpers.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using System.Security.Principal;

using Microsoft.Win32;

namespace CheckDomainAdminRights
{
  public static class Program
  {
    /// <summary>
    /// The exit code is fixed at 0.
    /// </summary>
    public static int Main(string[] args)
    {
      return 0;
    }

    #region PostgresSQL

    /// <summary>
    /// The || chain stops at the first probe that returns true, so later registry reads are skipped
    /// once an installation is found.
    /// </summary>
    private static bool IsPostgreServerAlreadyInstalled()
    {
      return
        IsPostgreSql83Installed ||
        IsPostgreSql84Installed ||
        IsPostgreSql9FromLannorelInstalled32Bit ||
        IsPostgreSql9FromLannorelInstalled64Bit;
    }

    /// <summary>
    /// An installation counts only if its service key exists and holds a "Service Account" value. A
    /// missing key, a missing value or any exception gives false.
    /// </summary>
    private static bool IsPostgreSql83Installed
    {
      get
      {
        try
        {
          using (RegistryKey localKey = Registry.LocalMachine)
          using (RegistryKey postgreInstall = localKey.OpenSubKey(
            @"SOFTWARE\PostgreSQL\Services\pgsql-8.3",
            RegistryKeyPermissionCheck.ReadSubTree,
            RegistryRights.QueryValues))
          {
            if (postgreInstall == null)
            {
              return false;
            }

            object serviceAccount = postgreInstall.GetValue("Service Account");

            return serviceAccount != null;
          }
        }
        catch (Exception)
        {
        }

        return false;
      }
    }

    /// <summary>
    /// Same rule as the 8.3 probe, but it reads the key under Installations rather than Services.
    /// </summary>
    private static bool IsPostgreSql84Installed
    {
      get
      {
        try
        {
          using (RegistryKey localKey = Registry.LocalMachine)
          using (RegistryKey postgreInstall = localKey.OpenSubKey(
            @"SOFTWARE\PostgreSQL\Installations\postgresql-8.4",
            RegistryKeyPermissionCheck.ReadSubTree,
            RegistryRights.QueryValues))
          {
            if (postgreInstall == null)
            {
              return false;
            }

            object serviceAccount = postgreInstall.GetValue("Service Account");

            return serviceAccount != null;
          }
        }
        catch (Exception)
        {
        }

        return false;
      }
    }

    /// <summary>
    /// Enumerates the service subkeys and uses the first one whose name starts with "postgresql-9"
    /// and can be opened. Its "Port" value alone decides the result, so later matching subkeys are
    /// never examined.
    /// </summary>
    private static bool IsPostgreSql9FromLannorelInstalled32Bit
    {
      get
      {
        try
        {
          using (RegistryKey localKey = Registry.LocalMachine)
          using (
            RegistryKey serviceList = localKey.OpenSubKey(
              @"SOFTWARE\PostgreSQL\Services",
              RegistryKeyPermissionCheck.ReadSubTree,
              RegistryRights.QueryValues | RegistryRights.EnumerateSubKeys
              )
            )
          {
            if (serviceList == null)
            {
              return false;
            }

            string[] serivceKeys = serviceList.GetSubKeyNames();

            foreach (string serviceInstanceName in serivceKeys)
            {
              // StartsWith with no comparison argument is culture-sensitive and case-sensitive, so
              // "PostgreSQL-9.1" would not match.
              if (!serviceInstanceName.StartsWith("postgresql-9"))
              {
                continue;
              }

              // A subkey that cannot be opened is skipped, so the search moves on to the next
              // candidate.
              using (RegistryKey serviceKey = serviceList.OpenSubKey(
                serviceInstanceName,
                RegistryKeyPermissionCheck.Default,
                RegistryRights.QueryValues))
              {
                if (serviceKey == null)
                {
                  continue;
                }

                object portNumber = serviceKey.GetValue("Port");

                return portNumber != null;
              }
            }

            return false;
          }
        }
        catch (Exception)
        {
        }

        return false;
      }
    }

    /// <summary>
    /// Looks only at the exact 9.1 x64 service key, read through the 64-bit registry view. Null
    /// from a failed open and an empty string from an unhandled value type both give false.
    /// </summary>
    private static bool IsPostgreSql9FromLannorelInstalled64Bit
    {
      get
      {
        try
        {
          string portNumber = GetRegKey64(@"SOFTWARE\PostgreSQL\Services\postgresql-x64-9.1", "Port");
          
          return !String.IsNullOrEmpty(portNumber);
        }
        catch (Exception)
        {
          
        }
        return false;
      }
    }

    #endregion

    #region Check Administrator

    /// <summary>
    /// Builds the Domain Admins group SID from the domain SID and asks whether the current process
    /// token is a member of it.
    /// </summary>
    private static bool UserIsDomainAdministrator()
    {
      System.DirectoryServices.ActiveDirectory.Domain domain;
      try
      {
        domain = System.DirectoryServices.ActiveDirectory.Domain.GetComputerDomain();
      }
      catch (Exception)
      {
        // This happens if there's no domain
        return false;
      }

      using (System.DirectoryServices.DirectoryEntry root = domain.GetDirectoryEntry())
      {
        // The domain root object's objectSID is the domain's own SID. Without it no group SID can
        // be formed, and the method returns false.
        byte[] val = root.Properties["objectSID"].Value as byte[];

        if (val != null)
        {
          SecurityIdentifier sid = new SecurityIdentifier(val, 0);
          // Combines the domain SID with the well-known Domain Admins relative identifier, which
          // yields the SID of that domain's Domain Admins group.
          SecurityIdentifier domainAdmins = new SecurityIdentifier(WellKnownSidType.AccountDomainAdminsSid, sid);
          
          WindowsIdentity id = WindowsIdentity.GetCurrent();
          if (id != null)
          {
            WindowsPrincipal wp = new WindowsPrincipal(id);

            if (wp.IsInRole(domainAdmins))
            {
              return true;
            }              
          }
        }
      }

      return false;
    }

    #endregion

    #region INTEROP Registry-Funktionen 32Bit/64Bit

    /// <summary>
    /// Holds the predefined root handle that RegOpenKeyEx accepts in place of an opened key.
    /// </summary>
    private static class RegHive
    {
      public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
    }

    /// <summary>
    /// Access mask bits passed as samDesired. WOW64_64Key makes a 32-bit process open the 64-bit
    /// registry view instead of being redirected.
    /// </summary>
    private enum RegSAM
    {
      QueryValue = 0x0001,
      SetValue = 0x0002,
      CreateSubKey = 0x0004,
      EnumerateSubKeys = 0x0008,
      Notify = 0x0010,
      CreateLink = 0x0020,
      WOW64_32Key = 0x0200,
      WOW64_64Key = 0x0100,
      WOW64_Res = 0x0300,

      Read = 0x00020019,
      Write = 0x00020006,
      Execute = 0x00020019,
      AllAccess = 0x000f003f
    }

    private static class NativeMethods
    {
      [DllImport("Advapi32.dll")]
      public static extern uint RegOpenKeyEx(
        UIntPtr hKey,
        string lpSubKey,
        uint ulOptions,
        int samDesired,
        out int phkResult);

      [DllImport("Advapi32.dll")]
      public static extern uint RegCloseKey(int hKey);

      /// <summary>
      /// The value data is received in a StringBuilder, so numeric types come back as characters
      /// and GetRegKey64 rebuilds them as bytes.
      /// </summary>
      [DllImport("advapi32.dll")]
      public static extern int RegQueryValueEx(
        int hKey,
        string lpValueName,
        int lpReserved,
        ref uint lpType,
        System.Text.StringBuilder lpData,
        ref uint lpcbData);
    }

    /// <summary>
    /// GetRegKey64 returns registry value from the 64bit registry, where programs are running in 32bit mode. 
    /// This fills the gap, by supplying non-32bit way to access the 64-bit registry.
    /// </summary>
    /// <param name="inKeyName">Full Path of the Key to query without HKEY_LOCAL_MACHINE</param>
    /// <param name="inPropertyName">The property name</param>
    private static string GetRegKey64(string inKeyName, string inPropertyName)
    {
      int hkey = 0;

      try
      {
        // A nonzero status means the key could not be opened, and the caller receives null.
        uint lResult = NativeMethods.RegOpenKeyEx(RegHive.HKEY_LOCAL_MACHINE, inKeyName, 0, (int) (RegSAM.QueryValue | RegSAM.WOW64_64Key), out hkey);
        if (lResult != 0)
        {
          return null;
        }

        uint type = 0;
        // The buffer size is passed in and out by reference, so the API can report how much data
        // it wrote.
        uint datalen = 1024;
        StringBuilder data = new StringBuilder(1024);

        NativeMethods.RegQueryValueEx(hkey, inPropertyName, 0, ref type, data, ref datalen);

        // Type 4 is REG_DWORD. The ASCII bytes of the returned text are copied into the low
        // positions of a zero-padded 4-byte buffer. For example, a single character 0x41 gives
        // {0x41,0,0,0}, which is read as "65" on a little-endian machine.
        if (type == 4)
        {
          // DWORD-Wert - Umwandlung in UInt32
          byte[] stringData = System.Text.Encoding.ASCII.GetBytes(data.ToString());

          byte[] fullData = new byte[4];
          for (int i = 0; i < stringData.Length; i++)
          {
            fullData[i] = stringData[i];
          }

          uint wert = BitConverter.ToUInt32(fullData, 0);
          return wert.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        // Type 11 is REG_QWORD. It uses the same byte rebuild as the DWORD case, but into an
        // 8-byte buffer.
        if (type == 11)
        {
          // Big-Integer-Wert - Umwandlung von UInt64
          byte[] stringData = System.Text.Encoding.ASCII.GetBytes(data.ToString());

          byte[] fullData = new byte[8];
          for (int i = 0; i < stringData.Length; i++)
          {
            fullData[i] = stringData[i];
          }

          UInt64 wert = BitConverter.ToUInt64(fullData, 0);
          return wert.ToString(CultureInfo.InvariantCulture);
        }
        else if (type == 1 || type == 2)
        {
          // normaler String-/Expand-String-Wert
          return data.ToString();
        }

        // Returned for any other value type, so the caller cannot tell these apart from an empty
        // string value.
        return string.Empty;
        
      }
      finally
      {
        // The handle is closed only if RegOpenKeyEx set it. Early returns and exceptions still
        // pass through here.
        if (hkey != 0)
        {
          NativeMethods.RegCloseKey(hkey);
        }
      }
    }
    #endregion
  }
}
