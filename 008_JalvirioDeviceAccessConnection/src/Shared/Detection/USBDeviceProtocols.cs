namespace Jalvirio.DeviceAccess.Connection.Shared.Detection
{
    /// <summary>
    /// Enumeration of Protocol types that are on an USB device used to identifies an ECS device at resprectivly USB device interface.
    /// Aufzählung der möglichen USB-Geräteprotokolle, die zur Identifikation des jeweiligen USB-Schnittstellenserver für Ecograph-Familie verwendet werden.
    /// </summary>
    public enum USBDeviceProtocol
    {
        None,

        /// <summary>
        /// Ecograph logging data profile Communication protocol.
        /// </summary>
        CDI
    }
}
