using System;

namespace AutoRanging.Converters
{
	internal class DistanceConverter : IUnitIdConverter
	{

		#region IUnitIdConverter Members

		/// <summary>
		/// Converts the <see cref="originalUnitValue"/> to its representative distance in terms of the <see cref="targetUnitId"/>.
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
			bool returnValue = false;
			if (IsMetric(unitId) || IsImperial(unitId) || unitId == UnitId.Autorange)
			{
				returnValue = true;
			}
			return returnValue;
		}

		#endregion IUnitIdConverter Members

		#region Private Properties

		private double NanoMeter
		{
			get {return (Meter * 1E+9);}
			set { Meter = value / 1.0E+9; }
		}

		private double MilliMeter
		{
			get {return (Meter * 1000);}
			set { Meter = value / 1000; }
		}

		private double CentiMeter
		{
			get { return (Meter * 100); }
			set { Meter = value / 100; }
		}

		private double DeciMeter
		{
			get { return (Meter * 10); }
			set { Meter = value / 10; }
		}

		private double Meter
		{
			get;
			set;
		}

		private double KiloMeter
		{
			get { return (Meter / 1000); }
			set { Meter = value * 1000; }
		}

		private double Inch
		{
			get { return Meter / 0.0254; }
			set { Meter = value * 0.0254; }
		}

		private double Feet
		{
			get { return (Meter / 0.3048); }
			set { Meter = value * 0.3048; }
		}

		private double Yards
		{
			get { return (Meter / 0.9144); }
			set { Meter = value * 0.9144; }
		}

		private double Miles
		{
			get { return (Meter / 1609.344); }
			set { Meter = value * 1609.344; }
		}

		#endregion Private Properties

		#region Private Methods

		private static bool IsMetric(UnitId unitId)
		{
			if (unitId == UnitId.NanoMeter
				|| unitId == UnitId.MilliMeter
				|| unitId == UnitId.CentiMeter
				|| unitId == UnitId.DeciMeter
				|| unitId == UnitId.Meter
				|| unitId == UnitId.KiloMeter)
			{
				return true;
			}
			return false;
		}

		private static bool IsImperial(UnitId unitId)
		{
			if (unitId == UnitId.Inch
				|| unitId == UnitId.Feet
				|| unitId == UnitId.Yards
				|| unitId == UnitId.Miles)
			{
				return true;
			}
			return false;
		}

		private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
		{
			if (originalUnitId == UnitId.NanoMeter)
			{
				NanoMeter = originalValue;
			}
			else if (originalUnitId == UnitId.MilliMeter)
			{
				MilliMeter = originalValue;
			}
			else if (originalUnitId == UnitId.CentiMeter)
			{
				CentiMeter = originalValue;
			}
			else if (originalUnitId == UnitId.DeciMeter)
			{
				DeciMeter = originalValue;
			}
			else if (originalUnitId == UnitId.Meter)
			{
				Meter = originalValue;
			}
			else if (originalUnitId == UnitId.KiloMeter)
			{
				KiloMeter = originalValue;
			}
			else if (originalUnitId == UnitId.Inch)
			{
				Inch = originalValue;
			}
			else if (originalUnitId == UnitId.Feet)
			{
				Feet = originalValue;
			}
			else if (originalUnitId == UnitId.Yards)
			{
				Yards = originalValue;
			}
			else if (originalUnitId == UnitId.Miles)
			{
				Miles = originalValue;
			}
			else
			{
				//If we are here, we haven't set Meter, therefore nothing else will be set.
				throw new NotImplementedException("Conversion not implemented!");
			}

			UnitValuePair returnPair = new UnitValuePair {UnitId = targetUnitId, Value = Double.NaN};

			//automatically return the proper value for the proper values
			if (targetUnitId == UnitId.Autorange && IsMetric(originalUnitId))
			{
				HandleMetricAutoRange(returnPair);
			}
			else if (targetUnitId == UnitId.Autorange && IsImperial(originalUnitId))
			{
				HandleImperialAutoRange(returnPair);
			}
			else if (targetUnitId == UnitId.NanoMeter)
			{
				returnPair.Value = NanoMeter;
			}
			else if (targetUnitId == UnitId.MilliMeter)
			{
				returnPair.Value = MilliMeter;
			}
			else if (targetUnitId == UnitId.CentiMeter)
			{
				returnPair.Value = CentiMeter;
			}
			else if (targetUnitId == UnitId.DeciMeter)
			{
				returnPair.Value = DeciMeter;
			}
			else if (targetUnitId == UnitId.Meter)
			{
				returnPair.Value = Meter;
			}
			else if (targetUnitId == UnitId.KiloMeter)
			{
				returnPair.Value = KiloMeter;
			}
			else if (targetUnitId == UnitId.Inch)
			{
				returnPair.Value = Inch;
			}
			else if (targetUnitId == UnitId.Feet)
			{
				returnPair.Value = Feet;
			}
			else if (targetUnitId == UnitId.Yards)
			{
				returnPair.Value = Yards;
			}
			else if (targetUnitId == UnitId.Miles)
			{
				returnPair.Value = Miles;
			}
			else
			{
				throw new NotImplementedException("Conversion not implemented!");
			}

			return returnPair;
		}

		private void HandleMetricAutoRange(UnitValuePair returnPair)
		{
			//first attempt kilometer
			if (KiloMeter >= 1)
			{
				returnPair.Value = KiloMeter;
				returnPair.UnitId = UnitId.KiloMeter;
				return;
			}
			//return meters if it's greater than 1 meter
			if (Meter >= 1)
			{
				returnPair.Value = Meter;
				returnPair.UnitId = UnitId.Meter;
				return;
			}
			//now check decimeter
			if (DeciMeter >= 1)
			{
				returnPair.Value = DeciMeter;
				returnPair.UnitId = UnitId.DeciMeter;
				return;
			}
			//centimeter
			if (CentiMeter >= 1)
			{
				returnPair.Value = CentiMeter;
				returnPair.UnitId = UnitId.CentiMeter;
				return;
			}
			//millimeter
			if (MilliMeter >= 1)
			{
				returnPair.Value = MilliMeter;
				returnPair.UnitId = UnitId.MilliMeter;
				return;
			}
			//the only value possibly left is nanometer
			returnPair.Value = NanoMeter;
			returnPair.UnitId = UnitId.NanoMeter;
		}

		private void HandleImperialAutoRange(UnitValuePair returnPair)
		{
			//try miles first
			if (Miles >= 1)
			{
				returnPair.Value = Miles;
				returnPair.UnitId = UnitId.Miles;
				return;
			}
			//try yards
			if (Yards >= 1)
			{
				returnPair.Value = Yards;
				returnPair.UnitId = UnitId.Yards;
				return;
			}
			//try feet
			if (Feet >= 1)
			{
				returnPair.Value = Feet;
				returnPair.UnitId = UnitId.Feet;
				return;
			}
			//finally, return inches. Since that's the only possible value left
			returnPair.Value = Inch;
			returnPair.UnitId = UnitId.Inch;
		}

		#endregion Private Methods
	}
}
