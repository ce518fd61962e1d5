/*
 * Defines the ACK command for the Memograph recorder and the value that parses its reply. AckCmd
 * fixes the DA or DK layout from the command type at construction. DoWork writes the single ACK
 * byte and passes the reply bytes to AckCmdValue. The value's Initialize returns early on an empty
 * reply; otherwise it reads return code, block number and data block by position. Any unexpected
 * entry or exception becomes a logged IsValid = false.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
    internal sealed class AckCmd : RecorderCmdBase
    {
        private const byte ACK = 0x06;
        
        public AckCmd(PCWCommunicationBase communication, Type cmdType)
            : base(communication)
        {
            // DaCmd selects DA; every other type, including null, selects DK.
            ReadOutKey = cmdType == typeof(DaCmd) ? ReadOutCmdKeys.DA : ReadOutCmdKeys.DK;
        }

        protected override Jalvirio.DeviceAccess.Connection.Shared.Commands.DeviceCmdValue DoWork()
        {
            var result = communication.WriteUnpackedBytesReadProtocol(new[] { ACK }, 1);
            return new AckCmdValue(result, ReadOutKey);
        }

        protected override Type ResultType { get { return typeof(AckCmdValue); } }

        public ReadOutCmdKeys ReadOutKey { get; private set; }
    }

    internal class AckCmdValue : RecorderBinaryCmdValue
    {
        public AckCmdValue(byte[] bytes, ReadOutCmdKeys readOutKey)
            : base(bytes)
        {
            Initialize(readOutKey);
        }

        private AckCmdValue(AckCmdValue orig)
            : base(orig)
        {
            Number = orig.Number;
            // Unlike the EcographC values, the clone gets its own copy of the Data bytes, so
            // changing one array does not affect the other.
            Data = orig.Data == null ? null : (Byte[])orig.Data.Clone();
            ExistMore = orig.ExistMore;
        }

        private void Initialize(ReadOutCmdKeys readOutKey)
        {
            try
            {
                // An empty or missing reply sets ExistMore true, IsValid false and Number -1, and
                // returns before any split is attempted.
                if (Result == null || Result.Length <= 0)
                {
                    ExistMore = true;
                    IsValid = false;
                    Number = -1;
                    return;
                }

                // Only DA picks the DaCmdDataKey split. The case labels below use DaCmdDataKey
                // values for either layout.
                List<byte[]> result = readOutKey == ReadOutCmdKeys.DA ? Value<List<byte[]>>(typeof (DaCmdDataKey)) : Value<List<byte[]>>(typeof(DkCmdDataKey));

                for (int i = 0; i < result.Count; i++)
                {
                    // Empty or null entries are logged and skipped without changing IsValid.
                    if (result[i] == null || result[i].Length <= 0)
                    {
                        Logger.Error(String.Format("DaCmdValue.Initialize entry (i={0}) empty or null.", i));
                        continue;
                    }

                    String value;
                    short number;

                    switch (i)
                    {
                        case (int) DaCmdDataKey.ReturnCode:
                            // Here break leaves the inner switch and then the outer one, which has
                            // the same effect as continue: the loop moves to the next entry.
                            // ExistMore ends true only for "D".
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
                                    Logger.Error("DaCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                                    IsValid = false;
                                    break;
                            }
                            break;

                        case (int) DaCmdDataKey.Number:
                            // The Int16 range applies. "-5" parses, while "40000" fails and leaves
                            // Number unchanged, without touching IsValid.
                            if (!Int16.TryParse(System.Text.Encoding.Default.GetString(result[i]), out number)) continue;
                            Number = number;
                            break;

                        case (int) DaCmdDataKey.Data:
                            Data = result[i];
                            if (Data == null)
                                IsValid = false;
                            break;

                        // Positions beyond the data block are logged and invalidate the value.
                        default:
                            Logger.Error("DaCmdValue.Initialize Unknown Value.");
                            IsValid = false;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from the split or the decoding are logged and make the value invalid;
                // properties already set keep their values.
                Logger.Error("DaCmdValue.Initialize General Error. " + e);
                IsValid = false;
            }
        }

        public Int16 Number { get; set; }

        public Byte[] Data { get; set; }

        public Boolean ExistMore { get; set; }

        public override object Clone()
        {
            return new AckCmdValue(this);
        }
    }
}
