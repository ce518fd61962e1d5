/*
 * Relabels a value from one accepted unit to another and leaves the number untouched. Only
 * LfTempCompensation is accepted, so any successful call returns the input value with that same
 * unit.
 */
using AutoRanging;

namespace AutoRanging.Converters
{
    class TemperatureCompensationConverter : IUnitIdConverter
    {
        #region IUnitIdConverter Members

        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            UnitValuePair returnValueUnitValue = new UnitValuePair();
            // The source and the target must both be LfTempCompensation. Any other unit on either
            // side throws ArgumentException instead of returning.
            if (IsConvertible(originalUnitValue.UnitId) && IsConvertible(targetUnitId))
            {
                returnValueUnitValue.UnitId = targetUnitId;
                returnValueUnitValue.Value = originalUnitValue.Value;
            }
            else
            {
                throw new System.ArgumentException("The units specified are invalid for this conversion.");
            }
            return returnValueUnitValue;
        }

        public bool IsConvertible(UnitId unitId)
        {
            return unitId == UnitId.LfTempCompensation;
        }

        #endregion
    }
}
