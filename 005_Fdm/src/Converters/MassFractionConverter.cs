using System;

namespace AutoRanging.Converters
{
	/// <summary>
	/// Converter for mass fraction.
	/// </summary>
	internal class MassFractionConverter : IUnitIdConverter
	{
		#region IUnitIdConverter Members

		/// <summary>
		/// Converts the <see cref="originalUnitValue"/> to its representative mass fraction in terms of the <see cref="targetUnitId"/>.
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
			UnitValuePair retPair = new UnitValuePair();
			if (IsConvertible(originalUnitValue.UnitId) && IsConvertible(targetUnitId))
			{
				retPair.UnitId = targetUnitId;
				retPair.Value = originalUnitValue.Value;
			}
			else
			{
				throw new ArgumentException("The units specified are invalid for this conversion.");
			}
			return retPair;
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
			return unitId == UnitId.GramPerKilogram;
		}

		#endregion IUnitIdConverter Members
	}
}
