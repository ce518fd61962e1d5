namespace AutoRanging.Converters
{
	/// <summary>
	/// Used to convert a percent per kelvin value to <see cref="UnitValuePair"/>.
	/// </summary>
	public class FractionKelvin : SimpleConverterBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FractionKelvin"/> class.
		/// </summary>
		public FractionKelvin() : base(UnitId.PercentPerKelvin){
		}
	}
}
