/*
 * Converts specific resistance among ohm-metre and ohm-centimetre units with metric prefixes, and
 * can choose a display unit automatically. Every unit property scales one ohm-metre field.
 * HandleConversion writes the source value through its unit's setter, then reads the target unit's
 * getter, or calls HandleAutoRange for Autorange. Convert checks both units against IsConvertible
 * before anything is stored. The field changes on every call, so the write must come before the
 * read.
 */
using System;

namespace AutoRanging.Converters
{
    
    internal class SpecificResistanceConverter : IUnitIdConverter
    {
        /// <summary>
        /// Stored in ohm-metres: 5 Ωcm stores 0.05 Ωm, which reads back as 50 mΩm.
        /// </summary>
        private Double _ohmMeter;

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // Autorange passes IsConvertible as a source but has no case in this chain, so it
            // falls to the final else and throws NotImplementedException.
            if (originalUnitId == UnitId.NanoOhmMeter)
            {
                NanoOhmMeter = originalValue;
            }
            else if (originalUnitId == UnitId.MicroOhmMeter)
            {
                MicroOhmMeter = originalValue;
            }
            else if (originalUnitId == UnitId.MilliOhmMeter)
            {
                MilliOhmMeter = originalValue;
            }
            else if (originalUnitId == UnitId.OhmMeter)
            {
                OhmMeter = originalValue;
            }
            else if (originalUnitId == UnitId.KiloOhmMeter)
            {
                KiloOhmMeter = originalValue;
            }
            else if (originalUnitId == UnitId.MegaOhmMeter)
            {
                MegaOhmMeter = originalValue;
            }
            else if (originalUnitId == UnitId.GigaOhmMeter)
            {
                GigaOhmMeter = originalValue;
            }
            else if (originalUnitId == UnitId.OhmCentiMeter)
            {
                OhmCentiMeter = originalValue;
            }
            else if (originalUnitId == UnitId.KiloOhmCentiMeter)
            {
                KiloOhmCentiMeter = originalValue;
            }
            else if (originalUnitId == UnitId.MegaOhmCentiMeter)
            {
                MegaOhmCentiMeter = originalValue;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            // The unit begins as the target and NaN as a placeholder; non-throwing branches
            // overwrite the value, and the Autorange branch the unit too.
            var returnPair = new UnitValuePair { UnitId = targetUnitId, Value = Double.NaN };

            if (targetUnitId == UnitId.Autorange)
            {
                HandleAutoRange(returnPair);                
            }
            else if (targetUnitId == UnitId.NanoOhmMeter)
            {
                returnPair.Value = NanoOhmMeter;
            }
            else if (targetUnitId == UnitId.MicroOhmMeter)
            {
                returnPair.Value = MicroOhmMeter;
            }
            else if (targetUnitId == UnitId.MilliOhmMeter)
            {
                returnPair.Value = MilliOhmMeter;
            }
            else if (targetUnitId == UnitId.OhmMeter)
            {
                returnPair.Value = OhmMeter;
            }
            else if (targetUnitId == UnitId.KiloOhmMeter)
            {
                returnPair.Value = KiloOhmMeter;
            }
            else if (targetUnitId == UnitId.MegaOhmMeter)
            {
                returnPair.Value = MegaOhmMeter;
            }
            else if (targetUnitId == UnitId.GigaOhmMeter)
            {
                returnPair.Value = GigaOhmMeter;
            }
            else if (targetUnitId == UnitId.OhmCentiMeter)
            {
                returnPair.Value = OhmCentiMeter;
            }
            else if (targetUnitId == UnitId.KiloOhmCentiMeter)
            {
                returnPair.Value = KiloOhmCentiMeter;
            }
            else if (targetUnitId == UnitId.MegaOhmCentiMeter)
            {
                returnPair.Value = MegaOhmCentiMeter;
            }
            else
            {
                // Reached only by direct calls with a unit outside IsConvertible's list; Convert
                // throws ArgumentException before getting here.
                throw new NotImplementedException("Conversion not implemented!");
            }

            return returnPair;
        }

