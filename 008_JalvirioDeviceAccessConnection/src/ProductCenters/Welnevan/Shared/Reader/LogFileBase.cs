using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader
{
    /// <summary>
    /// Base implementation of an abstract log file
    /// </summary>
    internal abstract class LogFileBase : ILogFile
    {

        /// <summary>
        /// Contains the Start Block of the log file
        /// </summary>
        public IStartBlock StartBlock { get; set; }

        /// <summary>
        /// Contains the Stop Block of the log file
        /// </summary>
        public IStopBlock StopBlock { get; set; }

        /// <summary>
        /// Contains the data set version header of the log file
        /// </summary>
        public DataSetVersionHeader DataSetVersions { get; set; }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LogFileBase"/> class.
        /// </summary>
        protected LogFileBase() 
        {
        }

        #endregion
    }
}
