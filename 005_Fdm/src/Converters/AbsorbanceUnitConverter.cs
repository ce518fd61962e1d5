using System;

namespace AutoRanging.Converters
{
    /// <summary>
    /// Informationsquellen:
    ///     OpticalDensity:     <see cref="http://en.wikipedia.org/wiki/Optical_density"/>
    ///     AbsorbanceUnit:     Es gibt eine einfache Gleichung, um AU in Beta umzurechnen. Beta = 2.303 x AU
    /// </summary>
    #region --- Beta Conversions ---
    // AU = 0.434 Beta
    // Beta = 2.303 x AU
    // AU = 1/(lg A2/A1)   Where:    A1=Signal vor der Infusion
    //                               A2=Signal nach der Infusion
    #endregion
    public class AbsorbanceUnitConverter : IUnitIdConverter
    {
        #region Implementation of IUnitIdConverter

        /// <summary>
        /// Convert a <see cref="T:AutoRanging.UnitValuePair"/> to another unit specified with <paramref name="targetUnitId" />
        /// </summary>
        /// <param name="originalUnitValue">The original <see cref="T:AutoRanging.UnitValuePair"/> to convert.</param>
        /// <param name="targetUnitId">The target <see cref="T:AutoRanging.UnitId"/> to convert to.</param>
        /// <returns>
        /// The new <see cref="T:AutoRanging.UnitValuePair"/> with the specified targetUnitId
        /// </returns>
        /// <exception cref="T:System.ArgumentException">
        /// The unit of the original value is invalid for this converter or The target unit is invalid for this converter.
        /// </exception>
        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            if (!IsConvertible(originalUnitValue.UnitId))
                throw new ArgumentException("The unit of the original value is invalid for this converter.", "originalUnitValue");

            if (!IsConvertible(targetUnitId))
                throw new ArgumentException("The target unit is invalid for this converter.", "targetUnitId");

            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        /// <summary>
        /// Should return true when the converter handles the specified <paramref name="unitId" />, otherwise false
        /// </summary>
        /// <param name="unitId">The unitId to check for.</param>
        /// <returns>
        /// True if the converter handles the <see cref="T:AutoRanging.UnitId"/> otherwise false
        /// </returns>
        public bool IsConvertible(UnitId unitId)
        {
            if (unitId == UnitId.AbsorbanceUnit ||
                unitId == UnitId.OpticalDensity)
            {
                return true;
            }

            return false;
        }

        private double AbsorbanceUnit { get; set; }

        private double OpticalDensity
        {
            get { return AbsorbanceUnit; }
            set { AbsorbanceUnit = value; }
        }

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // set value in the current unit
            if (originalUnitId == UnitId.AbsorbanceUnit)
            {
                AbsorbanceUnit = originalValue;
            }
            else if (originalUnitId == UnitId.OpticalDensity)
            {
                OpticalDensity = originalValue;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            var returnPair = new UnitValuePair
            {
                UnitId = targetUnitId,
                Value = double.NaN
            };

            // convert to target unit
            if (targetUnitId == UnitId.AbsorbanceUnit)
            {
                returnPair.Value = AbsorbanceUnit;
            }
            else if (targetUnitId == UnitId.OpticalDensity)
            {
                returnPair.Value = OpticalDensity;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            return returnPair;
        }

        #endregion
    }
}
