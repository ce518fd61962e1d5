/*
 * Sends a single NACK control byte and wraps the recorder's reply in a NackCmdValue parsed with
 * the DA or DK field layout. The constructor fixes the layout from the command type. DoWork then
 * uses it each time the command runs.
 */
#region Using Directives

using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using System;

#endregion Using Directives

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands
{
    internal sealed class NackCmd : RecorderCmdBase
    {
        #region Constants

        /// <summary>NACK wird gesendet; Daten werden wiederholt</summary>
        private const byte NACK = 0x15;

        #endregion Constants

        #region Instance Constructor/s

        public NackCmd(PCWCommunicationBase communication, Type cmdType)
            : base(communication)
        {
            // DaCmd selects DA; any other type, null included, selects DK.
            ReadOutKey = cmdType == typeof(DaCmd) ? ReadOutCmdKeys.DA : ReadOutCmdKeys.DK;
        }

        #endregion Instance Constructor/s

        #region Properties

        protected override Type ResultType
        {
            get { return typeof(NackCmdValue); }
        }

        public ReadOutCmdKeys ReadOutKey { get; private set; }

        #endregion Properties

        #region Instance Methods

        protected override DeviceCmdValue DoWork()
        {
            // The reply bytes go to NackCmdValue as they are; an empty reply is marked invalid
            // there.
            var responseBytes = communication.WriteUnpackedBytesReadProtocol(new[] { NACK }, 1);
            return new NackCmdValue(responseBytes, ReadOutKey);
        }

        #endregion Instance Methods
    }
}
