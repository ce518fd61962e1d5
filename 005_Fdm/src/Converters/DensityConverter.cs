/*
 * Converts density values among mass-per-volume units and several relation units, or picks a unit
 * by magnitude when Autorange is the target. Convert validates the source and then the target with
 * IsConvertible and reports which argument failed. HandleConversion writes the input through the
 * setter of its unit into the auto-property KiloGramPerCubicMeter. Every other unit property is a
 * fixed factor of that base value, so the target's getter yields the result. HandleAutoRange
 * chooses only among grams per milliliter, grams per liter and milligrams per liter, and the base
 * value, kept in the instance, is overwritten before each read.
 */
using System;

namespace AutoRanging.Converters
{
    /// <summary>
    /// Information: <see cref="http://de.wikipedia.org/wiki/Dichte#Einheiten"/>
    /// </summary>
    internal class DensityConverter : IUnitIdConverter
    {
        #region Implementation of IUnitIdConverter

        /// <summary>
        /// Convert a <see cref="UnitValuePair" /> to another unit specified with <paramref name="targetUnitId" />
        /// </summary>
        /// <param name="originalUnitValue">The original <see cref="UnitValuePair" /> to convert.</param>
        /// <param name="targetUnitId">The target <see cref="UnitId" /> to convert to.</param>
        /// <returns>The new <see cref="UnitValuePair" /> with the specified targetUnitId</returns>
        /// <exception cref="ArgumentException">The original unit or target unit are invalid for this conversion.</exception>
        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            // The source is checked first, so when both units are invalid the exception names
            // originalUnitValue.
            if (!IsConvertible(originalUnitValue.UnitId))
                throw new ArgumentException("The original unit is invalid for this conversion.", "originalUnitValue");

