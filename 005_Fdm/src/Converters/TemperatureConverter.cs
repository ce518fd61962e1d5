/*
 * Converts temperatures among Celsius, Kelvin and Fahrenheit by routing every value through one
 * Celsius field. Convert checks both units. HandleConversion then writes the source through the
 * matching setter, which turns it into Celsius, and reads the target back through the matching
 * getter. Each call sets the field before it reads it, so no value carries over from one call to
 * the next.
 */
using AutoRanging;

namespace AutoRanging.Converters
{
    class TemperatureConverter : IUnitIdConverter
    {
        /// <summary>
        /// Holds the value in Celsius. The three properties below are computed views of it.
        /// </summary>
        private double _celcius;

        #region IUnitIdConverter Members

        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            if (!IsConvertible(originalUnitValue.UnitId) || !IsConvertible(targetUnitId))
            {
                throw new System.ArgumentException("The units specified are invalid for this conversion.");
            }
            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        public bool IsConvertible(UnitId unitId)
        {
            return unitId == UnitId.Celsius || unitId == UnitId.Kelvin || unitId == UnitId.Fahrenheit;
        }

        #endregion

        private double Celsius
        {
            get { return _celcius; }
            set { _celcius = value; }
        }

        private double Kelvin
        {
            get { return _celcius + 273.15; }
            set { _celcius = value - 273.15; }
        }

        private double Fahrenheit
        {
            get { return (_celcius * 1.8) + 32.0; }
            // The 9.0 keeps the division in floating point, because 5 / 9 in integers would be 0.
            // Example: 212 °F gives (212 − 32) × 5 / 9 = 100 °C.
            set { _celcius = (value - 32.0) * (5 / 9.0); }
        }

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            if (originalUnitId == UnitId.Celsius)
            {
                Celsius = originalValue;
            }
            else if (originalUnitId == UnitId.Kelvin)
            {
                Kelvin = originalValue;
            }
            else if (originalUnitId == UnitId.Fahrenheit)
            {
                Fahrenheit = originalValue;
            }
            else
            {
                throw new System.NotImplementedException("Conversion not implemented!");
            }
            // NaN is only a start value, and every branch below either replaces it or throws.
            // Example: 300 K sets the field to 26.85 °C, which reads back as 26.85 × 1.8 + 32 =
            // 80.33 °F.
            UnitValuePair uvp = new UnitValuePair() { UnitId = targetUnitId, Value = double.NaN };
            if (targetUnitId == UnitId.Celsius)
            {
                uvp.Value = Celsius;
            }
            else if (targetUnitId == UnitId.Kelvin)
            {
                uvp.Value = Kelvin;
            }
            else if (targetUnitId == UnitId.Fahrenheit)
            {
                uvp.Value = Fahrenheit;
            }
            else { throw new System.NotImplementedException("Conversion not implemented!"); }
            return uvp;
        }

    }
}
