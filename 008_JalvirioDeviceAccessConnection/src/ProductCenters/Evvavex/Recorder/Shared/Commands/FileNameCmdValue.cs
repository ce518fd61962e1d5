using System.Collections.Generic;

using Jalvirio.DeviceAccess.Communication.PCW;
using System;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Result of the <see href="FileNameCmd">File name command.</see>
    /// </summary>
    internal class FileNameCmdValue : RecorderCmdValue
    {
        #region constructors
        /// <summary>
        /// Create a new FileNameCmdValue instance
        /// </summary>
        /// <param name="result">Result</param>
        public FileNameCmdValue(string result)
            : base(result)
        {
            this.Initialize();
        }

        private FileNameCmdValue(FileNameCmdValue orig)
            : base(orig)
        {
            this.FileInfo = orig.FileInfo;
            this.IsSDCardAvaiable = orig.IsSDCardAvaiable;
            this.IsSDCardNotLooked = orig.IsSDCardNotLooked;
            this.IsParamWrong = orig.IsParamWrong;
            this.ExistMore = orig.ExistMore;
        }
        #endregion

        #region local methods

        /// <summary>
        /// Initialize the instance
        /// </summary>
        private void Initialize()
        {
            List<String> infos = this.Value<List<String>>(typeof(FileNameDataKeys));
            for (int i = 0; i < infos.Count; i++)
            {
                switch (i)
                {
                    case (int)FileNameDataKeys.ReturnCode:
                        int returnCode;
                        if (!int.TryParse(infos[i], out returnCode))
                        {
                            this.Logger.Error("FileNameCmdValue.Initialize FileNameDataKeys.ReturnCode Unknown.");
                            IsValid = false;
                        }
                        ExistMore = true;
                        IsSDCardAvaiable = true;
                        switch (returnCode)
                        {
                            case (int)BinaryFileCommandValue.FileOk:
                                break;
                            case (int)BinaryFileCommandValue.ParamCount:
                                IsValid = false;
                                IsParamWrong = true;
                                break;
                            case (int)BinaryFileCommandValue.SDCardIsLocked:
                                IsValid = false;
                                IsSDCardNotLooked = true;
                                break;
                            case (int)BinaryFileCommandValue.FileNotExist:
                                ExistMore = false;
                                break;
                            case (int)BinaryFileCommandValue.SDCardNotAvailable:
                                IsSDCardAvaiable = false;
                                break;
                            default:
                                this.Logger.Error("FileNameCmdValue.Initialize Unknown FileNameDataKeys.ReturnCode.");
                                IsValid = false;
                                break;
                        }
                        break;
                    case (int)FileNameDataKeys.FileNameAndSize:
                        FileInfo = infos[i];
                        break;
                    default:
                        this.Logger.Error("FileNameCmdValue.Initialize Unknown FileNameDataKeys.");
                        IsValid = false;
                        break;
                }
            }
        }
        #endregion

        #region interface
        /// <summary>
        /// Gets or sets the file infos.
        /// </summary>
        /// <remarks>Some file name or some docu or more tokens, depend on type.</remarks>
        public String FileInfo
        { 
            get; 
            private set; 
        }

        /// <summary>
        /// Gets or sets if the SD is available on device.
        /// </summary>
        public bool IsSDCardAvaiable
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets or sets if the SD is not locked on device.
        /// </summary>
        public bool IsSDCardNotLooked
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets if the command parameter is wrong.
        /// </summary>
        public bool IsParamWrong
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets if the device found more files.
        /// </summary>
        public bool ExistMore
        {
            get;
            private set;
        }

        #endregion

        public override object Clone()
        {
            return new FileNameCmdValue(this);
        }
    }
}
