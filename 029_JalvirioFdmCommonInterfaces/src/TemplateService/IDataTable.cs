namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System.Collections.Generic;

	/// <summary>
	/// Represents a data table object that can be used to store 
	/// custom values that are gonna be printed using the PrintService.
	/// </summary>
	public interface IDataTable
	{
		int RowCount { get; }

		int ColumnCount { get; }

		IList<string> HeaderRow { get; }

		object[] GetDataRow(int rowIndex);

		ITableValue GetCell(int columnIndex, int rowIndex);

		void AddDataRow(object[] dataRow);

		void ClearDataRows();
	}
}
