using System;

namespace AutoRanging.Converters
{
	/// <summary>
	/// Converter used to convert linear density units.
	/// </summary>
	internal class LinearDensityConverter : IUnitIdConverter
	{
		private double m_perMeter;

		#region IUnitIdConverter Members

		/// <summary>
		/// Converts the <see cref="originalUnitValue"/> to its representative linear denstiy in terms of the <see cref="targetUnitId"/>.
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
			return unitId == UnitId.PerMilliMeter || unitId == UnitId.PerCentiMeter || unitId == UnitId.PerMeter || unitId == UnitId.Autorange;
		}

		#endregion IUnitIdConverter Members

		#region Private Properties

		private double PerMilliMeter
		{
			get { return m_perMeter / 1000; }
			set { m_perMeter = value * 1000; }
		}

		private double PerCentiMeter
		{
			get { return m_perMeter / 100; }
			set { m_perMeter = value * 100; }
		}

		private double PerMeter
		{
			get { return m_perMeter; }
			set { m_perMeter = value; }
		}

		#endregion Private Properties

		#region Private Methods

		private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
		{
			//set the original value to per meter
			if (originalUnitId == UnitId.PerMilliMeter)
			{
				PerMilliMeter = originalValue;
			}
			else if (originalUnitId == UnitId.PerCentiMeter)
			{
				PerCentiMeter = originalValue;
			}
			else if (originalUnitId == UnitId.PerMeter)
			{
				PerMeter = originalValue;
			}
			else
			{
				throw new NotImplementedException("Conversion not implemented!");
			}

			UnitValuePair returnPair = new UnitValuePair { UnitId = targetUnitId, Value = Double.NaN };
			//if we want autorange, centimeters are the preferred output. mm is too small for real usage and m is to big.
			if (targetUnitId == UnitId.Autorange)
			{
				returnPair.Value = PerCentiMeter;
				returnPair.UnitId = UnitId.PerCentiMeter;
			}
			else if (targetUnitId == UnitId.PerMilliMeter)
			{
				returnPair.Value = PerMilliMeter;
			}
			else if (targetUnitId == UnitId.PerCentiMeter)
			{
				returnPair.Value = PerCentiMeter;
			}
			else if (targetUnitId == UnitId.PerMeter)
			{
				returnPair.Value = PerMeter;
			}
			else
			{
				throw new NotImplementedException("Conversion not implemented!");
			}
			return returnPair;
		}

		#endregion Private Methods
	}
}
