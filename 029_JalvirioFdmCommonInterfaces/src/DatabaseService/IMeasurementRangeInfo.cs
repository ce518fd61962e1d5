using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
	#region IMeasurementRangeInfo
	/// <summary>
	/// IMeasurementRangeInfo.
	/// </summary>
	public interface IMeasurementRangeInfo
	{
		#region MeasurementRange
		/// <summary>
		/// Gets the measurement range.
		/// </summary>
		/// <value>The measurement range.</value>
		IPeriod MeasurementRange { get; }
		#endregion

		#region DatabaseContainsMeasurements
		/// <summary>
		/// Gets a value indicating whether the database is not empty.
		/// </summary>
		/// <value>
		///   <c>true</c> if the database contains measurements; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>
		/// You can't check the MeasurementRange == null!!! This value can be null on the MySQL adapter!
		/// </remarks>
		bool DatabaseContainsMeasurements { get; }
        #endregion
    }
	#endregion
}
