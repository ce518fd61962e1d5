using System;

using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Used to read the open file.
    /// </summary>
    internal sealed class FileReadCmd : RecorderBinaryCmdBase, IReadOutCmd
    {
        #region constructors
        /// <summary>
        /// Create a new FileReadCmd instance
        /// </summary>
        /// <param name="communication">Communication interface</param>
        public FileReadCmd(PCWCommunicationBase communication)
            : base(communication)
        {
            this.BlockNr = -1;
            this.BufferSize = 200;
        }
        #endregion

        #region protected methods

        protected override System.Type ResultType
        {
            get
            {
                return typeof(FileReadCmdValue);
            }
        }

        protected override string Cmd
        {
            get
            {
                return "FILEREAD" + BlockNr + ";" + BufferSize;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Execute command.
        /// </summary>
        /// <returns>Returns command value.</returns>
        public override DeviceCmdValue Execute()
        {
            BlockNr = (BlockNr < 9) ? ++BlockNr : 0;
            return base.Execute();
        }

        #endregion

        #region interface
        /// <summary>
        /// Gets or sets the block ID.<remarks>range 0 to 9</remarks>
        /// </summary>
        private int BlockNr { get; set; }

        /// <summary>
        /// Gets or sets the readout data type.
        /// </summary>
        public ReadOutData Typ { get; set; }

        /// <summary>
        /// Gets or sets the device client id.
        /// </summary>
        public Connection.Shared.DeviceClientIds ClientId { get; set; }

        /// <summary>
        /// Gets or sets the buffer size.<remarks>If block data has less than 128 bytes, the data read is smaller than indicated buffer size.</remarks>
        /// </summary>
        public ushort BufferSize { get; set; }
        #endregion
    }
}
