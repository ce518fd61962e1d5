using System.Globalization;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
  public static class DateTimeExtensions
  {
    /// <summary>
    /// Converts the date time to string in format &quot;yyyy-MM-dd HH:mm:ss&quot; invariant for TEXT export.
    /// </summary>
    public static string ToFullString(this System.DateTime dateTime)
    {
      return dateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }
  }
}
