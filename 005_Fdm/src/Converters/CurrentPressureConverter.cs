using System;

namespace AutoRanging.Converters
{
    /// <summary>
    /// Informations:
    /// AmberPerBar are not the same as AmberPerPascal. I think is it a precise factor.
    /// AmberPerBar: It's not a precise term I think.
    /// </summary>
    internal class CurrentPressureConverter : IUnitIdConverter
    {
        private double _amperePerPascal;

        #region Implementation of IUnitIdConverter

        /// <summary>
        /// Convert a <see cref="UnitValuePair"/> to another unit specified with <paramref name="targetUnitId"/>
        /// </summary>
        /// <param name="originalUnitValue">The original <see cref="UnitValuePair"/> to convert.</param>
        /// <param name="targetUnitId">The target <see cref="UnitId"/> to convert to.</param>
        /// <returns>
        /// The new <see cref="UnitValuePair"/> with the specified targetUnitId
        /// </returns>
        /// <exception cref="ArgumentException">The original unit or target unit are invalid for this conversion.</exception>
        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            if (!IsConvertible(originalUnitValue.UnitId) || !IsConvertible(targetUnitId))
            {
                throw new ArgumentException("The units specified are invalid for this conversion.");
            }

            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        /// <summary>
        /// Should return true when the converter handles the specified <paramref name="unitId"/> as input only, otherwise false
        /// </summary>
        /// <param name="unitId">The unitId to check for.</param>
        /// <returns>
        /// True if the converter handles the <see cref="UnitId"/> for input otherwise false
        /// </returns>
        public bool IsConvertible(UnitId unitId)
        {
            return unitId == UnitId.AmperePerPascal ||
                   unitId == UnitId.PicoAmperePerHektoPascal ||
                   unitId == UnitId.AmperePerHektoPascal;
        }
        #endregion
        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // set value in the current unit
            if (originalUnitId == UnitId.AmperePerPascal)
            {
                AmperePerPascal = originalValue;
            }
            else if (originalUnitId == UnitId.PicoAmperePerHektoPascal)
            {
                PicoAmperePerHektoPascal = originalValue;
            }
            else if (originalUnitId == UnitId.AmperePerHektoPascal)
            {
                AmperePerHektoPascal = originalValue;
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
            if (targetUnitId == UnitId.AmperePerPascal)
            {
                returnPair.Value = AmperePerPascal;
            }
            else if (targetUnitId == UnitId.PicoAmperePerHektoPascal)
            {
                returnPair.Value = PicoAmperePerHektoPascal;
            }
            else if (targetUnitId == UnitId.AmperePerHektoPascal)
            {
                returnPair.Value = AmperePerHektoPascal;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }
            return returnPair;
        }

        private double AmperePerPascal
        {
            get { return _amperePerPascal; }
            set { _amperePerPascal = value; }
        }

        private double PicoAmperePerHektoPascal
        {
            get { return _amperePerPascal * 1e14; }
            set { _amperePerPascal = value / 1e14; }
        }

        private double AmperePerHektoPascal
        {
            get { return _amperePerPascal * 100; }
            set { _amperePerPascal = value / 100; }
        }
    }
}
