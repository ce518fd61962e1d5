/*
 * Lists how an export treats its output file, stored as a short; None is the zero default.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
   public enum ExportFileHandling : short
   {
      None,
      New,
      Append,
      Override
   }
}
