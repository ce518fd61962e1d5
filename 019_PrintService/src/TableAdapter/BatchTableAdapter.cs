/*
 * Turns a batch's per-channel report data into a printable table. The constructor builds a data
 * manager from the batch binding and database service. From that manager it derives one header
 * label per listed column type and copies each channel's value array into a row list. RowCount and
 * ColumnCount are read from those two lists, GetCell and GetDataRow read the copied rows, and
 * GetColumnsPerPages picks column widths from the header count. Both lists are created only in the
 * constructor, so every other member depends on it having run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Batch;
using Infragistics.Documents.Reports.Report;

namespace Jalvirio.Fdm.Common.PrintService.TableAdapter
{
	/// <summary>
	/// Class to fill an IG Table control with all columns and data that should be printed
	/// </summary>
	/// <remarks>Convert a BatchVisualization into an IDataTable</remarks>
	internal class BatchTableAdapter2 : IDataTable, IPageInformation
	{
		#region Constants and Fields

		/// <summary>
		/// One object array per channel, in the order the channel table enumerates them; AddDataRow
		/// and ClearDataRows can change it after construction.
		/// </summary>
		private IList<object[]> _dataRows;
		/// <summary>
		/// Localized column labels; its length is what ColumnCount reports.
		/// </summary>
		private IList<string> _headerRow;

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="BatchTableAdapter2"/> class.
		/// </summary>
		/// <param name="databaseService">Database service instance</param>
		/// <param name="batchBinding">Batch binding</param>
		public BatchTableAdapter2(IDatabaseService databaseService, BatchBinding batchBinding)
		{
			// Header and rows are both taken from this one manager instance, so labels and cell
			// positions come from the same source.
			BatchBindingDataManager batchBindingDataManager = new BatchBindingDataManager(batchBinding, databaseService);
			InitializeHeaderRow(batchBindingDataManager.ChannelReportColumnInfos);
			InitializeChannelRows(batchBindingDataManager.ChannelReportTable);
		}

		/// <summary>
		/// Gets the row count of the table.
		/// </summary>
		/// <value> The row count. </value>
		public int RowCount
		{
			get { return _dataRows.Count; }
		}

		/// <summary>
		/// Gets the column count of the table.
		/// </summary>
		/// <value> The column count. </value>
		public int ColumnCount
		{
			// Counts header labels, not the cells of a row, so a column type that the header
			// switch has no case for is not counted.
			get { return _headerRow.Count; }
		}

		public IList<string> HeaderRow
		{
			get { return _headerRow; }
		}

		#endregion

		#region Public Methods

		public object[] GetDataRow(int rowIndex)
		{
			return _dataRows[rowIndex];
		}

		public ITableValue GetCell(int columnIndex, int rowIndex)
		{
			// Looks up the row before the cell; a row or column index out of range throws from the
			// list or array indexer rather than yielding an empty value.
			object[] dataRow = _dataRows[rowIndex];
			return new BusinessEntities.Templates.TableValue(dataRow[columnIndex]);
		}

		public void AddDataRow(object[] dataRow)
		{
			// Appends the array as given, without checking its length against ColumnCount.
			_dataRows.Add(dataRow);
		}

		public void ClearDataRows()
		{
			_dataRows.Clear();
		}

		private void InitializeHeaderRow(IEnumerable<SharedUserInterfaces.Batch.BatchUnboundColumnInfo> columnInfos)
		{
			_headerRow = new List<string>();
			foreach (BatchUnboundColumnInfo columnInfo in columnInfos)
			{
				// A column type with no case here adds no label, so the header can have fewer
				// entries than there are column infos.
				switch (columnInfo.UnboundColumnType)
				{
					case Interfaces.Enums.UnboundColumnType.ChannelTag:
						_headerRow.Add(Resources.SharedUserInterface.Resources.Str_Tag);
						break;
					case Interfaces.Enums.UnboundColumnType.ChannelDimension:
						_headerRow.Add(Resources.SharedUserInterface.Resources.Str_Dimension);
						break;
					case Interfaces.Enums.UnboundColumnType.Min:
						_headerRow.Add(Resources.SharedUserInterface.Resources.Str_Min);
						break;
					case Interfaces.Enums.UnboundColumnType.MinTime:
						{
							// Joins the min label and the time label with " - " using invariant
							// formatting; MaxTime below builds its label the same way from the max
							// label.
							string minTimeStr = string.Format(CultureInfo.InvariantCulture, "{0} - {1}",
							                                  Resources.SharedUserInterface.Resources.Str_Min, Resources.Visualization.Resources.Str_Time);
							_headerRow.Add(minTimeStr);
							break;
						}
					case Interfaces.Enums.UnboundColumnType.Max:
						_headerRow.Add(Resources.SharedUserInterface.Resources.Str_Max);
						break;
					case Interfaces.Enums.UnboundColumnType.MaxTime:
						{
							string maxTimeStr = string.Format(CultureInfo.InvariantCulture, "{0} - {1}",
							                                  Resources.SharedUserInterface.Resources.Str_Max, Resources.Visualization.Resources.Str_Time);
							_headerRow.Add(maxTimeStr);
							break;
						}
					case Interfaces.Enums.UnboundColumnType.Average:
						_headerRow.Add(Resources.SharedUserInterface.Resources.Str_Average);
						break;
					case Interfaces.Enums.UnboundColumnType.CounterDifference:
						_headerRow.Add(Resources.SharedUserInterface.Resources.Str_Counter);
						break;
					case Interfaces.Enums.UnboundColumnType.TotalCounter:
						_headerRow.Add(Resources.Visualization.Resources.Str_TotalCounter);
						break;
				}
			}
		}

		/// <summary>
		/// The long keys are dropped; only the value arrays are kept, one row per entry.
		/// </summary>
		private void InitializeChannelRows(IEnumerable<KeyValuePair<long, object[]>> values)
		{
			_dataRows = new List<object[]>();
			foreach (KeyValuePair<long, object[]> keyValuePair in values)
			{
				// rowCount here is the number of cells in one row; the cells are copied into a
				// fresh array, so later writes to the source array's slots do not reach the stored
				// row.
				int rowCount = keyValuePair.Value.Length;
				object[] row = new object[rowCount];
				for (int i = 0; i < rowCount; i++)
				{
					row[i] = keyValuePair.Value[i];
				}
				_dataRows.Add(row);
			}
		}

		public IList<ColumnsPerPage> GetColumnsPerPages(float pageWidth)
		{
			// Exactly seven or nine columns get fixed relative widths that sum to 100, e.g.
			// 20+10+10+20+10+20+10 for seven; each case returns a single page holding every
			// column.
			if (ColumnCount == 7)
			{
				List<ColumnInfo> columnInfo = new List<ColumnInfo>
				                              	{
				                              		new ColumnInfo(0, new RelativeWidth(20)),
				                              		new ColumnInfo(1, new RelativeWidth(10)),
				                              		new ColumnInfo(2, new RelativeWidth(10)),
				                              		new ColumnInfo(3, new RelativeWidth(20)),
				                              		new ColumnInfo(4, new RelativeWidth(10)),
				                              		new ColumnInfo(5, new RelativeWidth(20)),
				                              		new ColumnInfo(6, new RelativeWidth(10)),
				                              	};
				return new List<ColumnsPerPage> { new ColumnsPerPage(columnInfo) };
			}
			if (ColumnCount == 9)
			{
				List<ColumnInfo> columnInfo = new List<ColumnInfo>
				                              	{
				                              		new ColumnInfo(0, new RelativeWidth(16)),
				                              		new ColumnInfo(1, new RelativeWidth(10)),
				                              		new ColumnInfo(2, new RelativeWidth(10)),
				                              		new ColumnInfo(3, new RelativeWidth(12)),
				                              		new ColumnInfo(4, new RelativeWidth(10)),
				                              		new ColumnInfo(5, new RelativeWidth(12)),
				                              		new ColumnInfo(6, new RelativeWidth(10)),
				                              		new ColumnInfo(7, new RelativeWidth(10)),
				                              		new ColumnInfo(8, new RelativeWidth(10)),
				                              	};
				return new List<ColumnsPerPage> { new ColumnsPerPage(columnInfo) };
			}
			else
			{
				// Any other column count gives every column AutoWidth, still on one page.
				List<ColumnInfo> columnInfo = new List<ColumnInfo>();
				for (int i = 0; i < ColumnCount; i++)
				{
					columnInfo.Add(new ColumnInfo(i, AutoWidth.Instance));

				}
				return new List<ColumnsPerPage> { new ColumnsPerPage(columnInfo) };
			}
		}
		#endregion
	}
}
