namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    using System;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared.Commands;
    using Jalvirio.DeviceAccess.Communication.PCW;

    /// <summary>
    /// Sends an ACK back as answer on a recorders NAK (request for repeating data).
    /// </summary>
    internal sealed class AckCmd : RecorderCmdBase
    {
        private const Byte ACK = 6;

        public AckCmd(PCWCommunicationBase communication, Type cmdType)
            : base(communication)
        {
            ReadOutKey = cmdType == typeof(DaCmd) ?
                         ReadOutCmdKeys.DA : ReadOutCmdKeys.DK;
        }

        public ReadOutCmdKeys ReadOutKey { get; private set; }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        protected override DeviceCmdValue DoWork()
        {
            byte[] result
                = ((PCWCommunicationBase)communication).WriteUnpackedBytesReadProtocol(new[] { ACK }, 1);

            return new AckCmdValue(result, ReadOutKey);
        }

        /// <summary>
        /// Gets the ResultType.
        /// </summary>
        protected override Type ResultType
        {
            get { return typeof(AckCmdValue); }
        }
    }
}
