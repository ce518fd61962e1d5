/*
 * Converts resistances among milliohm, ohm, kiloohm, megaohm and gigaohm, and can choose a display
 * unit automatically. Convert first checks both units against IsConvertible. HandleConversion
 * writes the input into the single ohm field through the setter for its unit. It then reads the
 * requested unit back, or for Autorange lets HandleAutoRange pick the largest unit in which the
 * value is at least 1. The field is overwritten on each call, so the set must happen before the
 * read.
 */
using System;

namespace AutoRanging.Converters
{
    
    internal class ResistanceConverter: IUnitIdConverter
    {
        /// <summary>
        /// The ohm value shared by all unit properties; each getter scales it and each setter
        /// replaces it.
        /// </summary>
        private Double m_ohm;

        private Double MilliOhm
        {
            get { return m_ohm * 1000; }
            set { m_ohm = value / 1000; }
        }

        private Double Ohm
        {
            get { return m_ohm; }
            set { m_ohm = value; }
        }

        private Double KiloOhm
        {
            get { return m_ohm / 1000; }
            set { m_ohm = value * 1000; }
        }

        private Double MegaOhm
        {
            get { return m_ohm / 1000000; }
            set { m_ohm = value * 1000000; }
        }

        private Double GigaOhm
        {
            get { return m_ohm / 1000000000; }
            set { m_ohm = value * 1000000000; }
        }

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // Autorange passes IsConvertible as a source but has no branch here, so an Autorange
            // source ends in the final else and throws NotImplementedException.
            if (originalUnitId == UnitId.MilliOhm)
            {
                MilliOhm = originalValue;
            }
            else if (originalUnitId == UnitId.Ohm)
            {
                Ohm = originalValue;
            }
            else if (originalUnitId == UnitId.KiloOhm)
            {
                KiloOhm = originalValue;
            }
            else if (originalUnitId == UnitId.MegaOhm)
            {
                MegaOhm = originalValue;
            }
            else if (originalUnitId == UnitId.GigaOhm)
            {
                GigaOhm = originalValue;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            // UnitId starts as the target; the Autorange path replaces it with the chosen unit, so
            // Autorange itself is never returned as the unit.
            var returnPair = new UnitValuePair { UnitId = targetUnitId, Value = Double.NaN };

            if (targetUnitId == UnitId.Autorange)
            {
                HandleAutoRange(returnPair);
            }
            else if (targetUnitId == UnitId.MilliOhm)
            {
                returnPair.Value = MilliOhm;
            }
            else if (targetUnitId == UnitId.Ohm)
            {
                returnPair.Value = Ohm;
            }
            else if (targetUnitId == UnitId.KiloOhm)
            {
                returnPair.Value = KiloOhm;
            }
            else if (targetUnitId == UnitId.MegaOhm)
            {
                returnPair.Value = MegaOhm;
            }
            else if (targetUnitId == UnitId.GigaOhm)
            {
                returnPair.Value = GigaOhm;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            return returnPair;
        }

        /// <summary>
        /// Tests units from largest to smallest and stops at the first that reads at least 1. For
        /// 4700 Ω it gets 0.0000047 GΩ and 0.0047 MΩ, then 4.7 kΩ, which is returned.
        /// </summary>
        private void HandleAutoRange(UnitValuePair returnPair)
        {
            if (GigaOhm >= 1)
            {
                returnPair.Value = GigaOhm;
                returnPair.UnitId = UnitId.GigaOhm;
                return;
            }

            if (MegaOhm >= 1)
            {
                returnPair.Value = MegaOhm;
                returnPair.UnitId = UnitId.MegaOhm;
                return;
            }

            if (KiloOhm >= 1)
            {
                returnPair.Value = KiloOhm;
                returnPair.UnitId = UnitId.KiloOhm;
                return;
            }

            if (Ohm >= 1)
            {
                returnPair.Value = Ohm;
                returnPair.UnitId = UnitId.Ohm;
                return;
            }

            // Fallback for values under 1 Ω, including zero and negatives: 0.25 Ω becomes 250 mΩ,
            // and -3 Ω becomes -3000 mΩ.
            returnPair.Value = MilliOhm;
            returnPair.UnitId = UnitId.MilliOhm;
        }

        #region IUnitIdConverter Members

        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            if (!IsConvertible(originalUnitValue.UnitId) || !IsConvertible(targetUnitId))
            {
                throw new ArgumentException("The units specified are invalid for this conversion.");
            }

            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        public bool IsConvertible(UnitId unitId)
        {
            return (unitId == UnitId.MilliOhm ||
                    unitId == UnitId.Ohm ||
                    unitId == UnitId.KiloOhm ||
                    unitId == UnitId.MegaOhm ||
                    unitId == UnitId.GigaOhm ||
                    unitId == UnitId.Autorange);
        }

        #endregion
    }
}
