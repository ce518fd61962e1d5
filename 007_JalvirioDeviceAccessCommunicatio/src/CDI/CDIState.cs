namespace Jalvirio.DeviceAccess.Communication.CDI
{
    /// <summary>
    /// Possible processing states of the communication
    /// </summary>
    public enum CDIState
    {
        /// <summary>
        /// The communication CMIITSS_ENGINE.CMIIeng was not started before
        /// </summary>
        ENGINE_NOENGINE = -1,

        /// <summary>
        /// The service is not started
        /// </summary>
        ENGINE_STOPPED,

        /// <summary>
        /// The service is started
        /// </summary>
        ENGINE_STARTED
    }
}
