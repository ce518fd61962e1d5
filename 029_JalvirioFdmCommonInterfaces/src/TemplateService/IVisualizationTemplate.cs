/*
 * Cloneable visualization template holding a get-only template data list, a settable analysis
 * type, chart setup, zoom position and bunkering. The report and batch flags are read-only.
 */
namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;
	using System.Collections.Generic;

	using Jalvirio.Fdm.Common.Interfaces.Enums;

	public interface IVisualizationTemplate : ITemplate, ICloneable
	{
		IList<ITemplateData> TemplateData { get; }
		AnalysisType TemplateType { get; set; }
		bool IsReportTemplate { get; }
		IChartSetUpState ChartSetUp { get; }
		IVisualizationZoomPosition ZoomPosition { get; }
		bool ContainsBatchSetting { get; }
		IBunkering Bunkering { get; set; }
	}
}
