namespace Jalvirio.Fdm.Plugin.Reporting
{
    /// <summary>
    /// Updated dashboard status
    /// </summary>
    public enum UpdateDashboardKeys
    {
        /// <summary>
        /// None updated
        /// </summary>
        None = 0,
        /// <summary>
        /// Update dashboard
        /// </summary>
        Edited = 1,
        /// <summary>
        /// Delete dashboard
        /// </summary>
        Deleted = 2,
        /// <summary>
        /// New dashboard created
        /// </summary>
        New = 3,
        /// <summary>
        /// Dashboard renamed
        /// </summary>
        Rename = 4
    }
}
