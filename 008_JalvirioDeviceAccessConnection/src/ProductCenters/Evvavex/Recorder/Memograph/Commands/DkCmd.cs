/*
 * Defines the DK read-out command and the parser for its binary reply, which returns one numbered
 * block of data at a time. DkCmd only supplies the command text and the reply type, and leaves
 * sending and receiving to RecorderBinaryCmdBase. DkCmdValue splits the reply by the DkCmdDataKey
 * layout and sets ExistMore, Number and Data by entry position. It clears IsValid on an unknown
 * return code, a null block or extra entries.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
    internal sealed class DkCmd : RecorderBinaryCmdBase, IReadOutCmd
    {
        public DkCmd(PCWCommunicationBase communication)
            : base(communication) { }

        protected override Type ResultType { get { return typeof(DkCmdValue); } }

        /// <summary>
        /// The client id enum is appended as its integer value; for example, a value of 1 gives
        /// "DK1".
        /// </summary>
        protected override String Cmd { get { return "DK" + ((int)ClientId); } }

        public DeviceClientIds ClientId { get; set; }
        
        public ReadOutData Typ { get; set; }

        public UInt16 BufferSize { get; set; } 
    }

    internal class DkCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue
    {
        public DkCmdValue(byte[] result)
            : base(result)
        {
            Initialize();
        }

        private DkCmdValue(DkCmdValue orig)
            : base(orig)
        {
            Number = orig.Number;
            Data = orig.Data;
            BlockNotExists = orig.BlockNotExists;
            ExistMore = orig.ExistMore;
        }

        private void Initialize()
        {
            PCIdAlreadyInUse = false;
            // Entries are not checked for null or empty, and nothing is caught here. A null return
            // code or block number entry therefore makes Encoding.GetString throw out of the
            // constructor.
            List<byte[]> result = Value<List<byte[]>>(typeof(DkCmdDataKey));

            for (int i = 0; i < result.Count; i++)
            {
                String value;
                UInt16 number;

                switch (i)
                {
                    case (int)DkCmdDataKey.ReturnCode:
                        // ExistMore is cleared before matching, so "F" leaves it false and only
                        // "D" sets it. Any other code logs an error and marks the reply invalid.
                        ExistMore = false;
                        value = System.Text.Encoding.Default.GetString(result[i]);
                        switch (value)
                        {
                            case "F":
                                break;
                            case "D":
                                ExistMore = true;
                                break;
                            default:
                                Logger.Error("DkCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                                IsValid = false;
                                break;
                        }
                        break;

                    case (int)DkCmdDataKey.BlockNr:
                        // A block number that is not a UInt16 decimal is skipped silently, which
                        // leaves Number at 0 and IsValid untouched.
                        if (!UInt16.TryParse(System.Text.Encoding.Default.GetString(result[i]), out number)) continue;
                        Number = number;
                        break;

                    case (int)DkCmdDataKey.BlockValue:
                        // The block bytes are kept as the list returned them, not copied.
                        Data = result[i];
                        if (Data == null)
                            IsValid = false;
                        break;

                    // Entries past the known positions mark the reply invalid.
                    default:
                        Logger.Error("DkCmdValue.Initialize Unknown Value.");
                        IsValid = false;
                        break;
                }
            }
        }

        public UInt16 Number { get; set; }

        public Byte[] Data { get; set; }

        public Boolean ExistMore { get; set; }

        public Boolean PCIdAlreadyInUse { get; set; }
        
        public Boolean BlockNotExists { get; set; }

        public override object Clone()
        {
            return new DkCmdValue(this);
        }
    }
}
