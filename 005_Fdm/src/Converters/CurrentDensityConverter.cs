using System;

namespace AutoRanging.Converters
{
    /// <summary>
    /// Converts between units of the "ampere per kilogram per cubic meter" family.
    /// </summary>
    internal class CurrentDensityConverter : IUnitIdConverter
    {
        #region Implementation of IUnitIdConverter

        /// <summary>
        /// Convert a <see cref="UnitValuePair"/> to another unit specified with <paramref name="targetUnitId" />
        /// </summary>
        /// <param name="originalUnitValue">The original <see cref="UnitValuePair"/> to convert.</param>
        /// <param name="targetUnitId">The target <see cref="UnitId"/> to convert to.</param>
        /// <returns>
        /// The new <see cref="UnitValuePair"/> with the specified targetUnitId
        /// </returns>
        /// <exception cref="ArgumentException">
        /// The unit of the original value is invalid for this converter or
        /// The target unit is invalid for this converter.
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
        /// True if the converter handles the <see cref="UnitId"/> otherwise false
        /// </returns>
        public bool IsConvertible(UnitId unitId)
        {
            if (unitId == UnitId.NanoAmperePerMilligramPerLiter ||
                unitId == UnitId.AmperePerKilogramPerCubicMeter ||
                unitId == UnitId.PicoAmperePerMilligramPerLiter)
            {
                return true;
            }

            return false;
        }

        private double NanoAmperePerMilligramPerLiter
        {
            get { return AmperePerKilogramPerCubicMeter / 1.0e-6; }
            set { AmperePerKilogramPerCubicMeter = value * 1.0e-6; }
        }

        private double AmperePerKilogramPerCubicMeter { get; set; }

        private double PicoAmperePerMilligramPerLiter
        {
            get { return AmperePerKilogramPerCubicMeter / 9.999999717180685E-10; }
            set { AmperePerKilogramPerCubicMeter = value * 9.999999717180685E-10; }
        }

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // set value in the current unit
            if (originalUnitId == UnitId.NanoAmperePerMilligramPerLiter)
            {
                NanoAmperePerMilligramPerLiter = originalValue;
            }

            else if (originalUnitId == UnitId.AmperePerKilogramPerCubicMeter)
            {
                AmperePerKilogramPerCubicMeter = originalValue;
            }

            else if (originalUnitId == UnitId.PicoAmperePerMilligramPerLiter)
            {
                PicoAmperePerMilligramPerLiter = originalValue;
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
            if (targetUnitId == UnitId.NanoAmperePerMilligramPerLiter)
            {
                returnPair.Value = NanoAmperePerMilligramPerLiter;
            }
            else if (targetUnitId == UnitId.AmperePerKilogramPerCubicMeter)
            {
                returnPair.Value = AmperePerKilogramPerCubicMeter;
            }
            else if (targetUnitId == UnitId.PicoAmperePerMilligramPerLiter)
            {
                returnPair.Value = PicoAmperePerMilligramPerLiter;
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
