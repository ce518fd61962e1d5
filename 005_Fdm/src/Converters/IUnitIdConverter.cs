/*
 * Converts a unit/value pair to a target unit; IsConvertible reports supported units.
 */
namespace AutoRanging.Converters
{
    interface IUnitIdConverter
    {
        UnitValuePair Convert(UnitValuePair originalUnitValue, UnitId targetUnitId);
        bool IsConvertible(UnitId unitId);
    }
}
