/*
 * A three-way support answer plus IsFdmLiteSupport. None is zero.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
   public enum SupportsProgramLogbookResult
   {
      None = 0,
      True,
      False,
      Unknown,
      IsFdmLiteSupport
   }
}
