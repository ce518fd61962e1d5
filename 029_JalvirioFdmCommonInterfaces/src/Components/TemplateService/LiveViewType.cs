namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	public enum LiveViewType
	{
		LineChart,
		Bargraph,
		DigitalGauge
	}
}
