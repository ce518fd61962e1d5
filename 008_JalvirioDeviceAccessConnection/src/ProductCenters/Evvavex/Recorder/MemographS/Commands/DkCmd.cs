namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands {
    using System;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared;

    /// <summary>
    /// <para>Command to read out the stored logfile of Memograph-S.</para>
    /// </summary>
    internal sealed class DkCmd : RecorderBinaryCmdBase, IReadOutCmd {
        #region Constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DkCmd"/> class.</para>
        /// </summary>
        /// <param name="communication">Value for the <see cref="RecorderCmdBase.communication"/> instance.</param>
        public DkCmd(Communication.PCW.PCWCommunicationBase communication)
            : base(communication) {
        }
        #endregion

        #region Public_Members

        /// <summary>
        /// <para>Gets the command result type of this command.</para>
        /// </summary>
        protected override Type ResultType {
            get { return typeof(DkCmdValue); }
        }
        #endregion

        /// <summary>
        /// <para>Gets the string represenation of the DK cmd.</para>
        /// </summary>
        protected override string Cmd {
            get { return "DK" + (int)this.ClientId; }
        }

        /// <summary>
        /// <para>Gets or sets the Id of the client at the serial port: i.e. value = 1 => DK1.</para>
        /// </summary>
        public DeviceClientIds ClientId {
            get; set;
        }

        /// <summary>
        /// <para>Gets or sets the readout data type.</para>
        /// </summary>
        public ReadOutData Typ {
            get; set;
        }

        /// <summary>
        /// <para>Gets or sets the max buffer size for the da command in the packet for transfering the data.</para>
        /// </summary>
        public ushort BufferSize {
            get; set;
        }
    }
}
