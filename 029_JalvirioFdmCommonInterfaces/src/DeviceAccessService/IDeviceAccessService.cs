/*
 * Declares the service for reading from devices: mass storage reads, online interface and SD card
 * reads, device information, clock read and sync, data deletion and file import. Each Begin method
 * returns void and takes a Guid for the caller, as do the Cancel methods and RemoveUser. No result
 * comes back from the call itself; the seven events carry read state, progress, device information
 * and similar outcomes. Device detection, mass storage browsing and data history are reached
 * through three read-only properties.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;

namespace Jalvirio.Fdm.Common.Interfaces.DeviceAccessService
{
    public enum TimeSetting
    {
        DeviceTime,
        OtherTime,
        OtherTimeCustomDaylightSaving,
        TimeZoneAutomatic,
        TimeZoneManual,
        TimeZoneUTC
    }

    /// <summary>
    /// Members up to LiquilineSystemCa80 number 0 to 18 by order. Adccp restarts explicit numbering
    /// at 20, so AdccpSet is 21 and each later member is one more.
    /// </summary>
    public enum DeviceCommunicationType
    {
        None,
        MemographM,
        EcographT,
        Imported,
        EngyCal,
        DeprecatedWelnevanLiquiline,
        Ra33BatchController,
        Ecograph,
        EcographC,
        EcographA,
        Memograph,
        MemographS,
        EcographTRsg35,
        MemographMRsg45,
        Automatic,
        LiquilineCm44,
        Liquistation,
        Liquiport,
        LiquilineSystemCa80,
        ACRONET = None, // the automatic Ethernet settings page: no type yet, the device detection finds it
        Adccp = 20,
        AdccpSet,
        AnyCdiDevice,
        BlueTooth,
        CdmaModem,
        CfCard,
        CompactFlashCard,
        CradleCable,
        DmBatchController,
        Dph,
        Dph24,
        ECAN,
        EhWebServerNT,
        EhWiLogger,
        EnmexChangedValuesOn,
        ErrorHandlingModem,
        Ethernet_EngyCalII,
        Ethernet_EngyCalII_and_PTB,
        Evvavex,
        Evvavex_Recorder,
        FRONIUS_REST,
        Fv3ModbusDevice,
        Fv3RelayBoxExtension,
        Fv3UsbDevice,
        GdsServer,
        GenericLogger,
        ImportFromFile,
        LogicServer,
        MmcCard,
        NetworkServer,
        OpticalCable,
        Rs232Cable,
        Rs232Modem,
        Rs485Gateway,
        Sampler,
        SdCard,
        SitHttpServer,
        SitServerPdSg,
        SitServerPeslSg,
        SitServerSdSg,
        SitServerTSunnySg,
        Undefined,
        Unknown,
        Unkown,
        UsbAutomatic,
        UsbCdmaModem,
        UsbDevice,
        UsbGsmModem,
        UsbLogSet,
        UsbPhysical,
        fdmDeviceCommunicationRFTerm5BX,
        fdmDeviceCommunicationRFTerm5X,
        fdmDeviceCommunicationRFTerm6BX,
        fdmDeviceCommunicationRFTerm6X,
        fdmDeviceCommunicationRFTerm7X,
        fdmDeviceCommunicationSerial,
        fdmDeviceCommunicationUsb
    }

    public interface IDeviceAccessService : IServiceBase
    {
        IMassStorageBrowser MassStorageBrowser { get; }

        IDeviceDetection DeviceDetection { get; }

        IDeviceDataHistoryManager DeviceDataHistoryManager { get; }

        bool IsDeviceCommunicationInProgress { get; }

        event EventHandler<DeviceDataReadStateEventArgs> DataBlockRead;

        event EventHandler<DeviceDataReadProgressEventArgs> ImportProgress;

        event EventHandler<DeviceInformationEventArgs> DeviceInformationRead;

        event EventHandler<DeviceDataDeletedEventArgs> DeviceDataDeleted;

        event EventHandler<DeviceSynchronizeDateTimeEventArgs> OnDeviceDateTimeSynchronized;

        event EventHandler<DeviceCommunicationChangedEventArgs> OnDeviceCommunicationChanged;

        event EventHandler<MemoryCardContentEventArgs> MemoryCardReaded;

        void BeginReadFromMassStorage(IList<IMassStorageEntry> entries, IPeriod period, Guid userIdentifier);

        void RemoveUser(Guid userIdentifier);

        void CancelReadFromMassStorage(Guid userIdentifier);

        /// <summary>
        /// This overload takes no ReadoutOptions, the next one adds them, and
        /// BeginReadFromOnlineSdCard adds a list of memory card files as well.
        /// </summary>
        void BeginReadFromOnlineInterface(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier);

        void BeginReadFromOnlineInterface(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier, ReadoutOptions options);

        void BeginReadFromOnlineSdCard(IOnlineCommunicationSetting onlineCommunicationSetting, IList<MemoryCardFile> files, Guid userIdentifier, ReadoutOptions options);

        void CancelReadFromOnlineInterface(Guid userIdentifier);

        void DeleteData(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier);

        void BeginReadDeviceInformation(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier);

        /// <summary>
        /// The two HoldConnection overloads differ by a DeviceMemorySource argument. The plain
        /// BeginReadDeviceInformation above has neither the suffix nor that argument.
        /// </summary>
        void BeginReadDeviceInformationHoldConnection(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier);

        void BeginReadDeviceInformationHoldConnection(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier, DeviceMemorySource deviceMemorySource);

        void BeginSyncDeviceDataTime(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier);

        void BeginReadDeviceDataTime(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier);

        /// <summary>
        /// Import and its cancel both take the full file name along with the Guid, so a cancel
        /// names the file as well as the caller.
        /// </summary>
        void BeginImportFromReadWin(string fullFileName, Guid userIdentifier);

        void BeginCancelImportFromReadWin(string fullFileName, Guid userIdentifier);
    }
}
