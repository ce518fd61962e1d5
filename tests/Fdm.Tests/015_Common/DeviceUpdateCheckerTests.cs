/*
 * Checks firmware update detection against a versions file written into the branding settings
 * folder, where each non-comment line holds a device type, a program name and the newest known
 * version, separated by semicolons. The file is deleted in finally, so later runs do not see it.
 */
using System;
using System.IO;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;
using BrandingResources = EH.Fdm.Common.Branding.Properties.Resources;

namespace Fdm.Tests.BusinessEntities
{
  public class DeviceUpdateCheckerTests
  {
    [Fact]
    public void AnUpdateIsOfferedOnlyForFirmwareOlderThanTheKnownVersionOfThatDeviceAndProgram()
    {
      string folder = PathUtilities.GetSavePath(BrandingResources.SettingsPath);
      string file = Path.Combine(folder, DeviceUpdateChecker.FirmwareVersionsFileName);
      Directory.CreateDirectory(folder);
      // The second device line leaves the program field empty, and the asserts show that it then
      // matches any program name.
      File.WriteAllLines(file, new[] { "# test", "EcographC;TESTPROG;V2.04.06", "EcographA;;3.1" });
      try
      {
        // Versions are accepted as text with or without a leading V, or as a Version. Only an
        // older firmware for a listed program gets an update.
        Assert.True(DeviceUpdateChecker.IsUpdateAvailable(DeviceType.EcographC, "TESTPROG", "V2.04.05"));
        Assert.False(DeviceUpdateChecker.IsUpdateAvailable(DeviceType.EcographC, "TESTPROG", new Version(2, 4, 6)));
        Assert.False(DeviceUpdateChecker.IsUpdateAvailable(DeviceType.EcographC, "TESTPROG", "V2.04.07"));
        Assert.False(DeviceUpdateChecker.IsUpdateAvailable(DeviceType.EcographC, "OTHER", "V1.00.00"));
        Assert.True(DeviceUpdateChecker.IsUpdateAvailable(DeviceType.EcographA, "ANY", new Version(3, 0)));
        Assert.False(DeviceUpdateChecker.IsUpdateAvailable(DeviceType.EcographA, "ANY", "3.1.0"));
      }
      finally
      {
        File.Delete(file);
      }
    }
  }
}
