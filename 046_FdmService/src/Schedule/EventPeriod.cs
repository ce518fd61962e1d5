/*
 * Schedule repeat periods; the values do not follow period length, since Yearly 6 and Quarterly 7
 * come after Extern 5.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule
{
    public enum EventPeriod
    {
        None = -1,
        Minutely = 0,
        Hourly = 1,
        Daily = 2,
        Weekly = 3,
        Monthly = 4,
        Extern = 5,
        Yearly = 6,
        Quarterly = 7
    }
}
