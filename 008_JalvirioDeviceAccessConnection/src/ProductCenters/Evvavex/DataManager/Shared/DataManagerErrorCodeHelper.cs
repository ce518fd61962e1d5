using System;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Resources;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared
{
    public class DataManagerErrorCodeHelper
    {
        /// <summary>
        /// Get error description for error code.
        /// </summary>
        /// <param name="plError">The error code.</param>
        /// <returns>
        /// The error description; a general internal error text for codes without a specific description.
        /// </returns>
        public static string GetErrorTxt(int plError)
        {
            switch (((DataManagerErrorCodes)Enum.Parse(typeof(DataManagerErrorCodes), plError.ToString())))
            {
                case DataManagerErrorCodes.EC_DM_MEMORY_WrongCommand:
                case DataManagerErrorCodes.EC_DM_MEMORY_WrongParameter:
                case DataManagerErrorCodes.EC_DM_MEMORY_ParamStringTooLarge:
                case DataManagerErrorCodes.EC_DM_MEMORY_NoMoreData:
                case DataManagerErrorCodes.EC_DM_MEMORY_NoMoreSessions:
                case DataManagerErrorCodes.EC_DM_MEMORY_InvalidDataSelect:
                    return Strings.GeneralCommunicationError;

                case DataManagerErrorCodes.EC_DM_MEMORY_WrongSessionID:
                    return Strings.NoMoreSessions;

                default:
                    return Strings.InternalError;
            }
        }
    }
}
