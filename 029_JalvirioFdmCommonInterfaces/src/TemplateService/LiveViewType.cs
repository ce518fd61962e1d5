/*
 * Live view display kinds, numbered 0 to 11 in declaration order.
 */
namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	public enum LiveViewType
	{
		LineChart,
		Bargraph,
		DigitalGauge,
		Alarm,
		Chart,
		Curve,
		DashBoard,
		Digital,
		Graphic,
		Mixed,
		Numeric,
		Text
	}
}
