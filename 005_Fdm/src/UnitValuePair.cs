/*
 * Holds a measured value with its unit, both settable after construction.
 */
namespace AutoRanging
{
    public class UnitValuePair
    {
        #region Construction

        /// <summary>
        /// Defaults mark an unset pair: Undefined unit and NaN value.
        /// </summary>
        public UnitValuePair()
        {
            UnitId = UnitId.Undefined;
            Value = double.NaN;
        }

        public UnitValuePair(UnitId unitId, float value)
        {
            UnitId = unitId;
            Value = value;
        }

        #endregion

        #region Properties
        public UnitId UnitId { get; set; }

        public double Value { get; set; }

        #endregion
    }
}
