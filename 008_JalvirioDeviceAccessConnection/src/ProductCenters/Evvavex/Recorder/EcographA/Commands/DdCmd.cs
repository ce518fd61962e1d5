using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    /// <summary>
    /// Removes a LAN client from recorder memory.
    /// </summary>
    internal sealed class DdCmd : RecorderCmdBase
    {
        public DdCmd(PCWCommunicationBase communication)
            : base(communication)
        {
        }

        /// <summary>
        /// Executes the command. The command is send and the entities which
        /// are send back as answer are returned along with the id of the command.
        /// </summary>
        /// <returns>Which entities are send back and the Id of the command.</returns>
        protected override DeviceCmdValue DoWork()
        {
            ((DeviceCommunicationBase)communication).Write(Cmd);

            return null;
        }

        /// <summary>
        /// Gets the ResultType.
        /// </summary>
        protected override Type ResultType
        {
            get { return typeof (DdCmdValue); }
        }

        /// <summary>
        /// Gets the command.
        /// </summary>
        protected override string Cmd
        {
            get { return "DD" + (int)ClientId; }
        }

        /// <summary>
        /// Gets or sets the PCClientId.
        /// </summary>
        public DeviceClientIds ClientId { get; set; }
    }
}
