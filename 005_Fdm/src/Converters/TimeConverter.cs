/*
 * Converts durations among units from microseconds to weeks, and can also pick a readable unit
 * automatically. Convert checks both units. HandleConversion then stores the source in one seconds
 * field through the matching setter and reads the target back through a getter. When the target is
 * Autorange, HandleAutoRange chooses the largest unit in which the value is at least 1. In each
 * call the field is written before anything reads it.
 */
using AutoRanging;

namespace AutoRanging.Converters
{
    class TimeConverter : IUnitIdConverter
    {
        #region Private members

        /// <summary>
        /// Holds the duration in seconds. Every property below derives its value from this field.
        /// </summary>
        private double _seconds;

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
            // Autorange passes here so that it can serve as a target. HandleConversion has no
            // source branch for it, so Autorange as a source throws NotImplementedException.
            return unitId == UnitId.MicroSeconds || unitId == UnitId.MilliSeconds || unitId == UnitId.Seconds
                || unitId == UnitId.Minutes || unitId == UnitId.Hours || unitId == UnitId.Days
                || unitId == UnitId.Weeks || unitId == UnitId.Autorange;
        }

        #endregion

        #region Private Properties

        private double MicroSeconds
        {
            get { return _seconds * 1e6; }
            set { _seconds = value / 1e6; }
        }

        private double MilliSeconds
        {
            get { return _seconds * 1e3; }
            set { _seconds = value / 1e3; }
        }

        private double Seconds
        {
            get { return _seconds; }
            set { _seconds = value; }
        }

        private double Minutes
        {
            get { return _seconds / 60; }
            set { _seconds = value * 60; }
        }

        private double Hours
        {
            get { return _seconds / 3600; }
            set { _seconds = value * 3600; }
        }

        private double Days
        {
            // 3600 * 24 is 86,400 seconds per day, and below, 3600 * 24 * 7 is 604,800 seconds per
            // week. These are integer products, and the multiplication or division with the double
            // field then happens in floating point.
            get { return _seconds / (3600 * 24); }
            set { _seconds = value * (3600 * 24); }
        }

        private double Weeks
        {
            get { return _seconds / (3600 * 24 * 7); }
            set { _seconds = value * (3600 * 24 * 7); }
        }

        #endregion

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            if (originalUnitId == UnitId.MicroSeconds)
            {
                // Exactly one source branch runs, and it overwrites the shared field. An unlisted
                // unit throws before any result is built.
                MicroSeconds = originalValue;
            }
            else if (originalUnitId == UnitId.MilliSeconds)
            {
                MilliSeconds = originalValue;
            }
            else if (originalUnitId == UnitId.Seconds)
            {
                Seconds = originalValue;
            }
            else if (originalUnitId == UnitId.Minutes)
            {
                Minutes = originalValue;
            }
            else if (originalUnitId == UnitId.Hours)
            {
                Hours = originalValue;
            }
            else if (originalUnitId == UnitId.Days)
            {
                Days = originalValue;
            }
            else if (originalUnitId == UnitId.Weeks)
            {
                Weeks = originalValue;
            }
            else
            {
                throw new System.NotImplementedException("Conversion not implemented!");
            }

            // The pair starts with the requested target id and NaN. A fixed target only fills in
            // Value, while Autorange also replaces UnitId.
            UnitValuePair returnValue = new UnitValuePair() { UnitId = targetUnitId, Value = double.NaN };
            if (targetUnitId == UnitId.Autorange)
            {
                HandleAutoRange(returnValue);
            }
            else if (targetUnitId == UnitId.MicroSeconds)
            {
                returnValue.Value = MicroSeconds;
            }
            else if (targetUnitId == UnitId.MilliSeconds)
            {
                returnValue.Value = MilliSeconds;
            }
            else if (targetUnitId == UnitId.Seconds)
            {
                returnValue.Value = Seconds;
            }
            else if (targetUnitId == UnitId.Minutes)
            {
                returnValue.Value = Minutes;
            }
            else if (targetUnitId == UnitId.Hours)
            {
                returnValue.Value = Hours;
            }
            else if (targetUnitId == UnitId.Days)
            {
                returnValue.Value = Days;
            }
            else if (targetUnitId == UnitId.Weeks)
            {
                returnValue.Value = Weeks;
            }
            else { throw new System.NotImplementedException("Conversion not implemented!"); }
            return returnValue;
        }

        /// <summary>
        /// Tests units from largest to smallest and takes the first one in which the value is at
        /// least 1. Example: 90 minutes stores 5,400 s. Weeks (0.009) and days (0.0625) fail, and
        /// hours give 1.5, so the pair becomes 1.5 Hours.
        /// </summary>
        private void HandleAutoRange(UnitValuePair returnPair)
        {
            if (Weeks >= 1)
            {
                returnPair.Value = Weeks;
                returnPair.UnitId = UnitId.Weeks;
            }
            else if (Days >= 1)
            {
                returnPair.Value = Days;
                returnPair.UnitId = UnitId.Days;
            }
            else if (Hours >= 1)
            {
                returnPair.Value = Hours;
                returnPair.UnitId = UnitId.Hours;
            }
            else if (Minutes >= 1)
            {
                returnPair.Value = Minutes;
                returnPair.UnitId = UnitId.Minutes;
            }
            else
            {
                // Anything under one minute stays in seconds and is never shown in milli- or
                // microseconds. Zero, negative values and NaN also fail every test above and end
                // up here.
                returnPair.Value = Seconds;
                returnPair.UnitId = UnitId.Seconds;
            }
        }

    }
}
