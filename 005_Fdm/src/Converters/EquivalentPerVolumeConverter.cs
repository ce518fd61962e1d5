using System;

namespace AutoRanging.Converters
{
	/// <summary>
	/// Used to convert equivalent per volume.
	/// </summary>
	public class EquivalentPerVolumeConverter : IUnitIdConverter
	{
		private const double GALLONS_PER_CUBICMETER = 264.172052358;

		#region IUnitIdConverter Members

		/// <summary>
		/// Converts the <see cref="originalUnitValue"/> to its representative equivalent per volume in terms of the <see cref="targetUnitId"/>.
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
			return unitId == UnitId.EquivalentPerCubicMeter || unitId == UnitId.EquivalentPerLiter || unitId == UnitId.EquivalentPerGallon;
		}

		#endregion IUnitIdConverter Members

		#region Private Properties

		private double EquivalentPerCubicMeter { get; set; }

		private double EquivalentPerLiter
		{
			get { return EquivalentPerCubicMeter / 1000.0; }
			set { EquivalentPerCubicMeter = value * 1000.0; }
		}

		private double EquivalentPerGallon
		{
			get { return EquivalentPerCubicMeter / GALLONS_PER_CUBICMETER; }
			set { EquivalentPerCubicMeter = value * GALLONS_PER_CUBICMETER; }
		}

		#endregion Private Properties

		#region Private Methods

		private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
		{
			switch (originalUnitId)
			{
				case UnitId.EquivalentPerCubicMeter:
					EquivalentPerCubicMeter = originalValue;
					break;
				case UnitId.EquivalentPerLiter:
					EquivalentPerLiter = originalValue;
					break;
				case UnitId.EquivalentPerGallon:
					EquivalentPerGallon = originalValue;
					break;
				default:
					throw new NotSupportedException("Conversion not supported!");
			}
			UnitValuePair returnPair = new UnitValuePair { UnitId = targetUnitId, Value = Double.NaN };
			switch (targetUnitId)
			{
				case UnitId.EquivalentPerCubicMeter:
					returnPair.Value = EquivalentPerCubicMeter;
					break;
				case UnitId.EquivalentPerLiter:
					returnPair.Value = EquivalentPerLiter;
					break;
				case UnitId.EquivalentPerGallon:
					returnPair.Value = EquivalentPerGallon;
					break;
				default:
					throw new NotSupportedException("Conversion not supported!");
			}
			return returnPair;
		}

		#endregion Private Methods
	}
}
