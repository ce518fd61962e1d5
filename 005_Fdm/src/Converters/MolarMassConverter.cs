/*
 * Converts a molar mass between kilograms per mole and grams per mole. Convert checks both units
 * with IsConvertible. HandleConversion then writes the input through the setter for its unit into
 * the kilogram-per-mole property and reads the target back through the other unit's getter. The
 * stored value is overwritten on every call, so the write must come before the read. Autorange is
 * not accepted, so the returned unit is always the one requested.
 */
using System;

namespace AutoRanging.Converters
{
    
    internal class MolarMassConverter: IUnitIdConverter {

        /// <summary>
        /// Kilograms per mole is the only stored value; GramPerMol reads and writes through it, so
        /// 0.018 kg/mol reads back as 18 g/mol.
        /// </summary>
        private Double KilogramPerMol { get; set; }

        private Double GramPerMol {
            get { return KilogramPerMol * 1000.0; }
            set { KilogramPerMol = value/1000.0; }
        }

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            switch (originalUnitId)
            {
                case UnitId.KiloGramPerMol:
                    KilogramPerMol = originalValue;
                    break;
                case UnitId.GramPerMol:
                    GramPerMol = originalValue;
                    break;
                // Reached only by a direct call with a unit outside IsConvertible's pair, since
                // Convert rejects such units first with an ArgumentException.
                default:
                    throw new NotSupportedException("Conversion not supported!");
            }

            // NaN is only a placeholder; every case that does not throw overwrites it.
            var returnPair = new UnitValuePair { UnitId = targetUnitId, Value = Double.NaN };

            switch (targetUnitId)
            {
                case UnitId.KiloGramPerMol:
                    returnPair.Value = KilogramPerMol;
                    break;
                case UnitId.GramPerMol:
                    returnPair.Value = GramPerMol;
                    break;
                default:
                    throw new NotSupportedException("Conversion not supported!");
            }

            return returnPair;
        }

        #region IUnitIdConverter Members

        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            if (!IsConvertible(originalUnitValue.UnitId))
            {
                throw new ArgumentException("The original unit is invalid for this conversion.",
                                            "originalUnitValue");
            }

            if (!IsConvertible(targetUnitId))
            {
                throw new ArgumentException("The target unit is invalid for this conversion.",
                                            "targetUnitId");
            }

            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        public bool IsConvertible(UnitId unitId)
        {
            return unitId == UnitId.KiloGramPerMol || unitId == UnitId.GramPerMol;
        }

        #endregion
    }
}
