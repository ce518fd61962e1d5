namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;
	using System.Collections.Generic;
	using Jalvirio.Fdm.Common.Interfaces.Enums;

	public interface IChartSetUpState : ISetUpState, ICloneable
	{
		bool ShowMultiYAxis { get; set; }

		bool ShowLegend { get; set; }

		bool ShowBottomButtons { get; set; }

		bool ShowEvents { get; set; }

		bool BackgroundActivated { get; set; }

		IList<DeviceEventCategoryType> FilteredDeviceEvents { get; }

		void AddFilteredDeviceEvents(IList<DeviceEventCategoryType> events);

		void ClearFilteredDeviceEvents();

		ZoomDirectionType Zoom { get; set; }

		HelpLineColorType HelpLineColor { get; set; }

		int HelpLinePenWidth { get; set; }

		int HelpLineStyle { get; set; }

		int GridLineCount { get; set; }
		
		int StepHeight { get; set; }
		
		DeviceUpdateRateType DeviceUpdateRate { get; set; }
		
		int DisplayArea { get; set; }

		bool IsDisplayAreaAvailable { get; }

		int DigitalFontSize { get; set; }

		/// <summary>
		/// Gets or sets a value containing the pen with of the grid lines.
		/// </summary>
		/// <value>The grid pen width.</value>
		int GridPenWidth { get; set; }

		/// <summary>
		/// Gets or sets the the line style of the grid lines.
		/// </summary>
		/// <value>The grid line style.</value>
		int GridLineStyle { get; set; }

		/// <summary>
		/// Gets or sets the type of the grid interval.
		/// </summary>
		/// <value>The type of the grid interval.</value>
		GridIntervalType GridIntervalType { get; set; }

		/// <summary>
		/// Gets or sets the grid interval.
		/// </summary>
		/// <value>The grid interval.</value>
		int GridInterval { get; set; }
	}
}
