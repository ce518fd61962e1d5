/*
 * Converts voltages among microvolts, millivolts and volts, and can also choose a unit
 * automatically. Convert checks that both units belong to this set or are Autorange.
 * HandleConversion then stores the source in a volt field through the matching setter and reads
 * the target back. For Autorange it passes the pair to HandleAutoRange instead.
 */
using AutoRanging;

namespace AutoRanging.Converters
{
    class VoltageConverter : IUnitIdConverter
    {
        #region Private members

        /// <summary>
        /// Holds the value in volts. MicroVolt and MilliVolt scale it by 1e6 and 1e3.
        /// </summary>
        private double _volt;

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
            return unitId == UnitId.MicroVolt || unitId == UnitId.MilliVolt || unitId == UnitId.Volt
                || unitId == UnitId.Autorange;
        }

        #endregion

        #region Private Properties

        private double MicroVolt
        {
            get { return _volt * 1e6; }
            set { _volt = value / 1e6; }
        }

        private double MilliVolt
        {
            get { return _volt * 1e3; }
            set { _volt = value / 1e3; }
        }

        private double Volt
        {
            get { return _volt; }
            set { _volt = value; }
        }

        #endregion

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // IsConvertible accepts Autorange, but there is no branch for it here, so using it as
            // the source throws NotImplementedException.
            if (originalUnitId == UnitId.MicroVolt)
            {
                MicroVolt = originalValue;
            }
            else if (originalUnitId == UnitId.MilliVolt)
            {
                MilliVolt = originalValue;
            }
            else if (originalUnitId == UnitId.Volt)
            {
                Volt = originalValue;
            }
            else
            {
                throw new System.NotImplementedException("Conversion not implemented!");
            }

            // Starts as the requested unit with NaN. A fixed target overwrites only Value, while
            // Autorange sets both fields.
            UnitValuePair returnValue = new UnitValuePair() { UnitId = targetUnitId, Value = double.NaN };

            if (targetUnitId == UnitId.Autorange)
            {
                HandleAutoRange(returnValue);
            }
            else if (targetUnitId == UnitId.MicroVolt)
            {
                returnValue.Value = MicroVolt;
            }
            else if (targetUnitId == UnitId.MilliVolt)
            {
                returnValue.Value = MilliVolt;
            }
            else if (targetUnitId == UnitId.Volt)
            {
                returnValue.Value = Volt;
            }
            else { throw new System.NotImplementedException("Conversion not implemented!"); }

            return returnValue;
        }

        /// <summary>
        /// Picks volts if the value is at least 1 V, otherwise millivolts if it is at least 1 mV,
        /// otherwise microvolts. Example: 0.0042 V fails the first test, reads as 4.2 mV and is
        /// returned as 4.2 MilliVolt.
        /// </summary>
        private void HandleAutoRange(UnitValuePair returnPair)
        {
            if (Volt >= 1)
            {
                returnPair.Value = Volt;
                returnPair.UnitId = UnitId.Volt;
            }
            else if (MilliVolt >= 1)
            {
                returnPair.Value = MilliVolt;
                returnPair.UnitId = UnitId.MilliVolt;
            }
            else
            {
                // Everything below 1 mV ends up in microvolts whatever its size, including zero,
                // negative values and NaN.
                returnPair.Value = MicroVolt;
                returnPair.UnitId = UnitId.MicroVolt;
            }
        }

    }
}
