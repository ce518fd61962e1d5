using System;

namespace AutoRanging.Converters
{
	/// <summary>
	/// Used to convert fractions.
	/// </summary>
	internal class FractionConverter : IUnitIdConverter
	{
		private double _percent;

		#region IUnitIdConverter Members

		/// <summary>
		/// Converts the <see cref="originalUnitValue"/> to its representative fraction in terms of the <see cref="targetUnitId"/>.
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
			return unitId == UnitId.Ppb || unitId == UnitId.Ppm || unitId == UnitId.Percent || unitId == UnitId.PercentSaturation || unitId == UnitId.MilliGramPerLiterPercent;
		}

		#endregion IUnitIdConverter Members

		#region Private Methods

		private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
		{
			switch (originalUnitId)
			{
				case (UnitId.Ppb):
					Ppb = originalValue;
					break;
				case (UnitId.Ppm):
					Ppm = originalValue;
					break;
				case (UnitId.Percent):
					Percent = originalValue;
					break;
				case (UnitId.PercentSaturation):
					PercentSaturation = originalValue;
					break;
				case (UnitId.MilliGramPerLiterPercent):
					MilliGramPerLiterPercent = originalValue;
					break;
				default:
					throw new NotSupportedException("Conversion not supported!");
			}

			UnitValuePair returnPair = new UnitValuePair { UnitId = targetUnitId, Value = Double.NaN };
			switch (targetUnitId)
			{
				case (UnitId.Ppb):
					returnPair.Value = Ppb;
					break;
				case (UnitId.Ppm):
					returnPair.Value = Ppm;
					break;
				case (UnitId.Percent):
					returnPair.Value = Percent;
					break;
				case (UnitId.PercentSaturation):
					returnPair.Value = PercentSaturation;
					break;
				case (UnitId.MilliGramPerLiterPercent):
					returnPair.Value = MilliGramPerLiterPercent;
					break;
				default:
					throw new NotSupportedException("Conversion not supported!");
			}
			return returnPair;
		}

		#endregion Private Methods

		#region Private Properties

		private double Ppb
		{
			get { return _percent * 10000000.0; }
			set { _percent = value / 10000000.0; }
		}

		private double Ppm
		{
			get { return _percent * 10000; }
			set { _percent = value / 10000; }
		}

		private double Percent
		{
			get { return _percent; }
			set { _percent = value; }
		}

		private double PercentSaturation
		{
			get { return _percent; }
			set { _percent = value; }
		}

		private double MilliGramPerLiterPercent
		{
			get { return _percent; }
			set { _percent = value; }
		}

		#endregion Private Properties
	}
}
