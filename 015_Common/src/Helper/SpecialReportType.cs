/*
 * Special report kinds, where None is zero and is the value of an unset field.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
   public enum SpecialReportType
   {
      None = 0, 
      Seepage, 
      QuantityMinValue,
      QuantityMinTime,
      QuantityMaxValue,
      QuantityMaxTime,
      ExternalWater
   }
}
