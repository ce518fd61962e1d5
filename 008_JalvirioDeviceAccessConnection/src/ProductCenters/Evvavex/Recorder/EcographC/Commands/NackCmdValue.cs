/*
 * Parses the recorder's reply to a NACK into return code, block number and data block, using the
 * DA or DK entry split chosen by the caller. Initialize runs once from the constructor. An empty
 * reply short-circuits to an invalid result. Otherwise entries are assigned by position, anything
 * unexpected is logged and clears IsValid, and exceptions are caught. Clone copies the three
 * properties.
 */
#region Using Directives

using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using System;
using System.Collections.Generic;
using System.Text;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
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

        /// <summary>
        /// Holds -1 after an empty reply. Otherwise it holds the parsed block number, or 0 if none
        /// parsed.
        /// </summary>
        public short Number { get; set; }
        public byte[] Data { get; set; }
        public bool ExistMore { get; set; }

        private void Initialize(ReadOutCmdKeys readOutKey)
        {
            try
            {
                if (Result == null || Result.Length <= 0)
                {
                    ExistMore = true;
                    IsValid = false;
                    Number = -1;
                    return;
                }

                // Only ReadOutCmdKeys.DA selects the DA split. The switch below matches positions
                // through DaCmdDataKey values in either case.
                var values = readOutKey == ReadOutCmdKeys.DA ? Value<List<byte[]>>(typeof(DaCmdDataKey)) : Value<List<byte[]>>(typeof(DkCmdDataKey));

                for (int i = 0; i < values.Count; i++)
                {
                    if (values[i] == null || values[i].Length <= 0)
                    {
                        Logger.Error($"NackCmdValue.Initialize entry (i={i}) empty or null.");
                        continue;
                    }

                    switch (i)
                    {
                        case (int)DaCmdDataKey.ReturnCode:
                        {
                            // ExistMore is cleared and set again only for "D". Unknown codes are
                            // logged and clear IsValid, then the loop moves on.
                            ExistMore = false;
                            var code = Encoding.Default.GetString(values[i]);
                            switch (code)
                            {
                                case "F":
                                    continue;
                                case "D":
                                    ExistMore = true;
                                    continue;
                            }

                            Logger.Error("NackCmdValue.Initialize Unknown DaCmdDataKey.ReturnCode.");
                            IsValid = false;
                            continue;
                        }

                        case (int)DaCmdDataKey.Number:
                        {
                            // The Int16 range applies. "-5" parses, while "40000" fails and leaves
                            // Number unchanged, with IsValid untouched.
                            if (!Int16.TryParse(Encoding.Default.GetString(values[i]), out var nr))
                                continue;
                            Number = nr;
                            continue;
                        }

                        case (int)DaCmdDataKey.Data:
                        {
                            Data = values[i];
                            if (Data == null)
                                IsValid = false;
                            continue;
                        }

                        // Positions beyond the known keys are logged and invalidate the value.
                        default:
                            Logger.Error("NackCmdValue.Initialize Unknown Value.");
                            IsValid = false;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reduce the result to IsValid = false, keeping whatever
                // properties were already set.
                Logger.Error("DaCmdValue.Initialize General Error. " + ex);
                IsValid = false;
            }
        }

        /// <summary>
        /// The clone shares the same Data array by reference.
        /// </summary>
        public override object Clone()
        {
            return new NackCmdValue(this);
        }
    }
}
