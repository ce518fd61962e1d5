/*
 * Names five fixed integer codes with explicit values; they are not bit flags and cannot be
 * combined.
 */
namespace Jalvirio.DeviceAccess.Communication.CDI.Shared
{
    public enum CDIWelnevanLoggerErrorCodes
    {
        EC_ResUninitialized = 207,
        EC_AppReadError = 160,
        EC_ResResourceBusy = 194,
        EC_AppNoMoreData = 512,
        EC_AppNoNewData = 513
    }
}
