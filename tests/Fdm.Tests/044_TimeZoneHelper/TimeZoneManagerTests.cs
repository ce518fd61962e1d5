/*
 * Writes three zones into the Windows time-zone registry key, lists zones through the
 * TimeZoneManager singleton, and deletes the keys in finally even when an assert fails.
 */
using System;
using System.Linq;
using Jalvirio.TimeZoneManager.TimeZoneHelper;
using Microsoft.Win32;
using Xunit;

namespace Fdm.Tests.TimeZoneHelper
{
  public class TimeZoneManagerTests
  {
    // Where Windows keeps its time zones (the helper reads this key; Mono keeps it in its own registry).
    const string ZonesKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Time Zones";

    static void WriteZone(string name, int bias, short daylightWeek, string display)
    {
      // The 44 bytes follow the registry TZI layout: bias, standard bias and daylight bias as
      // 32-bit ints, then the standard and daylight transition dates as SYSTEMTIME. The writes set
      // a daylight bias of -60, the change to standard time in month 10, week 5, at 3:00, and the
      // change to daylight time in month 3, week daylightWeek, at 2:00.
      var tzi = new byte[44];
      BitConverter.GetBytes(bias).CopyTo(tzi, 0);
      BitConverter.GetBytes(-60).CopyTo(tzi, 8);
      BitConverter.GetBytes((short)10).CopyTo(tzi, 14);
      BitConverter.GetBytes((short)5).CopyTo(tzi, 18);
      BitConverter.GetBytes((short)3).CopyTo(tzi, 20);
      BitConverter.GetBytes((short)3).CopyTo(tzi, 30);
      BitConverter.GetBytes(daylightWeek).CopyTo(tzi, 34);
      BitConverter.GetBytes((short)2).CopyTo(tzi, 36);
      using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ZonesKey + @"\" + name))
      {
        key.SetValue("TZI", tzi);
        key.SetValue("Std", name + " Standard Time");
        key.SetValue("Dlt", name + " Daylight Time");
        key.SetValue("Display", display);
      }
    }

    [Fact]
    public void ListsTheSystemsZonesByTheirOffsetAndSkipsAnInvalidRule()
    {
      WriteZone("FdmTest W. Europe", -60, 5, "(UTC+01:00) Amsterdam, Berlin");
      WriteZone("FdmTest Eastern", 300, 2, "(UTC-05:00) Eastern Time");
      // Week 6 lies outside the range 1 to 5 that a week of the month can take, so this zone's
      // rule is invalid and the zone must not appear in the list.
      WriteZone("FdmTest Broken", 0, 6, "(UTC) broken rule");
      try
      {
        var zones = TimeZoneManager.Instance.TimeZoneInfos.Where(z => z.DisplayName.Contains("UTC")).ToList();

        // Bias is the minutes added to local time to get UTC: 300 gives UTC-05:00 and -60 gives
        // UTC+01:00, so Eastern sorts first, and each standard name carries its offset in front.
        Assert.Equal(new[] { "(UTC-05:00) Eastern Time", "(UTC+01:00) Amsterdam, Berlin" }, zones.Select(z => z.DisplayName));
        Assert.Equal("UTC-05:00  FdmTest Eastern Standard Time", zones[0].StandardName);
        Assert.Equal("UTC+01:00  FdmTest W. Europe Standard Time", zones[1].StandardName);
        Assert.True(zones[0].TimeZoneDiff < zones[1].TimeZoneDiff);
      }
      finally
      {
        using (RegistryKey zonesKey = Registry.LocalMachine.OpenSubKey(ZonesKey, true))
        {
          foreach (string name in new[] { "FdmTest W. Europe", "FdmTest Eastern", "FdmTest Broken" })
          {
            zonesKey.DeleteSubKeyTree(name);
          }
        }
      }
    }
  }
}
