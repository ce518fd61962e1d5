namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// One value of a chart series, as a data manager hands it out: the measurement or report
    /// with the precision to show it with.
    /// </summary>
    public class ValueEntry
    {
        public ValueEntry(object entry, byte precision)
        {
            Entry = entry;
            Precision = precision;
        }

        public object Entry { get; private set; }

        public byte Precision { get; private set; }

        public string ToolTip { get; set; }
    }
}
