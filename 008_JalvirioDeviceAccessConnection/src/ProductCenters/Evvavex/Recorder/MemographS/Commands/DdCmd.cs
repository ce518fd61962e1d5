namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands {
    using System;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared;
    using Jalvirio.DeviceAccess.Connection.Shared.Commands;

    /// <summary>
    /// <para>Command to read out the device header information of Memograph-S.</para>
    /// </summary>
    internal sealed class DdCmd : RecorderCmdBase {
        #region Constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DdCmd"/> class.</para>
        /// </summary>
        /// <param name="communication">Value for the <see cref="RecorderCmdBase.communication"/> instance.</param>
        public DdCmd(Communication.PCW.PCWCommunicationBase communication)
            : base(communication) {
        }

        #endregion

        #region Public_Members

        /// <summary>
        /// <para>Execute the specific logic of a concrete command.</para>
        /// </summary>
        /// <returns>
        /// <para>Command result.</para>
        /// </returns>
        protected override DeviceCmdValue DoWork() {
            this.communication.Write(this.Cmd);
            return null;
        }

        /// <summary>
        /// <para>Gets the command result type of this command.</para>
        /// </summary>
        protected override Type ResultType {
            get { return typeof(DdCmdValue); }
        }
        #endregion

        /// <summary>
        /// <para>Gets the string represenation of the DD cmd.</para>
        /// </summary>
        protected override string Cmd {
            get { return "DD" + (int)this.ClientId; }
        }

        /// <summary>
        /// <para>Gets or sets the Id of the client at the serial port: i.e. value = 1 => DD1.</para>
        /// </summary>
        public DeviceClientIds ClientId {
            get; set;
        }
    }
}
