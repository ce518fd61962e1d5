namespace Jalvirio.DeviceAccess.Communication.CDI.Detection
{
    /// <summary>
    /// Defines module families used for components of the Common Device Interface 
    /// </summary>
    /// <remarks>
    /// A module family is a defined set of CDI-enabled components. The family 
    /// descriptors are used to identify the software module that is being accessed 
    /// If this information is not available, the CDIModuleFamily.None is used.
    /// </remarks>
    public enum CDIModuleFamily
    {
        /// <summary>
        /// No module family available
        /// </summary>
        None = -1,

        /// <summary>
        /// Indicates that a service port is accessed on a DataManager Compact device
        /// </summary>
        DataManagerCompact,

        /// <summary>
        /// Needed for port discovery
        /// </summary>
        Recorder2,

        /// <summary>
        /// Liquiline - needed for port discovery
        /// </summary>
        Liquiline
    }

}
