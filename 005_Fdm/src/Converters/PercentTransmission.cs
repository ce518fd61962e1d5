/*
 * Inherits all behaviour from SimpleConverterBase, configured with UnitId.PercentTransmission.
 */
namespace AutoRanging.Converters
{
    public class PercentTransmission : SimpleConverterBase
    {
        public PercentTransmission()
            : base(UnitId.PercentTransmission)
        {
        }
    }
}
