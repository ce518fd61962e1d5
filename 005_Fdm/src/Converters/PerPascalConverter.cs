using System;

namespace AutoRanging.Converters
{
	/// <summary>
	/// Used to convert compressibility values.
	/// </summary>
	public class PerPascalConverter : IUnitIdConverter
	{
		#region IUnitIdConverter Members

		/// <summary>
		/// Converts the <see cref="originalUnitValue"/> to its representative compressibility in terms of the <see cref="targetUnitId"/>.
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
				throw new ArgumentException("The original unit is invalid for this conversion.", "originalUnitValue");
			}
			if (!IsConvertible(targetUnitId))
			{
				throw new ArgumentException("The target unit is invalid for this conversion.", "targetUnitId");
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
			return unitId == UnitId.PerPascal || unitId == UnitId.PerHectoPascal || unitId == UnitId.PerMegaPascal;
		}

		#endregion IUnitIdConverter Members

		#region Private Properties

		private double PerPascal { get; set; }

		private double PerHectoPascal
		{
			get { return PerPascal * 100.0; }
			set { PerPascal = value / 100.0; }
		}

		private double PerMegaPascal
		{
			get { return PerPascal * 1000000.0; }
			set { PerPascal = value / 1000000.0; }
		}

		#endregion Private Properties

		#region Private Methods

		private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
		{
			switch (originalUnitId)
			{
				case (UnitId.PerPascal):
					PerPascal = originalValue;
					break;
				case (UnitId.PerHectoPascal):
					PerHectoPascal = originalValue;
					break;
				case (UnitId.PerMegaPascal):
					PerMegaPascal = originalValue;
					break;
				default:
					throw new NotSupportedException("Conversion not supported!");
			}

			UnitValuePair returnPair = new UnitValuePair { UnitId = targetUnitId, Value = Double.NaN };
			switch (targetUnitId)
			{
				case (UnitId.PerPascal):
					returnPair.Value = PerPascal;
					break;
				case (UnitId.PerHectoPascal):
					returnPair.Value = PerHectoPascal;
					break;
				case (UnitId.PerMegaPascal):
					returnPair.Value = PerMegaPascal;
					break;
				default:
					throw new NotSupportedException("Conversion not supported!");
			}

			return returnPair;
		}

		#endregion Private Methods
	}
}
