using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Infragistics.Documents.Reports.Report;

namespace Jalvirio.Fdm.Common.PrintService.TableAdapter
{
	/// <summary>
	///   Class to fill an IG Table control with all columns and data that should be printed
	/// </summary>
	/// <remarks>Confert AuditTrailEvent into IDataTable.</remarks>
	internal class AuditTrailTableAdapter : IDataTable, IPageInformation
	{
		#region Constructors

		/// <summary>
		///   Initializes a new instance of the <see cref="AuditTrailTableAdapter" /> class.
		/// </summary>
		/// <param name="auditTrailService"> Instance of the AuditTrailService </param>
		/// <param name="eventFilter"> Event filter to filter the shown events</param>
		public AuditTrailTableAdapter(IAuditTrailService auditTrailService, IAuditTrailEventFilter eventFilter)
		{
			_auditTrailService = auditTrailService;

			//CreateTable
			CreateTable(eventFilter);
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Gets the row count of the table.
		/// </summary>
		/// <value> The row count. </value>
		public int RowCount
		{
			get { return _auditTrailTable.RowCount; }
		}

		/// <summary>
		/// Gets the column count of the table.
		/// </summary>
		/// <value> The column count. </value>
		public int ColumnCount
		{
			get { return _auditTrailTable.ColumnCount; }
		}

		public IList<string> HeaderRow
		{
			get { return _auditTrailTable.HeaderRow; }
		}

		#endregion Public Properties

		#region Public Methods

		public object[] GetDataRow(int rowIndex)
		{
			return _auditTrailTable.GetDataRow(rowIndex);
		}

		/// <summary>
		/// Gets a specific cell of the table.
		/// </summary>
		/// <param name="columnIndex"> Index of the column. </param>
		/// <param name="rowIndex"> Index of the row. </param>
		/// <returns> ITableValue instance. </returns>
		public ITableValue GetCell(int columnIndex, int rowIndex)
		{
			return _auditTrailTable.GetCell(columnIndex, rowIndex);
		}

		public void AddDataRow(object[] dataRow)
		{
			_auditTrailTable.AddDataRow(dataRow);
		}

		public void ClearDataRows()
		{
			_auditTrailTable.ClearDataRows();
		}

		public IList<ColumnsPerPage> GetColumnsPerPages(float pageWidth)
		{
			List<ColumnInfo> columnInfo = new List<ColumnInfo>
			                              	{
			                              		new ColumnInfo(0, new RelativeWidth(22)),
			                              		new ColumnInfo(1, new RelativeWidth(18)),
			                              		new ColumnInfo(2, new RelativeWidth(18)),
			                              		new ColumnInfo(3, new RelativeWidth(42)),
			                              	};
			return new List<ColumnsPerPage> { new ColumnsPerPage(columnInfo) };
		}

		#endregion Public Methods

		#region Private Methods

		private void CreateTable(IAuditTrailEventFilter auditTrailEventFilter)
		{
			// Clear all values
			_auditTrailTable = null;

			IFilteredAuditTrailEvents events = _auditTrailService.GetFilteredAuditTrailEvents(auditTrailEventFilter);

			// Get the list of all audit trail events
			IList<IAuditTrailEvent> events1 = events.AuditTrailEvents;

			// Predefine the header of the table
			IList<string> header = new List<string>
			                       	{
			                       		Resources.AuditTrail.Resources.Str_ColumnCaptionEventTimestamp,
			                       		Resources.AuditTrail.Resources.Str_ColumnCaptionEventUser,
			                       		Resources.AuditTrail.Resources.Str_ColumnCaptionEventCategory,
			                       		Resources.AuditTrail.Resources.Str_ColumnCaptionEventText,
			                       	};
			_auditTrailTable = new FdmDataTable(header);

			// Add each event as a data row to the table
			foreach (IAuditTrailEvent auditTrailEvent in events1)
			{
				object[] dataRow = new object[4];
				dataRow[0] = auditTrailEvent.TimeStamp;
				dataRow[1] = auditTrailEvent.UserName;
				dataRow[2] = auditTrailEvent.CategoryText;
				dataRow[3] = auditTrailEvent.FullEventText;

				_auditTrailTable.AddDataRow(dataRow);
			}
		}

		#endregion Private Methods

		private readonly IAuditTrailService _auditTrailService;
		private IDataTable _auditTrailTable;
	}
}
