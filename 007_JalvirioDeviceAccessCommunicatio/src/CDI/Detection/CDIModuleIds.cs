using System;

namespace Jalvirio.DeviceAccess.Communication.CDI.Detection
{
    /// <summary>
    /// Defines known Module-IDs used in Virtual-Field-Devices 
    /// </summary>
    [Flags]
    public enum CDIModuleIds
    {
        /// <summary>
        /// No module available
        /// </summary>
        None = -1,

        /// <summary>
        /// Heat Counter firmware module
        /// </summary>
        Heatcounter = 24,
        /// <summary>
        /// Steam Counter firmware module
        /// </summary>
        Steamcounter = 25,

        /// <summary>
        /// Batch Controller firmware module
        /// </summary>
        Batchcontroller = 27,
        /// <summary>
        /// EcoGraph T RSG35 firmware module
        /// </summary>
        EcographT_RSG35 = 38,
        /// <summary>
        /// MementMemograph RSG45 firmware module
        /// </summary>
        MemographM_RSG45 = 47,
        /// <summary>
        /// Liquiline CM44x firmware module
        /// </summary>
        LiquilineCM44x = 4508,
        /// <summary>
        /// Liquistation CSFxx firmware module
        /// </summary>
        LiquistationCSFxx = 4509,
        /// <summary>
        /// Liquiport CSPxx firmware module
        /// </summary>
        LiquiportCSPxx = 4510,
        /// <summary>
        /// Needed for port discovery
        /// </summary>
        LiquilineCA80 = 4511,

        // EngyCal recorder modules named by the connection layer; their numbers are not known, these are free ones.
        RECORDER_ENGR_1 = 4512,
        RECORDER_ENGR_2 = 4513,
        RECORDER_ENGY_CAL_LOGGER_1 = 4514,
        RECORDER_ENGY_CAL_LOGGER_3 = 4515
    }
}
