using System;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Plugin.UserAdministration
{
    /// <summary>
    /// This class provides access to the User being passed in the event.
    /// </summary>
    public class UserEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new UserEventArgs object.
        /// </summary>
        /// <param name="user">The user.</param>
        public UserEventArgs(IUser user)
        {
            this.User = user;
        }

        /// <summary>  
        /// The User associated with the given event. 
        /// </summary>
        public IUser User { get; private set; }
    }
}
