/*
 * Reads the reply to the file lock request and reports whether the SD card is available and ready.
 * Initialize gets the reply as strings keyed by FileLockDataKeys and handles only the return code
 * position, comparing it with BinaryFileCommandValue. Clone copies the single flag through the
 * private copy constructor.
 */
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using System.Collections.Generic;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Result of the <see href="FileLockCmd">File lock command.</see>
    /// </summary>
    internal class FileLockCmdValue : RecorderCmdValue
    {
        #region constructors
        /// <summary>
        /// Create a new FileLockCmdValue instance
        /// </summary>
        /// <param name="result">Result</param>
        public FileLockCmdValue(string result)
            : base(result)
        {
            this.Initialize();
        }

        /// <summary>
        /// Used by Clone; it copies the flag after passing orig to the base copy constructor.
        /// </summary>
        private FileLockCmdValue(FileLockCmdValue orig)
            : base(orig)
        {
            this.IsSDCardAvailableAndReady = orig.IsSDCardAvailableAndReady;
        }
        #endregion

        #region local methods

        /// <summary>
        /// Initialize the instance
        /// </summary>
        private void Initialize()
        {
            // Entries are matched by position against the FileLockDataKeys values. An index with
            // no matching key is logged and marks the value invalid.
            List<String> infos = this.Value<List<String>>(typeof(FileLockDataKeys));
            for (int i = 0; i < infos.Count; i++)
            {
                // result is declared anew for each entry. After a failed TryParse it holds 0, and
                // the inner switch still runs on that 0.
                int result;
                switch (i)
                {
                    case (int)FileLockDataKeys.ReturnCode:
                        if (!int.TryParse(infos[i], out result))
                        {
                            this.Logger.Error("FileLockCmdValue.Initialize FileLockDataKeys.ReturnCode Unknown.");
                            IsValid = false;
                        }
                        // The flag defaults to ready, so only the SDCardNotAvailable code turns it
                        // off.
                        IsSDCardAvailableAndReady = true;
                        switch (result)
                        {
                            case (int)BinaryFileCommandValue.FileOk:
                                break;
                            // An unavailable card only clears the flag. Unlike an unknown code, it
                            // is not logged and leaves IsValid as it was.
                            case (int)BinaryFileCommandValue.SDCardNotAvailable:
                                IsSDCardAvailableAndReady = false;
                                break;
                            default:
                                this.Logger.Error("FileLockCmdValue.Initialize Unknown FileLockDataKeys.ReturnCode.");
                                IsValid = false;
                                break;

                        }
                        break;
                    default:
                        this.Logger.Error("FileNameCmdValue.Initialize Unknown FileLockDataKeys.");
                        IsValid = false;
                        break;
                }
            }
        }
        #endregion

        #region interface

        /// <summary>
        /// Gets if the SD is available on device.
        /// </summary>
        public bool IsSDCardAvailableAndReady
        {
            get;
            private set;
        }
        #endregion

        public override object Clone()
        {
            return new FileLockCmdValue(this);
        }
    }
}
