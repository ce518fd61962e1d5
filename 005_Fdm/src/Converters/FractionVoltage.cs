using System;

namespace AutoRanging.Converters
{
	/// <summary>
	/// Used to convert voltage value to percent.
	/// </summary>
	internal class FractionVoltage : IUnitIdConverter
	{
		private double _percentPerVolt;

		#region IUnitIdConverter Members

		/// <summary>
		/// Converts the <see cref="originalUnitValue"/> to its representative voltage in terms of the <see cref="targetUnitId"/>.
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
			return unitId == UnitId.PercentPerMicroVolt || unitId == UnitId.PercentPerMilliVolt ||
					unitId == UnitId.PercentPerVolt || unitId == UnitId.Autorange;
		}

		#endregion IUnitIdConverter Members

		#region Private Properties

		private double PercentPerMicroVolt
		{
			get { return _percentPerVolt / 1000000.0; }
			set { _percentPerVolt = value * 1000000.0; }
		}

		private double PercentPerMilliVolt
		{
			get { return _percentPerVolt / 1000.0; }
			set { _percentPerVolt = value * 1000.0; }
		}

		private double PercentPerVolt
		{
			get { return _percentPerVolt; }
			set { _percentPerVolt = value; }
		}

		#endregion Private Properties

		#region Private Methods

		private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
		{
			if (originalUnitId == UnitId.PercentPerMicroVolt)
			{
				PercentPerMicroVolt = originalValue;
			}
			else if (originalUnitId == UnitId.PercentPerMilliVolt)
			{
				PercentPerMilliVolt = originalValue;
			}
			else if (originalUnitId == UnitId.PercentPerVolt)
			{
				PercentPerVolt = originalValue;
			}
			else
			{
				//If we are here, we haven't set voltage, therefore nothing else will be set.
				throw new NotImplementedException("Conversion not implemented!");
			}

			UnitValuePair returnPair = new UnitValuePair { UnitId = targetUnitId, Value = Double.NaN };

			//automatically return the proper value for the proper values
			if (targetUnitId == UnitId.Autorange)
			{
				HandleAutoRange(returnPair);
			}
			else if (targetUnitId == UnitId.PercentPerMicroVolt)
			{
				returnPair.Value = PercentPerMicroVolt;
			}
			else if (targetUnitId == UnitId.PercentPerMilliVolt)
			{
				returnPair.Value = PercentPerMilliVolt;
			}
			else if (targetUnitId == UnitId.PercentPerVolt)
			{
				returnPair.Value = PercentPerVolt;
			}
			else
			{
				throw new NotImplementedException("Conversion not implemented!");
			}

			return returnPair;
		}

		private void HandleAutoRange(UnitValuePair returnPair)
		{
			//first attempt micro volt
			if (PercentPerMicroVolt >= 1)
			{
				returnPair.Value = PercentPerMicroVolt;
				returnPair.UnitId = UnitId.PercentPerMicroVolt;
				return;
			}
			//then attempt milli volt
			if (PercentPerMilliVolt >= 1)
			{
				returnPair.Value = PercentPerMilliVolt;
				returnPair.UnitId = UnitId.PercentPerMilliVolt;
				return;
			}
			//the only remaining value is volt
			returnPair.Value = PercentPerVolt;
			returnPair.UnitId = UnitId.PercentPerVolt;
		}

		#endregion Private Methods
	}
}
