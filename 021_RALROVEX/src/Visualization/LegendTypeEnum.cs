namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// Index of a legend in the chart's legend collection: the series legend is added first,
    /// the value cursor legend second.
    /// </summary>
    internal enum LegendTypeEnum
    {
        Series = 0,
        ValueCursor = 1
    }
}
