/*
 * Converts electric charge values among four units by writing the input through a unit-specific
 * setter that normalizes it into a single stored ampere-second value, then reading it back through
 * the getter for the target unit. Convert validates both units, and HandleConversion performs the
 * write-then-read. Every conversion overwrites the stored value that calls on the same instance
 * share.
 */
using System;

namespace AutoRanging.Converters
{
    
    internal class CapacityConverter: IUnitIdConverter
    {
        /// <summary>
        /// Example: converting 2 AmpereHours sets AmpereSeconds to 7200, and reading
        /// MicroAmpereSeconds then yields 7,200,000,000.
        /// </summary>
        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            if (originalUnitId == UnitId.NanoAmpereSeconds)
            {
                NanoAmpereSeconds = originalValue;
            }
            else if (originalUnitId == UnitId.MicroAmpereSeconds)
            {
                MicroAmpereSeconds = originalValue;
            }
            else if (originalUnitId == UnitId.AmpereSeconds)
            {
                AmpereSeconds = originalValue;
            }
            else if (originalUnitId == UnitId.AmpereHours)
            {
                AmpereHours = originalValue;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            // NaN is only a placeholder, and each supported target branch below replaces it.
            var returnPair = new UnitValuePair { UnitId = targetUnitId, Value = Double.NaN };

            if (targetUnitId == UnitId.NanoAmpereSeconds)
            {
                returnPair.Value = NanoAmpereSeconds;
            }
            else if (targetUnitId == UnitId.MicroAmpereSeconds)
            {
                returnPair.Value = MicroAmpereSeconds;
            }
            else if (targetUnitId == UnitId.AmpereSeconds)
            {
                returnPair.Value = AmpereSeconds;
            }
            else if (targetUnitId == UnitId.AmpereHours)
            {
                returnPair.Value = AmpereHours;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            return returnPair;
        }

        private Double NanoAmpereSeconds
        {
            get { return AmpereSeconds*1000000000; }
            set { AmpereSeconds = value/1000000000; }
        }

        private Double MicroAmpereSeconds
        {
            get { return AmpereSeconds*1000000; }
            set { AmpereSeconds = value/1000000; }
        }

        /// <summary>
        /// This is the only stored value, and the other unit properties scale from it.
        /// </summary>
        private Double AmpereSeconds { get; set; }

        private Double AmpereHours
        {
            get { return AmpereSeconds/3600; }
            set { AmpereSeconds = value*3600; }
        }

        #region IUnitIdConverter Members

        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            // Both units are checked before any state is written, so an unsupported unit throws
            // without changing AmpereSeconds.
            if (!IsConvertible(originalUnitValue.UnitId) || !IsConvertible(targetUnitId))
            {
                throw new ArgumentException("The units specified are invalid for this conversion.");
            }

            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        public bool IsConvertible(UnitId unitId)
        {
            return (unitId == UnitId.NanoAmpereSeconds ||
                    unitId == UnitId.MicroAmpereSeconds ||
                    unitId == UnitId.AmpereSeconds ||
                    unitId == UnitId.AmpereHours);
        }

        #endregion
    }
}
