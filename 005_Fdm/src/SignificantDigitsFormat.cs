/*
 * Formats numbers to a requested count of significant digits through .NET composite formatting:
 * passing an instance as the provider to string.Format makes the runtime call GetFormat and then
 * Format for each item. A format beginning with "SD" sends a double to the nested
 * SignificantFigures, which reparses the number's culture text into a digit string plus a decimal
 * exponent, rounds that digit string and renders it back in fixed notation. Other argument types
 * under "SD" go through a "G" format, whose exponent output ScientificToFixed rewrites as plain
 * digits. Any other format is passed on to the argument's own formatting.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
 
namespace AutoRanging
{
    internal class SignificantDigitsFormat : IFormatProvider, ICustomFormatter
    {
        /// <summary>
        /// Culture for the rendered output and for the text SignificantFigures reparses; the
        /// formatProvider handed to Format is used only to parse the digit count and for non-SD
        /// formats.
        /// </summary>
        private readonly CultureInfo _cultureInfo;

        /// <summary>
        /// Initialize a new instance of the <see cref="SignificantDigitsFormat"/> class.
        /// </summary>
        public SignificantDigitsFormat()
            : this(CultureInfo.CurrentCulture)
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="SignificantDigitsFormat"/> class using the specified culture.
        /// </summary>
        /// <param name="cultureInfo">Culture to be used on formatting numbers.</param>
        public SignificantDigitsFormat(CultureInfo cultureInfo)
        {
            _cultureInfo = cultureInfo;
        }

        /// <summary>
        /// Returns a custom format for significant digits,
        /// e.g., {0:SD4}.
        /// </summary>
        /// <param name="formatType">Type of formatting needed.</param>
        /// <returns>ICustomFormatter object.</returns>
        public object GetFormat(Type formatType)
        {
            // The runtime asks for typeof(ICustomFormatter); any other service request gets null.
            if (formatType != typeof(ICustomFormatter))
            {
                return null;
            }

            return this;
        }

        /// <summary>
        /// Converts the value of a specified object to its equivalent string representation
        /// using the specified format and culture-specific format information.
        /// </summary>
        /// <param name="format">Format to be used.</param>
        /// <param name="arg">Object belonging to the format.</param>
        /// <param name="formatProvider">Optional argument for the format provider.</param>
        /// <returns>Formatted string.</returns>
        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // Ordinal, case-sensitive match, so "sd4" does not take the significant-digit path and
            // falls through to the argument's own formatting.
            if (format != null && format.StartsWith("SD", StringComparison.Ordinal))
            {
                // The text after "SD" must parse as a byte: "SD" alone, "SDx" or "SD300" leave the
                // default of 3, while "SD0" parses, and for a double SetNumberSignificantFigures
                // then throws ArgumentException.
                byte number;

                // formatProvider may be null,
                // in that case the CultureInfo settings from the current thread will be used.
                if (!byte.TryParse(
                    format.Substring(2),
                    NumberStyles.Integer,
                    formatProvider,
                    out number))
                {
                    // set default significant digits.
                    number = 3;
                }

                // Only a boxed double takes the digit-string path; a float, decimal or integer
                // goes to the "G" path below.
                if (arg is double)
                {
                    return SignificantFigures.Format((double)arg, number, _cultureInfo);
                }

                // The standard "G" format with the parsed count rounds to that many significant
                // digits, formatted in _cultureInfo.
                var result = string.Format(
                    _cultureInfo,
                    "{0:G" + number + "}",
                    arg);

                // In some cases the result that is returned may be in the Scientific format,
                // this will then be converted to a fixed format.
                // e.g.: instead of "7E-03" it will return "0.007".
                return ScientificToFixed(result, _cultureInfo);
            }

            // Non-SD formats are delegated to the argument's IFormattable.ToString with the
            // caller's provider, or to plain ToString when it has none, so standard format strings
            // keep working beside SD.
            var formattableArg = arg as IFormattable;
            if (formattableArg == null)
            {
                return arg.ToString();
            }

            return formattableArg.ToString(format, formatProvider);
        }

        /// <summary>
        /// Converts a string written in the scientific format to a string
        /// with the proper number of characters in the fixed format.
        /// </summary>
        /// <param name="input">The string with a number in scientific format.</param>
        /// <param name="cultureInfo">CultureInfo for conversion.</param>
        /// <returns>The string with a number in fixed format.</returns>
        private string ScientificToFixed(string input, CultureInfo cultureInfo)
        {
            // Regular expression to get the parts of a number written in scientific format.
            // Named groups:
            // sign: + or -, optional.
            // integerPart: any number of digits representing the part before the decimal comma.
            // fractionalPart: any number of digits representing the part after the decimal comma in
            //    fixed representation. None optional.
            // exponent: + or -, mandatory; any number of digits representing the exponent part of the number.
            var scientificRegex = new Regex("(?<sign>[+-]?)(?<integerPart>[0-9]+)(?:.(?<fractionalPart>[0-9]+))?(?:[Ee](?<exponent>[+-]?[0-9]+))");

            // Match searches anywhere in the input; only the captured groups are used to rebuild
            // the number, so text outside the match is dropped.
            var match = scientificRegex.Match(input);

            // Only convert if the input string is really in the scientific format.
            if (!match.Success)
            {
                // The exponent group is not optional, so text without an exponent, such as "0.25",
                // comes back unchanged.
                return input;
            }

            var integerPart = new StringBuilder(match.Groups["integerPart"].Value);
            var fractionalPart = new StringBuilder(match.Groups["fractionalPart"].Value);

            var exponent = short.Parse(match.Groups["exponent"].Value, _cultureInfo);
            var sign = match.Groups["sign"].Value;

            // Each pass moves the point one place: a positive exponent shifts the first fractional
            // digit (or a padding '0' once none is left) onto the integer part, and a negative one
            // shifts the last integer digit (or a padding '0') to the front of the fraction. For
            // "7E-03": integer "7", exponent -3, fraction becomes "7", then "07", then "007".
            while (exponent != 0)
            {
                if (exponent > 0)
                {
                    var currentChar = '0';
                    if (fractionalPart.Length > 0)
                    {
                        currentChar = fractionalPart[0];
                        fractionalPart.Remove(0, 1);
                    }

                    integerPart.Append(currentChar);
                    exponent--;
                }
                else
                {
                    var currentChar = '0';
                    if (integerPart.Length > 0)
                    {
                        var index = integerPart.Length - 1;

                        currentChar = integerPart[index];
                        integerPart.Remove(index, 1);
                    }

                    fractionalPart.Insert(0, currentChar);
                    exponent++;
                }
            }

            var builder = new StringBuilder();
            builder.Append(sign);

            // Leading integer zeros are dropped and an empty integer part becomes "0"; trailing
            // fractional zeros are dropped and the separator is written only when fractional
            // digits remain, so "1.5E+03" (integer "1500", empty fraction) ends as "1500".
            var integerPartString = integerPart.ToString().TrimStart('0');
            if (integerPartString.Length > 0)
            {
                builder.Append(integerPartString);
            }
            else
            {
                builder.Append("0");
            }

            var fractionalPartString = fractionalPart.ToString().TrimEnd('0');
            if (fractionalPartString.Length > 0)
            {
                // The separator comes from the cultureInfo argument, not from the input text.
                var numberDecimalSeparator = cultureInfo.NumberFormat.NumberDecimalSeparator;
                builder.Append(numberDecimalSeparator).Append(fractionalPartString);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Holds one number as a string of significant digits plus _mantissa, the power of ten of
        /// the first digit: 123.45 is "12345" with _mantissa 2, and 0.00123 is "123" with -3.
        /// Instances are made only through Format.
        /// </summary>
        private class SignificantFigures
        {
            /// <summary>
            /// States of the Parse scanner: Leadzeros is before any nonzero integer digit, Digits
            /// is inside integer digits, Midzeros is after zeros that follow an integer digit,
            /// Leadzerosdot is after the point with no nonzero digit yet, Digitsdot is after the
            /// point once digits are held, Mantissa is right after E, and Mantissadigit is within
            /// the exponent.
            /// </summary>
            private const int Initial = 0;
            private const int Leadzeros = 1;
            private const int Midzeros = 2;
            private const int Digits = 3;
            private const int Leadzerosdot = 4;
            private const int Digitsdot = 5;
            private const int Mantissa = 6;
            private const int Mantissadigit = 7;

            private readonly string _original;
            /// <summary>
            /// Starts at -1 because Parse adds one per integer digit, so a leading digit from 1 to
            /// 9 lands on exponent 0.
            /// </summary>
            private int _mantissa = -1;
            private StringBuilder _digits;
            /// <summary>
            /// True means non-negative; Parse clears it on a leading '-' and sets it back for a
            /// zero value, so a negative zero renders without a minus.
            /// </summary>
            private bool _sign = true;
            private bool _isZero;
            private bool _useScientificNotation;
            /// <summary>
            /// Only the first character of the culture's decimal separator is used when rendering.
            /// </summary>
            private readonly char _commaSeparator;

            private SignificantFigures(double number, CultureInfo cultureInfo)
            {
                _commaSeparator = cultureInfo.NumberFormat.NumberDecimalSeparator[0];
                // The double is rendered in the same culture and reparsed; Parse accepts only '.'
                // or ',' as the point, '+' or '-' as signs, digits and E, so a culture with
                // another separator or minus sign, or text such as NaN or infinity, throws and is
                // caught below.
                _original = Convert.ToString(number, cultureInfo);
                try
                {
                    Parse(_original);
                }
                catch (Exception)
                {
                    // A null digit string marks a failed parse: rounding is then skipped and
                    // ToString returns _original unchanged.
                    _digits = null;
                }
            }

            public override string ToString()
            {
                if (_digits == null)
                {
                    return _original;
                }

                var buffer = new StringBuilder(_digits.ToString());
                int length = buffer.Length;

                if ((_mantissa <= -4 || _mantissa >= 7 || (_mantissa >= length && buffer[buffer.Length - 1] == '0') || (_isZero && _mantissa != 0))
                    && _useScientificNotation)
                {
                    if (length > 1)
                    {
                        buffer.Insert(1, _commaSeparator);
                    }
                    if (_mantissa != 0)
                        buffer.Append("E" + _mantissa);
                }
                else if (_mantissa <= -1)
                {
                    // Negative exponent: write "0" and the separator, then insert -_mantissa - 1
                    // zeros after them; "123" with _mantissa -3 gives "0.123", then "0.00123".
                    buffer.Insert(0, "0" + _commaSeparator);
                    for (int i = _mantissa; i < -1; ++i)
                    {
                        buffer.Insert(2, '0');
                    }
                }
                else if (_mantissa + 1 == length)
                {
                    // Every held digit lies left of the point: "120" with _mantissa 2 gets a
                    // trailing separator, "120.", so its final zero reads as significant; a single
                    // digit such as "0" stays bare.
                    if (length > 1)
                    {
                        if (buffer[buffer.Length - 1] == '0')
                            buffer.Append(_commaSeparator);
                    }
                }
                else if (_mantissa < length)
                {
                    // The point falls inside the digits: "12345" with _mantissa 2 becomes
                    // "123.45".
                    buffer.Insert(_mantissa + 1, _commaSeparator);
                }
                else
                {
                    // The exponent reaches beyond the held digits: pad with _mantissa + 1 - length
                    // zeros, so "12" with _mantissa 3 gives "1200".
                    for (int i = length; i <= _mantissa; ++i)
                    {
                        buffer.Append('0');
                    }
                }

                if (!_sign)
                {
                    buffer.Insert(0, '-');
                }

                return buffer.ToString();
            }

            /// <summary>
            /// A single left-to-right scan through the states above; any character not valid in the
            /// current state throws ArgumentException, which the constructor catches.
            /// </summary>
            private void Parse(string number)
            {
                var length = number.Length;
                _digits = new StringBuilder(length);
                var state = Initial;
                var location = -1;
                var havedigit = false;
                var leadzeros = 0;
                var fractioncount = 0;

                for (var i = 0; i < length; ++i)
                {
                    var ch = number[i];
                    switch (ch)
                    {
                        case '.':
                        case ',':
                            switch (state)
                            {
                                case Initial:
                                case Leadzeros:
                                    state = Leadzerosdot;
                                    break;
                                // Zeros held back after integer digits are now known to be
                                // interior, so they are written before the fraction: "100.5"
                                // yields "1005".
                                case Midzeros:
                                    for (var j = 0; j < leadzeros; ++j)
                                    {
                                        _digits.Append('0');
                                    }

                                    leadzeros = 0;
                                    state = Digitsdot;
                                    break;
                                case Digits:
                                    state = Digitsdot;
                                    break;
                                default:
                                    throw new ArgumentException("Unexpected character '" + ch + "' at position " + i, "number");
                            }

                            break;
                        case '-':
                            switch (state)
                            {
                                case Initial:
                                    _sign = false;
                                    state = Leadzeros;
                                    break;
                                case Mantissa:
                                    state = Mantissadigit;
                                    break;
                                default:
                                    throw new ArgumentException("Unexpected character '" + ch + "' at position " + i, "number");
                            }

                            break;
                        case '+':
                            switch (state)
                            {
                                case Initial:
                                    _sign = true;
                                    state = Leadzeros;
                                    break;
                                case Mantissa:
                                    state = Mantissadigit;
                                    break;
                                default:
                                    throw new ArgumentException("Unexpected character '" + ch + "' at position " + i, "number");
                            }

                            break;
                        case '0':
                            switch (state)
                            {
                                case Initial:
                                case Leadzeros:
                                    // Leading zeros are only counted, for the case where the whole
                                    // number turns out to be zero.
                                    ++leadzeros;
                                    ++fractioncount;
                                    state = Leadzeros;
                                    break;
                                // Zeros after an integer digit still raise the exponent but are
                                // only counted, not stored, since they may be trailing: "1200"
                                // ends as "12" with _mantissa 3.
                                case Midzeros:
                                case Digits:
                                    _mantissa += 1;
                                    ++leadzeros;
                                    state = Midzeros;
                                    break;
                                // Each zero between the point and the first nonzero digit lowers
                                // the exponent by one: "0.00123" reaches _mantissa -3.
                                case Leadzerosdot:
                                    _mantissa -= 1;
                                    ++leadzeros;
                                    state = Leadzerosdot;
                                    break;
                                case Digitsdot:
                                    _digits.Append(ch);
                                    break;
                                case Mantissa:
                                case Mantissadigit:
                                    havedigit = true;
                                    state = Mantissadigit;
                                    break;
                                default:
                                    throw new ArgumentException("Unexpected character '" + ch + "' at position " + i, "number");
                            }

                            break;
                        case '1':
                        case '2':
                        case '3':
                        case '4':
                        case '5':
                        case '6':
                        case '7':
                        case '8':
                        case '9':
                            switch (state)
                            {
                                case Initial:
                                case Leadzeros:
                                case Digits:
                                    leadzeros = 0;
                                    _digits.Append(ch);
                                    _mantissa += 1;
                                    state = Digits;
                                    break;
                                case Midzeros:
                                    for (var j = 0; j < leadzeros; ++j)
                                    {
                                        _digits.Append('0');
                                    }

                                    leadzeros = 0;
                                    _digits.Append(ch);
                                    _mantissa += 1;
                                    state = Digits;
                                    break;
                                case Leadzerosdot:
                                case Digitsdot:
                                    leadzeros = 0;
                                    _digits.Append(ch);
                                    state = Digitsdot;
                                    break;
                                case Mantissa:
                                case Mantissadigit:
                                    state = Mantissadigit;
                                    havedigit = true;
                                    break;
                                default:
                                    throw new ArgumentException("Unexpected character '" + ch + "' at position " + i, "number");
                            }

                            break;
                        case 'E':
                        case 'e':
                            switch (state)
                            {
                                case Initial:
                                case Leadzeros:
                                case Digits:
                                case Leadzerosdot:
                                case Digitsdot:
                                    // Records where the exponent text starts, just after the E.
                                    location = i + 1;
                                    state = Mantissa;
                                    break;
                                default:
                                    throw new ArgumentException("Unexpected character '" + ch + "' at position " + i, "number");
                            }

                            break;
                        default:
                            throw new ArgumentException("Unexpected character '" + ch + "' at position " + i, "number");
                    }
                }

                if (location != -1)
                {
                    if (!havedigit)
                    {
                        throw new ArgumentException("No digits in mantissa.", "number");
                    }

                    // The exponent text, sign included, is added to the position count: "1E+20"
                    // gives digits "1" and _mantissa 0 + 20.
                    _mantissa += Convert.ToInt32(number.Substring(location), CultureInfo.CurrentCulture);
                }

                if (_digits.Length == 0)
                {
                    // No nonzero digit was seen: "0" becomes digits "0" with _mantissa -1 + 1 = 0,
                    // while text with no digit at all, such as a lone sign, throws.
                    if (leadzeros > 0)
                    {
                        for (var i = 0; i < leadzeros; ++i)
                        {
                            _digits.Append('0');
                        }

                        _mantissa += fractioncount;
                        _isZero = true;
                        _sign = true;
                    }
                    else
                    {
                        throw new ArgumentException("No digits in number.", "number");
                    }
                }
            }

            /// <summary>
            /// Zero or less throws ArgumentException; Format calls this outside the constructor's
            /// try block, so the exception reaches the caller.
            /// </summary>
            private void SetNumberSignificantFigures(int significantFigures)
            {
                if (significantFigures <= 0)
                {
                    throw new ArgumentException("Desired number of significant figures must be positive.");
                }

                if (_digits == null)
                {
                    return;
                }

                var length = _digits.Length;

                // Too few held digits are padded with zeros, so 2.5 ("25") at 4 figures becomes
                // "2500" and renders as "2.500".
                if (length < significantFigures)
                {
                    for (var i = length; i < significantFigures; ++i)
                    {
                        _digits.Append('0');
                    }

                    return;
                }

                // After the check above the lengths are equal here, so there is nothing to round.
                if (length <= significantFigures)
                {
                    return;
                }

                // Rounding looks at the first dropped digit: below 5 truncates, above 5 rounds up,
                // and exactly 5 rounds up if any later digit is nonzero, otherwise only when the
                // kept last digit is odd (round half to even), so "125" at 2 figures gives "12"
                // and "135" gives "14".
                bool round;
                var higher = _digits[significantFigures];
                if (higher < '5')
                {
                    round = false;
                }
                else if (higher == '5')
                {
                    round = false;
                    for (int i = significantFigures + 1; !round && i < length; ++i)
                    {
                        if (_digits[i] != '0')
                        {
                            round = true;
                        }
                    }

                    if (!round)
                    {
                        // The digit characters '0' to '9' have codes 48 to 57, so the low bit is
                        // set exactly for the odd digits.
                        round = (_digits[significantFigures - 1] & 1) == 1;
                    }
                }
                else
                {
                    round = true;
                }

                // The carry runs leftward, turning each 9 into 0 until a digit below 9 absorbs it.
                for (var i = significantFigures - 1; round && i >= 0; --i)
                {
                    var current = _digits[i];

                    if (current < '9')
                    {
                        _digits[i] = (char)(current + 1);
                        round = false;
                    }
                    else
                    {
                        _digits[i] = '0';
                    }
                }

                // A carry past the first digit prepends 1 and raises the exponent: 9.996 ("9996",
                // _mantissa 0) at 3 figures becomes "10006" with _mantissa 1, is cut to "100" and
                // renders as "10.0".
                if (round)
                {
                    _digits.Insert(0, '1');
                    _mantissa += 1;
                }

                // Keeps exactly significantFigures digits; the dropped tail is already folded in
                // by the rounding above.
                _digits.Length = significantFigures;
            }

            public static string Format(double number, int significantFigures, CultureInfo cultureInfo)
            {
                // Order matters: the constructor parses, rounding then adjusts digits and
                // exponent, and ToString places the point and the sign.
                var sf = new SignificantFigures(number, cultureInfo);
                sf.SetNumberSignificantFigures(significantFigures);
                return sf.ToString();
            }
        }
    }
}
