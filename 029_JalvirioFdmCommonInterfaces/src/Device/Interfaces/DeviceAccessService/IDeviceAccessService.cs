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
        OtherTimeCustomDaylightSaving
    }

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

        void BeginReadFromOnlineInterface(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier);

        void BeginReadFromOnlineInterface(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier, ReadoutOptions options);

        void BeginReadFromOnlineSdCard(IOnlineCommunicationSetting onlineCommunicationSetting, IList<MemoryCardFile> files, Guid userIdentifier, ReadoutOptions options);

        void CancelReadFromOnlineInterface(Guid userIdentifier);

        void DeleteData(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier);

        void BeginReadDeviceInformation(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier);

        void BeginReadDeviceInformationHoldConnection(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier);

        void BeginReadDeviceInformationHoldConnection(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier, DeviceMemorySource deviceMemorySource);

        void BeginSyncDeviceDataTime(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier);

        void BeginReadDeviceDataTime(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier);

        void BeginImportFromReadWin(string fullFileName, Guid userIdentifier);

        void BeginCancelImportFromReadWin(string fullFileName, Guid userIdentifier);
    }
}
