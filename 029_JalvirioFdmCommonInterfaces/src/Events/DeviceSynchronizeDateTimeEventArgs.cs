using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Contains the result of the synchronize task and the result message
    /// </summary>
    public class DeviceSynchronizeDateTimeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSynchronizeDateTimeEventArgs"/> class.
        /// </summary>
        /// <param name="userIdentifier">The user identifier (Guid).</param>
        /// <param name="dateTimeSucessfulSynchronized">if set to <c>true</c> [date time sucessful synchronized].</param>
        /// <param name="message">The message.</param>
        public DeviceSynchronizeDateTimeEventArgs(Guid userIdentifier, bool dateTimeSucessfulSynchronized, string message)
        {
            UserIdentifier = userIdentifier;
            DateTimeSucessfulSynchronized = dateTimeSucessfulSynchronized;
            Message = message;
        }

        /// <summary>
        /// Gets a value indicating whether [date time sucessful synchronized].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [date time sucessful synchronized]; otherwise, <c>false</c>.
        /// </value>
        public bool DateTimeSucessfulSynchronized { get; private set; }

        /// <summary>
        /// Gets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public Guid UserIdentifier { get; private set; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; private set; }
    }
}
