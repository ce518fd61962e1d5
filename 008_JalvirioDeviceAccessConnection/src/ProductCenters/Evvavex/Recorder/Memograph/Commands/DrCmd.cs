/*
 * Sends a DR command, built from the configured client id, to a Memograph recorder over a PCW
 * communication channel, without reading any reply; DrCmdValue is the result type it declares.
 */
using System;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands
{
    internal sealed class DrCmd : RecorderCmdBase
    {
        public DrCmd(PCWCommunicationBase communication)
            : base(communication) { }

        protected override Jalvirio.DeviceAccess.Connection.Shared.Commands.DeviceCmdValue DoWork()
        {
            // Only the write happens here, and null is returned, so no DrCmdValue is built by this
            // call.
            communication.Write(Cmd);
            return null;
        }

        protected override Type ResultType{ get { return typeof(DrCmdValue); } }

        /// <summary>
        /// The id is appended as its integer value, so an id whose numeric value is 3 gives DR3.
        /// </summary>
        protected override String Cmd { get { return "DR" + ((int)ClientId); } }

        public DeviceClientIds ClientId { get; set; }
    }

    internal class DrCmdValue : RecorderCmdValue
    {
        public DrCmdValue(String result)
            : base(result)
        {
            Initialize();
        }

        private DrCmdValue(DrCmdValue orig)
            : base(orig) { }

        private void Initialize() { }

        public override object Clone()
        {
            return new DrCmdValue(this);
        }
    }
}
