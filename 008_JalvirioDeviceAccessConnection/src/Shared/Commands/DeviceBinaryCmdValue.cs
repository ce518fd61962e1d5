namespace Jalvirio.DeviceAccess.Connection.Shared.Commands
{
    /// <summary>
    /// Specialized <see cref="DeviceCmdValue"/> which stores a binary result.
    /// </summary>
    internal class DeviceBinaryCmdValue : DeviceCmdValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBinaryCmdValue"/> class.
        /// </summary>
        /// <param name="stream">The bytes to store.</param>
        public DeviceBinaryCmdValue(byte[] stream)
            : base((string)null)
        {
            Result = stream;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBinaryCmdValue"/> class.
        /// </summary>
        /// <param name="clone">The original, to initialize a new instance from.</param>
        protected DeviceBinaryCmdValue(DeviceBinaryCmdValue clone)
            : base(clone)
        {
            if (clone.Result != null)
            {
                Result = new byte[clone.Result.Length];
                clone.Result.CopyTo(Result, 0);
            }
        }

        /// <summary>
        /// Gets or sets the binary result.
        /// </summary>
        public new byte[] Result { get; set; }

        /// <summary>
        /// Returns a clone.
        /// </summary>
        /// <returns>returns a clone</returns>
        public override object Clone()
        {
            return new DeviceBinaryCmdValue(this);
        }
    }
}
