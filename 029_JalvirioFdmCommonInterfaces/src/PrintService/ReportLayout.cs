/*
 * Chooses between a tabular report layout and one organized into sections.
 */
namespace Jalvirio.Fdm.Common.Interfaces.PrintService
{
	public enum ReportLayout
	{
		Table = 0,
		Sections = 1
	}
}
