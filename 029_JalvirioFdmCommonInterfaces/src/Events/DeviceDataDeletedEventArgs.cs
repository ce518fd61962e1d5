using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Contains the result of task
    /// </summary>
    public class DeviceDataDeletedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDataDeletedEventArgs"/> class.
        /// </summary>
        /// <param name="userIdentifier">Guid to identifier the user identifier.</param>
        /// <param name="result">The result of the data deleted process.</param>
        public DeviceDataDeletedEventArgs(Guid userIdentifier, DeviceDataDeletedErrorCode result)
        {
            UserIdentifier = userIdentifier;
            this.Result = result;
            this.ErrorMessage = string.Empty;
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <value>The result.</value>
        public DeviceDataDeletedErrorCode Result { get; private set; }

        /// <summary>
        /// Gets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public Guid UserIdentifier { get; private set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage { get; set; }
    }
}
