/*
 * Presents the events of an event data manager as a printable table whose columns depend on the
 * manager's AdditionalColumns flags. The constructor builds the header once from those flags.
 * GetDataRow then builds each row on demand from the manager's event list, filling cells in the
 * same order and under the same flag tests as the header, so the two must be changed together.
 * When any rain-water flag is set, the category column is left out and one column per set
 * rain-water flag follows the text. GetColumnsPerPages picks relative widths from the user flag
 * and the number of rain-water flags, while cell access and row editing throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Infragistics.Documents.Reports.Report;

namespace Jalvirio.Fdm.Common.PrintService.TableAdapter
{
	/// <summary>
	/// Class to fill an IG Table control with all columns and data that should be printed
	/// </summary>
	/// <remarks>Convert a EventDataManager into a IDataTable.</remarks>
	internal class EventDataTableAdapter : IDataTable, IPageInformation
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EventDataTableAdapter"/> class.
		/// </summary>
		/// <param name="eventDataManager">The event binding manager.</param>
		public EventDataTableAdapter(EventDataManager2 eventDataManager)
		{
			// The manager must be stored before InitializeHeader runs, because the header reads
			// its flags and its device-event and logbook state.
			_eventDataManager = eventDataManager;
			InitializeHeader();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the row count of the table.
		/// </summary>
		/// <value> The row count. </value>
		public int RowCount
		{
			// Rows are not cached: the count and every row are read from the manager's event list
			// at the time of the call.
			get { return _eventDataManager.AllEvents.Count; }
		}

		/// <summary>
		/// Gets the column count of the table.
		/// </summary>
		/// <value> The column count. </value>
		public int ColumnCount
		{
			// The header is built once in the constructor, so this count is fixed from then on.
			get { return _header.Count; }
		}

		public IList<string> HeaderRow
		{
			get { return _header; }
		}

		#endregion

		public object[] GetDataRow(int rowIndex)
		{
			EventBinding2 binding = _eventDataManager.AllEvents[rowIndex];
			// An event whose checksum check fails shows the manipulated-data text in every column
			// instead of any of its own values.
			if (binding.DataIntegrity.IsChecksumInvalid())
			{
				object[] result = new object[ColumnCount];
				for (int i = 0; i < result.Length; i++)
				{
					result[i] = Resources.Visualization.Resources.Str_ManipulatedData;
				}
				return result;
			}

			// count is the index of the next cell; each optional cell advances it only when its
			// flag is set, following the order in which InitializeHeader added the labels.
			object[] dataRow = new object[ColumnCount];
			int count = 0;
			dataRow[count++] = DateTimeFormatter.DateTimeFullString(binding.TimeStamp.TimeStamp);
			dataRow[count++] = binding.DeviceName;

			if ((_eventDataManager.AdditionalColumns & AdditionalEventColumns.UserInformation) == AdditionalEventColumns.UserInformation)
			{
				dataRow[count++] = binding.UserName ?? string.Empty;
			}

			// Any one of the four rain-water flags removes the category cell, the same test
			// InitializeHeader uses to leave out the category label.
			bool reducedColumn = (_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterStartTime) == AdditionalEventColumns.RainWaterStartTime ||
			                     (_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterDuration) == AdditionalEventColumns.RainWaterDuration ||
			                     (_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterMaxValue) == AdditionalEventColumns.RainWaterMaxValue ||
			                     (_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterQuantity) == AdditionalEventColumns.RainWaterQuantity;
			if(!reducedColumn)
			{
				dataRow[count++] = TranslationHelper.GetDeviceEventCategoryName(binding.Category);
			}
			dataRow[count++] = binding.Text;

			// May be null; a rain-water cell then, like one whose value is marked unavailable,
			// gets an empty string so the cells after it keep their positions.
			IAdditionalEventInfo additionalEventInfo = binding.RainWaterInformation;
			if((_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterStartTime) == AdditionalEventColumns.RainWaterStartTime)
			{
				if(additionalEventInfo != null && additionalEventInfo.IsStartTimeAvailable)
				{
					dataRow[count++] = DateTimeFormatter.DateTimeFullString(additionalEventInfo.StartTime);
				} else
				{
					dataRow[count++] = string.Empty;
				}
			}
			if((_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterDuration) == AdditionalEventColumns.RainWaterDuration)
			{
				if(additionalEventInfo != null && additionalEventInfo.IsDurationAvailable)
				{
					dataRow[count++] = DateTimeFormatter.OperationalHoursString(additionalEventInfo.Duration, TimeFormatTypes.HHmmss);
				}
				else
				{
					dataRow[count++] = string.Empty;
				}
			}
			if((_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterMaxValue) == AdditionalEventColumns.RainWaterMaxValue)
			{
				if(additionalEventInfo != null && additionalEventInfo.IsHighValueAvailable)
				{
					dataRow[count++] = ColumnFormatter.FormatMeasurement(additionalEventInfo.HighValue, additionalEventInfo.HighValueDimension, additionalEventInfo.Precision);
				}
				else
				{
					dataRow[count++] = string.Empty;
				}
			}
			if((_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterQuantity) == AdditionalEventColumns.RainWaterQuantity)
			{
				if(additionalEventInfo != null && additionalEventInfo.IsAmountAvailable)
				{
					dataRow[count++] = ColumnFormatter.FormatMeasurement(additionalEventInfo.Amount, additionalEventInfo.AmountDimension, additionalEventInfo.Precision);
				}
				else
				{
					// This is the last possible cell, so count is not advanced here.
					dataRow[count] = string.Empty;
				}
			}

			return dataRow;
		}

		public ITableValue GetCell(int columnIndex, int rowIndex)
		{
			// Only whole rows from GetDataRow are supported; cell access, adding and clearing rows
			// all throw InvalidOperationException.
			throw new InvalidOperationException("Operation not supported!");
		}

		public void AddDataRow(object[] dataRow)
		{
			throw new InvalidOperationException("Operation not supported!");
		}

		public void ClearDataRows()
		{
			throw new InvalidOperationException("Operation not supported!");
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public IList<ColumnsPerPage> GetColumnsPerPages(float pageWidth)
		{
			bool usernameVisible = (_eventDataManager.AdditionalColumns & AdditionalEventColumns.UserInformation) == AdditionalEventColumns.UserInformation;
			// Number of rain-water flags set, from 0 to 4; together with the user flag it selects
			// a width table.
			byte moreColumnsCount = 0;
			if ((_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterStartTime) == AdditionalEventColumns.RainWaterStartTime) moreColumnsCount++;
			if ((_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterDuration) == AdditionalEventColumns.RainWaterDuration) moreColumnsCount++;
			if ((_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterMaxValue) == AdditionalEventColumns.RainWaterMaxValue) moreColumnsCount++;
			if ((_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterQuantity) == AdditionalEventColumns.RainWaterQuantity) moreColumnsCount++;

			// Each fixed table has one width per header column and sums to 100. For example, the
			// user flag with all four rain-water flags gives timestamp, device, user, text and
			// four rain-water columns: eight widths, with 28 for the text at index 3.
			if (usernameVisible && moreColumnsCount == 4)
			{
				List<ColumnInfo> columnInfo = new List<ColumnInfo>
				                              	{
				                              		new ColumnInfo(0, new RelativeWidth(11)),
				                              		new ColumnInfo(1, new RelativeWidth(11)),
				                              		new ColumnInfo(2, new RelativeWidth(11)),
				                              		new ColumnInfo(3, new RelativeWidth(28)),
				                              		new ColumnInfo(4, new RelativeWidth(11)),
				                              		new ColumnInfo(5, new RelativeWidth(10)),
				                              		new ColumnInfo(6, new RelativeWidth(9)),
				                              		new ColumnInfo(7, new RelativeWidth(9)),
				                              	};
				return new List<ColumnsPerPage> { new ColumnsPerPage(columnInfo) };
			}
			if (usernameVisible && moreColumnsCount == 3)
			{
				List<ColumnInfo> columnInfo = new List<ColumnInfo>
				                              	{
				                              		new ColumnInfo(0, new RelativeWidth(11)),
				                              		new ColumnInfo(1, new RelativeWidth(11)),
				                              		new ColumnInfo(2, new RelativeWidth(11)),
				                              		new ColumnInfo(3, new RelativeWidth(38)),
				                              		new ColumnInfo(4, new RelativeWidth(11)),
																		new ColumnInfo(5, new RelativeWidth(9)),
																		new ColumnInfo(6, new RelativeWidth(9)),
				                              	};
				return new List<ColumnsPerPage> { new ColumnsPerPage(columnInfo) };
			}
			// With the user flag and no rain-water flags the category column is present, giving
			// five columns: timestamp, device, user, category and text.
			if (usernameVisible && moreColumnsCount == 0)
			{
				List<ColumnInfo> columnInfo = new List<ColumnInfo>
				                              	{
				                              		new ColumnInfo(0, new RelativeWidth(21)),
				                              		new ColumnInfo(1, new RelativeWidth(14)),
				                              		new ColumnInfo(2, new RelativeWidth(11)),
				                              		new ColumnInfo(3, new RelativeWidth(18)),
				                              		new ColumnInfo(4, new RelativeWidth(36)),
				                              	};
				return new List<ColumnsPerPage> { new ColumnsPerPage(columnInfo) };
			}
			if (!usernameVisible && moreColumnsCount == 4)
			{
				List<ColumnInfo> columnInfo = new List<ColumnInfo>
				                              	{
				                              		new ColumnInfo(0, new RelativeWidth(11)),
				                              		new ColumnInfo(1, new RelativeWidth(11)),
				                              		new ColumnInfo(2, new RelativeWidth(39)),
				                              		new ColumnInfo(3, new RelativeWidth(11)),
				                              		new ColumnInfo(4, new RelativeWidth(10)),
																		new ColumnInfo(5, new RelativeWidth(9)),
																		new ColumnInfo(6, new RelativeWidth(9)),
				                              	};
				return new List<ColumnsPerPage> { new ColumnsPerPage(columnInfo) };
			}
			if (!usernameVisible && moreColumnsCount == 3)
			{
				List<ColumnInfo> columnInfo = new List<ColumnInfo>
				{
					new ColumnInfo(0, new RelativeWidth(11)),
					new ColumnInfo(1, new RelativeWidth(11)),
					new ColumnInfo(2, new RelativeWidth(49)),
					new ColumnInfo(3, new RelativeWidth(11)),
					new ColumnInfo(4, new RelativeWidth(9)),
					new ColumnInfo(5, new RelativeWidth(9)),
				};
				return new List<ColumnsPerPage> { new ColumnsPerPage(columnInfo) };
			}
			
			{
				// Reached with one or two rain-water flags, or with neither the user flag nor any
				// rain-water flag. Above four columns every column gets 11 and the text column
				// gets the rest: the user flag with two rain-water flags gives six columns, text
				// at index 3, width 100 - 11 * 5 = 45.
				if (ColumnCount > 4)
				{
					// Rain-water flags are set on this path, so the category column is absent and
					// the text follows the device column, or the user column when it is shown.
					int textColumn = usernameVisible ? 3 : 2;
					List<ColumnInfo> dynamicColumnInfo = new List<ColumnInfo>();
					for (int i = 0; i < ColumnCount; i++)
					{
						dynamicColumnInfo.Add(new ColumnInfo(i, new RelativeWidth(i == textColumn ? 100 - 11 * (ColumnCount - 1) : 11)));
					}
					return new List<ColumnsPerPage> { new ColumnsPerPage(dynamicColumnInfo) };
				}
				// Four columns are reached either with no flags at all (timestamp, device,
				// category, text) or with one rain-water flag and no user (timestamp, device,
				// text, that flag's column); both get these widths.
				List<ColumnInfo> columnInfo = new List<ColumnInfo>
				{
					new ColumnInfo(0, new RelativeWidth(21)),
					new ColumnInfo(1, new RelativeWidth(14)),
					new ColumnInfo(2, new RelativeWidth(19)),
					new ColumnInfo(3, new RelativeWidth(46)),
				};
				return new List<ColumnsPerPage> { new ColumnsPerPage(columnInfo) };
			}
		}

		/// <summary>
		/// The order in which labels are added here fixes the cell order that GetDataRow must
		/// follow.
		/// </summary>
		private void InitializeHeader()
		{
			_header.Add(Resources.Visualization.Resources.Str_Export_Header_TimeStamp);
			_header.Add(Resources.Visualization.Resources.Str_Export_Header_DeviceName);

			if ((_eventDataManager.AdditionalColumns & AdditionalEventColumns.UserInformation) == AdditionalEventColumns.UserInformation)
			{
				_header.Add(Resources.Visualization.Resources.Str_Export_Header_UserName);
			}

			bool reducedColumn = (_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterStartTime) == AdditionalEventColumns.RainWaterStartTime ||
			                     (_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterDuration) == AdditionalEventColumns.RainWaterDuration ||
			                     (_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterMaxValue) == AdditionalEventColumns.RainWaterMaxValue ||
			                     (_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterQuantity) == AdditionalEventColumns.RainWaterQuantity;
			if (!reducedColumn)
			{
				string categoryString = Resources.Visualization.Resources.Str_Export_Header_Category;
				// Header wording depends on the content: logbook entries alone get the logbook
				// label, device events plus logbook get the combined label, and anything else
				// keeps the plain category label.
				if(!_eventDataManager.ContainsDeviceEvents && _eventDataManager.ContainsLogbook)
				{
					categoryString = Resources.Visualization.Resources.Str_Export_Header_Logbook;
				} else if(_eventDataManager.ContainsDeviceEvents && _eventDataManager.ContainsLogbook)
				{
					categoryString = Resources.Visualization.Resources.Str_Export_Header_CategoryAndLogbook;
				}
				_header.Add(categoryString);
			}

			_header.Add(Resources.Visualization.Resources.Str_Export_Header_Text);

			if ((_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterStartTime) == AdditionalEventColumns.RainWaterStartTime)
			{
				_header.Add(Resources.Visualization.Resources.Str_Export_Header_RecordStart);
			}
			if ((_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterDuration) == AdditionalEventColumns.RainWaterDuration)
			{
				_header.Add(Resources.Visualization.Resources.Str_Export_Header_Duration);
			}
			if ((_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterMaxValue) == AdditionalEventColumns.RainWaterMaxValue)
			{
				_header.Add(Resources.Visualization.Resources.Str_Export_Header_Maximum);
			}
			if ((_eventDataManager.AdditionalColumns & AdditionalEventColumns.RainWaterQuantity) == AdditionalEventColumns.RainWaterQuantity)
			{
				_header.Add(Resources.Visualization.Resources.Str_Export_Header_Quantity);
			}
		}

		#region Constants and Fields

		/// <summary>
		/// Source of the events and of the flags and content state that decide which columns exist.
		/// </summary>
		private readonly EventDataManager2 _eventDataManager;
		/// <summary>
		/// Filled once by InitializeHeader and not rebuilt afterwards.
		/// </summary>
		private readonly IList<string> _header = new List<string>();

		#endregion
	}
}
