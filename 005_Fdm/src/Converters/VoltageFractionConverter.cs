/*
 * Converts between millivolts per percent and volts per percent. It stores the value in volts per
 * percent and scales by 1e3 on the way in or out. Convert checks both units, and HandleConversion
 * then writes the source through one setter and reads the target through one getter. There is no
 * automatic unit choice, because only these two units pass the check.
 */
using AutoRanging;

namespace AutoRanging.Converters
{
    class VoltageFractionConverter : IUnitIdConverter
    {
        #region Private members

        /// <summary>
        /// Holds the value in volts per percent. MilliVoltPerPercent is this value times 1e3.
        /// </summary>
        private double _voltPerPercent;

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
            return unitId == UnitId.MilliVoltPerPercent || unitId == UnitId.VoltPerPercent;
        }

        #endregion

        #region Private Properties

        private double MilliVoltPerPercent
        {
            get { return _voltPerPercent * 1e3; }
            set { _voltPerPercent = value / 1e3; }
        }

        private double VoltPerPercent
        {
            get { return _voltPerPercent; }
            set { _voltPerPercent = value; }
        }

        #endregion

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            if (originalUnitId == UnitId.MilliVoltPerPercent)
            {
                MilliVoltPerPercent = originalValue;
            }
            else if (originalUnitId == UnitId.VoltPerPercent)
            {
                VoltPerPercent = originalValue;
            }
            else
            {
                // Inputs that passed the check in Convert cannot reach this, since both accepted
                // units have branches above.
                throw new System.NotImplementedException("Conversion not implemented!");
            }

            // Example: 25 mV per percent stores 0.025 V per percent. That reads back as 0.025
            // VoltPerPercent, or as 25 again if the target is the same unit.
            UnitValuePair returnValue = new UnitValuePair() { UnitId = targetUnitId, Value = double.NaN };

            if (targetUnitId == UnitId.MilliVoltPerPercent)
            {
                returnValue.Value = MilliVoltPerPercent;
            }
            else if (targetUnitId == UnitId.VoltPerPercent)
            {
                returnValue.Value = VoltPerPercent;
            }
            else { throw new System.NotImplementedException("Conversion not implemented!"); }

            return returnValue;
        }
    }
}
