namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands {
    using System;
    using Jalvirio.DeviceAccess.Communication.PCW;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared.Commands;

    /// <summary>
    /// <para>Command to end the data transmission with the Memograph-S.</para>
    /// </summary>
    internal sealed class DcCmd : RecorderCmdBase {
        /// <summary>
        /// <para>End of transmission.</para>
        /// </summary>
        private const byte EOT = 0x04;

        /// <summary>
        /// <para>Cancel.</para>
        /// </summary>
        private const byte CAN = 0x24;

        #region Constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="DcCmd"/> class.</para>
        /// </summary>
        /// <param name="communication">Value for the <see cref="RecorderCmdBase.communication"/> instance.</param>
        public DcCmd(PCWCommunicationBase communication)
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
            try {
                this.communication.WriteUnpackedBytes(new[] { EOT, CAN }, 1);
                return new UserCmdValue(true);
            } catch (Exception) {
                /* Ignore exception */
            }

            return new UserCmdValue(false);
        }

        /// <summary>
        /// <para>Gets the command result type of this command.</para>
        /// </summary>
        protected override Type ResultType {
            get { return typeof(UserCmdValue); }
        }
        #endregion
    }
}
