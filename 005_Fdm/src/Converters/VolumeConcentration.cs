/*
 * Converts between parts per million and percent by volume. It keeps the value in percent and
 * scales by 1e4, since 1 % equals 10,000 ppm. Convert checks both units, then HandleConversion
 * sets the field through the source's setter and reads the target's getter.
 */
namespace AutoRanging.Converters
{
    class VolumeConcentration : IUnitIdConverter
    {
        #region private members

        /// <summary>
        /// Holds the concentration in percent by volume. PpmVol is this value times 1e4.
        /// </summary>
        private double _percentVol;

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
            return unitId == UnitId.PpmVol || unitId == UnitId.PercentVol;
        }

        #endregion

        #region private properties

        private double PpmVol
        {
            get { return _percentVol * 1e4; }
            set { _percentVol = value / 1e4; }
        }

        private double PercentVol
        {
            get { return _percentVol; }
            set { _percentVol = value; }
        }
        #endregion

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            if (originalUnitId == UnitId.PpmVol)
            {
                PpmVol = originalValue;
            }
            else if (originalUnitId == UnitId.PercentVol)
            {
                PercentVol = originalValue;
            }
            else
            {
                // Only an id outside both units can reach this, and Convert has already rejected
                // those.
                throw new System.NotImplementedException("Conversion not implemented!");
            }
            // Example: 250 ppm stores 0.025 %, which reads back as 0.025 PercentVol. The NaN start
            // value is always either replaced or followed by a throw.
            UnitValuePair uvp = new UnitValuePair() { UnitId = targetUnitId, Value = double.NaN };
            if (targetUnitId == UnitId.PpmVol)
            {
                uvp.Value = PpmVol;
            }
            else if (targetUnitId == UnitId.PercentVol)
            {
                uvp.Value = PercentVol;
            }
            else { throw new System.NotImplementedException("Conversion not implemented!"); }
            return uvp;
        }
    }
}
