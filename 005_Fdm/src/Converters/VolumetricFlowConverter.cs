/*
 * Converts volumetric flow rates among 21 units built from liters, milliliters, cubic meters,
 * gallons, megagallons and cubic feet per second, minute, hour or day. Every value passes through
 * one field in cubic meters per second. Convert checks both units, then HandleConversion writes
 * the source through its setter, which divides by that unit's factor. It then reads the target
 * through its getter, which multiplies by the target's factor. The volume factors come from the
 * constants, and the time factors are 60, 3600 and 24 × 3600 seconds. There is no automatic unit
 * choice.
 */
using AutoRanging;

namespace AutoRanging.Converters
{
    class VolumetricFlowConverter : IUnitIdConverter
    {
        #region Private constants

        /// <summary>
        /// Cubic feet per cubic meter. A rate in ft³/s is the m³/s value times this factor.
        /// </summary>
        private const double FT3_PER_M3 = 35.314666700000000;
        /// <summary>
        /// Gallons per cubic meter, the same factor that VolumeConverter uses.
        /// </summary>
        private const double GAL_PER_M3 = 264.172052358000000;
        /// <summary>
        /// Megagallons per cubic meter: the gallon factor divided by one million, about
        /// 0.000264172. In other words, one megagallon is roughly 3,785 m³.
        /// </summary>
        private const double MGAL_PER_M3 = GAL_PER_M3 / 1000000;

        #endregion

        #region Private members

        /// <summary>
        /// Holds the flow in cubic meters per second, the base that every property reads and
        /// writes.
        /// </summary>
        private double _cubicMeterPerSecond;

        #endregion

        #region IUnitIdConverter Members

        /// <summary>
        /// Both ids are checked before any state changes, so a rejected call leaves the field as it
        /// was.
        /// </summary>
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
            // Exactly 21 units pass. Autorange or any other id makes Convert throw
            // ArgumentException before HandleConversion runs.
            return unitId == UnitId.LiterPerSecond || unitId == UnitId.CubicMeterPerSecond ||
                   unitId == UnitId.LiterPerMinute || unitId == UnitId.CubicMeterPerMinute ||
                   unitId == UnitId.LiterPerHour || unitId == UnitId.CubicMeterPerHour ||
                   unitId == UnitId.LiterPerDay || unitId == UnitId.CubicMeterPerDay ||
                   unitId == UnitId.GallonPerSecond || unitId == UnitId.CubicFeetPerSecond ||
                   unitId == UnitId.MegaGallonPerSecond || unitId == UnitId.GallonPerMinute ||
                   unitId == UnitId.CubicFeetPerMinute || unitId == UnitId.MegaGallonPerMinute ||
                   unitId == UnitId.GallonPerHour || unitId == UnitId.CubicFeetPerHour ||
                   unitId == UnitId.MegaGallonPerHour || unitId == UnitId.GallonPerDay ||
                   unitId == UnitId.CubicFeetPerDay || unitId == UnitId.MegaGallonPerDay ||
                   unitId == UnitId.MilliLiterPerMinute;
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// The metric properties scale by 1e3 for liters and by the number of seconds in the time
        /// unit. A per-minute value is 60 times the per-second value, because more volume passes in
        /// a longer span.
        /// </summary>
        private double LiterPerSecond
        {
            get { return _cubicMeterPerSecond * 1e3; }
            set { _cubicMeterPerSecond = value / 1e3; }
        }

        private double CubicMeterPerSecond
        {
            get { return _cubicMeterPerSecond; }
            set { _cubicMeterPerSecond = value; }
        }

        private double LiterPerMinute
        {
            // Example: 0.001 m³/s reads as 0.001 × 60,000 = 60 liters per minute.
            get { return _cubicMeterPerSecond * (60 * 1e3); }
            set { _cubicMeterPerSecond = value / (60 * 1e3); }
        }

        private double CubicMeterPerMinute
        {
            get { return _cubicMeterPerSecond * 60; }
            set { _cubicMeterPerSecond = value / 60; }
        }

