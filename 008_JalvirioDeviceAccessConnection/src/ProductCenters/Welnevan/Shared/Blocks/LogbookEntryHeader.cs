namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// Structure for logbook entries
    /// </summary>
    class LogbookEntryHeader
    {
        public DataSetVersionStructure DataSetVersionStructure { get; set; }

        /// <summary>
        /// Size of logbook entry
        /// </summary>
        public ushort Size { get; set; }
    }
}
