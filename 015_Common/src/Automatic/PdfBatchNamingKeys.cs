/*
 * Values are distinct powers of two, so they can be combined bitwise.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
   public enum PdfBatchNamingKeys
   {
      None,
      AddBatchName=1,
      AddBatchNumber = 2,
      AddBatchDesc = 4,
      UseBatchTime = 8,
      Location = 16
   }
}
