/*
 * Formatting choices for durations. None is zero and each later member counts up by one, so
 * inserting or reordering members changes their numeric values.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
   public enum ReportDurationFormat
   {
      None = 0,
      AlwaysShortFormat,
      LongFormatIfAppropriate,
      AlwaysShowSeconds,
      DayToHoursToMinutes,
      Excel,
      Hours,
      HoursMinutes,
      HoursToMinutes,
      Minutes,
      ReportPrintout,
      Seconds,
      ShowMillisecondsOnlyWhenNeeded,
      Simple,
      StartTime,
      StopDayFormat,
      hh_mm_ss,
      w_hh_mm
   }
}
