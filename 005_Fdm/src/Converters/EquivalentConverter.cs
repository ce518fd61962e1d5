namespace AutoRanging.Converters
{
	/// <summary>
	/// Used to convert a <see cref="double"/> equivalent value to <see cref="UnitValuePair"/>.
	/// </summary>
	public class EquivalentConverter : SimpleConverterBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EquivalentConverter"/> class.
		/// </summary>
		public EquivalentConverter() : base(UnitId.Equivalent)
		{

		}

	}
}
