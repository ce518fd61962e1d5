/*
 * Sends a single ACK control byte to the recorder and wraps the reply in an AckCmdValue. The reply
 * is parsed with the DA or DK field layout, which the constructor chooses once from the command
 * type it is given. DoWork then writes the byte and builds the value from the returned bytes.
 */
using System;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal sealed class AckCmd : RecorderCmdBase
    {
        #region Construction
        public AckCmd(PCWCommunicationBase communication, Type cmdType)
            : base(communication)
        {
            // Only DaCmd selects the DA layout. Any other type, null included, falls back to DK.
            ReadOutKey = cmdType == typeof(DaCmd)
                ? ReadOutCmdKeys.DA
                : ReadOutCmdKeys.DK;
        }
        #endregion

        #region IDM Methods
        public ReadOutCmdKeys ReadOutKey { get; private set; }
        #endregion

        #region Overrides of RecorderCmdBase
        protected override DeviceCmdValue DoWork()
        {
            const byte ACK = 0x06;           
            byte[] readOutBytes = communication.WriteUnpackedBytesReadProtocol(new[] { ACK }, 1);
            return new AckCmdValue(readOutBytes, ReadOutKey);
        }

        protected override Type ResultType
        {
            get { return typeof(AckCmdValue); }
        }
        #endregion
    }
}
