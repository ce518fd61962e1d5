/*
 * Event data saying whether the chart legend should be shown.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    public class ShowChartLegendChangedEventArgs : EventArgs
    {
        public ShowChartLegendChangedEventArgs(bool showLegend)
        {
            ShowLegend = showLegend;
        }

        public bool ShowLegend { get; set; }
    }
}
