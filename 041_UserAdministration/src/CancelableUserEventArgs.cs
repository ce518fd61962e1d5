using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Plugin.UserAdministration
{
    /// <summary>
    /// This class provides access to the User being passed in the event, and provides the ability to cancel the event.
    /// </summary>
    public class CancelableUserEventArgs : UserEventArgs
    {
        /// <summary>
        /// An indicator of whether the event has been canceled.
        /// </summary>
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// Initializes a new CancelableUserEventArgs object.
        /// </summary>
        /// <param name="user">The user.</param>
        public CancelableUserEventArgs(IUser user) : base(user)
        {

        }

        /// <summary>
        /// Cancels the event
        /// </summary>
        public void Cancel()
        {
            this.IsCanceled = true;
        }
    }
}
