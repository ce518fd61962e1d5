using System;
using System.Globalization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared {
  /// <summary>Text of the versions that the Welnevan logbook blocks carry (one byte each for major, minor and patch).</summary>
  public static class MessageUtilities {
    public static string FormatVersion(UInt32 version) {
      return string.Format(CultureInfo.InvariantCulture, "{0:00}.{1:00}.{2:00}", (version >> 16) & 0xFF, (version >> 8) & 0xFF, version & 0xFF);
    }

    public static string FormatVersion(UInt32 version, UInt16 buildNumber) {
      return FormatVersion(version) + "-" + buildNumber.ToString(CultureInfo.InvariantCulture);
    }
  }
}
