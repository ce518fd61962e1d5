namespace Jalvirio.Fdm.Common.PrintService
{
    /// <summary>
    /// Defines the alignment od the cell text
    /// </summary>
    public enum CellValueAlignment
    {
        /// <summary>
        /// No alignment given
        /// </summary>
        None,
        /// <summary>
        /// Print text right orientated in cell
        /// </summary>
        Right,
        /// <summary>
        /// Print text left orientated in cell
        /// </summary>
        Left
    }
}
