using System;

namespace Jalvirio.Fdm.Plugin.Reporting
{
    /// <summary>
    /// 	Dashboard updated event arguments
    /// </summary>
    public class UpdateDashBoardEventArgs : EventArgs
    {
        /// <summary>
        /// 	Constructor
        /// </summary>
        /// <param name = "key">Update key</param>
        public UpdateDashBoardEventArgs(UpdateDashboardKeys key)
        {
            Key = key;
        }

        /// <summary>
        /// 	Gets the kind of update the dashboard received
        /// </summary>
        public UpdateDashboardKeys Key { get; private set; }
    }
}
