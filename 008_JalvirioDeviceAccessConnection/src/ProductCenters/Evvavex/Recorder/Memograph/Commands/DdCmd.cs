/*
 * Sends a DD request that carries a numeric client id, and defines the text reply type that checks
 * its return code. DdCmd.DoWork only writes the command string and returns null, so it neither
 * waits for nor parses a reply itself. DdCmdValue reads a reply as a list of strings in the
 * DdCmdDataKey layout. It clears IsValid on any nonzero return code and on any entry after the
 * return code.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
    internal sealed class DdCmd : RecorderCmdBase
    {
        public DdCmd(PCWCommunicationBase communication)
            : base(communication) { }

        protected override Jalvirio.DeviceAccess.Connection.Shared.Commands.DeviceCmdValue DoWork()
        {
            // No read follows the write, and the null result means callers get no DdCmdValue from
            // this command.
            communication.Write(Cmd);
            return null;
        }

        protected override Type ResultType { get { return typeof(DdCmdValue); } }

        /// <summary>
        /// The enum is appended as its integer value, so a client id whose value is 2 gives the
        /// string "DD2".
        /// </summary>
        protected override String Cmd { get { return "DD" + ((int)ClientId); } }

        public DeviceClientIds ClientId { get; set; }
    }

    internal class DdCmdValue : RecorderCmdValue
    {
        public DdCmdValue(String result)
            : base(result)
        {
            Initialize();
        }

        private DdCmdValue(DdCmdValue orig)
            : base(orig) { }

        private void Initialize()
        {
            List<string> resultSet = Value<List<string>>(typeof(DdCmdDataKey));

            for (int i = 0; i < resultSet.Count; i++)
            {
                Int32 value;
                switch (i)
                {
                    // A return code of 0, or one that is not an integer, passes. Every other
                    // number falls to the default branch and marks the value invalid.
                    case (int)DdCmdDataKey.ReturnCode:
                        if (!Int32.TryParse(resultSet[i], out value)) continue;
                        if (value == 0) continue;

                        switch (value)
                        {
                            default:
                                Logger.Error("DdCmdValue.Initialize Unknown DdCmdDataKey.ReturnCode.");
                                IsValid = false;
                                break;
                        }
                        break;

                    // Any entry beyond the return code position marks the reply invalid.
                    default:
                        Logger.Error("DdCmdValue.Initialize Unknown Value.");
                        IsValid = false;
                        break;
                }
            }
        }

        public override object Clone()
        {
            return new DdCmdValue(this);
        }
    }
}
