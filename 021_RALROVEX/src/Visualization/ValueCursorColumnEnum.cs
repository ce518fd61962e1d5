namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// Index of a cell in a value cursor legend item (see GraphGeneratorHelper.CreateValueCursorLegendItem:
    /// symbol, title, value, unit).
    /// </summary>
    internal enum ValueCursorColumnEnum
    {
        Value = 2,
        Unit = 3
    }
}
