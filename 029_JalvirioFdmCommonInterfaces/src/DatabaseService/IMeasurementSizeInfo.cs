using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
	#region IMeasurementSizeInfo
	/// <summary>
	/// IMeasurementSizeInfo.
	/// </summary>
	public interface IMeasurementSizeInfo
	{
		#region MeasurementRange
		/// <summary>
		/// Gets the measurement range.
		/// </summary>
		/// <value>The measurement range.</value>
		IPeriod MeasurementRange { get; }
		#endregion
		#region MeasurementCount
		/// <summary>
		/// Gets the measurement count.
		/// </summary>
		/// <value>The measurement count.</value>
		long MeasurementCount { get; }
        #endregion
	}
	#endregion
}
