using System;

namespace AutoRanging.Converters
{
	/// <summary>
	/// Used to convert turbidity units.
	/// </summary>
	internal class TurbidityConverter : IUnitIdConverter
	{
		/// <summary>
		/// AbcDivisor
		/// </summary>
		private const double ABC = 17.499999999986876;
		private double _formalizeNephelometric;

		#region IUnitIdConverter Members

		/// <summary>
		/// Converts the <see cref="originalUnitValue"/> to its representative turbidty in terms of the <see cref="targetUnitId"/>.
		/// </summary>
		/// <param name="originalUnitValue">
		/// The <see cref="UnitValuePair"/> containing the value and its unit.
		/// </param>
		/// <param name="targetUnitId">
		/// The target <see cref="UnitId"/> to which to convert.
		/// </param>
		/// <returns>
		/// The <see cref="UnitValuePair"/> containing the converted results.
		/// </returns>
		/// <exception cref="ArgumentException">Thrown when the original unit of the given value was not compatible with askes conversion methods or when the target unit is not compatible.</exception>
		public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
		{
			if (!IsConvertible(originalUnitValue.UnitId) || !IsConvertible(targetUnitId))
			{
				throw new ArgumentException("The units specified are invalid for this conversion.");
			}
			return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
		}

		/// <summary>
		/// Determines whether the specified <see cref="UnitId"/> is convertible by this <see cref="IUnitIdConverter"/>.
		/// </summary>
		/// <param name="unitId">
		/// The <see cref="UnitId"/> to check.
		/// </param>
		/// <returns>
		/// A value indicating whether the parameter passed is convertible by this converter.
		/// </returns>
		public bool IsConvertible(UnitId unitId)
		{
			return unitId == UnitId.FormazineNephelometric || unitId == UnitId.NephelometricTurbidity || unitId == UnitId.FormazineTurbidityUnit ||
					unitId == UnitId.TurbidityFormazine || unitId == UnitId.AmericanSocietyOfBrewingChemists || unitId == UnitId.EuropeanBrewingConvention
					|| unitId == UnitId.FormazineAttenuation;
		}

		#endregion IUnitIdConverter Members

		#region Private Properties

		private double FormazineNephelometric
		{
			get { return _formalizeNephelometric; }
			set { _formalizeNephelometric = value; }
		}

		private double NephelometricTurbidity
		{
			get { return _formalizeNephelometric; }
			set { _formalizeNephelometric = value; }
		}

		private double FormazineTurbidityUnit
		{
			get { return _formalizeNephelometric; }
			set { _formalizeNephelometric = value; }
		}

		private double TurbidityFormazine
		{
			get { return _formalizeNephelometric; }
			set { _formalizeNephelometric = value; }
		}

		private double AmericanSocietyOfBrewingChemists
		{
			get { return _formalizeNephelometric / ABC; }
			set { _formalizeNephelometric = value * ABC; }
		}

		private double EuropeanBrewingConvention
		{
			get { return _formalizeNephelometric / 4.0; }
			set { _formalizeNephelometric = value * 4.0; }
		}

		private double FormazineAttenuation
		{
			get { return _formalizeNephelometric; }
			set { _formalizeNephelometric = value; }
		}

		#endregion Private Properties

		#region Private Methods

		private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
		{
			switch (originalUnitId)
			{
				case (UnitId.FormazineNephelometric):
					FormazineNephelometric = originalValue;
					break;
				case (UnitId.NephelometricTurbidity):
					NephelometricTurbidity = originalValue;
					break;
				case (UnitId.FormazineTurbidityUnit):
					FormazineTurbidityUnit = originalValue;
					break;
				case (UnitId.TurbidityFormazine):
					TurbidityFormazine = originalValue;
					break;
				case (UnitId.AmericanSocietyOfBrewingChemists):
					AmericanSocietyOfBrewingChemists = originalValue;
					break;
				case (UnitId.EuropeanBrewingConvention):
					EuropeanBrewingConvention = originalValue;
					break;
				case (UnitId.FormazineAttenuation):
					FormazineAttenuation = originalValue;
					break;
				default:
					throw new NotSupportedException("Conversion not supported!");
			}

			UnitValuePair returnPair = new UnitValuePair { UnitId = targetUnitId, Value = Double.NaN };
			switch (targetUnitId)
			{
				case (UnitId.FormazineNephelometric):
					returnPair.Value = FormazineNephelometric;
					break;
				case (UnitId.NephelometricTurbidity):
					returnPair.Value = NephelometricTurbidity;
					break;
				case (UnitId.FormazineTurbidityUnit):
					returnPair.Value = FormazineTurbidityUnit;
					break;
				case (UnitId.TurbidityFormazine):
					returnPair.Value = TurbidityFormazine;
					break;
				case (UnitId.AmericanSocietyOfBrewingChemists):
					returnPair.Value = AmericanSocietyOfBrewingChemists;
					break;
				case (UnitId.EuropeanBrewingConvention):
					returnPair.Value = EuropeanBrewingConvention;
					break;
				case (UnitId.FormazineAttenuation):
					returnPair.Value = FormazineAttenuation;
					break;
				default:
					throw new NotSupportedException("Conversion not supported!");
			}

			return returnPair;
		}

		#endregion Private Methods
	}
}
