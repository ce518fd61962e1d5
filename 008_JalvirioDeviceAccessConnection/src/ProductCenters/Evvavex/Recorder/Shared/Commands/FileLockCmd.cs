using Jalvirio.DeviceAccess.Communication.PCW;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Used to lock the SD Card.
    /// </summary>
    internal sealed class FileLockCmd : RecorderCmdBase
    {
        #region constructors
        /// <summary>
        /// Create a new FileLockCmd instance
        /// </summary>
        /// <param name="communication">Communication interface</param>
        public FileLockCmd(PCWCommunicationBase communication)
            : base(communication)
        {
            this.IsUnlock = false;
        }
        #endregion

        #region protected methods

        protected override System.Type ResultType
        {
            get
            {
                return typeof(FileLockCmdValue);
            }
        }

        protected override string Cmd
        {
            get
            {
                return !IsUnlock ? "FILELOCK" : "FILEUNLOCK";
            }
        }
        #endregion

        #region common properties

        /// <summary>
        /// Gets or sets if the filesystem should be unlocked.
        /// </summary>
        /// <remarks>false by default</remarks>
        public bool IsUnlock { get; set; }
        #endregion

    }
}
