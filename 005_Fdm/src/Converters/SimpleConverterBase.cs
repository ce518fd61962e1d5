using System;

namespace AutoRanging.Converters
{
    /// <summary>
    /// Base for converters that only handle a single unit and pass the value through unchanged.
    /// </summary>
    public abstract class SimpleConverterBase : IUnitIdConverter
    {
        private readonly UnitId _unitId;

        protected SimpleConverterBase(UnitId unitId)
        {
            _unitId = unitId;
        }

        #region Implementation of IUnitIdConverter

        /// <summary>
        /// Convert a <see cref="UnitValuePair" /> to another unit specified with <paramref name="targetUnitId" />
        /// </summary>
        /// <param name="originalUnitValue">The original <see cref="UnitValuePair" /> to convert.</param>
        /// <param name="targetUnitId">The target <see cref="UnitId" /> to convert to.</param>
        /// <returns>
        /// The new <see cref="UnitValuePair" /> with the specified targetUnitId
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="originalUnitValue"/> is null.</exception>
        /// <exception cref="ArgumentException">The original unit or target unit are invalid for this conversion.</exception>
        public UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId)
        {
            if (originalUnitValue == null)
                throw new ArgumentNullException("originalUnitValue");

            var returnPair = new UnitValuePair();

            if (IsConvertible(originalUnitValue.UnitId) && IsConvertible(targetUnitId))
            {
                returnPair.UnitId = _unitId;
                returnPair.Value = originalUnitValue.Value;
            }
            else
            {
                throw new ArgumentException("The target value is invalid for this conversion.", "targetUnitId");
            }

            return returnPair;
        }

        /// <summary>
        /// Should return true when the converter handles the specified <paramref name="unitId" />, otherwise false
        /// </summary>
        /// <param name="unitId">The unitId to check for.</param>
        /// <returns>
        /// True if the converter handles the <see cref="UnitId" /> otherwise false
        /// </returns>
        public bool IsConvertible(UnitId unitId)
        {
            return unitId == _unitId;
        }

        #endregion
    }
}
