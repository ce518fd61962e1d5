using System;

namespace AutoRanging.Converters
{
	/// <summary>
	/// Converter for molarity units.
	/// </summary>
	internal class MolarityConverter : IUnitIdConverter
	{
		#region IUnitIdConverter Members

		/// <summary>
		/// Converts the <see cref="originalUnitValue"/> to its representative molarity in terms of the <see cref="targetUnitId"/>.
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
			if (unitId == UnitId.MolPerCubicMeter || unitId == UnitId.MolPerLiter)
			{
				return true;
			}
			return false;
		}

		#endregion IUnitIdConverter Members

		#region Private Properties

		private double MolPerCubicMeter { get; set; }

		private double MolPerLiter
		{
			get { return MolPerCubicMeter / 1000.0; }
			set { MolPerCubicMeter = value * 1000.0; }
		}
		#endregion Private Properties

		#region Private Methods

		private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
		{
			//set the original value to mol per cubic meter
			if (originalUnitId == UnitId.MolPerCubicMeter)
			{
				MolPerCubicMeter = originalValue;
			}
			else if (originalUnitId == UnitId.MolPerLiter)
			{
				MolPerLiter = originalValue;
			}
			else
			{
				throw new NotImplementedException("Conversion not implemented!");
			}

			UnitValuePair returnPair = new UnitValuePair { UnitId = targetUnitId, Value = Double.NaN };

			if (targetUnitId == UnitId.MolPerCubicMeter)
			{
				returnPair.Value = MolPerCubicMeter;
			}
			else if (targetUnitId == UnitId.MolPerLiter)
			{
				returnPair.Value = MolPerLiter;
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
