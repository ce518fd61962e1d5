namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    using System;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared;
    using Jalvirio.DeviceAccess.Communication.PCW;

    /// <summary>
    /// Request data from recorders EPROM.
    /// </summary>
    internal sealed class DkCmd : RecorderBinaryCmdBase, IReadOutCmd
    {
        public DkCmd(PCWCommunicationBase communication)
            : base(communication)
        {
        }

        /// <summary>
        /// Gets the ResultType.
        /// </summary>
        protected override Type ResultType
        {
            get { return typeof(DkCmdValue); }
        }

        /// <summary>
        /// Gets the device command.
        /// </summary>
        protected override string Cmd
        {
            get { return "DK" + (int)ClientId; }
        }

        /// <summary>
        /// Gets or sets the ClientId
        /// </summary>
        public DeviceClientIds ClientId { get; set; }

        /// <summary>
        /// Gets or sets the Typ.
        /// </summary>
        public ReadOutData Typ { get; set; }

        /// <summary>
        /// Gets or sets the Buffer size.
        /// </summary>
        public ushort BufferSize { get; set; }
    }
}
