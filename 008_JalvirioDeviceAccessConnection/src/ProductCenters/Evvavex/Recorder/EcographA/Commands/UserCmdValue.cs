namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Commands
{
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

    /// <summary>
    /// Represents the result for devicecommands without any return value,
    /// except valid or invalid.
    /// </summary>
    internal class UserCmdValue : RecorderCmdValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserCmdValue"/> class.
        /// </summary>
        /// <param name="succeeded">Was sending the command succeeded?</param>
        public UserCmdValue(bool succeeded)
            : base("Write command with no result.")
        {
            IsValid = succeeded;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserCmdValue"/> class.
        /// </summary>
        /// <param name="orig">The original, to initialize a new instance from.</param>
        private UserCmdValue(UserCmdValue orig)
            : base(orig)
        {
        }

        /// <summary>
        /// Returns a clone.
        /// </summary>
        /// <returns>returns a clone</returns>
        public override object Clone()
        {
            return new UserCmdValue(this);
        }
    }
}
