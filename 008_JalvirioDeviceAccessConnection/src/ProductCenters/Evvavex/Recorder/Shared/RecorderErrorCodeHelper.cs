/*
 * Maps a numeric recorder error code to a localized message from Strings.
 */
using Jalvirio.DeviceAccess.Resources;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared
{
    public class RecorderErrorCodeHelper
    {
        public static string GetErrorTxt(int plError)
        {
            // Enum.Parse accepts the decimal text of any int, so a number that is not a defined
            // RecorderErrorCodes member reaches the default case and gives InternalError.
            switch((RecorderErrorCodes)Enum.Parse(typeof(RecorderErrorCodes), plError.ToString()))
	        {
                  case RecorderErrorCodes.EC_DM_MEMORY_WrongCommand: 
                  case RecorderErrorCodes.EC_DM_MEMORY_WrongParameter:   
                  case RecorderErrorCodes.EC_DM_MEMORY_ParamStringTooLarge:
                  case RecorderErrorCodes.EC_DM_MEMORY_NoMoreData:
                  case RecorderErrorCodes.EC_DM_MEMORY_NoMoreSessions:
                  case RecorderErrorCodes.EC_DM_MEMORY_InvalidDataSelect:
                     return Strings.GeneralCommunicationError;
                  // WrongSessionID alone maps to the NoMoreSessions text; the NoMoreSessions code
                  // itself falls in the general communication group.
                  case RecorderErrorCodes.EC_DM_MEMORY_WrongSessionID:
                     return Strings.NoMoreSessions;
                  default:
                     return Strings.InternalError;
              }
        }
    }


}
