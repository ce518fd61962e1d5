using System;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Contains read device time notify data and information of the user who started the task
    /// </summary>
    public class DeviceReadDateTimeEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceReadDateTimeEventArgs"/> class.
        /// </summary>
        /// <param name="userIdentifier">The user identifier - Guid.</param>
        /// <param name="dateTime">The date time.</param>
        /// <param name="state">The state.</param>
        public DeviceReadDateTimeEventArgs(Guid userIdentifier, DateTime? dateTime, DeviceTimeStates state)
        {
            UserIdentifier = userIdentifier;
            DateTime = dateTime;
            State = state;
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state.</value>
        public DeviceTimeStates State { get; private set; }

        /// <summary>
        /// Gets the date time.
        /// </summary>
        /// <value>The date time.</value>
        public DateTime? DateTime { get; private set; }

        /// <summary>
        /// Gets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public Guid UserIdentifier { get; private set; }
    }
}