        private double LiterPerHour
        {
            get { return _cubicMeterPerSecond * (3600 * 1e3); }
            set { _cubicMeterPerSecond = value / (3600 * 1e3); }
        }

        private double CubicMeterPerHour
        {
            // Example: 0.5 m³/s reads as 0.5 × 3600 = 1,800 cubic meters per hour.
            get { return _cubicMeterPerSecond * 3600; }
            set { _cubicMeterPerSecond = value / 3600; }
        }

        private double LiterPerDay
        {
            // 24 * 3600 * 1e3 is 86,400,000 liters per day for each cubic meter per second.
            get { return _cubicMeterPerSecond * (24 * 3600 * 1e3); }
            set { _cubicMeterPerSecond = value / (24 * 3600 * 1e3); }
        }

        private double CubicMeterPerDay
        {
            get { return _cubicMeterPerSecond * (24 * 3600); }
            set { _cubicMeterPerSecond = value / (24 * 3600); }
        }

        /// <summary>
        /// The gallon, megagallon and cubic-foot properties multiply by the volume constant and
        /// then by the seconds in the time unit. Their setters divide by the same product.
        /// </summary>
        private double GallonPerSecond
        {
            get { return _cubicMeterPerSecond * GAL_PER_M3; }
            set { _cubicMeterPerSecond = value / GAL_PER_M3; }
        }

        private double CubicFeetPerSecond
        {
            get { return _cubicMeterPerSecond * FT3_PER_M3; }
            set { _cubicMeterPerSecond = value / FT3_PER_M3; }
        }

        /// <summary>
        /// MGAL_PER_M3 is small, so a typical flow reads as a small number here. Example: 1 m³/s is
        /// about 0.000264 megagallons per second.
        /// </summary>
        private double MegaGallonPerSecond
        {
            get { return _cubicMeterPerSecond * MGAL_PER_M3; }
            set { _cubicMeterPerSecond = value / MGAL_PER_M3; }
        }

        private double GallonPerMinute
        {
            // Example: 1 L/s is 0.001 m³/s, which reads as 0.001 × 264.172052358 × 60 ≈ 15.85
            // gallons per minute.
            get { return _cubicMeterPerSecond * (GAL_PER_M3 * 60); }
            set { _cubicMeterPerSecond = value / (GAL_PER_M3 * 60); }
        }

        private double CubicFeetPerMinute
        {
            // Example: 1 m³/s reads as 35.3146667 × 60 ≈ 2,118.9 cubic feet per minute.
            get { return _cubicMeterPerSecond * (FT3_PER_M3 * 60); }
            set { _cubicMeterPerSecond = value / (FT3_PER_M3 * 60); }
        }

        private double MegaGallonPerMinute
        {
            get { return _cubicMeterPerSecond * (MGAL_PER_M3 * 60); }
            set { _cubicMeterPerSecond = value / (MGAL_PER_M3 * 60); }
        }

        private double GallonPerHour
        {
            get { return _cubicMeterPerSecond * (GAL_PER_M3 * 3600); }
            set { _cubicMeterPerSecond = value / (GAL_PER_M3 * 3600); }
        }

        private double CubicFeetPerHour
        {
            get { return _cubicMeterPerSecond * (FT3_PER_M3 * 3600); }
            set { _cubicMeterPerSecond = value / (FT3_PER_M3 * 3600); }
        }

        private double MegaGallonPerHour
        {
            get { return _cubicMeterPerSecond * (MGAL_PER_M3 * 3600); }
            set { _cubicMeterPerSecond = value / (MGAL_PER_M3 * 3600); }
        }

        private double GallonPerDay
        {
            // GAL_PER_M3 * 3600 * 24 is about 22,824,465 gallons per day for each cubic meter per
            // second.
            get { return _cubicMeterPerSecond * (GAL_PER_M3 * 3600 * 24); }
            set { _cubicMeterPerSecond = value / (GAL_PER_M3 * 3600 * 24); }
        }

