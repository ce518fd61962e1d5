/*
 * Converts a data amount between bytes, kilobytes, megabytes and gigabytes using powers of 1024,
 * or picks the unit automatically. Convert checks both units. HandleConversion then writes the
 * input through the setter of its unit into one stored kilobyte value, and reads the result back
 * through the getter of the target unit. That kilobyte value is instance state shared by every
 * call, so each conversion overwrites the previous one, and auto-ranging reads it through the same
 * properties.
 */
using System;

namespace AutoRanging.Converters
{
    /// <summary>
    /// IEC-60027-2
    /// Rec. IEC 80000-13:2008 in please <see cref="http://en.wikipedia.org/wiki/Byte#Units_based_on_powers_of_2"/> and <see cref="http://en.wikipedia.org/wiki/Megabyte"/> 
    /// </summary>
    internal class AmountOfDataConverter : IUnitIdConverter
    {
        #region Implementation of IUnitIdConverter

        /// <summary>
        /// Convert a <see cref="UnitValuePair"/> to another unit specified with <paramref name="targetUnitId" />
        /// </summary>
        /// <param name="originalUnitValue">The original <see cref="UnitValuePair"/> to convert.</param>
        /// <param name="targetUnitId">The target <see cref="UnitId"/> to convert to.</param>
        /// <returns>
        /// The new <see cref="UnitValuePair"/> with the specified targetUnitId
        /// </returns>
        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            // The source must be a concrete data unit; Autorange is accepted only as a target,
            // which the next check allows.
            if (!IsConvertible(originalUnitValue.UnitId))
                throw new ArgumentException("The unit of the original value is invalid for this converter.", "originalUnitValue");

            if (targetUnitId != UnitId.Autorange && !IsConvertible(targetUnitId))
                throw new ArgumentException("The target unit is invalid for this converter.", "targetUnitId");

            return HandleConversion(originalUnitValue.Value, originalUnitValue.UnitId, targetUnitId);
        }

        /// <summary>
        /// Should return true when the converter handles the specified <paramref name="unitId" />, otherwise false
        /// </summary>
        /// <param name="unitId">The unitId to check for.</param>
        /// <returns>
        /// True if the converter handles the <see cref="UnitId"/> otherwise false
        /// </returns>
        public bool IsConvertible(UnitId unitId)
        {
            // Autorange and any unit other than these four return false here.
            if (unitId == UnitId.Bytes ||
                unitId == UnitId.Kilobytes ||
                unitId == UnitId.Megabytes ||
                unitId == UnitId.Gigabytes)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This is the single backing value; the other three unit properties are views over it,
        /// scaled by 1024 per step.
        /// </summary>
        private double Kilobytes { get; set; }

        private double Megabytes
        {
            get { return Kilobytes / 1024; }
            set { Kilobytes = value * 1024; }
        }

        private double Bytes
        {
            // 0.0009765625 equals 1/1024, so dividing by it multiplies by 1024: 2 kilobytes read
            // as 2048 bytes.
            get { return Kilobytes / 0.0009765625; }
            set { Kilobytes = value * 0.0009765625; }
        }

        private double Gigabytes
        {
            get { return Kilobytes / (1024d * 1024d); }
            // The setter scales by 1024 twice, matching the getter's division by 1048576.
            set { Kilobytes = value * 1024 * 1024; }
        }

        private UnitValuePair HandleConversion(double originalValue, UnitId originalUnitId, UnitId targetUnitId)
        {
            // set value in the current unit
            if (originalUnitId == UnitId.Bytes)
            {
                // Setting through the unit's property stores the value as kilobytes, so 1536 bytes
                // becomes 1.5.
                Bytes = originalValue;
            }
            else if (originalUnitId == UnitId.Kilobytes)
            {
                Kilobytes = originalValue;
            }
            else if (originalUnitId == UnitId.Megabytes)
            {
                Megabytes = originalValue;
            }
            else if (originalUnitId == UnitId.Gigabytes)
            {
                Gigabytes = originalValue;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            // NaN is a placeholder; every branch below either assigns Value or throws.
            var returnPair = new UnitValuePair
            {
                UnitId = targetUnitId,
                Value = double.NaN
            };

            // convert to target unit
            if (targetUnitId == UnitId.Autorange)
            {
                // Auto-ranging also replaces the Autorange unit id with the unit it chooses.
                HandleAutoRange(returnPair);
            }
            else if (targetUnitId == UnitId.Bytes)
            {
                returnPair.Value = Bytes;
            }
            else if (targetUnitId == UnitId.Kilobytes)
            {
                returnPair.Value = Kilobytes;
            }
            else if (targetUnitId == UnitId.Megabytes)
            {
                returnPair.Value = Megabytes;
            }
            else if(targetUnitId == UnitId.Gigabytes)
            {
                returnPair.Value = Gigabytes;
            }
            else
            {
                throw new NotImplementedException("Conversion not implemented!");
            }

            return returnPair;
        }

        private void HandleAutoRange(UnitValuePair returnPair)
        {
            // Tries units from largest to smallest and keeps the first whose value is at least 1.
            // For 1536 bytes, 1.5/1048576 and 1.5/1024 are both below 1, while Kilobytes is 1.5,
            // so the result is 1.5 kilobytes.
            if (Gigabytes >= 1)
            {
                returnPair.Value = Gigabytes;
                returnPair.UnitId = UnitId.Gigabytes;
            }
            else if (Megabytes >= 1)
            {
                returnPair.Value = Megabytes;
                returnPair.UnitId = UnitId.Megabytes;
            }
            else if (Kilobytes >= 1)
            {
                returnPair.Value = Kilobytes;
                returnPair.UnitId = UnitId.Kilobytes;
            }
            else
            {
                // Values below one kilobyte fall through to bytes, including zero, negatives and
                // NaN, since NaN fails every comparison above.
                returnPair.Value = Bytes;
                returnPair.UnitId = UnitId.Bytes;
            }

        }

        #endregion
    }
}
