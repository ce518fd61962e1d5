/*
 * Converts specific conductivity among ten units per millimetre, centimetre and metre, and can
 * choose a display unit automatically. Every unit property is a scaled view of one
 * siemens-per-metre field. HandleConversion sets the property for the source unit, then reads the
 * property for the target, or hands the pair to HandleAutoRange when Autorange is requested.
 * Convert first checks both units with IsConvertible. The field is overwritten on each call, so
 * the write has to come before the read within the same call.
 */
using System;

namespace AutoRanging.Converters
{
    
    internal class SpecificConductivityConverter : IUnitIdConverter
    {
        /// <summary>
        /// Stored in siemens per metre: 200 µS/mm stores 0.2 S/m, which reads back as 2 mS/cm or
        /// 2000 µS/cm.
        /// </summary>
        private Double _siemensPerMeter;

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // IsConvertible also accepts Autorange as a source, but it has no branch in this chain
            // and so throws NotImplementedException.
            if (originalUnitId == UnitId.MicroSiemensPerMilliMeter)
            {
                MicroSiemensPerMilliMeter = originalValue;
            }
            else if (originalUnitId == UnitId.NanoSiemensPerCentiMeter)
            {
                NanoSiemensPerCentiMeter = originalValue;
            }
            else if (originalUnitId == UnitId.MicroSiemensPerCentiMeter)
            {
                MicroSiemensPerCentiMeter = originalValue;
            }
            else if (originalUnitId == UnitId.MilliSiemensPerCentiMeter)
            {
                MilliSiemensPerCentiMeter = originalValue;
            }
            else if (originalUnitId == UnitId.SiemensPerCentiMeter)
            {
                SiemensPerCentiMeter = originalValue;
            }
            else if (originalUnitId == UnitId.MicroSiemensPerMeter)
            {
                MicroSiemensPerMeter = originalValue;
            }
            else if (originalUnitId == UnitId.MilliSiemensPerMeter)
            {
                MilliSiemensPerMeter = originalValue;
            }
            else if (originalUnitId == UnitId.SiemensPerMeter)
            {
                SiemensPerMeter = originalValue;
            }
            else if (originalUnitId == UnitId.KiloSiemensPerMeter)
            {
                KiloSiemensPerMeter = originalValue;
            }
            else if (originalUnitId == UnitId.MegaSiemensPerMeter)
            {
                MegaSiemensPerMeter = originalValue;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            // The unit starts as the requested target and NaN is a placeholder; every non-throwing
            // branch replaces the value, and the Autorange branch also replaces the unit.
            var returnPair = new UnitValuePair {UnitId = targetUnitId, Value = Double.NaN};

            if (targetUnitId == UnitId.Autorange)
            {
                HandleAutoRange(returnPair);
            }
            else if (targetUnitId == UnitId.MicroSiemensPerMilliMeter)
            {
                returnPair.Value = MicroSiemensPerMilliMeter;
            }
            else if (targetUnitId == UnitId.NanoSiemensPerCentiMeter)
            {
                
                returnPair.Value = NanoSiemensPerCentiMeter;
            }
            else if (targetUnitId == UnitId.MicroSiemensPerCentiMeter)
            {
                returnPair.Value = MicroSiemensPerCentiMeter;
            }
            else if (targetUnitId == UnitId.MilliSiemensPerCentiMeter)
            {
                returnPair.Value = MilliSiemensPerCentiMeter;
            }
            else if (targetUnitId == UnitId.SiemensPerCentiMeter)
            {
                returnPair.Value = SiemensPerCentiMeter;
            }
            else if (targetUnitId == UnitId.MicroSiemensPerMeter)
            {
                returnPair.Value = MicroSiemensPerMeter;
            }
            else if (targetUnitId == UnitId.MilliSiemensPerMeter)
            {
                returnPair.Value = MilliSiemensPerMeter;
            }
            else if (targetUnitId == UnitId.SiemensPerMeter)
            {
                returnPair.Value = SiemensPerMeter;
            }
            else if (targetUnitId == UnitId.KiloSiemensPerMeter)
            {
                returnPair.Value = KiloSiemensPerMeter;
            }
            else if (targetUnitId == UnitId.MegaSiemensPerMeter)
            {
                returnPair.Value = MegaSiemensPerMeter;
            }
            else
            {
                // Reached only by a direct call with a unit outside IsConvertible's list; Convert
                // throws ArgumentException before that.
                throw new NotImplementedException("Conversion not implemented!");
            }

            return returnPair;
        }

