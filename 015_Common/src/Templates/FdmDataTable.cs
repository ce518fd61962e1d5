/*
 * Keeps a table in memory: a header row of column labels set at construction, and data rows added
 * as object arrays, read back whole or as single cells wrapped in TableValue objects.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    /// <summary>
    /// Implements the IDataTable interface
    /// </summary>
    public class FdmDataTable : IDataTable
    {
        /// <summary>
        /// Rows are kept as the caller's own arrays, so later changes to an added array show
        /// through GetDataRow.
        /// </summary>
        private readonly IList<object[]> m_cache = new List<object[]>();

        public FdmDataTable(IList<string> headerRow)
        {
            HeaderRow = headerRow;
        }


        #region IDataTable Members

        public int RowCount
        {
            get { return m_cache.Count; }
        }

        /// <summary>
        /// Counts header labels, not row entries, so a row shorter or longer than the header goes
        /// unnoticed here.
        /// </summary>
        public int ColumnCount
        {
            get { return HeaderRow.Count; }
        }

        /// <summary>
        /// This is the header row it contains the labels for all columns
        /// </summary>
        public IList<string> HeaderRow { get; private set; }

        public object[] GetDataRow(int rowIndex)
        {
            return m_cache[rowIndex];
        }

        public ITableValue GetCell(int columnIndex, int rowIndex)
        {
            object[] dataRow = GetDataRow(rowIndex);
            // A new TableValue is built on each call, so style set on a returned cell is not kept
            // by the table.
            var value = new TableValue(dataRow[columnIndex]);
            return value;
        }

        public void AddDataRow(object[] dataRow)
        {
            m_cache.Add(dataRow);
        }

        public void ClearDataRows()
        {
            m_cache.Clear();
        }

        #endregion
    }
}
