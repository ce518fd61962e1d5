/*
 * Inherits all behaviour from SimpleConverterBase, configured with UnitId.Month.
 */
namespace AutoRanging.Converters
{
    
    public class MonthConverter : SimpleConverterBase
    {
        public MonthConverter() : base(UnitId.Month)
        {
        }
    }
}
