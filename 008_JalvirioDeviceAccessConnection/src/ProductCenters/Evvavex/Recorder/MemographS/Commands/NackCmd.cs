/*
 * Builds and parses the reply to a NAK byte sent to a Memograph S during read-out. NackCmd writes
 * the single NAK byte and hands the reply to NackCmdValue, together with a key naming the command
 * whose answer is being rejected. NackCmdValue reads the reply with the DA or the DK data-key
 * layout, depending on that key. It fills the same three fields as those replies: a D/F end flag,
 * a block number and the payload. A failed write still yields a value object, marked invalid,
 * rather than an exception.
 */
using System.Text;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands
{
    internal sealed class NackCmd : RecorderCmdBase
    {
        /// <summary>
        /// The ASCII NAK control character; this one byte is the entire payload DoWork writes.
        /// </summary>
        private const byte NACK = 0x15;

        public NackCmd(PCWCommunicationBase communication, System.Type cmdType)
            : base(communication)
        {
            // Only DaCmd selects the DA layout; any other type, null included, selects DK.
            ReadOutKey = (cmdType == typeof(DaCmd)) ? ReadOutCmdKeys.DA : ReadOutCmdKeys.DK;
        }

        protected override DeviceCmdValue DoWork()
        {
            try
            {
                // The reply is handed to NackCmdValue without any check here; an empty or null
                // reply is handled in its Initialize.
                byte[] result = communication.WriteUnpackedBytesReadProtocol(new[] { NACK }, 1);

                return new NackCmdValue(result, ReadOutKey);
            }
            catch (System.Exception)
            {
                // Any exception from the write or read becomes a null reply, so the caller always
                // gets a NackCmdValue and learns of the failure through IsValid.
                return new NackCmdValue(null, ReadOutKey);
            }
        }

        protected override System.Type ResultType
        {
            get { return typeof(NackCmdValue); }
        }

        public ReadOutCmdKeys ReadOutKey { get; private set; }
    }

    internal class NackCmdValue : RecorderBinaryCmdValue
    {
        public NackCmdValue(byte[] bytes, ReadOutCmdKeys readOutKey)
            : base(bytes)
        {
            Initialize(readOutKey);
        }

        private NackCmdValue(NackCmdValue orig)
            : base(orig)
        {
            Number = orig.Number;
            Data = orig.Data;
            ExistMore = orig.ExistMore;
        }

        #region private methods

        private void Initialize(ReadOutCmdKeys readOutKey)
        {
            try
            {
                // No reply bytes: the value is marked invalid, Number is set to -1 and ExistMore
                // is left true.
                if (Result==null ||Result.Length <= 0)
                {
                    ExistMore = true;
                    IsValid = false;
                    Number = -1;
                    return;
                }

                // The reply is split into frames with the data-key layout of the command the NAK
                // answers.
                var result = (readOutKey == ReadOutCmdKeys.DA) ? Value<System.Collections.Generic.List<byte[]>>(typeof(DaCmdDataKey))
                                                                      : Value<System.Collections.Generic.List<byte[]>>(typeof(DkCmdDataKey));

                for (var i = 0; i < result.Count; i++)
                {
                    // An empty or null frame is logged and skipped, so the properties for that
                    // position keep their earlier values.
                    if (result[i] == null || result[i].Length <= 0)
                    {
                        Logger.Error(string.Format("NackCmdValue.Initialize entry (i={0}) empty or null." ,i));
                        continue;
                    }

                    switch (i)
                    {
                        case 0: //'D' or 'F':  
                            ExistMore = false;
                            var s = Encoding.Default.GetString(result[i]);
                            switch (s)
                            {
                                case "F":
                                    break;
                                case "D":
                                    ExistMore = true;
                                    break;
                                default:
                                    Logger.Error("NackCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                                    IsValid = false;
                                    break;
                            }
                            break;
                        case 1: //Block-Nr
                            short outNr;
                            // A block number that does not parse as a short leaves Number
                            // unchanged and does not mark the value invalid.
                            if (!short.TryParse(Encoding.Default.GetString(result[i]), out outNr)) continue;

                            Number = outNr;
                            break;
                        case 2: //Data
                            Data = result[i];
                            if (Data == null)
                                IsValid = false;
                            break;
                        default:
                            Logger.Error("NackCmdValue.Initialize Unknown Value.");
                            IsValid = false;
                            break;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception while splitting or parsing the reply, such as a null frame list,
                // only marks the value invalid; the constructor does not throw.
                Logger.Error("DaCmdValue.Initialize General Error. " + e);
                IsValid = false;
            }
        }

        #endregion

        #region override methods

        /// <summary>
        /// Signed, unlike the DA and DK values, so that -1 can stand for a missing reply.
        /// </summary>
        public short Number { get; set; }

        public byte[] Data { get; set; }

        public bool ExistMore { get; set; }
        

        /// <summary>
        /// The copy constructor assigns Data by reference, so the clone and the original share one
        /// payload array.
        /// </summary>
        public override object Clone()
        {
            return new NackCmdValue(this);
        }

        #endregion
    }
}