        /// <summary>
        /// Chooses only among the three per-centimetre units, largest first, taking the first that
        /// reads at least 1. For 0.5 S/m it gets 0.005 S/cm, then 5 mS/cm, which is returned.
        /// </summary>
        private void HandleAutoRange(UnitValuePair returnPair)
        {
            if (SiemensPerCentiMeter >= 1)
            {
                returnPair.Value = SiemensPerCentiMeter;
                returnPair.UnitId = UnitId.SiemensPerCentiMeter;
                return;
            }

            if (MilliSiemensPerCentiMeter >= 1)
            {
                returnPair.Value = MilliSiemensPerCentiMeter;
                returnPair.UnitId = UnitId.MilliSiemensPerCentiMeter;
                return;
            }

            // Fallback for anything below 1 mS/cm, including zero and negatives: 0.001 S/m becomes
            // 10 µS/cm. The per-metre and per-millimetre units are never picked here.
            returnPair.Value = MicroSiemensPerCentiMeter;
            returnPair.UnitId = UnitId.MicroSiemensPerCentiMeter;
        }

        /// <summary>
        /// 1 S/m equals 1000 µS/mm, since it is 10^6 µS over 10^3 mm.
        /// </summary>
        private Double MicroSiemensPerMilliMeter
        {
            get { return _siemensPerMeter*1000; }
            set { _siemensPerMeter = value/1000; }
        }

        /// <summary>
        /// 1 S/m is 10^9 nS per 100 cm, giving the factor of 10^7.
        /// </summary>
        private Double NanoSiemensPerCentiMeter
        {
            get { return _siemensPerMeter*10000000; }
            set { _siemensPerMeter = value/10000000; }
        }

        /// <summary>
        /// 1 S/m is 10^6 µS per 100 cm, hence the factor of 10^4.
        /// </summary>
        private Double MicroSiemensPerCentiMeter
        {
            get { return _siemensPerMeter*10000; }
            set { _siemensPerMeter = value/10000; }
        }

        /// <summary>
        /// 10^3 mS per 100 cm gives a factor of 10.
        /// </summary>
        private Double MilliSiemensPerCentiMeter
        {
            get { return _siemensPerMeter*10; }
            set { _siemensPerMeter = value/10; }
        }

        /// <summary>
        /// Divides by 100 because one metre holds 100 centimetres.
        /// </summary>
        private Double SiemensPerCentiMeter
        {
            get { return _siemensPerMeter/100; }
            set { _siemensPerMeter = value*100; }
        }

        private Double MicroSiemensPerMeter
        {
            get { return _siemensPerMeter*1000000; }
            set { _siemensPerMeter = value/1000000; }
        }

        private Double MilliSiemensPerMeter
        {
            get { return _siemensPerMeter*1000; }
            set { _siemensPerMeter = value/1000; }
        }

        private Double SiemensPerMeter
        {
            get { return _siemensPerMeter; }
            set { _siemensPerMeter = value; }
        }

        private Double KiloSiemensPerMeter
        {
            get { return _siemensPerMeter/1000; }
            set { _siemensPerMeter = value*1000; }
        }

        private Double MegaSiemensPerMeter
        {
            get { return _siemensPerMeter/1000000; }
            set { _siemensPerMeter = value*1000000; }
        }

        #region IUnitIdConverter Members

        /// <summary>
        /// Rejects with one ArgumentException, without a parameter name, when either unit is
        /// outside the list below.
        /// </summary>
        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            if (!IsConvertible(originalUnitValue.UnitId) || !IsConvertible(targetUnitId))
            {
                throw new ArgumentException("The units specified are invalid for this conversion.");
            }

            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        /// <summary>
        /// Autorange is listed so it can be requested as a target; HandleConversion has no source
        /// case for it.
        /// </summary>
        public bool IsConvertible(UnitId unitId)
        {
            return (unitId == UnitId.MicroSiemensPerMilliMeter ||
                    unitId == UnitId.NanoSiemensPerCentiMeter ||
                    unitId == UnitId.MicroSiemensPerCentiMeter ||
                    unitId == UnitId.MilliSiemensPerCentiMeter ||
                    unitId == UnitId.SiemensPerCentiMeter ||
                    unitId == UnitId.MicroSiemensPerMeter ||
                    unitId == UnitId.MilliSiemensPerMeter ||
                    unitId == UnitId.SiemensPerMeter ||
                    unitId == UnitId.KiloSiemensPerMeter ||
                    unitId == UnitId.MegaSiemensPerMeter ||
                    unitId == UnitId.Autorange);
        }

        #endregion
    }
}
