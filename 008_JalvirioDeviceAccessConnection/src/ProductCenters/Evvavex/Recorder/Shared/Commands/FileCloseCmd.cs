using Jalvirio.DeviceAccess.Communication.PCW;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Used to close the selected file.
    /// </summary>
    internal sealed class FileCloseCmd : RecorderCmdBase
    {
        #region constructors
        /// <summary>
        /// Create a new FileCloseCmd instance
        /// </summary>
        /// <param name="communication">Communication interface</param>
        public FileCloseCmd(PCWCommunicationBase communication)
            : base(communication)
        {
        }

        /// <summary>
        /// Create a new FileCloseCmd instance
        /// </summary>
        /// <param name="communication">Communication interface</param>
        /// <param name="fileName">File name</param>
        public FileCloseCmd(PCWCommunicationBase communication, string fileName)
            : base(communication)
        {
            this.FileName = fileName;
        }
        #endregion

        #region protected methods

        protected override System.Type ResultType
        {
            get
            {
                return typeof(FileCloseCmdValue);
            }
        }

        protected override string Cmd
        {
            get
            {
                return "FILECLOSE" + FileName;
            }
        }
        #endregion

        #region common properties
        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        public String FileName { get; set; }
        #endregion
    }
}
