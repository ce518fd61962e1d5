/*
 * Lists the ways an existing device can be compared; the values run from 0 to 2.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
   public enum ExistingDeviceComparisonMethod
   {
      FullCompare = 0,
      WithoutName,
      WithoutNameAndSubDeviceType
   }
}
