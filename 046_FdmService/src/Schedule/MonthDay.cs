/*
 * Keys for a day within a month: 0 is the last day, and 1 to 7 are the first Monday through the
 * first Sunday.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule
{
    public enum MonthDayKeys : short
    {
        LastDayOfMonth = 0,
        FirstMondayOfMonth = 1,
        FirstThuesdayOfMonth = 2,
        FirstWednesdayOfMonth = 3,
        FirstThursdayOfMonth = 4,
        FirstFridayOfMonth = 5,
        FirstSaterdayOfMonth = 6,
        FirstSundayOfMonth = 7
    }
}
