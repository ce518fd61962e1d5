/*
 * Passes a value through unchanged when both the source and the target unit are PascalPerAmpere,
 * the only unit IsConvertible accepts. No scaling takes place. Any other unit on either side
 * raises an ArgumentException without a parameter name.
 */
using System;

namespace AutoRanging.Converters
{
    
    internal class PressureCurrentConverter: IUnitIdConverter
    {
        #region IUnitIdConverter Members

        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            var returnPair = new UnitValuePair();

            if (IsConvertible(originalUnitValue.UnitId) == true && IsConvertible(targetUnitId) == true)
            {
                returnPair.UnitId = targetUnitId;
                returnPair.Value = originalUnitValue.Value;
            }
            else
            {
                throw new ArgumentException("The units specified are invalid for this conversion.");
            }

            return returnPair;
        }

        public bool IsConvertible(UnitId unitId)
        {
            return (unitId == UnitId.PascalPerAmpere);
        }

        #endregion
    }
}
