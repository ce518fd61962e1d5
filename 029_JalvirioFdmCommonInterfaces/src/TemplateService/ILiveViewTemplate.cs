namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;
	using System.Collections.Generic;

	public interface ILiveViewTemplate : ITemplate, ICloneable
	{
		/// <summary>
		/// Gets or sets the live view type.
		/// </summary>
		/// <value>The live view type.</value>
		LiveViewType LiveViewType { get; set; }
		int UpdateRate { get; set; }
		IList<long> SelectedLiveDevices { get; set; }
		IList<ILiveChannelSelection> SelectedLiveChannels { get; set; }
		IChartSetUpState ChartSetUp { get; }
		ILiveTemplateData TemplateData { get; }
	}
}
