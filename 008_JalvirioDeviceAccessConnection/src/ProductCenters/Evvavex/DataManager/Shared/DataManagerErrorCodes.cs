/*
 * Data manager error codes: the memory errors run 0x201 to 0x207, and the write error 0x0A1 stands
 * apart below them.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared {
  public enum DataManagerErrorCodes {
    EC_DM_MEMORY_WrongCommand = 0x201,
    EC_DM_MEMORY_WrongParameter = 0x202,
    EC_DM_MEMORY_ParamStringTooLarge = 0x203,
    EC_DM_MEMORY_NoMoreData = 0x204,
    EC_DM_MEMORY_WrongSessionID = 0x205,
    EC_DM_MEMORY_NoMoreSessions = 0x206,
    EC_DM_MEMORY_InvalidDataSelect = 0x207,
    EC_DM_Write_Error = 0x0A1

  }
}
