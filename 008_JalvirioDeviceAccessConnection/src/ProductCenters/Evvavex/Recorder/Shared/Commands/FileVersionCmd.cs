/*
 * Sends a fixed FILEVERSION request to the recorder over the given communication link and names
 * FileVersionCmdValue as the type its reply is read into.
 */
using Jalvirio.DeviceAccess.Communication.PCW;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Used to ask the files version.
    /// </summary>
    internal sealed class FileVersionCmd : RecorderCmdBase
    {
        #region constructors
        /// <summary>
        /// Create a new FileVersionCmd instance
        /// </summary>
        /// <param name="communication">Communication interface</param>
        public FileVersionCmd(PCWCommunicationBase communication)
            : base(communication)
        {
        }
        #endregion

        #region protected methods

        protected override System.Type ResultType
        {
            get
            {
                return typeof(FileVersionCmdValue);
            }
        }

        protected override string Cmd
        {
            get
            {
                // Unlike FILEOPEN or FILECLOSE, no file name or other argument is appended, so
                // every instance sends the same text.
                return "FILEVERSION";
            }
        }
        #endregion

    }
}
