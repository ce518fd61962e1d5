using System.Collections.Generic;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks.AnalyzerCalibrationBlocks;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader
{
    internal class AnalyzerCalibrationLog : LogFileBase, IAnalyzerCalibrationLog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyzerCalibrationLog"/> class.
        /// </summary>
        public AnalyzerCalibrationLog()
        {
            AnalyzerCalibrationBlocks = new List<IAnalyzerCalBlock>();
        }

        /// <summary>
        /// Contains the list of analyzer calibration blocks of the log file
        /// </summary>
        public IList<IAnalyzerCalBlock> AnalyzerCalibrationBlocks { get; private set; }

        /// <summary>
        /// Adds a calibration block to the collection.
        /// </summary>
        /// <param name="block">The block.</param>
        public void AddAnalyzerCalibrationBlock(IAnalyzerCalBlock block)
        {
            AnalyzerCalibrationBlocks.Add(block);
        }
    }
}