        /// <summary>
        /// Picks among the three ohm-centimetre units only, largest first, taking the first that is
        /// at least 1. For 5000 Ωm it gets 0.5 MΩcm, then 500 kΩcm, which is returned.
        /// </summary>
        private void HandleAutoRange(UnitValuePair returnPair)
        {
            if (MegaOhmCentiMeter >= 1)
            {
                returnPair.Value = MegaOhmCentiMeter;
                returnPair.UnitId = UnitId.MegaOhmCentiMeter;
                return;
            }

            if (KiloOhmCentiMeter >= 1)
            {
                returnPair.Value = KiloOhmCentiMeter;
                returnPair.UnitId = UnitId.KiloOhmCentiMeter;
                return;
            }

            // Fallback below 1 kΩcm, covering zero and negative values too: 0.1 Ωm gives 10 Ωcm.
            returnPair.Value = OhmCentiMeter;
            returnPair.UnitId = UnitId.OhmCentiMeter;
            return;
        }

        /// <summary>
        /// The prefixed ohm-metre properties scale the field by powers of 1000: nano multiplies by
        /// 10^9 on read, and giga divides by 10^9.
        /// </summary>
        private Double NanoOhmMeter
        {
            get { return _ohmMeter*1000000000; }
            set { _ohmMeter = value/1000000000; }
        }

        private Double MicroOhmMeter
        {
            get { return _ohmMeter*1000000; }
            set { _ohmMeter = value/1000000; }
        }

        private Double MilliOhmMeter
        {
            get { return _ohmMeter*1000; }
            set { _ohmMeter = value/1000; }
        }

        private Double OhmMeter
        {
            get { return _ohmMeter; }
            set { _ohmMeter = value; }
        }

        private Double KiloOhmMeter
        {
            get { return _ohmMeter/1000; }
            set { _ohmMeter = value*1000; }
        }

        private Double MegaOhmMeter
        {
            get { return _ohmMeter/1000000; }
            set { _ohmMeter = value*1000000; }
        }

        private Double GigaOhmMeter
        {
            get { return _ohmMeter/1000000000; }
            set { _ohmMeter = value*1000000000; }
        }

        /// <summary>
        /// One metre is 100 cm, so a value in ohm-metres is multiplied by 100 to give
        /// ohm-centimetres.
        /// </summary>
        private Double OhmCentiMeter
        {
            get { return _ohmMeter*100; }
            set { _ohmMeter = value/100; }
        }

        /// <summary>
        /// Ωm × 100 / 1000 = Ωm / 10.
        /// </summary>
        private Double KiloOhmCentiMeter
        {
            get { return _ohmMeter/10; }
            set { _ohmMeter = value*10; }
        }

        /// <summary>
        /// Ωm × 100 / 10^6 = Ωm / 10^4.
        /// </summary>
        private Double MegaOhmCentiMeter
        {
            get { return _ohmMeter/10000; }
            set { _ohmMeter = value*10000; }
        }

        #region IUnitIdConverter Members

        /// <summary>
        /// Either unit outside IsConvertible's list yields one ArgumentException without a
        /// parameter name.
        /// </summary>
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
            // Autorange is listed so it can be requested as a target.
            return (unitId == UnitId.NanoOhmMeter ||
                    unitId == UnitId.MicroOhmMeter ||
                    unitId == UnitId.MilliOhmMeter ||
                    unitId == UnitId.OhmMeter ||
                    unitId == UnitId.KiloOhmMeter ||
                    unitId == UnitId.MegaOhmMeter ||
                    unitId == UnitId.GigaOhmMeter ||
                    unitId == UnitId.OhmCentiMeter ||
                    unitId == UnitId.KiloOhmCentiMeter ||
                    unitId == UnitId.MegaOhmCentiMeter ||
                    unitId == UnitId.Autorange);
        }

        #endregion
    }
    
}
