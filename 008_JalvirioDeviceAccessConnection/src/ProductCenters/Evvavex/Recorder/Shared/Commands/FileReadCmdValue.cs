/*
 * Decodes the binary reply to a file read request into a status, a block number and the data
 * block. The constructor passes raw bytes to the base class. Initialize takes a list of byte
 * arrays keyed by FileReadDataKeys and handles the entries by position. The return code and block
 * number are decoded as text and parsed as integers, while the data entry is kept as bytes.
 * ExistMore tells the caller whether the device reports another block, and Clone deep-copies Data
 * so the copy and the original do not share a buffer.
 */
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using System.Collections.Generic;
using System.Text; 
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
    /// <summary>
    /// Result of the <see href="RecorderBinaryCmd">File read command.</see>
    /// </summary>
    internal class FileReadCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue
    {
        #region constructors
        /// <summary>
        /// Create a new FileReadCmdValue instance
        /// </summary>
        /// <param name="result">Result</param>
        public FileReadCmdValue(byte[] result)
            : base(result)
        {
            this.Initialize();
        }

        private FileReadCmdValue(FileReadCmdValue orig)
            : base(orig)
        {
            this.ExistMore = orig.ExistMore;
            this.BlockNr = orig.BlockNr;
            // Data is cloned so the copy owns its own buffer; a null Data stays null.
            this.Data = orig.Data == null ? null : (byte[])orig.Data.Clone();
            this.IsSDCardNotLooked = orig.IsSDCardNotLooked;
            this.IsWrongParamCount = orig.IsWrongParamCount;
            this.IsSDCardAvailable = orig.IsSDCardAvailable;
            this.PCIdAlreadyInUse = orig.PCIdAlreadyInUse;
        }
        #endregion  

        #region local methods

        /// <summary>
        /// Initialize the instance
        /// </summary>
        private void Initialize()
        {
            // A missing or empty list yields an empty Data array and returns early. Every flag
            // stays at its default, and IsValid is left unchanged.
            List<byte[]> infos = this.Value<List<byte[]>>(typeof(FileReadDataKeys));
            if (infos == null || infos.Count <= 0)
            {
                Data = new byte[0];
                return;
            }
            for (int i = 0; i < infos.Count; i++)
            {
                switch (i)
                {
                    case (int)FileReadDataKeys.ReturnCode:
                        // The status flags are reset to their no-error state before parsing, so
                        // they keep those values even when the return code text is not a number.
                        PCIdAlreadyInUse = false;
                        IsSDCardAvailable = true;
                        IsSDCardNotLooked = IsWrongParamCount = false;
                        int returnCode;
                        if (!int.TryParse(Encoding.Default.GetString(infos[i]), out returnCode))
                        {
                            // A non-numeric return code skips the status switch, so ExistMore is
                            // not set and IsValid is not cleared.
                            continue;
                        }
                        switch (returnCode)
                        {
                            // FileOk ends the transfer with ExistMore false, while FileAlreadyOpen
                            // sets ExistMore true to signal that more blocks follow. Neither code
                            // changes IsValid.
                            case (int)BinaryFileCommandValue.FileOk:
                                ExistMore = false;
                                break;
                            case (int)BinaryFileCommandValue.FileAlreadyOpen:
                                ExistMore = true;
                                break;
                            case (int)BinaryFileCommandValue.ParamCount:
                                IsValid = false;
                                IsWrongParamCount = true;
                                this.Logger.Error("FileCloseCmdValue.Initialize Invalid Param Count..");
                                break;
                            case (int)BinaryFileCommandValue.SDCardIsLocked:
                                IsValid = false;
                                IsSDCardNotLooked = true;
                                this.Logger.Error("FileCloseCmdValue.Initialize SD Card Not Locked.");
                                break;
                            case (int)BinaryFileCommandValue.SDCardNotAvailable:
                                IsValid = false;
                                IsSDCardAvailable = false;
                                this.Logger.Error("FileCloseCmdValue.Initialize SD Card Not Available.");
                                break;
                            // Any other code clears IsValid, but all the status flags stay in
                            // their no-error state.
                            default:
                                this.Logger.Error("FileCloseCmdValue.Initialize Unknown FileNameDataKeys.ReturnCode.");
                                IsValid = false;
                                break;
                        }
                        break;
                    case (int)FileReadDataKeys.BlockNr:
                        int blockNr = 0;
                        // A non-numeric block number marks the value invalid and leaves BlockNr at
                        // its default of 0.
                        if (!int.TryParse(Encoding.Default.GetString(infos[i]), out blockNr))
                        {
                            IsValid = false;
                            continue;
                        }
                        this.BlockNr = blockNr;
                        break;
                    case (int)FileReadDataKeys.Data:
                        if (infos.Count > 0)
                        {
                            // The array is stored by reference, not copied; only Clone makes an
                            // independent buffer.
                            this.Data = infos[i];
                        }
                        else
                        {
                            IsValid = false;
                        }
                        break;
                    default:
                        this.Logger.Error("FileReadCmdValue.Initialize Unknown FileReadDataKeys.");
                        IsValid = false;
                        break;
                }
            }
        }
        #endregion

        #region interface
        /// <summary>
        /// The setter is public, so code outside this class can overwrite the value that Initialize
        /// derived from the return code.
        /// </summary>
        public bool ExistMore { get; set; }
        /// <summary>
        /// Gets the data block id.
        /// </summary>
        /// <remarks>
        /// Specifies the ascending data block number (0...9). Incremented once 
        /// after each read command. Increases up to 9, then will be reset to 0.
        /// </remarks>
        public int BlockNr
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the read out data.
        /// </summary>
        public byte[] Data { get; set; }

        public bool IsSDCardNotLooked
        {
            get;
            private set;
        }
        public bool IsWrongParamCount
        {
            get;
            private set;
        }
        public bool IsSDCardAvailable
        {
            get;
            private set;
        }
        /// <summary>
        /// Initialize only ever sets this to false, so any true value has to come through the
        /// public setter.
        /// </summary>
        public bool PCIdAlreadyInUse
        {
            get;
            set;
        }

        public override object Clone()
        {
            return new FileReadCmdValue(this);
        }
        #endregion

    }
}
