/*
 * Pairs a table cell value with a timestamp; both are set once in the constructor and are
 * read-only afterwards.
 */
using System;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
	public class NearestCellValue
	{
		public NearestCellValue (TableValue cellValue, DateTime timestamp)
		{
			CellValue = cellValue;
			Timestamp = timestamp;
		}

		public TableValue CellValue { get; private set; }

		public DateTime Timestamp { get; private set; }
	}
}
