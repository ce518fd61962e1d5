/*
 * Parses the recorder's reply to an ACK into a return code, a block number and a data block, using
 * the DA or DK entry split from the protocol adapter. Initialize runs once from the constructor
 * and walks the entries by position. It sets ExistMore, Number and Data, and clears IsValid on
 * anything unexpected instead of throwing. Clone goes through the private copy constructor.
 */
using System.Collections.Generic;
using System.Text;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal class AckCmdValue : RecorderBinaryCmdValue
    {
        #region Construction
        public AckCmdValue(byte[] bytes, ReadOutCmdKeys readOutKey)
            : base(bytes)
        {
            Initialize(readOutKey);
        }

        private AckCmdValue(AckCmdValue orig)
            : base(orig)
        {
            Number = orig.Number;
            Data = orig.Data;
            ExistMore = orig.ExistMore;
        }
        #endregion

        #region Initialization
        private void Initialize(ReadOutCmdKeys readOutKey)
        {
            try
            {
                // An empty or missing reply leaves nothing to parse. ExistMore is set true,
                // IsValid is cleared and Number becomes -1 instead of staying 0.
                if (Result == null || Result.Length <= 0)
                {
                    ExistMore = true;
                    IsValid = false;
                    Number = -1;
                }
                else
                {
                    // Only ReadOutCmdKeys.DA uses the DA entry split; every other key uses DK.
                    List<byte[]> result = readOutKey == ReadOutCmdKeys.DA
                        ? Value<List<byte[]>>(typeof(DaCmdDataKey))
                        : Value<List<byte[]>>(typeof(DkCmdDataKey));
                    for (int i = 0; i < result.Count; i++)
                    {
                        // Empty or null entries are logged and skipped without touching IsValid,
                        // so the matching property keeps its earlier value.
                        if (result[i] == null || result[i].Length <= 0)
                        {
                            Logger.Error(string.Format("DaCmdValue.Initialize entry (i={0}) empty or null.", i));
                            continue;
                        }

                        switch (i)
                        {
                            case 0:
                                // ExistMore is cleared first and set again only for "D", so "F"
                                // leaves it false. Any other text, such as "X", drops out of the
                                // inner switch to the error lines below. Each continue jumps to
                                // the next entry of the for loop, not just out of the switch.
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
                                Logger.Error("DaCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                                IsValid = false;
                                break;
                            case 1:
                                int number;
                                // Text that int.TryParse rejects, such as "12a", leaves Number
                                // unchanged (0 on a new value) without affecting IsValid.
                                if (int.TryParse(Encoding.Default.GetString(result[i]), out number))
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
                            // A reply with more than three entries is logged and marked invalid,
                            // but the loop still visits the rest.
                            default:
                                Logger.Error("DaCmdValue.Initialize Unknown Value.");
                                IsValid = false;
                                break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the split or the decoding is logged and becomes IsValid =
                // false. Properties set before it keep their values.
                Logger.Error("DaCmdValue.Initialize General Error. " + ex);
                IsValid = false;
            }
        }
        #endregion

        #region IDM Methods
        public int Number { get; set; }
        public byte[] Data { get; set; }
        public bool ExistMore { get; set; }
        #endregion

        #region ICloneable Methods
        /// <summary>
        /// The clone receives the same Data array reference, not a copy of the bytes.
        /// </summary>
        public override object Clone()
        {            
            return new AckCmdValue(this);
        }
        #endregion
    }
}
