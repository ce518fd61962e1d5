/*
 * Lists report selection modes with explicit integer values from 0 to 5.
 */
namespace Jalvirio.Fdm.Common.Interfaces.PrintService
{
	public enum PrintServiceReportSelectionType
	{
		StartAndStopTime = 0,
		StopTimeOnly = 1,
		Actual = 2,
		AllRelevant = 3,
		AllReports = 4,
		TimeStampsInQuotationMarksOnly = 5
	}
}
