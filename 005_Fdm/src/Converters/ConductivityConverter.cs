using System;

namespace AutoRanging.Converters
{
    /// <summary>
    /// Informations : http://de.wikipedia.org/wiki/Leitfaehigkeit
    /// </summary>
    #region -- B E T A  - compromise conversions --
    #region Siemens(S) <-> Siemens per Centimeter (S/cm) (it's not metre, it's centimeter)
    // 1 µS/cm = 1 x 10-4 S/m, i.e. true conductivity (gamma) = G x cell constant/10,000.
    #endregion
    #region Conductivity Units
    // Since conductivity is the reciprocal of resistance, it is measured in reciprocal ohms, or Siemens (S), thus a lot of resistivity units can be used, but the only SI unit is the S/m (equivalent to Ω-1·m-1).
    // Resistivity is measured in Ω·m.
    #endregion
    #endregion
    internal class ConductivityConverter : IUnitIdConverter
    {
        private double _siemens;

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
            return unitId == UnitId.MicroSiemens ||
                   unitId == UnitId.MilliSiemens ||
                   unitId == UnitId.Siemens ||
                   unitId == UnitId.Autorange;
        }

        private double MicroSiemens
        {
            get { return _siemens * 1e6; }
            set { _siemens = value / 1e6; }
        }

        private double MilliSiemens
        {
            get { return _siemens * 1000; }
            set { _siemens = value / 1000; }
        }

        private double Siemens
        {
            get { return _siemens; }
            set { _siemens = value; }
        }
        #endregion
        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // set value in the current unit
            if (originalUnitId == UnitId.MicroSiemens)
            {
                MicroSiemens = originalValue;
            }
            else if (originalUnitId == UnitId.MilliSiemens)
            {
                MilliSiemens = originalValue;
            }
            else if (originalUnitId == UnitId.Siemens)
            {
                Siemens = originalValue;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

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
            else if (targetUnitId == UnitId.MicroSiemens)
            {
                returnPair.Value = MicroSiemens;
            }
            else if (targetUnitId == UnitId.MilliSiemens)
            {
                returnPair.Value = MilliSiemens;
            }
            else if(targetUnitId == UnitId.Siemens)
            {
                returnPair.Value = Siemens;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            return returnPair;
        }

        private void HandleAutoRange(UnitValuePair returnPair)
        {
            if (Siemens >= 1)
            {
                returnPair.Value = Siemens;
                returnPair.UnitId = UnitId.Siemens;
            }
            else if (MilliSiemens >= 1)
            {
                returnPair.Value = MilliSiemens;
                returnPair.UnitId = UnitId.MilliSiemens;
            }
            else 
            {
                returnPair.Value = MicroSiemens;
                returnPair.UnitId = UnitId.MicroSiemens;
            }
        }
    }
}
