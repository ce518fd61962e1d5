namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands {
    using System;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared;

    /// <summary>
    /// <para>Command to operate with the Memograph-S.</para>
    /// </summary>
    internal sealed class DiCmd : RecorderCmdBase {
        #region Constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DiCmd"/> class.</para>
        /// </summary>
        /// <param name="communication">Value for the <see cref="RecorderCmdBase.communication"/> instance.</param>
        public DiCmd(Communication.PCW.PCWCommunicationBase communication)
            : base(communication) {
            this.ClientId = DeviceClientIds.None;
        }
        #endregion

        #region Public_Members

        /// <summary>
        /// <para>Gets the command result type of this command.</para>
        /// </summary>
        protected override Type ResultType {
            get { return typeof(DiCmdValue); }
        }
        #endregion

        /// <summary>
        /// <para>Gets the string represenation of the DI cmd.</para>
        /// </summary>
        protected override string Cmd {
            get { return "DI" + (int)this.ClientId; }
        }

        /// <summary>
        /// <para>Gets or sets the Id of the client at the serial port: i.e. value = 1 => DI1.</para>
        /// </summary>
        public DeviceClientIds ClientId {
            get; set;
        }

        /// <summary>
        /// <para>Returns the string representation of this DiCmd.</para>
        /// </summary>
        /// <returns>
        /// <para>String representation of this DiCmd.</para>
        /// </returns>
        public override string ToString() {
            return string.Format("{0}, PCKey: {1}", base.ToString(), this.ClientId);
        }
    }
}
