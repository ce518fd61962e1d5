namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    using System;

    using Jalvirio.DeviceAccess.Communication.PCW;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared;
    using Jalvirio.DeviceAccess.Connection.Shared.Commands;

    /// <summary>
    /// Signals that a LAN-client still logged in (all devices permit a new instance).
    /// </summary>
    internal sealed class DiCmd : RecorderCmdBase
    {
        public DiCmd(PCWCommunicationBase communication)
            : base(communication)
        {
            ClientId = DeviceClientIds.None;
        }

        /// <summary>
        /// Gets the ResultType.
        /// </summary>
        protected override Type ResultType
        {
            get { return typeof(DiCmdValue); }
        }

        /// <summary>
        /// Gets the command.
        /// </summary>
        protected override string Cmd
        {
            get { return "DI" + (int)ClientId; }
        }

        /// <summary>
        /// Gets or sets the PCClientId.
        /// </summary>
        public DeviceClientIds ClientId { get; set; }

        public override string ToString()
        {
            return string.Format("{0}, PCKey: {1}", base.ToString(), ClientId);
        }
    }
}
