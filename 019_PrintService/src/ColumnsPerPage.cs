/*
 * Holds one page's set of column descriptors, each pairing a header index with a Width.
 */
using System.Collections.Generic;
using Infragistics.Documents.Reports.Report;

namespace Jalvirio.Fdm.Common.PrintService
{

	internal class ColumnsPerPage
	{
		
		public ColumnsPerPage(IEnumerable<ColumnInfo> array)
		{
			// Copies the input, so later changes to the caller's sequence leave this page's
			// columns unchanged.
			List<ColumnInfo> list = new List<ColumnInfo>();
			list.AddRange(array);
			ColumnInfo = list;
		}

		public IList<ColumnInfo> ColumnInfo { get; private set; }
	}

	internal class ColumnInfo
	{
		public ColumnInfo(int headerIndex, Width width)
		{
			HeaderIndex = headerIndex;
			Width = width;
		}

		public Width Width { get; private set; }
		public int HeaderIndex { get; private set; }
	}
}
