namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands {
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

    /// <summary>
    /// <para>User command value of MemographS.</para>
    /// </summary>
    internal class UserCmdValue : RecorderCmdValue {
        /// <summary>
        /// <para>Initializes a new instance of the <see cref="UserCmdValue"/> class.</para>
        /// </summary>
        /// <param name="succeeded">Result of the write operation.</param>
        public UserCmdValue(bool succeeded)
            : base("Write command with no result.") {
            this.IsValid = succeeded;
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="UserCmdValue"/> class with a existing
        /// command value object to copy.</para>
        /// </summary>
        /// <param name="orig">Original channel object to copy.</param>
        private UserCmdValue(UserCmdValue orig)
            : base(orig) {
        }

        #region ICloneable Implementation

        /// <summary>
        /// <para>Creates a new object that is a copy of the current instance.</para>
        /// </summary>
        /// <returns>
        /// <para>A new object that is a copy of this instance.</para>
        /// </returns>
        public override object Clone() {
            return new UserCmdValue(this);
        }
        #endregion
    }
}
