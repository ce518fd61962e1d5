namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
   public enum ReportDurationFormat
   {
      None = 0,
      AlwaysShortFormat,
      LongFormatIfAppropriate
   }
}
