namespace Jalvirio.Fdm.Common.Interfaces.PrintService
{
	public enum PrintServiceReportSelectionType
	{
		StartAndStopTime = 0,
		StopTimeOnly = 1
	}
}
