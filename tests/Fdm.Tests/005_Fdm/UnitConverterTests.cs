/*
 * Tests UnitConverter's conversion between units, its autoranged and fixed-format text, and its
 * precision. It runs under the invariant culture so that the decimal separator is a point. The
 * constructor sets the culture before each test, and Dispose restores the one saved in the field.
 */
using System;
using System.Globalization;
using AutoRanging;
using Xunit;

namespace Fdm.Tests.UnitConversion
{
  public class UnitConverterTests : IDisposable
  {
    private readonly CultureInfo _culture = CultureInfo.CurrentCulture;

    public UnitConverterTests()
    {
      CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }

    public void Dispose()
    {
      CultureInfo.CurrentCulture = _culture;
    }

    [Fact]
    public void ConvertToFixedUnit()
    {
      var result = UnitConverter.Convert(new UnitValuePair(UnitId.MilliAmpere, 1500f), UnitId.Ampere);

      Assert.Equal(UnitId.Ampere, result.UnitId);
      Assert.Equal(1.5, result.Value, 6);
      // Per-units convert inversely: a hectopascal is 100 pascal, so 1 per hectopascal is 0.01 per
      // pascal.
      Assert.Equal(0.01, UnitConverter.Convert(new UnitValuePair(UnitId.PerHectoPascal, 1f), UnitId.PerPascal).Value, 6);
    }

    [Fact]
    public void OneAmpereHourIs3600AmpereSeconds()
    {
      Assert.Equal(3600, UnitConverter.Convert(new UnitValuePair(UnitId.AmpereHours, 1f), UnitId.AmpereSeconds).Value, 6);
    }

    [Fact]
    public void ConvertMeasurementWithAutorangePicksPrefix()
    {
      // 1500 mA is 1.5 A, so autorange picks the ampere, and two decimals give 1.50.
      Assert.Equal("1.50 A", UnitConverter.ConvertMeasurement(UnitId.MilliAmpere, 1500f, UnitId.Autorange, 2));
    }

    [Fact]
    public void InvalidConversionsAreRefused()
    {
      Assert.Equal("<Invalid>", UnitConverter.ConvertMeasurement(UnitId.MilliAmpere, 1f, UnitId.Volt, 2));
      Assert.Throws<ArgumentException>(() => UnitConverter.Convert(new UnitValuePair(UnitId.Autorange, 1f), UnitId.Ampere));
    }

    [Fact]
    public void SignificantDigitsFormatAndPrecisionAgree()
    {
      // With three significant digits, 1234.567 rounds to 1230 with no decimals, and 0.0012345
      // rounds to 0.00123, which needs five decimals.
      Assert.Equal("1230", UnitConverter.FormatValue(1234.567, FormatId.Float3Significant));
      Assert.Equal(0, UnitConverter.GetPrecision(1234.567, FormatId.Float3Significant));
      Assert.Equal("0.00123", UnitConverter.FormatValue(0.0012345, FormatId.Float3Significant));
      Assert.Equal(5, UnitConverter.GetPrecision(0.0012345, FormatId.Float3Significant));
    }

    [Fact]
    public void PrecisionOfOneAndOfNegativeValuesCountsTheirIntegerDigits()
    {
      Assert.Equal("1.00", UnitConverter.FormatValue(1, FormatId.Float3Significant));
      Assert.Equal(2, UnitConverter.GetPrecision(1, FormatId.Float3Significant));
      // The sign of -12.5 isn't counted: its two integer digits leave one decimal for three
      // significant digits.
      Assert.Equal("-12.5", UnitConverter.FormatValue(-12.5, FormatId.Float3Significant));
      Assert.Equal(1, UnitConverter.GetPrecision(-12.5, FormatId.Float3Significant));
    }

    [Fact]
    public void DisplayValueIsLimitedToTheLowerOfDeviceAndUserFormat()
    {
      var inAmpere = UnitConverter.Convert(new UnitValuePair(UnitId.MilliAmpere, 1234.5f), UnitId.Ampere);

      // The value is 1.2345 A. Of the two formats, three decimals and one decimal, the lower wins,
      // giving 1.2.
      Assert.Equal("1.2", UnitConverter.FormatToDisplayValue(inAmpere, UnitId.MilliAmpere, 0, FormatId.FLOAT_X_XXX, FormatId.FLOAT_X_X));
    }
  }
}
