using System;
using System.Drawing;
using System.Globalization;
using Dundas.Charting.WinControl;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// For easier customizing of generated charts: all colors used for chart drawing.
    /// </summary>
    public static class ChartColors
    {
        /// <summary>
        /// Calculates the series color based on a stored color value in the series attributes. If the series originates
        /// from the same <see cref="Configuration"/>, the color is the same, just a liite lighter or darker for each
        /// axis it's assigned to. Drawing on the same color will swallow much of the distinctive intention of multiple 
        /// axes and if series from different configurations are displayed, they still shouldn't have the same color.
        /// </summary>
        /// <param name="series">The DF series to calculate a color for</param>
        /// <param name="originalColor">Color to derive more bright or more dark color from.</param>
        /// <returns>The modified color value</returns>
        public static Color CalculateSeriesColor(Series series, Color originalColor)
        {
            // The "SeriesGroup" is an index for "channels with differing unit".
            int seriesGroup;
            string attribute = series.GetAttribute("SeriesGroup");
            if (!int.TryParse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture, out seriesGroup))
            {
                seriesGroup = 0;
            }

            // 30% brighter for each group above zero and 30% darker for each group below zero.
            double factor = 1 + seriesGroup * 0.3;

            var r = (byte)Math.Min((int)(originalColor.R * factor), byte.MaxValue);
            var g = (byte)Math.Min((int)(originalColor.G * factor), byte.MaxValue);
            var b = (byte)Math.Min((int)(originalColor.B * factor), byte.MaxValue);

            // Saturated colors keep an empty channel; raise it with the group number so the colors still differ.
            if ((r == byte.MaxValue | g == byte.MaxValue) & b == byte.MinValue) b = (byte)Math.Min(80 * seriesGroup, byte.MaxValue);
            if ((r == byte.MaxValue | b == byte.MaxValue) & g == byte.MinValue) g = (byte)Math.Min(80 * seriesGroup, byte.MaxValue);
            if ((g == byte.MaxValue | b == byte.MaxValue) & r == byte.MinValue) r = (byte)Math.Min(80 * seriesGroup, byte.MaxValue);

            return Color.FromArgb(originalColor.A, r, g, b);
        }
    }
}
