using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
	/// <summary>
	/// IBlob.
	/// </summary>
	public interface IBlob
	{
		/// <summary>
		/// Gets the period.
		/// </summary>
		/// <value>The period.</value>
		Period Period { get; }

		/// <summary>
		/// Gets the values.
		/// </summary>
		/// <value>The values.</value>
		byte[] Values { get; }

		/// <summary>
		/// Gets the value count.
		/// </summary>
		/// <value>The value count.</value>
		int ValueCount { get; }
    }

}
