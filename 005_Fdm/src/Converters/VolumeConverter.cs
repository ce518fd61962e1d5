/*
 * Converts volumes among milliliters, liters, cubic meters, gallons and cubic feet, using cubic
 * meters as the common base. Convert rejects any unit outside these five. HandleConversion then
 * stores the source in the base field through its setter and returns the target read through its
 * getter. Each conversion is therefore a division by one factor followed by a multiplication by
 * another.
 */
using AutoRanging;

namespace AutoRanging.Converters
{
    class VolumeConverter : IUnitIdConverter
    {
        #region Private members

        /// <summary>
        /// Holds the volume in cubic meters. Each property scales it by its own number of units per
        /// cubic meter.
        /// </summary>
        private double _cubicMeter;

        #endregion

        #region IUnitIdConverter Members
        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            if (!IsConvertible(originalUnitValue.UnitId) || !IsConvertible(targetUnitId))
            {
                throw new System.ArgumentException("The units specified are invalid for this conversion.");
            }
            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        public bool IsConvertible(UnitId unitId)
        {
            return unitId == UnitId.MilliLiter || unitId == UnitId.Liter || unitId == UnitId.CubicMeter
                || unitId == UnitId.Gallons || unitId == UnitId.CubicFeet;
        }
        #endregion

        #region Private Properties
        private double MilliLiter
        {
            get { return _cubicMeter * 1e6; }
            set { _cubicMeter = value / 1e6; }
        }

        private double Liter
        {
            get { return _cubicMeter * 1e3; }
            set { _cubicMeter = value / 1e3; }
        }

        private double CubicMeter
        {
            get { return _cubicMeter; }
            set { _cubicMeter = value; }
        }

        private double Gallons
        {
            // 264.172052358 is the number of gallons per cubic meter. It is multiplied on read and
            // divided on write, so the two directions match.
            get { return _cubicMeter * (264.172052358); }
            set { _cubicMeter = value / (264.172052358); }
        }

        private double CubicFeet
        {
            // 35.3146667 is the number of cubic feet per cubic meter, applied the same way as the
            // gallon factor.
            get { return _cubicMeter * (35.3146667); }
            set { _cubicMeter = value / (35.3146667); }
        }
        #endregion

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId) 
        { 
            // Exactly one setter runs, and it overwrites the base field, so the value from the
            // previous call has no effect.
            if (originalUnitId == UnitId.MilliLiter)
            {
                MilliLiter = originalValue;
            }
            else if (originalUnitId == UnitId.Liter)
            {
                Liter = originalValue;
            }
            else if (originalUnitId == UnitId.CubicMeter)
            {
                CubicMeter = originalValue;
            }
            else if (originalUnitId == UnitId.Gallons)
            {
                Gallons = originalValue;
            }
            else if (originalUnitId == UnitId.CubicFeet)
            {
                CubicFeet = originalValue;
            }
            else
            {
                // Convert only lets the five units handled above through, so this is not reached
                // from there.
                throw new System.NotImplementedException("Conversion not implemented!");
            }
            // Example: 2 gallons stores 2 / 264.172052358 ≈ 0.007571 m³. That reads back as about
            // 7.571 liters or 0.2674 cubic feet.
            UnitValuePair uvp = new UnitValuePair(){UnitId = targetUnitId, Value = double.NaN};
            if (targetUnitId == UnitId.MilliLiter)
            {
                uvp.Value = MilliLiter;
            }
            else if (targetUnitId == UnitId.Liter)
            {
                uvp.Value = Liter;
            }
            else if (targetUnitId == UnitId.CubicMeter)
            {
                uvp.Value = CubicMeter;
            }
            else if (targetUnitId == UnitId.Gallons)
            {
                uvp.Value = Gallons;
            }
            else if (targetUnitId == UnitId.CubicFeet)
            {
                uvp.Value = CubicFeet;
            }
            else { throw new System.NotImplementedException("Conversion not implemented!"); }
            return uvp;
        }
    }
}
