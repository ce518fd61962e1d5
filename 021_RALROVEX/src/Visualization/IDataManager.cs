#region Using Directives

using System;
using System.Collections.Generic;

using Jalvirio.Fdm.Common.BusinessEntities.Tables;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;

using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;

#endregion Using Directives

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
	/// <summary>
	/// Data manager as part of the export variant 3.
	/// </summary>
	public interface IDataManager2
	{
		/// <summary>
		/// InitOrUpdate Progress.
		/// </summary>
		event EventHandler<ProgressEventArgs> Progress;

		/// <summary>
		/// The data integrity (good, uncertain, bad) for all measurement groups together.
		/// </summary>
		VisualizationDataIntegrityType DataIntegrity { get; }

		/// <summary>
		/// Gets whether the data in the DataManager represents a reduction in data volume resulting from adjustment of
		/// a long time period requested by the user, through selection of some Measurement Groups.
		/// </summary>
		bool ReducedDataVolume { get; }

		/// <summary>
		/// All MeasurementGroups.
		/// </summary>
		IList<MeasurementGroup> MeasurementGroups { get; }

		/// <summary>
		/// Current row count => [Columns.Count * MeasurementGroups.Count] + 1(HeaderRow) => resulting from [VisibleRows + HeaderRow].
		/// </summary>
		/// <value>The number of rows with data.</value>
		int RowCount { get; }

		/// <summary>
		/// Current column count => [VisibleColumns * Channels.Count].
		/// </summary>
		/// <value>The number of columns with data.</value>
		int ColumnCount { get; }

		/// <summary>
		/// The period spanning all selected time slots.
		/// </summary>
		IPeriod TotalPeriod { get; }

		/// <summary>
		/// Gets whether all necessary data for diagram is already loaded or not.
		/// </summary>
		bool IsLoadingNecessary { get; }

		/// <summary>
		/// Returns all values in slotted timeslots.
		/// </summary>
		/// <param name="combinedChannelInfo">The channel info.</param>
		/// <param name="visibleTimespan">The visible timespan per screen e.g. 2-3 hours from 14:34:23 to 16:34:28 on 06.03.2006.</param>
		/// <param name="visiblePixels">The chart width in pixels.</param>
		/// <returns>
		/// A Dictionary with all values. Timespan is used for slotting and is chosen based on selection.
		/// Key is a timestamp, value is measure value depending on searched value attribute.
		/// </returns>
		IList<ValueEntry> GetValues(CombinedChannelInfo combinedChannelInfo, IPeriod visibleTimespan, int visiblePixels);

        /// <summary>
        /// Calculate the smallest time period, which is as wide as the visiblePeriod and the maxIncrease to each side.
        /// </summary>
        /// <param name="channelInfo">The combined channel info.</param>
        /// <param name="visiblePeriod">The visible period.</param>
        /// <param name="maximumPeriod">The maximum period.</param>
        /// <param name="maxIncrease">The maximum increase to each side.</param>
        /// <returns>The adjusted period based on the visible period.</returns>
	    IPeriod CalculateAdjustedPeriod(CombinedChannelInfo channelInfo, IPeriod visiblePeriod, IPeriod 
maximumPeriod, TimeSpan maxIncrease);

		/// <summary>
		/// Returns value based on selection criteria.
		/// </summary>
		/// <param name="channelInfo">The combined channel info.</param>
		/// <param name="columnType">The column type which should be searched.</param>
		/// <param name="timestamp">The timestamp.</param>
		/// <returns>The NearestValueWithTimestamp Info</returns>
		NearestCellValue SearchNearestCellValue(CombinedChannelInfo channelInfo, ColumnType columnType, DateTime timestamp);

		/// <summary>
		/// The main-method to load all measure and event values for all measurement groups.
		/// </summary>
		/// <returns>The simple result of the operation.</returns>
		LoadValuesResult LoadValues();

		/// <summary>
		/// Initialize UltraDataSource columns.
		/// </summary>
		/// <param name="columns">The columns collection of the data source.</param>
		void InitializeDataSourceColumns(UltraDataColumnsCollection columns);

		/// <summary>
		/// Initialize the UltraGridColumns.
		/// </summary>
		/// <param name="columns">The columns collection of the grid.</param>
		void InitializeGridColumns(ColumnsCollection columns);

		/// <summary>
		/// Returns the cell value (see TableValue) for specified cell.
		/// </summary>
		/// <param name="column">The zero-based column index.</param>
		/// <param name="row">The zero-based row index.</param>
		/// <returns>The table value.</returns>
		TableValue GetCellValue(int column, int row);

		/// <summary>
		/// Returns the rowIndex of the searched timestamp.
		/// </summary>
		/// <param name="timestamp">The timestamp.</param>
		/// <returns>The row index else -1 if index less 0.</returns>
		int RowIndexOfTimestamp(DateTime timestamp);

        /// <summary>
        /// Returns the rowIndex of the searched batch name.
        /// </summary>
        /// <param name="batchName">The batch name.</param>
        /// <returns>The row index else -1 if index less 0.</returns>
        int RowIndexOfBatchName(string batchName);

        /// <summary>
        /// Returns the rowIndex of the searched batch number.
        /// </summary>
        /// <param name="batchNumber">The batch number.</param>
        /// <returns>The row index else -1 if index less 0.</returns>
        int RowIndexOfBatchNumber(string batchNumber);

        /// <summary>
        /// Returns the timestamp of the searched rowIndex.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <returns>The timestamp else DateTime.MinValue if no period is found.</returns>
        DateTime TimestampOfRowIndex(int rowIndex);

        /// <summary>
        /// Returns the time period of the searched rowIndex.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <returns>The time period else null if no period is found.</returns>
        IPeriod PeriodOfRowIndex(int rowIndex);

		/// <summary>
		/// Gets the column header title.
		/// </summary>
		/// <param name="columnIndex">Index of the column.</param>
		/// <returns>The column header title (for unit columns "*" is added to column header).</returns>
		string GetColumnHeaderTitle(int columnIndex);

		/// <summary>
		/// Called if predefinedChannelSelection is changed by Dialog.
		/// </summary>
		/// <param name="selectedConfigurations">The selected configurations.</param>
		/// <param name="selectedTimeSlots">The selected time slots.</param>
		void InitOrUpdate(ICollection<ConfigurationSelection> selectedConfigurations, IList<IPeriod> selectedTimeSlots);

		/// <summary>
		/// The defined baseDataIntegrity e.g. set to uncertain if channel quantity > 6 or set to uncertain if there are uncertain slots.
		/// </summary>
		/// <param name="baseDataIntegrity">The base data integrity.</param>
		void SetBaseDataIntegrity(VisualizationDataIntegrityType baseDataIntegrity);

		/// <summary>
		/// Cancels the background thread which reads values from database.
		/// </summary>
		void CancelLoadValues();

        /// <summary>
        /// Returns the precision of the channel.
        /// Channel value precision if configured to be shown by the channel itself else progam setting precision is returned.
        /// </summary>
        /// <param name="combinedChannelInfo">The channel info.</param>
        /// <returns>Channel value precision if configured to be shown by the channel itself else progam setting precision.</returns>
        byte GetPrecision(CombinedChannelInfo combinedChannelInfo);
	}

	/// <summary>
	/// A simple result of value reading operation.
	/// </summary>
	public enum LoadValuesResult
	{
		/// <summary>
		/// Successfully read.
		/// </summary>
		Successful,
		/// <summary>
		/// Out of memory exception while reading.
		/// </summary>
		OutOfMemory,
		/// <summary>
		/// Database operation failed.
		/// </summary>
		DatabaseException,
		/// <summary>
		/// Reading was canceled.
		/// </summary>
		Canceled
	}
}
