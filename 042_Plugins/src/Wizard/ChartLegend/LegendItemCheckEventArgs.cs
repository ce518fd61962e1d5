/*
 * Event data holding one ChartLegendItem, set by the constructor and replaceable afterwards
 * through the public setter.
 */
using System;
using Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartLegend;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartLegend
{
    public class LegendItemCheckEventArgs : EventArgs
    {
        public LegendItemCheckEventArgs(ChartLegendItem item)
        {
            // The item is stored as given, and a null item is not rejected.
            ChartLegendItem = item;
        }

        public ChartLegendItem ChartLegendItem { get; set; }
    }
}
