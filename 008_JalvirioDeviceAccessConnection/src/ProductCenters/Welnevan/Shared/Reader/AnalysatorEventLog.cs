using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader
{
    /// <summary>
    /// Internal log file implementation
    /// </summary>
    internal class AnalysatorEventLog : LogFileBase, IAnalysatorEventLog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysatorEventLog"/> class.
        /// </summary>
        public AnalysatorEventLog()
        {
            AnalysatorEventBlocks = new List<IAnalysatorEventBlock>();
        }

        /// <summary>
        /// Contains the list of status messages of the log file 
        /// </summary>
        public IList<IAnalysatorEventBlock> AnalysatorEventBlocks { get; private set; }

        /// <summary>
        /// Adds an event block to the collection.
        /// </summary>
        /// <param name="block">The block.</param>
        public void AddAnalysatorEventBlock(IAnalysatorEventBlock block)
        {
            AnalysatorEventBlocks.Add(block);
        }

    }
}
