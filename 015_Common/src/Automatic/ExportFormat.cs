/*
 * Lists the export output formats as a short-backed enum, where None is 0 and Pdf is 1.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
   public enum ExportFormat : short
   {
      None,
      Pdf
   }
}
