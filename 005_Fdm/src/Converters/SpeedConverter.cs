/*
 * Converts speeds among eleven metric and imperial units, with no automatic choice of range. Every
 * unit property is a scaled view of the metre-per-second property. HandleConversion sets the
 * source unit's property, which stores metres per second, and then reads the target unit's
 * property. Convert first rejects a unit outside IsConvertible's list with an ArgumentException
 * that names the parameter. The stored value is overwritten on each call, so the set must come
 * before the read.
 */
using System;

namespace AutoRanging.Converters
{
    
    internal class SpeedConverter: IUnitIdConverter
    {
        /// <summary>
        /// Feet per meter. 
        /// </summary>
        private const Double MftPerM = 3.280839895013123;

        #region IUnitIdConverter Members

        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            if (!IsConvertible(originalUnitValue.UnitId))
            {
                throw new ArgumentException("The unit of the original value is invalid for this converter.",
                                            "originalUnitValue");
            }

            if (!IsConvertible(targetUnitId))
            {
                throw new ArgumentException("The target unit is invalid for this converter.", "targetUnitId");
            }
            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        /// <summary>
        /// Autorange is not in this list, so Convert rejects a request for it rather than resolving
        /// it to a unit.
        /// </summary>
        public bool IsConvertible(UnitId unitId)
        {
            if (unitId == UnitId.MeterPerHour ||
                unitId == UnitId.MeterPerSecond ||
                unitId == UnitId.FeetPerSecond ||
                unitId == UnitId.MilliMeterPerSecond ||
                unitId == UnitId.MilliMeterPerMinute ||
                unitId == UnitId.MilliMeterPerHour ||
                unitId == UnitId.MilliMeterPerDay ||
                unitId == UnitId.InchPerSecond ||
                unitId == UnitId.InchPerMinute ||
                unitId == UnitId.InchPerHour ||
                unitId == UnitId.InchPerDay)
            {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// The only stored value: 36 in/min stores 36 × 0.0254 / 60 = 0.01524 m/s, which reads back
        /// as 15.24 mm/s.
        /// </summary>
        private Double MeterPerSecond { get; set; }

        /// <summary>
        /// Multiplies by MftPerM to get feet, so 1 m/s reads as about 3.28 ft/s; the setter divides
        /// to invert it.
        /// </summary>
        private Double FeetPerSecond
        {
            get { return (MeterPerSecond*MftPerM); }
            set { MeterPerSecond = (value/MftPerM); }
        }

        private Double MilliMeterPerSecond
        {
            get { return MeterPerSecond*1000; }
            set { MeterPerSecond = value/1000; }
        }

        /// <summary>
        /// 1000 mm per metre times 60 s per minute gives 60000.
        /// </summary>
        private Double MilliMeterPerMinute
        {
            get { return MeterPerSecond*60000; }
            set { MeterPerSecond = value/60000; }
        }

        /// <summary>
        /// The integer literals multiply to 3,600,000 before the double division, which is within
        /// int range.
        /// </summary>
        private Double MilliMeterPerHour
        {
            get { return MeterPerSecond*1000*3600; }
            set { MeterPerSecond = value/(1000*3600); }
        }

        /// <summary>
        /// 1000 × 3600 × 24 = 86,400,000 still fits in int; 86400 mm/day stores 0.001 m/s, which is
        /// 1 mm/s.
        /// </summary>
        private Double MilliMeterPerDay
        {
            get { return MeterPerSecond*1000*3600*24; }
            set { MeterPerSecond = value/(1000*3600*24); }
        }

        /// <summary>
        /// 0.0254 m per inch; the per-minute, per-hour and per-day variants divide that by the
        /// seconds in each period.
        /// </summary>
        private Double InchPerSecond
        {
            get { return MeterPerSecond/0.0254; }
            set { MeterPerSecond = value*0.0254; }
        }

        private Double InchPerMinute
        {
            get { return MeterPerSecond/(0.0254/60); }
            set { MeterPerSecond = value*(0.0254/60); }
        }

        private Double InchPerHour
        {
            get { return MeterPerSecond/(0.0254/3600); }
            set { MeterPerSecond = value*(0.0254/3600); }
        }

        /// <summary>
        /// Uses 24 × 3600 = 86400 seconds per day, so 1 in/day is about 2.94e-7 m/s.
        /// </summary>
        private Double InchPerDay
        {
            get { return MeterPerSecond/((0.0254/(24*3600))); }
            set { MeterPerSecond = value*((0.0254/(24*3600))); }
        }

        /// <summary>
        /// 3600 seconds per hour.
        /// </summary>
        private Double MeterPerHour
        {
            get { return MeterPerSecond*3600; }
            set { MeterPerSecond = value/3600; }
        }

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // Each source branch writes only through its own setter, so the unit that arrives sets
            // the single metre-per-second value used by the target read.
            if (originalUnitId == UnitId.MeterPerSecond)
            {
                MeterPerSecond = originalValue;
            }
            else if (originalUnitId == UnitId.FeetPerSecond)
            {
                FeetPerSecond = originalValue;
            }
            else if (originalUnitId == UnitId.MilliMeterPerSecond)
            {
                MilliMeterPerSecond = originalValue;
            }
            else if (originalUnitId == UnitId.MilliMeterPerMinute)
            {
                MilliMeterPerMinute = originalValue;
            }
            else if (originalUnitId == UnitId.MilliMeterPerHour)
            {
                MilliMeterPerHour = originalValue;
            }
            else if (originalUnitId == UnitId.MilliMeterPerDay)
            {
                MilliMeterPerDay = originalValue;
            }
            else if (originalUnitId == UnitId.InchPerSecond)
            {
                InchPerSecond = originalValue;
            }
            else if (originalUnitId == UnitId.InchPerMinute)
            {
                InchPerMinute = originalValue;
            }
            else if (originalUnitId == UnitId.InchPerHour)
            {
                InchPerHour = originalValue;
            }
            else if (originalUnitId == UnitId.InchPerDay)
            {
                InchPerDay = originalValue;
            }
            else if (originalUnitId == UnitId.MeterPerHour)
            {
                MeterPerHour = originalValue;
            }
            else
            {
                // Reached only by direct calls with an unlisted unit; Convert throws
                // ArgumentException before this.
                throw new NotImplementedException("Conversion not implemented!");
            }

            // NaN is a placeholder; every target branch that doesn't throw overwrites it, and the
            // unit stays as requested.
            var returnPair = new UnitValuePair {UnitId = targetUnitId, Value = Double.NaN};

            if (targetUnitId == UnitId.MeterPerSecond)
            {
                returnPair.Value = MeterPerSecond;
            }
            else if (targetUnitId == UnitId.FeetPerSecond)
            {
                returnPair.Value = FeetPerSecond;
            }
            else if (targetUnitId == UnitId.MilliMeterPerSecond)
            {
                returnPair.Value = MilliMeterPerSecond;
            }
            else if (targetUnitId == UnitId.MilliMeterPerMinute)
            {
                returnPair.Value = MilliMeterPerMinute;
            }
            else if (targetUnitId == UnitId.MilliMeterPerHour)
            {
                returnPair.Value = MilliMeterPerHour;
            }
            else if (targetUnitId == UnitId.MilliMeterPerDay)
            {
                returnPair.Value = MilliMeterPerDay;
            }
            else if (targetUnitId == UnitId.InchPerSecond)
            {
                returnPair.Value = InchPerSecond;
            }
            else if (targetUnitId == UnitId.InchPerMinute)
            {
                returnPair.Value = InchPerMinute;
            }
            else if (targetUnitId == UnitId.InchPerHour)
            {
                returnPair.Value = InchPerHour;
            }
            else if (targetUnitId == UnitId.InchPerDay)
            {
                returnPair.Value = InchPerDay;
            }
            else if (targetUnitId == UnitId.MeterPerHour)
            {
                returnPair.Value = MeterPerHour;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            return returnPair;
        }
    }
}
