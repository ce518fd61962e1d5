/*
 * Steps through the recorder's file names: the first Execute sends FILENAMEF and each later one
 * FILENAMEN, because a private flag set in the constructor is cleared after each run.
 */
using System;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    internal sealed class FileNameCmd : RecorderCmdBase
    {
        #region constructors
        /// <summary>
        /// Create a new FileNameCmd instance
        /// </summary>
        /// <param name="communication">Communication interface</param>
        public FileNameCmd(PCWCommunicationBase communication)
            : base(communication)
        {
            IsFirstCmd = true;
        }
        #endregion

        #region protected methods

        protected override System.Type ResultType
        {
            get
            {
                return typeof(FileNameCmdValue);
            }
        }

        protected override string Cmd
        {
            get
            {
                return "FILENAME" + (IsFirstCmd ? "F" : "N");
            }
        }

        public override DeviceCmdValue Execute()
        {
            DeviceCmdValue back = base.Execute();
            // The flag is cleared only after base.Execute returns, so if that call throws, the
            // next Execute sends FILENAMEF again; a new instance always starts with FILENAMEF.
            IsFirstCmd = false;
            return back;
        }
        #endregion

        #region local properties

        private bool IsFirstCmd
        {
            get;
            set;
        }
        #endregion

    }
}
