/*
 * Parses the reply to the file version request into a version number and an SD card readiness
 * flag. Initialize reads the reply as strings keyed by FileVersionDataKeys, handling the return
 * code and the version by position. IsVersionValid then judges the parsed Version against a fixed
 * minimum. Clone copies both values through the private copy constructor.
 */
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using System.Collections.Generic;
using System;
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Result of the <see href="FileVersionCmd">File version command.</see>
    /// </summary>
    internal class FileVersionCmdValue : RecorderCmdValue
    {
        #region constructors
        /// <summary>
        /// Create a new FileVersionCmdValue instance
        /// </summary>
        /// <param name="result">Result</param>
        public FileVersionCmdValue(string result)
            : base(result)
        {
            this.Initialize();
        }

        /// <summary>
        /// Used by Clone; it copies Version and the card flag after passing orig to the base copy
        /// constructor.
        /// </summary>
        private FileVersionCmdValue(FileVersionCmdValue orig)
            : base(orig)
        {
            this.Version = orig.Version;
            this.IsSDCardAvailableAndReady = orig.IsSDCardAvailableAndReady;
        }
        #endregion

        #region local methods

        /// <summary>
        /// Initialize the instance
        /// </summary>
        private void Initialize()
        {
            List<String> infos = this.Value<List<String>>(typeof(FileVersionDataKeys));
            // An empty or missing reply marks the value invalid before anything is parsed. Version
            // then stays 0.
            if (infos == null || infos.Count <= 0)
            {
                IsValid = false;
                return;
            }
            for (int i = 0; i < infos.Count; i++)
            {
                int result;
                switch (i)
                {
                    case (int)FileVersionDataKeys.ReturnCode:
                        // The return code and the version are read with int.Parse, so a
                        // non-numeric entry throws out of the constructor rather than clearing
                        // IsValid.
                        result = int.Parse(infos[i]);
                        switch (result)
                        {
                            case (int)BinaryFileCommandValue.FileOk:
                                IsSDCardAvailableAndReady = true;
                                break;
                            // An unavailable card clears the flag but leaves IsValid unchanged.
                            // Any other unknown code clears both the flag and IsValid.
                            case (int)BinaryFileCommandValue.SDCardNotAvailable:
                                IsSDCardAvailableAndReady = false;
                                break;
                            default:
                                IsSDCardAvailableAndReady = false;
                                this.Logger.Error("FileNameCmdValue.Initialize Unknown Value == 0.");
                                IsValid = false;
                                break;

                        }
                        break;
                    case (int)FileVersionDataKeys.FileVersion:
                        Version = int.Parse(infos[i]);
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

        public bool IsVersionValid
        {
            get
            {
                // True from version 2 upward: a Version of 1 gives false, and 2 or 3 gives true.
                // When no FileVersion entry was present, Version stays 0 and this is false.
                return Version >= 0x02;
            }
        }

        public int Version { get; private set; }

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
            return new FileVersionCmdValue(this);
        }
    }
}
