/*
 * Interprets the reply to the file open request as a set of flags describing why an open did or
 * did not succeed. Initialize reads the reply as strings keyed by FileOpenDataKeys and handles
 * only the return code position. After resetting every flag to its no-error value, it sets at most
 * one flag from the BinaryFileCommandValue code. Clone copies the four flags through the private
 * copy constructor.
 */
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using System.Collections.Generic;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Result of the <see href="FileOpenCmd">File open command.</see>
    /// </summary>
    internal class FileOpenCmdValue : RecorderCmdValue
    {
        #region constructors
        /// <summary>
        /// Create a new FileOpenCmdValue instance
        /// </summary>
        /// <param name="result">Result</param>
        public FileOpenCmdValue(string result)
            : base(result)
        {
            this.Initialize();
        }

        /// <summary>
        /// Used by Clone; it copies the four flags after passing orig to the base copy constructor.
        /// </summary>
        private FileOpenCmdValue(FileOpenCmdValue orig)
            : base(orig)
        {
            this.IsSDCardAvaiable = orig.IsSDCardAvaiable;
            this.IsSDCardNotLooked = orig.IsSDCardNotLooked;
            this.IsInvalidFileName = orig.IsInvalidFileName;
            this.IsFileMissing = orig.IsFileMissing;
        }
        #endregion

        #region local methods

        /// <summary>
        /// Initialize the instance
        /// </summary>
        private void Initialize()
        {
            // Entries are dispatched by their index in the list. Any index other than the return
            // code key is logged and marks the value invalid.
            List<String> infos = this.Value<List<String>>(typeof(FileOpenDataKeys));
            for (int i = 0; i < infos.Count; i++)
            {
                switch (i)
                {
                    case (int)FileOpenDataKeys.ReturnCode:
                        int returnCode;
                        // A failed TryParse clears IsValid and leaves returnCode at 0, and the
                        // switch below still evaluates that 0.
                        if (!int.TryParse(infos[i], out returnCode))
                        {
                            this.Logger.Error("FileOpenCmdValue.Initialize FileNameDataKeys.ReturnCode Unknown.");
                            IsValid = false;
                        }
                        // Resetting the flags first means each code below only raises its own
                        // flag, and FileOk leaves them all in the no-error state.
                        IsSDCardAvaiable = true;
                        IsInvalidFileName = false;
                        IsFileMissing = false;
                        IsSDCardNotLooked = false;
                        switch (returnCode)
                        {
                            case (int)BinaryFileCommandValue.FileOk:
                                break;
                            // The parameter count, locked card, missing file and unavailable card
                            // codes each set one flag and log, but none of them clears IsValid.
                            // Callers must read the flags to see these outcomes.
                            case (int)BinaryFileCommandValue.ParamCount:
                                IsInvalidFileName = true;
                                this.Logger.Error("FileCloseCmdValue.Initialize Invalid File Name..");
                                break;
                            case (int)BinaryFileCommandValue.SDCardIsLocked:
                                IsSDCardNotLooked = true;
                                this.Logger.Error("FileCloseCmdValue.Initialize SD Card Not Locked.");
                                break;
                            case (int)BinaryFileCommandValue.FileNotExist:
                                IsFileMissing = true;
                                this.Logger.Error("FileCloseCmdValue.Initialize File Is Missing.");
                                break;
                            case (int)BinaryFileCommandValue.SDCardNotAvailable:
                                IsSDCardAvaiable = false;
                                this.Logger.Error("FileCloseCmdValue.Initialize SD Card Not Available.");
                                break;
                            // Only codes outside the handled set clear IsValid here, and the flags
                            // then stay in their no-error state.
                            default:
                                this.Logger.Error("FileCloseCmdValue.Initialize Unknown FileNameDataKeys.ReturnCode.");
                                IsValid = false;
                                break;
                        }
                        break;
                    default:
                        this.Logger.Error("FileOpenCmdValue.Initialize Unknown FileNameDataKeys.");
                        IsValid = false;
                        break;
                }
            }
        }
        #endregion

        #region interface
        public bool IsSDCardAvaiable { get; private set; }
        public bool IsSDCardNotLooked { get; private set; }
        /// <summary>
        /// Gets or sets if the device does not accepts the filename.
        /// </summary>
        public bool IsInvalidFileName { get; private set; }
        /// <summary>
        /// Gets or sets if the filename does not matches anyone from the list.
        /// </summary>
        public bool IsFileMissing { get; private set; }
        #endregion

        public override object Clone()
        {
            return new FileOpenCmdValue(this);
        }
    }
}
