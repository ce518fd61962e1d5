/*
 * Converts between millivolts per pH and volts per pH, and can also choose between them
 * automatically. The value is held in volts per pH. HandleConversion writes the source through the
 * matching setter and reads the target through the matching getter. For Autorange it defers to
 * HandleAutoRange.
 */
using AutoRanging;

namespace AutoRanging.Converters
{
    class VoltagePhConverter : IUnitIdConverter
    {
        #region Private members

        /// <summary>
        /// Holds the value in volts per pH. MilliVoltPerPh multiplies it by 1e3.
        /// </summary>
        private double _voltPerPh;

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
            return unitId == UnitId.MilliVoltPerPh || unitId == UnitId.VoltPerPh || unitId == UnitId.Autorange;
        }

        #endregion

        #region Private Properties

        private double MilliVoltPerPh
        {
            get { return _voltPerPh * 1e3; }
            set { _voltPerPh = value / 1e3; }
        }

        private double VoltPerPH
        {
            get { return _voltPerPh; }
            set { _voltPerPh = value; }
        }

        #endregion

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // Autorange passes the check in Convert but has no branch here, so it can only be a
            // target. As a source it throws NotImplementedException.
            if (originalUnitId == UnitId.MilliVoltPerPh)
            {
                MilliVoltPerPh = originalValue;
            }
            else if (originalUnitId == UnitId.VoltPerPh)
            {
                VoltPerPH = originalValue;
            }
            else
            {
                throw new System.NotImplementedException("Conversion not implemented!");
            }

            // The NaN is replaced by a getter when the target is fixed, or by HandleAutoRange,
            // which also changes UnitId.
            UnitValuePair returnValue = new UnitValuePair() { UnitId = targetUnitId, Value = double.NaN };

            if (targetUnitId == UnitId.Autorange)
            {
                HandleAutoRange(returnValue);
            }
            else if (targetUnitId == UnitId.MilliVoltPerPh)
            {
                returnValue.Value = MilliVoltPerPh;
            }
            else if (targetUnitId == UnitId.VoltPerPh)
            {
                returnValue.Value = VoltPerPH;
            }
            else { throw new System.NotImplementedException("Conversion not implemented!"); }
            
            return returnValue;
        }

        /// <summary>
        /// Returns volts per pH when the value is 1 or more, and millivolts per pH otherwise.
        /// Example: 0.059 V per pH fails the test and comes back as 59 MilliVoltPerPh. Zero,
        /// negative values and NaN also take the millivolt branch.
        /// </summary>
        private void HandleAutoRange(UnitValuePair returnPair)
        {
            if (VoltPerPH >= 1)
            {
                returnPair.Value = VoltPerPH;
                returnPair.UnitId = UnitId.VoltPerPh;
            }
            else
            {
                returnPair.Value = MilliVoltPerPh;
                returnPair.UnitId = UnitId.MilliVoltPerPh;
            }
        }

    }
}
