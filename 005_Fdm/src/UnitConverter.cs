using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using AutoRanging.Converters;

namespace AutoRanging
{
    public static class UnitConverter
    {
        #region Converters

        private static readonly List<IUnitIdConverter> Converters;

        #endregion

        #region Constructors

        static UnitConverter()
        {
            Converters = new List<IUnitIdConverter>();
            Type[] types = Assembly.GetExecutingAssembly().GetTypes();
            foreach (var t in types.Where(
                    x => typeof(IUnitIdConverter).IsAssignableFrom(x) &&
                         x.IsInterface == false &&
                         x.IsAbstract == false))
            {
                var converter = (IUnitIdConverter)Activator.CreateInstance(t);
                Converters.Add(converter);
            }
        }

        #endregion


        #region Conversion
        /// <summary>
        /// Convert the given original <see cref="UnitValuePair"/> to the destination unit
        /// </summary>
        /// <param name="originalUnitValue"> the <see cref="UnitValuePair"/> to convert</param>
        /// <param name="targetUnitId"> The target unit</param>
        /// <returns>the converted <see cref="UnitValuePair"/></returns>
        /// <exception cref="ArgumentException"> Thrown if Conversion is impossible or Autorange as original unit. Autorange may only be specified as target unit!</exception>
        public static UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            if (originalUnitValue.UnitId == UnitId.Autorange)
            {
                throw new ArgumentException(@"Autorange as original unit is not allowed! Autorange may only be the target unit.", "originalUnitValue");
            }

            if (targetUnitId == UnitId.None || originalUnitValue.UnitId == UnitId.None)
            {
                var noneConverter = new NoneConverter();
                return noneConverter.Convert(originalUnitValue, targetUnitId);
            }

            foreach (var converter in Converters)
            {
                if (converter.IsConvertible(originalUnitValue.UnitId))
                {
                    return converter.Convert(
                        originalUnitValue,
                        targetUnitId);
                }
            }
            throw new ArgumentException("The requested conversion is not possible.", "targetUnitId");
        }