            if (!IsConvertible(targetUnitId))
                throw new ArgumentException("The target unit is invalid for this conversion.", "targetUnitId");

            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        /// <summary>
        /// Should return true when the converter handles the specified <paramref name="unitId" />, otherwise false
        /// </summary>
        /// <param name="unitId">The unitId to check for.</param>
        /// <returns>True if the converter handles the <see cref="UnitId" /> otherwise false</returns>
        public bool IsConvertible(UnitId unitId)
        {
            // PerCentTs: Unit for Density (strickt mathematical conversion not possible - its a relation !)
            // Dough: Unit for Density (strickt mathematical conversion not possible - its a relation !)
            if (unitId == UnitId.GramPerMilliLiter ||
                unitId == UnitId.MicroGramPerLiter ||
                unitId == UnitId.MilliGramPerLiter ||
                unitId == UnitId.GramPerLiter ||
                unitId == UnitId.KiloGramPerLiter ||
                unitId == UnitId.KiloGramPerCubicMeter ||
                unitId == UnitId.PpbDensity1 ||
                unitId == UnitId.PpmDensity1 ||
                unitId == UnitId.Autorange ||
                unitId == UnitId.PerCentTs ||
                unitId == UnitId.Dough)
            {
                // Autorange is accepted here for either argument, but as a source it reaches the
                // default case of the first switch in HandleConversion and raises
                // NotSupportedException.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 1 g/mL is 1000 kg/m³, so setting 2.5 here stores 2500 in the base property, and reading
        /// divides by 1000 again.
        /// </summary>
        private double GramPerMilliLiter
        {
            get { return KiloGramPerCubicMeter / 1000; }
            set { KiloGramPerCubicMeter = value * 1e3; }
        }

        private double MicroGramPerLiter
        {
            get { return KiloGramPerCubicMeter * 1e6; }
            set { KiloGramPerCubicMeter = value / 1e6; }
        }

        private double MilliGramPerLiter
        {
            get { return KiloGramPerCubicMeter * 1000; }
            set { KiloGramPerCubicMeter = value / 1e3; }
        }

        /// <summary>
        /// Grams per liter equal kilograms per cubic meter, so both factors are 1.
        /// </summary>
        private double GramPerLiter
        {
            get { return KiloGramPerCubicMeter / 1d; }
            set { KiloGramPerCubicMeter = value * 1d; }
        }

        private double KiloGramPerLiter
        {
            get { return KiloGramPerCubicMeter / 1000; }
            set { KiloGramPerCubicMeter = value * 1000; }
        }

        /// <summary>
        /// Holds the value in kg/m³; every other unit property reads and writes through it.
        /// </summary>
        private double KiloGramPerCubicMeter { get; set; }

        /// <summary>
        /// This uses the same factor as MicroGramPerLiter, and PpmDensity1 uses the same factor as
        /// MilliGramPerLiter, so 1 kg/m³ reads as 1e6 here and as 1000 in PpmDensity1.
        /// </summary>
        private double PpbDensity1
        {
            get { return KiloGramPerCubicMeter * 1e6; }
            set { KiloGramPerCubicMeter = value / 1e6; }
        }

        private double PpmDensity1
        {
            get { return KiloGramPerCubicMeter * 1000; }
            set { KiloGramPerCubicMeter = value / 1e3; }
        }

        /// <summary>
        /// The value is scaled by 10 against the base: setting 3 stores 30 kg/m³, which reads back
        /// as 30 g/L.
        /// </summary>
        private double PerCentTs
        {
            get { return KiloGramPerCubicMeter / 10; }
            set { KiloGramPerCubicMeter = value * 10; }
        }

        /// <summary>
        /// This uses the same factor of 1000 as KiloGramPerLiter and GramPerMilliLiter, so setting
        /// 1 stores 1000 kg/m³.
        /// </summary>
        private double Dough
        {
            get { return KiloGramPerCubicMeter / 1000; }
            set { KiloGramPerCubicMeter = value * 1000; }
        }

        /// <summary>
        /// Both switches work through the same base property: the first stores the input in kg/m³
        /// and the second reads it back in the target unit. They must run in this order because the
        /// getters read whatever the first step stored.
        /// </summary>
        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // set value in the current unit
            switch (originalUnitId)
            {
                case UnitId.GramPerMilliLiter:
                    GramPerMilliLiter = originalValue;
                    break;
                case UnitId.MicroGramPerLiter:
                    MicroGramPerLiter = originalValue;
                    break;
                case UnitId.MilliGramPerLiter:
                    MilliGramPerLiter = originalValue;
                    break;
                case UnitId.GramPerLiter:
                    GramPerLiter = originalValue;
                    break;
                case UnitId.KiloGramPerLiter:
                    KiloGramPerLiter = originalValue;
                    break;
                case UnitId.KiloGramPerCubicMeter:
                    KiloGramPerCubicMeter = originalValue;
                    break;
                case UnitId.PpbDensity1:
                    PpbDensity1 = originalValue;
                    break;
                case UnitId.PpmDensity1:
                    PpmDensity1 = originalValue;
                    break;
                case UnitId.PerCentTs:
                    PerCentTs = originalValue;
                    break;
                case UnitId.Dough:
                    Dough = originalValue;
                    break;
                default:
                    throw new NotSupportedException("Conversion not supported!");
            }

            // dafault unit pair settings:
            var returnPair = new UnitValuePair
            {
                UnitId = targetUnitId,
                Value = double.NaN
            };

            // convert to target unit
            switch (targetUnitId)
            {
                // HandleAutoRange overwrites both the NaN value and the Autorange unit in
                // returnPair.
                case UnitId.Autorange:
                    HandleAutoRange(returnPair);
                    break;
                case UnitId.GramPerMilliLiter:
                    returnPair.Value = GramPerMilliLiter;
                    break;
                case UnitId.MicroGramPerLiter:
                    returnPair.Value = MicroGramPerLiter;
                    break;
                case UnitId.MilliGramPerLiter:
                    returnPair.Value = MilliGramPerLiter;
                    break;
                case UnitId.GramPerLiter:
                    returnPair.Value = GramPerLiter;
                    break;
                case UnitId.KiloGramPerLiter:
                    returnPair.Value = KiloGramPerLiter;
                    break;
                case UnitId.KiloGramPerCubicMeter:
                    returnPair.Value = KiloGramPerCubicMeter;
                    break;
                case UnitId.PpbDensity1:
                    returnPair.Value = PpbDensity1;
                    break;
                case UnitId.PpmDensity1:
                    returnPair.Value = PpmDensity1;
                    break;
                case UnitId.PerCentTs:
                    returnPair.Value = PerCentTs;
                    break;
                case UnitId.Dough:
                    returnPair.Value = Dough;
                    break;
                // Every unit that IsConvertible accepts as a target has a case above, so calls
                // coming through Convert do not reach this throw.
                default:
                    throw new NotSupportedException("Conversion not supported!");
            }

            return returnPair;
        }

        /// <summary>
        /// There are only three outcomes: at least 1000 kg/m³ gives g/mL, at least 1 kg/m³ gives
        /// g/L, and anything else gives mg/L. For example, 2500 kg/m³ returns 2.5 g/mL and 0.05
        /// kg/m³ returns 50 mg/L.
        /// </summary>
        private void HandleAutoRange(UnitValuePair returnPair)
        {
            if (GramPerMilliLiter >= 1)
            {
                returnPair.Value = GramPerMilliLiter;
                returnPair.UnitId = UnitId.GramPerMilliLiter;
            }
            else if (GramPerLiter >= 1)
            {
                returnPair.Value = GramPerLiter;
                returnPair.UnitId = UnitId.GramPerLiter;
            }
            else
            {
                // This branch is also taken for zero, negative and NaN values, which fail both >=
                // 1 tests; for example, -2 kg/m³ returns -2000 mg/L.
                returnPair.Value = MilliGramPerLiter;
                returnPair.UnitId = UnitId.MilliGramPerLiter;
            }
        }
        #endregion
    }
}
