namespace Jalvirio.DeviceAccess.Common
{
    /// <summary>
    /// Where an error of the device access layers comes from.
    /// </summary>
    public enum DeviceAccessCatgories
    {
        None,
        BusinessRule,
        CDICatgory,
        CantCommunicate,
        Channel,
        CheckConnection,
        Command,
        Common,
        Communication,
        Configuration,
        Connection,
        Device,
        DeviceAccessComponent,
        DeviceData,
        Drivers,
        FileAccess,
        General,
        GeneralCatgory,
        Hardware,
        IdentService,
        Internal,
        IsReadOnly,
        JALVIRIO03,
        Local,
        MassStorage,
        PCW,
        Programm,
        ProtocolSequenceResult,
        Read,
        RecorderCommunication,
        Remote,
        StorageMassDevices,
        Transfer,
        Transport,
        USBDrv,
        Unknown,
        Write,
        deviceError
    }
}