        public static string ConvertMeasurement(UnitId sourceUnit, float sourceValue, UnitId destinationUnit, byte precision)
        {
            string formattedString;
            try
            {
                var origionalUnitValuePair = new UnitValuePair(sourceUnit, sourceValue);
                var convertedUnitValuePair = Convert(origionalUnitValuePair, destinationUnit);
                var convertedValue = FormatAmountOfDigits(convertedUnitValuePair.Value, precision);
                formattedString = string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} {1}",
                    convertedValue,
                    GetMeasurementUnitAsText(convertedUnitValuePair.UnitId));
            }
            catch (ArgumentException)
            {
                formattedString = "<Invalid>";
            }

            return formattedString;
        }

        /// <summary>
        /// Gets the measurement unit as text.
        /// </summary>
        /// <param name="unitId">The unit id.</param>
        /// <returns>The <code>string</code> representation of the given unit id.</returns>
        public static string GetMeasurementUnitAsText(UnitId unitId)
        {
            var value = (int)unitId;
            if (value >= UnitConverterConstants.UnitNames.Length)
            {
                return string.Empty;
            }
            return UnitConverterConstants.UnitNames[value];
        }
        #endregion

        public static byte GetPrecision(double value, FormatId formatId)
        {
            switch (formatId)
            {
                case FormatId.None:
                case FormatId.FLOAT_X:
                    return 0;
                case FormatId.FLOAT_X_X:
                    return 1;
                case FormatId.FLOAT_X_XX:
                    return 2;
                case FormatId.FLOAT_X_XXX:
                    return 3;
                case FormatId.FLOAT_X_XXXX:
                    return 4;
                case FormatId.FLOAT_X_XXXXX:
                    return 5;
                case FormatId.FLOAT_X_XXXXXX:
                    return 6;
                case FormatId.Float3Significant:
                    return CalculatePrecisionFromValue(value, 3);
                case FormatId.Float4Significant:
                    return CalculatePrecisionFromValue(value, 4);
                default:
                    return 0;
            }
        }

        #region Format

        /// <summary>
        /// returns the value formated to the device format.
        /// </summary>
        /// <param name="unitValuePair">The value to format.</param>
        /// <param name="baseUnitId">The unity Id needed for converting depending on the format (significant figures).</param>
        /// <param name="smallestValue">The smallest value - needed to calculate the precision.</param>
        /// <param name="formatDevice">The device format.</param>
        /// <param name="formatUser">The user format limiting the shown values.</param>
        /// <returns>the value formated to the device format.</returns>
        public static double FormatToChartValue(UnitValuePair unitValuePair, UnitId baseUnitId, double smallestValue, FormatId formatDevice, FormatId formatUser)
        {
            string deviceFormatedAmountString = FormatValue(unitValuePair.Value, formatDevice);
            double deviceFormatedAmount = System.Convert.ToDouble(deviceFormatedAmountString, MeasurementCulture);
            UnitValuePair sourceValue = new UnitValuePair
            {
                UnitId = unitValuePair.UnitId,
                Value = deviceFormatedAmount
            };

            var convertedValue = Convert(sourceValue, baseUnitId);
            var convertedValueInUserUnit = Convert(convertedValue, unitValuePair.UnitId);
            return convertedValueInUserUnit.Value;
        }

        /// <summary>
        /// Format the given unitValuePair to the proper (value) text represenation depending on the  All formats ((x Significant) lead to a precise formating.
        /// </summary>
        /// <param name="unitValuePair">the value to format.</param>
        /// <param name="baseUnitId"></param>
        /// <param name="smallestValue">The smallest value.</param>
        /// <param name="formatDevice">The device format.</param>
        /// <param name="formatUser">The user format limiting the shown values.</param>
        /// <returns>the value formated to the device format.</returns>
        public static string FormatToDisplayValue(
           UnitValuePair unitValuePair,
           UnitId baseUnitId,
           double smallestValue,
           FormatId formatDevice,
           FormatId formatUser)
        {
            var deviceFormatedAmountString = FormatValue(unitValuePair.Value, formatDevice);
            double deviceFormatedAmount = System.Convert.ToDouble(deviceFormatedAmountString, MeasurementCulture);
            UnitValuePair sourceValue = new UnitValuePair
            {
                UnitId = unitValuePair.UnitId,
                Value = deviceFormatedAmount
            };

            var convertedValue = Convert(sourceValue, baseUnitId);
            var convertedValueInUserUnit = Convert(convertedValue, unitValuePair.UnitId);
            string convertedAmountString = FormatValue(convertedValueInUserUnit.Value, formatDevice);

            string userFormatedAmount;
            
            if (deviceFormatedAmountString == convertedAmountString && convertedValueInUserUnit.Value != 0)
            {
                FormatId lowestFormatId = GetLowestFormatId(formatDevice, formatUser);
                userFormatedAmount = FormatValue(convertedValueInUserUnit.Value, lowestFormatId);
            }
            else
            {
                if (convertedAmountString == "0")
                    return convertedAmountString;

                userFormatedAmount = convertedAmountString.Contains(MeasurementCulture.NumberFormat.NumberDecimalSeparator)
                    ? convertedAmountString.TrimEnd(new[] { '0' })
                    : convertedAmountString;
                if (userFormatedAmount.EndsWith(MeasurementCulture.NumberFormat.NumberDecimalSeparator, StringComparison.OrdinalIgnoreCase))
                {
                    userFormatedAmount = userFormatedAmount.Replace(MeasurementCulture.NumberFormat.NumberDecimalSeparator, string.Empty);
                }
            }

            return userFormatedAmount;
        }

        /// <summary>
        /// Formats the amount of digits do the desired format, where computes it amounts to the usage of the <code>ToString</code> with a type dependent format string.
        /// </summary>
        /// <param name="value">The value to format.</param>
        /// <param name="formatId">Determines the precision.</param>
        /// <returns><code>string</code> representation of the given value with the desired precison (number of digits) after the decimal separator.</returns>
        public static string FormatAmountOfDigits(double value, FormatId formatId)
        {
            if (formatId == FormatId.Float3Significant
                || formatId == FormatId.Float4Significant)
            {
                throw new ArgumentException("Float3Significant and Float4Significant can't be formated by this method.");
            }

            return FormatValue(value, formatId);
        }

        public static string FormatAmountOfDigits(double value, byte precision)
        {
            return value.ToString("F" + precision, MeasurementCulture);
        }

        /// <summary>
        /// Gets the formatted string-value of the given value.
        /// The method uses the given formatId to format the value to a proper representation.
        /// </summary>
        /// <param name="value"> The value to format.</param>
        /// <param name="formatId">The format the value shall be formated to.</param>
        /// <returns>The formatted string-value of the given value.</returns>
        /// <exception cref="ArgumentException">if an unknown/unhandled formatId is handed over, the method is not capable to handle such a source.</exception>
        public static string FormatValue(double value, FormatId formatId)
        {
            string amountString;
            if (formatId == FormatId.Float3Significant)
            {
                amountString = FormatToSignificantDigits(value, 3);
            }
            else if (formatId == FormatId.Float4Significant)
            {
                amountString = FormatToSignificantDigits(value, 4);
            }
            else if (formatId == FormatId.FLOAT_X)
            {
                amountString = ConvertDouble(value, 0);
            }
            else if (formatId == FormatId.FLOAT_X_X)
            {
                amountString = ConvertDouble(value, 1);
            }
            else if (formatId == FormatId.FLOAT_X_XX)
            {
                amountString = ConvertDouble(value, 2);
            }
            else if (formatId == FormatId.FLOAT_X_XXX)
            {
                amountString = ConvertDouble(value, 3);
            }
            else if (formatId == FormatId.FLOAT_X_XXXX)
            {
                amountString = ConvertDouble(value, 4);
            }
            else if (formatId == FormatId.FLOAT_X_XXXXX)
            {
                amountString = ConvertDouble(value, 5);
            }
            else if (formatId == FormatId.FLOAT_X_XXXXXX)
            {
                amountString = ConvertDouble(value, 6);
            }
            else
            {
                throw new ArgumentException("Unknown FormatId handed over - needs to be handled!");
            }
            return amountString;
        }

        public static FormatId GetLowestFormatId(FormatId first, FormatId second)
        {
            var firstId = (byte)first;
            var secondId = (byte)second;
            var formatId = (FormatId)Math.Min(firstId, secondId);
            return formatId;
        }

        /// <summary>
        /// Formats the given float number to the amount of significant digits,
        /// e.g.: {0:SD4} formats the number with 4 significant digits.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="significantDigits">The significant digits.</param>
        /// <returns>The input formatted to the given significant digits.</returns>
        private static string FormatToSignificantDigits(double input, byte significantDigits)
        {
            var customFormat = new SignificantDigitsFormat(MeasurementCulture);
            return string.Format(customFormat, "{0:SD" + significantDigits + "}", input);
        }

        private static string ConvertDouble(double value, byte precision)
        {
            return ((float)value).ToString("F" + precision, MeasurementCulture);
        }

        private static byte CalculatePrecisionFromValue(double value, byte precision)
        {
            String strVal = value.ToString("F15", MeasurementCulture);
            int dezimalSeperatorIndex = strVal.IndexOf(MeasurementCulture.NumberFormat.NumberDecimalSeparator, StringComparison.OrdinalIgnoreCase) + 1;
            int retVal = 0;
            int remainingPrecision = precision;
            var ignoreNull = false;

            if (Math.Abs(value) >= 1 || value == 0)
            {
                ignoreNull = true;
                remainingPrecision = precision - (dezimalSeperatorIndex - 1 - (value < 0 ? MeasurementCulture.NumberFormat.NegativeSign.Length : 0));
            }
                
            for (int i = dezimalSeperatorIndex; i < strVal.Length && remainingPrecision >= 0 ; i++)
            {
                if (remainingPrecision <= 0)
                {
                    break;
                }

                var c = strVal[i];

                if (c == '0' && ignoreNull == false)
                {
                    //ignore leading 0
                    retVal++;
                }
                else
                {
                    ignoreNull = true;
                    retVal++;
                    remainingPrecision--;
                }
            }
            return (byte)Math.Min(15, retVal);
        }

        #endregion

        static CultureInfo MeasurementCulture
        {
            get
            {
                return CultureInfo.CurrentCulture;
            }
        }
    }
}
