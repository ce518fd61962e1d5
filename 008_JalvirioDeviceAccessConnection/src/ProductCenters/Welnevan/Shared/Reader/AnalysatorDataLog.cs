using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader
{
    /// <summary>
    /// Internal log file implementation
    /// </summary>
    internal class AnalysatorDataLog : LogFileBase, IAnalysatorDataLog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysatorDataLog"/> class.
        /// </summary>
        public AnalysatorDataLog()
        {
            MeasurementBlocks = new List<IDataMeasurementBlock>();
        }

        #region IAnalysatorDataLog Member

        /// <summary>
        /// Contains the data channel configuration block of a log file
        /// </summary>
        public IAnalysatorDataChannelConfigurationBlock ChannelConfiguration { get; set; }

        /// <summary>
        /// Contains the data measurement blocks of the log file 
        /// </summary>
        public IList<IDataMeasurementBlock> MeasurementBlocks { get; private set; }

        /// <summary>
        /// Adds a measurement block to the collection.
        /// </summary>
        /// <param name="block">The block.</param>
        public void AddMeasurementBlock(IDataMeasurementBlock block)
        {
            MeasurementBlocks.Add(block);
        }

        #endregion
    }
}
