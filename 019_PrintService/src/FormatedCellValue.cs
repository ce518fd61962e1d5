/*
 * Wraps a cell's raw value together with a settable background colour and alignment.
 */
using System;
using Infragistics.Documents.Reports.Graphics;

namespace Jalvirio.Fdm.Common.PrintService
{
	internal class FormatedCellValue
	{
		public FormatedCellValue(object value)
		{
			Value = value;
		}

		public object Value { get; private set; }

		public Color BackgroundColor { get; set; }

		public CellValueAlignment Alignment { get; set; }

		public override string ToString()
		{
			// A null value renders as an empty string rather than throwing.
			if (Value == null)
			{
				return String.Empty;
			}
			return Value.ToString();
		}
	}
}
