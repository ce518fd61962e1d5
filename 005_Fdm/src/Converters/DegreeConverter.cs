/*
 * Supplies UnitId.Degree as the only unit passed to the SimpleConverterBase constructor.
 */
namespace AutoRanging.Converters
{
    /// <summary>
    /// http://de.wikipedia.org/wiki/Grad_%28Flächenmaß%29
    /// </summary>
    public class DegreeConverter : SimpleConverterBase
    {
        public DegreeConverter()
            : base(UnitId.Degree)
        {
        }
    }
}