        private double CubicFeetPerDay
        {
            get { return _cubicMeterPerSecond * (FT3_PER_M3 * 3600 * 24); }
            set { _cubicMeterPerSecond = value / (FT3_PER_M3 * 3600 * 24); }
        }

        private double MegaGallonPerDay
        {
            // 1 m³/s is about 22.82 megagallons per day, which is the gallon-per-day figure
            // divided by one million.
            get { return _cubicMeterPerSecond * (MGAL_PER_M3 * 3600 * 24); }
            set { _cubicMeterPerSecond = value / (MGAL_PER_M3 * 3600 * 24); }
        }

        private double MilliLiterPerMinute
        {
            // The getter's chain of 60 * 1e3 * 1e3 is applied left to right to the field. It gives
            // the same 6e7 factor that the setter divides by. Example: 1 mL/min stores 1 / 6e7 ≈
            // 1.67e-8 m³/s.
            get { return _cubicMeterPerSecond * 60 * 1e3 * 1e3; }
            set { _cubicMeterPerSecond = value / (60 * 1e3 * 1e3); }
        }

        #endregion

        /// <summary>
        /// Makes two passes over the same 21 units. The first chain converts the source into the
        /// base field, and the second reads the target from it.
        /// </summary>
        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId) 
        { 
            // Each branch tests a different id, so their order does not change the result, and
            // only one setter runs per call.
            if (originalUnitId == UnitId.LiterPerSecond)
            {
                LiterPerSecond = originalValue;
            }
            else if (originalUnitId == UnitId.CubicMeterPerSecond)
            {
                CubicMeterPerSecond = originalValue;
            }
            else if (originalUnitId == UnitId.LiterPerMinute)
            {
                LiterPerMinute = originalValue;
            }
            else if (originalUnitId == UnitId.CubicMeterPerMinute)
            {
                CubicMeterPerMinute = originalValue;
            }
            else if (originalUnitId == UnitId.LiterPerHour)
            {
                LiterPerHour = originalValue;
            }
            else if (originalUnitId == UnitId.CubicMeterPerHour)
            {
                CubicMeterPerHour = originalValue;
            }
            else if (originalUnitId == UnitId.LiterPerDay)
            {
                LiterPerDay = originalValue;
            }
            else if (originalUnitId == UnitId.CubicMeterPerDay)
            {
                CubicMeterPerDay = originalValue;
            }
            else if (originalUnitId == UnitId.GallonPerSecond)
            {
                GallonPerSecond = originalValue;
            }
            else if (originalUnitId == UnitId.CubicFeetPerSecond)
            {
                CubicFeetPerSecond = originalValue;
            }
            else if (originalUnitId == UnitId.MegaGallonPerSecond)
            {
                MegaGallonPerSecond = originalValue;
            }
            else if (originalUnitId == UnitId.GallonPerMinute)
            {
                GallonPerMinute = originalValue;
            }
            else if (originalUnitId == UnitId.CubicFeetPerMinute)
            {
                CubicFeetPerMinute = originalValue;
            }
            else if (originalUnitId == UnitId.MegaGallonPerMinute)
            {
                MegaGallonPerMinute = originalValue;
            }
            else if (originalUnitId == UnitId.GallonPerHour)
            {
                GallonPerHour = originalValue;
            }
            else if (originalUnitId == UnitId.CubicFeetPerHour)
            {
                CubicFeetPerHour = originalValue;
            }
            else if (originalUnitId == UnitId.MegaGallonPerHour)
            {
                MegaGallonPerHour = originalValue;
            }
            else if (originalUnitId == UnitId.GallonPerDay)
            {
                GallonPerDay = originalValue;
            }
            else if (originalUnitId == UnitId.CubicFeetPerDay)
            {
                CubicFeetPerDay = originalValue;
            }
            else if (originalUnitId == UnitId.MegaGallonPerDay)
            {
                MegaGallonPerDay = originalValue;
            }
            else if (originalUnitId == UnitId.MilliLiterPerMinute)
            {
                // MilliLiterPerMinute is tested last, after twenty failed comparisons. This
                // affects only speed, not the result.
                MilliLiterPerMinute = originalValue;
            }
            else
            {
                // Convert only lets the units handled above through, so this is not reached from
                // there.
                throw new System.NotImplementedException("Conversion not implemented!");
            }
            // NaN is only a start value. Each listed target overwrites it, and any other id
            // throws.
            UnitValuePair uvp = new UnitValuePair() { UnitId = targetUnitId, Value = double.NaN };

            // Example: 100 GallonPerMinute stores 100 / (264.172052358 × 60) ≈ 0.006309 m³/s. This
            // chain then returns that as about 6.309 L/s or 22.71 m³/h.
            if (targetUnitId == UnitId.LiterPerSecond)
            {
                uvp.Value = LiterPerSecond;
            }
            else if (targetUnitId == UnitId.CubicMeterPerSecond)
            {
                uvp.Value = CubicMeterPerSecond;
            }
            else if (targetUnitId == UnitId.LiterPerMinute)
            {
                uvp.Value = LiterPerMinute;
            }
            else if (targetUnitId == UnitId.CubicMeterPerMinute)
            {
                uvp.Value = CubicMeterPerMinute;
            }
            else if (targetUnitId == UnitId.LiterPerHour)
            {
                uvp.Value = LiterPerHour;
            }
            else if (targetUnitId == UnitId.CubicMeterPerHour)
            {
                uvp.Value = CubicMeterPerHour;
            }
            else if (targetUnitId == UnitId.LiterPerDay)
            {
                uvp.Value = LiterPerDay;
            }
            else if (targetUnitId == UnitId.CubicMeterPerDay)
            {
                uvp.Value = CubicMeterPerDay;
            }
            else if (targetUnitId == UnitId.GallonPerSecond)
            {
                uvp.Value = GallonPerSecond;
            }
            else if (targetUnitId == UnitId.CubicFeetPerSecond)
            {
                uvp.Value = CubicFeetPerSecond;
            }
            else if (targetUnitId == UnitId.MegaGallonPerSecond)
            {
                uvp.Value = MegaGallonPerSecond;
            }
            else if (targetUnitId == UnitId.GallonPerMinute)
            {
                uvp.Value = GallonPerMinute;
            }
            else if (targetUnitId == UnitId.CubicFeetPerMinute)
            {
                uvp.Value = CubicFeetPerMinute;
            }
            else if (targetUnitId == UnitId.MegaGallonPerMinute)
            {
                uvp.Value = MegaGallonPerMinute;
            }
            else if (targetUnitId == UnitId.GallonPerHour)
            {
                uvp.Value = GallonPerHour;
            }
            else if (targetUnitId == UnitId.CubicFeetPerHour)
            {
                uvp.Value = CubicFeetPerHour;
            }
            else if (targetUnitId == UnitId.MegaGallonPerHour)
            {
                uvp.Value = MegaGallonPerHour;
            }
            else if (targetUnitId == UnitId.GallonPerDay)
            {
                uvp.Value = GallonPerDay;
            }
            else if (targetUnitId == UnitId.CubicFeetPerDay)
            {
                uvp.Value = CubicFeetPerDay;
            }
            else if (targetUnitId == UnitId.MegaGallonPerDay)
            {
                uvp.Value = MegaGallonPerDay;
            }
            else if (targetUnitId == UnitId.MilliLiterPerMinute)
            {
                // Uses the same 6e7 factor as the setter, so a milliliter-per-minute value read
                // back here equals the input up to rounding.
                uvp.Value = MilliLiterPerMinute;
            }
            else { throw new System.NotImplementedException("Conversion not implemented!"); }
            // The returned pair keeps targetUnitId from the initializer, and only Value has
            // changed.
            return uvp;
        }
    }
}
