/*
 * Time-range choices stored as a short, where Custom is zero.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
   public enum TimeSpanType : short
   {
      Custom,
      LastMonth,
      LastYear,
      Per_CurrentDay,
      DateTimeRangeByDays,
      DateTimeRangeByHours
   }
}
