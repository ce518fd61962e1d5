/*
 * Converts pressures among pascal, hectopascal, millibar and bar. The input is normalised to a
 * pascal value, and the target unit is read back from it. Convert rejects a unit outside
 * IsConvertible's four with an ArgumentException that names the offending parameter.
 * HandleConversion then sets the source property and reads the target property. Both steps share
 * the Pascal property, so the set must come before the get within one call.
 */
using System;

namespace AutoRanging.Converters
{
    
    internal class PressureConverter: IUnitIdConverter
    {
        /// <summary>
        /// Pascal is the only stored value and the other three properties scale it: 2.5 bar stores
        /// 250000 Pa, which reads back as 2500 hPa or 2500 mbar.
        /// </summary>
        private Double Pascal { get; set; }

        private Double HectoPascal
        {
            get { return Pascal / 100; }
            set { Pascal = value * 100; }
        }

        /// <summary>
        /// Uses the same factor of 100 as HectoPascal, so converting between the two returns the
        /// input number unchanged.
        /// </summary>
        private Double MilliBar
        {
            get { return Pascal / 100; }
            set { Pascal = value * 100; }
        }

        private Double Bar
        {
            get { return Pascal / 100000; }
            set { Pascal = value * 100000; } 
        }

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            switch (originalUnitId)
            {
                case UnitId.Pascal:
                    Pascal = originalValue;
                    break;
                case UnitId.HectoPascal:
                    HectoPascal = originalValue;
                    break;
                case UnitId.MilliBar:
                    MilliBar = originalValue;
                    break;
                case UnitId.Bar:
                    Bar = originalValue;
                    break;
                // Not reached through Convert, which validates both units first; only a direct
                // call with another unit lands here.
                default:
                    throw new NotSupportedException("Conversion not supported!");
            }

            // NaN is a placeholder; each target case overwrites it.
            var returnPair = new UnitValuePair {UnitId = targetUnitId, Value = Double.NaN};

            switch (targetUnitId)
            {
                case UnitId.Pascal:
                    returnPair.Value = Pascal;
                    break;
                case UnitId.HectoPascal:
                    returnPair.Value = HectoPascal;
                    break;
                case UnitId.MilliBar:
                    returnPair.Value = MilliBar;
                    break;
                case UnitId.Bar:
                    returnPair.Value = Bar;
                    break;
                default:
                    throw new NotSupportedException("Conversion not supported!");
            }

            return returnPair;
        }

        #region IUnitIdConverter Members

        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            if (!IsConvertible(originalUnitValue.UnitId))
            {
                throw new ArgumentException("The original unit is invalid for this conversion.", 
                    "originalUnitValue");
            }

            if (!IsConvertible(targetUnitId))
            {
                throw new ArgumentException("The target unit is invalid for this conversion.",
                    "targetUnitId");
            }

            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        public bool IsConvertible(UnitId unitId)
        {
            if (unitId == UnitId.Pascal ||
                unitId == UnitId.HectoPascal ||
                unitId == UnitId.MilliBar ||
                unitId == UnitId.Bar)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
