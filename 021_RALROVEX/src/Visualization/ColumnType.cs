namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
	/// <summary>
	/// Column type.
	/// </summary>
	public enum ColumnType
	{
		/// <summary>
		/// Unknown.
		/// </summary>
		None,

		/// <summary>
		/// Min column.
		/// </summary>
		Min,

		/// <summary>
		/// Min time column.
		/// </summary>
		MinTime,

		/// <summary>
		/// Max column.
		/// </summary>
		Max,

		/// <summary>
		/// Max time column.
		/// </summary>
		MaxTime,

		/// <summary>
		/// Avg column.
		/// </summary>
		Average,

		/// <summary>
		/// Counter column.
		/// </summary>
		Counter,

        /// <summary>
        /// Total counter column.
        /// </summary>
        TotalCounter,

		/// <summary>
		/// Batch name.
		/// </summary>
		BatchName,

		/// <summary>
		/// Batch number.
		/// </summary>
		BatchNumber,

        /// <summary>
        /// Wastewater quantity min value.
        /// </summary>
        WasteWaterQuantityMinValue,

        /// <summary>
        /// Wastewater quantity max value.
        /// </summary>
        WasteWaterQuantityMaxValue,

        /// <summary>
        /// Wastewater quantity min time.
        /// </summary>
        WasteWaterQuantityMinTime,

        /// <summary>
        /// Wastewater quantity max time.
        /// </summary>
        WasteWaterQuantityMaxTime,

        /// <summary>
        /// Water seepage from batch column.
        /// </summary>
	    ExternalWaterSeepage,

        /// <summary>
        /// Alarm report quantity.
        /// </summary>
        AlarmReportQuantity,

        /// <summary>
        /// Alarm report time.
        /// </summary>
        AlarmReportTime,

		/// <summary>
		/// External batch description column.
		/// </summary>
		ExternalBatchDescription,

		/// <summary>
		/// External batch name column.
		/// </summary>
		ExternalBatchName,

		/// <summary>
		/// External batch number column.
		/// </summary>
		ExternalBatchNumber,

		/// <summary>
		/// External batch started by column.
		/// </summary>
		ExternalBatchStartedBy,

		/// <summary>
		/// External batch stopped by column.
		/// </summary>
		ExternalBatchStoppedBy

	}
}
