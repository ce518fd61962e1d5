/*
 * Turns the reply to the file close request into IsValid plus four SD card and file flags. The
 * constructor passes the reply text to the base class, and Initialize reads it as a list of
 * strings keyed by FileCloseDataKeys. Only the return code position is handled. The return code is
 * matched against BinaryFileCommandValue: the flags first take their no-error values, then each
 * failing code flips its one flag, logs and clears IsValid. Clone reuses the parsed flags through
 * the private copy constructor.
 */
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using System;
using System.Collections.Generic;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Result of the <see href="FileCloseCmd">File close command.</see>
    /// </summary>
    internal class FileCloseCmdValue : RecorderCmdValue
    {
        #region constructors
        /// <summary>
        /// Create a new FileCloseCmdValue instance
        /// </summary>
        /// <param name="result">Result</param>
        public FileCloseCmdValue(string result)
            : base(result)
        {
            this.Initialize();
        }

        /// <summary>
        /// Used by Clone; it copies the four flags after passing orig to the base copy constructor.
        /// </summary>
        private FileCloseCmdValue(FileCloseCmdValue orig)
            : base(orig)
        {
            this.IsSDCardAvaiable = orig.IsSDCardAvaiable;
            this.IsSDCardNotLooked = orig.IsSDCardNotLooked;
            this.IsParameterCountValid = orig.IsParameterCountValid;
            this.IsFileReadable = orig.IsFileReadable;
        }
        #endregion

        #region local methods

        /// <summary>
        /// Initialize the instance
        /// </summary>
        private void Initialize()
        {
            // Entries are told apart by their position in the list. Any index other than the
            // return code key is logged and marks the value invalid.
            List<String> infos = this.Value<List<String>>(typeof(FileCloseDataKeys));
            for (int i = 0; i < infos.Count; i++)
            {
                switch (i)
                {
                    case (int)FileCloseDataKeys.ReturnCode:
                        int returnCode;
                        // After a failed TryParse, returnCode holds 0, so the inner switch below
                        // still runs on that 0.
                        if (!int.TryParse(infos[i], out returnCode))
                        {
                            this.Logger.Error("FileCloseCmdValue.Initialize FileNameDataKeys.ReturnCode Unknown.");
                            IsValid = false;
                        }
                        // The flags are reset to their no-error state here, so each case below has
                        // to change only the flag that belongs to its own code.
                        IsSDCardAvaiable = true;
                        IsParameterCountValid = true;
                        IsFileReadable = true;
                        IsSDCardNotLooked = false;
                        switch (returnCode)
                        {
                            case (int)BinaryFileCommandValue.FileOk:
                                break;
                            case (int)BinaryFileCommandValue.ParamCount:
                                IsValid = false;
                                IsParameterCountValid = false;
                                this.Logger.Error("FileCloseCmdValue.Initialize Invalid File Name..");
                                break;
                            case (int)BinaryFileCommandValue.SDCardIsLocked:
                                IsValid = false;
                                IsSDCardNotLooked = true;
                                this.Logger.Error("FileCloseCmdValue.Initialize SD Card Not Locked.");
                                break;
                            case (int)BinaryFileCommandValue.FileNotReadable:
                                IsValid = false;
                                IsFileReadable = false;
                                this.Logger.Error("FileCloseCmdValue.Initialize File Not Readable.");
                                break;
                            case (int)BinaryFileCommandValue.SDCardNotAvailable:
                                IsValid = false;
                                IsSDCardAvaiable = false;
                                this.Logger.Error("FileCloseCmdValue.Initialize SD Card Not Available.");
                                break;
                            // A code outside the handled set leaves all four flags in their
                            // no-error state, and only IsValid reports the problem.
                            default:
                                this.Logger.Error("FileCloseCmdValue.Initialize Unknown FileNameDataKeys.ReturnCode.");
                                IsValid = false;
                                break;
                        }
                        break;
                    default:
                        this.Logger.Error("FileCloseCmdValue.Initialize Unknown FileNameDataKeys.");
                        IsValid = false;
                        break;
                }
            }
        }
        #endregion

        #region interface
        public bool IsSDCardAvaiable { get; private set; }
        public bool IsSDCardNotLooked { get; private set; }
        public bool IsParameterCountValid { get; private set; }
        public bool IsFileReadable { get; private set; }
        #endregion

        public override object Clone()
        {
            return new FileCloseCmdValue(this);
        }
    }
}
