/*
 * Declares a callback type that takes one SerialDeviceDetectionArgs and returns nothing.
 */
namespace Jalvirio.DeviceAccess.Connection.Shared.Detection
{
    public delegate void OnSerialPortBrowseCompletedDelegate(SerialDeviceDetectionArgs args);
}
