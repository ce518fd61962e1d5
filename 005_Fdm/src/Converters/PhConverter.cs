/*
 * Inherits all behaviour from SimpleConverterBase, configured with UnitId.Ph.
 */
namespace AutoRanging.Converters
{
    public class PhConverter : SimpleConverterBase
    {
        public PhConverter() : base(UnitId.Ph)
        {
        }
    }
}
