namespace Jalvirio.Fdm.Common.DeviceAccessService
{
    /// <summary>
    /// The device subtypes FDM stores for the recorders whose subtype key the device access framework
    /// doesn't number itself. The values lie above the framework's subtype keys, which are stored unchanged.
    /// </summary>
    public enum FdmDeviceShortTypes : short
    {
        Memograph = 200,
        MemographS = 201,
        MemographM = 202,
        Macs = 203,
        Map = 204,
        OfflineMap = 205,
        SmartView = 206,
        EccoS = 207,
        EccoM = 208,
        EccoT_RSG35_ModBus = 209,
        CardioPlus = 210,
        EMC3 = 211,
        DataManager5xx = 212
    }
}
