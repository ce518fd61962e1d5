/*
 * Relabels a value with the target unit without scaling it or checking either unit, and throws
 * ArgumentNullException when the argument is null.
 */
using System;

namespace AutoRanging.Converters
{
    
    public class NoneConverter
    {
        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            if (originalUnitValue == null) throw new ArgumentNullException("originalUnitValue");


            return new UnitValuePair()
            {
                Value = originalUnitValue.Value,
                UnitId = targetUnitId
            };
        }
    }
}
