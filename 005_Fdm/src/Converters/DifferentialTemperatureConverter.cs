using System;

namespace AutoRanging.Converters
{
    /// <summary>
    /// Informations: <see cref="http://de.wikipedia.org/wiki/Temperatur#Einheiten"/> 
    /// </summary>
    /// <remarks>
    /// Kelvin <->           Celsius <->         Fahrenheit
    ///
    /// T = TC + 273.15      TC = TK - 273.15    TF = TC * 1.8 + 32   
    ///                                          T = T * 1.8
    /// </remarks>
    internal class DifferentialTemperatureConverter : IUnitIdConverter
    {
        private double _deltaCelsius;

        #region Implementation of IUnitIdConverter

        /// <summary>
        /// Convert a <see cref="UnitValuePair" /> to another unit specified with <paramref name="targetUnitId" />
        /// </summary>
        /// <param name="originalUnitValue">The original <see cref="UnitValuePair" /> to convert.</param>
        /// <param name="targetUnitId">The target <see cref="UnitId" /> to convert to.</param>
        /// <returns>
        /// The new <see cref="UnitValuePair" /> with the specified targetUnitId
        /// </returns>
        /// <exception cref="T:System.ArgumentException">The original unit or target unit are invalid for this conversion.</exception>
        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            if (!IsConvertible(originalUnitValue.UnitId) || !IsConvertible(targetUnitId))
            {
                throw new ArgumentException("The units specified are invalid for this conversion.");
            }

            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        /// <summary>
        /// Should return true when the converter handles the specified <paramref name="unitId" />, otherwise false
        /// </summary>
        /// <param name="unitId">The unitId to check for.</param>
        /// <returns>
        /// True if the converter handles the <see cref="UnitId" /> for input otherwise false
        /// </returns>
        public bool IsConvertible(UnitId unitId)
        {
            var convertible = unitId == UnitId.DeltaCelsius ||
                              unitId == UnitId.DeltaKelvin ||
                              unitId == UnitId.DeltaFahrenheit;
            return convertible;
        }

        private double DeltaCelsius
        {
            get { return _deltaCelsius * 1.0; }
            set { _deltaCelsius = value / 1.0; }
        }

        private double DeltaKelvin
        {
            get { return _deltaCelsius * 1; }
            set { _deltaCelsius = value / 1; }
        }

        private double DeltaFahrenheit
        {
            get { return _deltaCelsius * 1.8; }
            set { _deltaCelsius = value / 1.8; }
        }
        #endregion
        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // set value in the current unit
            if (originalUnitId == UnitId.DeltaCelsius)
            {
                DeltaCelsius = originalValue;
            }
            else if (originalUnitId == UnitId.DeltaKelvin)
            {
                DeltaKelvin = originalValue;
            }
            else if (originalUnitId == UnitId.DeltaFahrenheit)
            {
                DeltaFahrenheit = originalValue;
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
            if (targetUnitId == UnitId.DeltaCelsius)
            {
                returnPair.Value = DeltaCelsius;
            }
            else if (targetUnitId == UnitId.DeltaKelvin)
            {
                returnPair.Value = DeltaKelvin;
            }
            else if(targetUnitId == UnitId.DeltaFahrenheit)
            {
                returnPair.Value = DeltaFahrenheit;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            return returnPair;
        }
    }
}
