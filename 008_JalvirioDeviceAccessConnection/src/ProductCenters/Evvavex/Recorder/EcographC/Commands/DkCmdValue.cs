/*
 * Parses the reply to a DK read-out command from a byte split into return code, block number and
 * data block, by position in the same way as the DA value. Initialize runs from the constructor
 * and resets PCIdAlreadyInUse. It then fills ExistMore, Number and Data, and marks problems by
 * logging and clearing IsValid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal class DkCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue
    {
        #region Construction
        public DkCmdValue(byte[] result): base(result)
        {
            Initialize();
        }

        private DkCmdValue(DkCmdValue orig) : base(orig)
        {
            Number = orig.Number;
            Data = orig.Data;
            BlockNotExists = orig.BlockNotExists;
            ExistMore = orig.ExistMore;
        }
        #endregion
        
        #region Initialization
        private void Initialize()
        {
            PCIdAlreadyInUse = false;
            // There is no guard for empty entries and no try/catch here. An exception from Value
            // or from decoding an entry therefore leaves the constructor.
            List<byte[]> result = Value<List<byte[]>>(typeof (DkCmdDataKey));
            for (int i = 0; i < result.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        // ExistMore ends true only when the code is "D". "F" leaves it false, and
                        // any other text is logged and marks the value invalid.
                        ExistMore = false;
                        var returnCode = Encoding.Default.GetString(result[i]);
                        switch (returnCode)
                        {
                            case "F":
                                {
                                    continue;
                                }
                            case "D":
                                {                                    
                                    ExistMore = true;
                                    continue;
                                }
                        }                        
                        Logger.Error("DkCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                        IsValid = false;                        
                        break;
                    case 1:
                        // As with DA, the number must parse as ushort. "70000" or "-1" leave
                        // Number unchanged without affecting IsValid.
                        ushort number;
                        if (ushort.TryParse(Encoding.Default.GetString(result[i]), out number))
                        {
                            Number = number;
                        }                        
                        continue;
                    case 2:
                        Data = result[i];
                        if (Data == null)
                        {
                            IsValid = false;
                        }
                        continue;
                    // Entries past the third are logged and invalidate the result.
                    default:
                        Logger.Error("DkCmdValue.Initialize Unknown Value.");
                        IsValid = false;
                        break;
                }
            }
        }
        #endregion

        #region IDM Methods
        public ushort Number { get; set; }
        public byte[] Data { get; set; }
        public bool ExistMore { get; set; }
        public bool PCIdAlreadyInUse { get; set; }
        /// <summary>
        /// Initialize never sets BlockNotExists. It stays false unless a caller assigns it, and
        /// Clone carries it over.
        /// </summary>
        public bool BlockNotExists { get; set; }
        #endregion
                
        #region ICloneable Methods
        /// <summary>
        /// The clone shares the same Data array by reference.
        /// </summary>
        public override object Clone()
        {
            return new DkCmdValue(this);
        }
        #endregion
    }    
}
