using Jalvirio.DeviceAccess.Communication.PCW;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Used to open a file.
    /// </summary>
    internal sealed class FileOpenCmd : RecorderCmdBase
    {
        #region constructors
        /// <summary>
        /// Create a new FileOpenCmd instance
        /// </summary>
        /// <param name="communication">Communication interface</param>
        public FileOpenCmd(PCWCommunicationBase communication)
            : base(communication)
        {
        }

        /// <summary>
        /// Create a new FileOpenCmd instance
        /// </summary>
        /// <param name="communication">Communication interface</param>
        /// <param name="fileName">File name</param>
        public FileOpenCmd(PCWCommunicationBase communication, string fileName)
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
                return typeof(FileOpenCmdValue);
            }
        }

        protected override string Cmd
        {
            get
            {
                return "FILEOPEN" + FileName;
            }
        }
        #endregion

        #region common properties
        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        public string FileName { get; set; }
        #endregion

    }
}
