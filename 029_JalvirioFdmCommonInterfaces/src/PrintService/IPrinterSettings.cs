/*
 * Declares the cloneable contract for a saved print configuration: which sections to print, the
 * copy count, two comment lines, page margins, chart and table orientation, the report layout, and
 * how output is split across pages by values or by time range.
 */
namespace Jalvirio.Fdm.Common.Interfaces.PrintService
{
	using System;
	using System.Drawing.Printing;

	using Jalvirio.Fdm.Common.Interfaces.Enums;

	public interface IPrinterSettings : ICloneable
	{
		long Id { get; set; }

		string Name { get; set; }

		bool PrintChart { get; set; }

		bool PrintValues { get; set; }

		bool PrintEvents { get; set; }

		bool PrintReports { get; set; }

		bool PrintProgramLogbook { get; set; }

		bool PrintAuditTrail { get; set; }

		bool PrintCompleteTimeRange { get; set; }

		int NumberOfCopies { get; set; }

		string FirstLineComment { get; set; }

		string SecondLineComment { get; set; }

		double LeftMargin { get; set; }

		double RightMargin { get; set; }

		double TopMargin { get; set; }

		double BottomMargin { get; set; }

		bool ChartLandScape { get; set; }

		bool TableLandScape { get; set; }

		/// <summary>
		/// Both a System.Drawing.Printing settings object and a string form are exposed; the
		/// interface does not say how the two are kept in step.
		/// </summary>
		PrinterSettings Settings { get; set; }

		string SettingsString { get; set; }

		ReportLayout ReportLayout { get; set; }

		bool IsGraphicSplittedToPages { get; set; }

		bool IsSplitByValues { get; set; }

		int ValuesPerPage { get; set; }

		bool IsSplitByTimeRange { get; set; }

		PeriodRange TimeRangePerPage { get; set; }
	}
}
