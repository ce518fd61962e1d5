namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder
{
    /// <summary>
    /// Device side of the CDI communication of the recorders.
    /// </summary>
    public static class DeviceCommunication
    {
        /// <summary>
        /// Error codes a recorder reports as device error of a CDI request.
        /// </summary>
        public enum ErrorCodes : ushort
        {
            NoError = 0,
            OptionNotSupported = 1,
            SDCardNotAvailable = 2,
            SDWriteProtected = 3,
            FileEndReached = 4
        }
    }
}
