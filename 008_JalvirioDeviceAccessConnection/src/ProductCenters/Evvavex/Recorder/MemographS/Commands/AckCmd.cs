namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands {
    using System;
    using Jalvirio.DeviceAccess.Communication.PCW.Shared;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared.Commands;

    /// <summary>
    /// <para>Ack command to read out last alarm of Archograph-m.</para>
    /// </summary>
    internal sealed class AckCmd : RecorderCmdBase {
        /// <summary>
        /// <para>Acknowledge.</para>
        /// </summary>
        private const byte ACK = 0x06;

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="AckCmd"/> class.</para>
        /// </summary>
        /// <param name="communication">Value for the <see cref="RecorderCmdBase.communication"/> instance.</param>
        /// <param name="cmdType">Type of ReadOut cmd: AckDaCmd or AckDkCmd</param>
        public AckCmd(Communication.PCW.PCWCommunicationBase communication, Type cmdType)
            : base(communication) {
            this.ReadOutKey = cmdType == typeof(DaCmd)
                ? ReadOutCmdKeys.DA
                : ReadOutCmdKeys.DK;
        }

        /// <summary>
        /// <para>Execute the specific logic of a concrete command.</para>
        /// </summary>
        /// <returns>
        /// <para>Command result.</para>
        /// </returns>
        protected override DeviceCmdValue DoWork() {
            try {
                byte[] res = this.communication.WriteUnpackedBytesReadProtocol(new[] { ACK }, 1);
                return new AckCmdValue(res, this.ReadOutKey);
            } catch (Exception) {
                return new AckCmdValue(null, this.ReadOutKey);
            }
        }

        /// <summary>
        /// <para>Gets the command result type of this command.</para>
        /// </summary>
        protected override Type ResultType {
            get { return typeof(AckCmdValue); }
        }

        /// <summary>
        /// <para>Read out command key (da, dk, alarm).</para>
        /// </summary>
        public ReadOutCmdKeys ReadOutKey { get; private set; }
    }
}
