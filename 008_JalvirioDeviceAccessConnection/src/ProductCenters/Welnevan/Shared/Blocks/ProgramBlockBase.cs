using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// Base class of program blocks.
    /// </summary>
    public abstract class ProgramBlockBase : IProgramBlock
    {
        /// <summary>
        /// Initialize the block.
        /// </summary>
        protected ProgramBlockBase()
        {
        }

        /// <summary>
        /// The block type.
        /// </summary>
        public ProgramBlockType BlockType { get; protected set; }

        /// <summary>
        /// The time stamp of the measurement.
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// The measurement sequence number.
        /// </summary>
        public int SequenceNumber { get; set; }

        /// <summary>
        /// Value indicating whether the time stamp refers to winter or summer time.
        /// </summary>
        public bool DaylightSavingTime { get; set; }

        #region Implementation of IProgramBlock
        /// <summary>
        /// The timestamp of the files this program block is being stored into
        /// </summary>
        public DateTime FileTimestamp { get; set; }
        #endregion
    }
}
