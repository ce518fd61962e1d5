using System;

namespace AutoRanging.Converters
{
	/// <summary>
	/// Converter for frequency.
	/// </summary>
	internal class FrequencyConverter : IUnitIdConverter
	{
		#region IUnitIdConverter Members

		/// <summary>
		/// Converts the <see cref="originalUnitValue"/> to its representative frequency in terms of the <see cref="targetUnitId"/>.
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
			if (!IsConvertible(originalUnitValue.UnitId))
			{
				throw new ArgumentException("The unit of the original value is invalid for this converter.", "originalUnitValue");
			}
			if (!IsConvertible(targetUnitId))
			{
				throw new ArgumentException("The target unit is invalid for this converter.", "targetUnitId");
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
			bool isconvertible = false;
			if (unitId == UnitId.Hertz || unitId == UnitId.OnePerMinute || unitId == UnitId.OnePerHour || unitId == UnitId.OnePerDay)
			{
				isconvertible = true;
			}
			return isconvertible;
		}

		#endregion IUnitIdConverter Members

		#region Private Properties

		private double Hertz { get; set; }

		private double OnePerMinute
		{
			get { return Hertz * 60.0; }
			set { Hertz = value / 60.0; }
		}

		private double OnePerHour
		{
			get { return Hertz * 3600.0; }
			set { Hertz = value / 3600.0; }
		}

		private double OnePerDay
		{
			get { return Hertz * 86400.0; }
			set { Hertz = value / 86400.0; }
		}

		#endregion Private Properties

		#region Private Methods

		private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
		{
			//set the original value to hertz
			if (originalUnitId == UnitId.Hertz)
			{
				Hertz = originalValue;
			}
			else if (originalUnitId == UnitId.OnePerMinute)
			{
				OnePerMinute = originalValue;
			}
			else if (originalUnitId == UnitId.OnePerHour)
			{
				OnePerHour = originalValue;
			}
			else if (originalUnitId == UnitId.OnePerDay)
			{
				OnePerDay = originalValue;
			}
			else
			{
				throw new NotImplementedException("Conversion not implemented!");
			}

			#region Convert to the target unit
			UnitValuePair returnPair = new UnitValuePair { UnitId = targetUnitId, Value = Double.NaN };
			if (targetUnitId == UnitId.Hertz)
			{
				returnPair.Value = Hertz;
			}
			else if (targetUnitId == UnitId.OnePerMinute)
			{
				returnPair.Value = OnePerMinute;
			}
			else if (targetUnitId == UnitId.OnePerHour)
			{
				returnPair.Value = OnePerHour;
			}
			else if (targetUnitId == UnitId.OnePerDay)
			{
				returnPair.Value = OnePerDay;
			}
			else
			{
				throw new NotImplementedException("Conversion not implemented!");
			}
			#endregion Convert to the target unit
			return returnPair;
		}

		#endregion Private Methods
	}
}
