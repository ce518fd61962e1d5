using System;

namespace AutoRanging.Converters
{
	/// <summary>
	/// Used to convert temperature speed.
	/// </summary>
	public class TemperatureSpeedConverter : IUnitIdConverter
	{
		#region IUnitIdConverter Members

		/// <summary>
		/// Converts the <see cref="originalUnitValue"/> to its representative temperature speed in terms of  the <see cref="targetUnitId"/>.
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
			return unitId == UnitId.CelsiusPerMinute || unitId == UnitId.CelsiusPerSecond;
		}

		#endregion IUnitIdConverter Members

		#region Private Properties

		private double CelsiusPerSecond { get; set; }

		private double CelsiusPerMinute
		{
			get { return CelsiusPerSecond * 60.0; }
			set { CelsiusPerSecond = value / 60.0; }
		}
		#endregion Private Properties

		#region Private Methods

		private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
		{
			if (originalUnitId == UnitId.CelsiusPerMinute)
			{
				CelsiusPerMinute = originalValue;
			}
			else if (originalUnitId == UnitId.CelsiusPerSecond)
			{
				CelsiusPerSecond = originalValue;
			}
			else
			{
				throw new NotSupportedException("Conversion not supported!");
			}

			UnitValuePair returnPair = new UnitValuePair { UnitId = targetUnitId, Value = Double.NaN };

			if (targetUnitId == UnitId.CelsiusPerMinute)
			{
				returnPair.Value = CelsiusPerMinute;
			}
			else if (targetUnitId == UnitId.CelsiusPerSecond)
			{
				returnPair.Value = CelsiusPerSecond;
			}
			else
			{
				throw new NotSupportedException("Conversion not supported!");
			}

			return returnPair;
		}

		#endregion Private Methods
	}
}
