/*
 * Converts current values among picoampere, nanoampere, microampere, milliampere and ampere, or
 * picks a readable unit when Autorange is the target. Convert checks both units with
 * IsConvertible. HandleConversion then writes the input through the setter of its unit into the
 * single field _ampere, which always holds amperes, and reads the result back through the getter
 * of the target unit. For Autorange, HandleAutoRange tries the getters from the largest unit to
 * the smallest and keeps the first one that reaches 1. The stored value stays in the instance
 * between calls, and each conversion overwrites it before any read.
 */
using System;

namespace AutoRanging.Converters
{
    internal class CurrentConverter : IUnitIdConverter
    {
        private double _ampere;

        #region Implementation of IUnitIdConverter

        /// <summary>
        /// Convert a <see cref="UnitValuePair" /> to another unit specified with <paramref name="targetUnitId" />
        /// </summary>
        /// <param name="originalUnitValue">The original <see cref="UnitValuePair" /> to convert.</param>
        /// <param name="targetUnitId">The target <see cref="UnitId" /> to convert to.</param>
        /// <returns>
        /// The new <see cref="UnitValuePair" /> with the specified targetUnitId
        /// </returns>
        /// <exception cref="T:System.ArgumentException">The original unit or target unit are invalid for this conversion.</exception>
        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            // Autorange also passes this check as the source unit, but HandleConversion then
            // throws NotImplementedException for it, so only a target can be Autorange.
            if (!IsConvertible(originalUnitValue.UnitId) || !IsConvertible(targetUnitId))
            {
                throw new ArgumentException("The units specified are invalid for this conversion.");
            }

            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        /// <summary>
        /// Should return true when the converter handles the specified <paramref name="unitId" /> as input only, otherwise false
        /// </summary>
        /// <param name="unitId">The unitId to check for.</param>
        /// <returns>
        /// True if the converter handles the <see cref="UnitId" /> for input otherwise false
        /// </returns>
        public bool IsConvertible(UnitId unitId)
        {
            return unitId == UnitId.PicoAmpere ||
                   unitId == UnitId.NanoAmpere ||
                   unitId == UnitId.MicroAmpere ||
                   unitId == UnitId.MilliAmpere ||
                   unitId == UnitId.Ampere ||
                   unitId == UnitId.Autorange;
        }

        /// <summary>
        /// Each unit property multiplies the ampere value by the unit's power of ten on read and
        /// divides on write; for example, setting PicoAmpere to 2500 stores 2.5e-9 A, and reading
        /// NanoAmpere then gives 2.5.
        /// </summary>
        private double PicoAmpere
        {
            get { return _ampere * 1e12; }
            set { _ampere = value / 1e12; }
        }

        private double NanoAmpere
        {
            get { return _ampere * 1e9; }
            set { _ampere = value / 1e9; }
        }

        private double MicroAmpere
        {
            get { return _ampere * 1e6; }
            set { _ampere = value / 1e6; }
        }

        private double MilliAmpere
        {
            get { return _ampere * 1e3; }
            set { _ampere = value / 1e3; }
        }

        private double Ampere
        {
            get { return _ampere; }
            set { _ampere = value; }
        }
        #endregion
        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // set value in the current unit
            if (originalUnitId == UnitId.PicoAmpere)
            {
                PicoAmpere = originalValue;
            }
            else if (originalUnitId == UnitId.NanoAmpere)
            {
                NanoAmpere = originalValue;
            }
            else if (originalUnitId == UnitId.MicroAmpere)
            {
                MicroAmpere = originalValue;
            }
            else if (originalUnitId == UnitId.MilliAmpere)
            {
                MilliAmpere = originalValue;
            }
            else if (originalUnitId == UnitId.Ampere)
            {
                Ampere = originalValue;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            // Value starts as NaN and UnitId as the requested target; a branch below replaces the
            // value, and for Autorange also the unit.
            var returnPair = new UnitValuePair
            {
                UnitId = targetUnitId,
                Value = double.NaN
            };

            // convert to target unit
            if (targetUnitId == UnitId.Autorange)
            {
                HandleAutoRange(returnPair);
            }
            else if (targetUnitId == UnitId.PicoAmpere)
            {
                returnPair.Value = PicoAmpere;
            }
            else if (targetUnitId == UnitId.NanoAmpere)
            {
                returnPair.Value = NanoAmpere;
            }
            else if (targetUnitId == UnitId.MicroAmpere)
            {
                returnPair.Value = MicroAmpere;
            }
            else if (targetUnitId == UnitId.MilliAmpere)
            {
                returnPair.Value = MilliAmpere;
            }
            else if(targetUnitId == UnitId.Ampere)
            {
                returnPair.Value = Ampere;
            }
            else
            {
                // Every target that Convert accepts has a branch above, so calls coming through
                // Convert do not reach this throw.
                throw new NotImplementedException("Conversion not implemented!");
            }

            return returnPair;
        }

        /// <summary>
        /// The thresholds are tested from the largest unit down, so 0.0042 A gives 4.2 mA: Ampere
        /// is below 1 but MilliAmpere reaches 1. A value of exactly 1 in a unit selects that unit.
        /// </summary>
        private void HandleAutoRange(UnitValuePair returnPair)
        {
            if (Ampere >= 1)
            {
                returnPair.Value = Ampere;
                returnPair.UnitId = UnitId.Ampere;
            }
            else if (MilliAmpere >= 1)
            {
                returnPair.Value = MilliAmpere;
                returnPair.UnitId = UnitId.MilliAmpere;
            }
            else if (MicroAmpere >= 1)
            {
                returnPair.Value = MicroAmpere;
                returnPair.UnitId = UnitId.MicroAmpere;
            }
            else if (NanoAmpere >= 1)
            {
                returnPair.Value = NanoAmpere;
                returnPair.UnitId = UnitId.NanoAmpere;
            }
            else
            {
                // This is the fallback for anything under 1 nA, and also for zero, negative and
                // NaN values, since none of those pass a >= 1 test; for example, 0 A returns 0 pA
                // and -3 A returns -3e12 pA.
                returnPair.Value = PicoAmpere;
                returnPair.UnitId = UnitId.PicoAmpere;
            }
        }
    }
}
