/*
 * Turns the application's device requests into jobs and runs them: online readouts, mass storage,
 * SD card and Readwin file imports, device information reads, date/time reads and syncs, and data
 * deletion. Each request is queued in DeviceUserManagement under a numeric user event id, and
 * ProcessJob starts the next queued job according to its type. Device clients and the
 * RecorderStorageConverter report back through callbacks. Record data goes through ParseRecord,
 * which finds or creates the database device and configuration, gathers values in a
 * ConfigurationData and writes them with StoreData. Results go out as events posted through the
 * captured SynchronizationContext, and RaiseDataBlockReadEvent calls ProcessJob again while jobs
 * remain; the per-user state in _userManagement is shared by all these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Security;
using System.Threading;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Detection;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Memory;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceClientBase;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.DeviceAccessService.Jobs;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.Fdm.Common.TemplateService;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.DeviceAccessService
{
    /// <summary>
    /// Provides the service component of the DeviceAccess.
    /// </summary>
    public class DeviceAccessService : IDeviceAccessService, IServiceBase
    {
        /// <summary>
        /// Orders analog and digital measurements by time inside StoreData. It is applied through
        /// ArrayList.Adapter, so each typed measurement list is sorted in place before it is handed
        /// to the measurement database layer.
        /// </summary>
        private readonly MeasurementDateComparer _comparer = new MeasurementDateComparer();
        /// <summary>
        /// Orders the logbook entries gathered by ProcessMessages before StoreData writes them with
        /// StoreIfNewLogbookEntry; the sort is done in place on databaseData.Logbooks.
        /// </summary>
        private readonly LogbookComparer _logBookComparer = new LogbookComparer();
        /// <summary>
        /// Most database paths below check IsDatabaseLayerAvailable on this service first. When it
        /// is false, a readout ends with DatabaseProblem through DatabaseExceptionOccurred, while
        /// lookups such as GetDeviceBySerialNumber just return null.
        /// </summary>
        private readonly IDatabaseService m_databaseService;
        private readonly IAccessControlService m_accessControlService;
        private readonly EventLogger _logger = EventLogger.Instance;
        /// <summary>
        /// Holds all per-request state under the uint user event id returned by AddJob or AddJobs:
        /// queued jobs, device client, communication setting, readout options, stop ids, file lists
        /// and errors. It also maps that id back to the caller's Guid. The instance is the lock
        /// object for sections that read or change several entries together, though some calls, for
        /// example in RaiseDataBlockReadEvent, go to it without that lock.
        /// </summary>
        private readonly DeviceUserManagement _userManagement = new DeviceUserManagement();

        /// <summary>
        /// Every public event is raised by posting to this context, so handlers run where the
        /// context dispatches them rather than on the device client's callback thread.
        /// </summary>
        private readonly SynchronizationContext m_synchronizationContext;
        /// <summary>
        /// Captured once from the licensing service; RecorderStorageConverterOnDataImported checks
        /// each imported device type against this value.
        /// </summary>
        private readonly LicenseType _currentLicense;
        /// <summary>
        /// Created lazily by the MassStorageBrowser property; while it is still null,
        /// IsDeviceCommunicationInProgress treats browsing as idle.
        /// </summary>
        private IMassStorageBrowser _massStorageBrowser;
        /// <summary>
        /// Created lazily by the DeviceDetection property; while null, no detection can be running,
        /// and IsDeviceCommunicationInProgress treats it as idle.
        /// </summary>
        private IDeviceDetection _deviceDetection;
        private readonly IOptionService _optionService;
        /// <summary>
        /// RecorderStorageConverter is taken from its Instance property, so
        /// StartImportFromReadwinJob sets this flag to subscribe OnDataImported only once per
        /// service, no matter how many imports start.
        /// </summary>
        private bool _isEventRegisteredForRecorderStorageConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAccessService"/> class.
        /// </summary>
        /// <param name="databaseService">The database service.</param>
        /// <param name="accessControlService">The access control service.</param>
        /// <param name="optionService">The service to access options.</param>
        public DeviceAccessService(IDatabaseService databaseService, IAccessControlService accessControlService, IOptionService optionService)
        {
            // The three services are stored as given; the access control service is used right
            // away below, so it must not be null.
            m_databaseService = databaseService;
            m_accessControlService = accessControlService;
            _optionService = optionService;
            // When the constructing thread has no context, a plain SynchronizationContext is used;
            // its Post queues the callback on the thread pool, so handlers then run on pool
            // threads.
            m_synchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
            // Read only here, so a license change made later through the access control service is
            // not seen by this instance when it checks Readwin imports.
            _currentLicense = m_accessControlService.Licensing.CurrentLicense;
        }

        /// <summary>
        /// Gets or sets the audit trails service.
        /// </summary>
        /// <value>The audit trail service.</value>
        public IAuditTrailService AuditTrailService { get; set; }

        /// <summary>
        /// Gets or sets the topology service.
        /// </summary>
        /// <value>The topology service.</value>
        public Interfaces.ITopologyService TopologyService { get; set; }

        /// <summary>
        /// Gets a value indicating whether a device communication, a device detection or a mass storage browsing is in progress.
        /// </summary>
        public bool IsDeviceCommunicationInProgress
        {
            get
            {
                // True while any user entry is registered, since every request adds one and the
                // finishing paths remove it. Detection and browsing count only when their lazily
                // created objects exist and report activity.
                return _userManagement.GetUserCount() > 0
                    || (_deviceDetection != null && _deviceDetection.IsDeviceDetectionInProgress)
                    || (_massStorageBrowser != null && _massStorageBrowser.IsInProgress);
            }
        }

        /// <summary>
        /// Is fired when a data block was read from a device.
        /// </summary>
        public event EventHandler<DeviceDataReadStateEventArgs> DataBlockRead;

        /// <summary>
        /// Is fired during the readout of the records.
        /// </summary>
        public event EventHandler<DeviceDataReadProgressEventArgs> ImportProgress;

        /// <summary>
        /// Is fired when device information has been received.
        /// </summary>
        public event EventHandler<DeviceInformationEventArgs> DeviceInformationRead;

        /// <summary>
        /// Is fired when device data was deleted.
        /// </summary>
        public event EventHandler<DeviceDataDeletedEventArgs> DeviceDataDeleted;

        /// <summary>
        /// Is fired when the device date time has been successfully synchronized with the current date time of the connected device.
        /// </summary>
        public event EventHandler<DeviceSynchronizeDateTimeEventArgs> OnDeviceDateTimeSynchronized;

        /// <summary>
        /// Is fired when the device date time has been read successfully from the connected device.
        /// </summary>
        public event EventHandler<DeviceReadDateTimeEventArgs> OnDeviceReadDateTime;

        /// <summary>
        /// Is fired when the ommunication settings has changed.
        /// </summary>
        public event EventHandler<DeviceCommunicationChangedEventArgs> OnDeviceCommunicationChanged;

        /// <summary>
        /// Is fired when the memory card has been read.
        /// </summary>
        public event EventHandler<MemoryCardContentEventArgs> MemoryCardReaded;

        #region IDeviceAccessService Members

        /// <summary>
        /// Gets the name of the component.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return "Jalvirio.Fdm.Common.DeviceAccessService"; }
        }

        /// <summary>
        /// Gets the mass storage browser to enumerate mass storage devices and retrieve information about records saved to mass storage objects.
        /// </summary>
        /// <value>The mass storage browser.</value>
        public IMassStorageBrowser MassStorageBrowser
        {
            // The first access creates a FileBrowser bound to the database service; later accesses
            // return the same instance, which IsDeviceCommunicationInProgress then watches.
            get { return _massStorageBrowser ?? (_massStorageBrowser = new FileBrowser(m_databaseService)); }
        }

        /// <summary>
        /// Gets the device auto detection object to add event handlers for automatic detection of connected devices. It is also used to retrieve the list of detected devices.
        /// </summary>
        /// <value>The device detection.</value>
        public IDeviceDetection DeviceDetection
        {
            // The first access creates the detection object with the current licensing object; it
            // is reused afterwards.
            get { return _deviceDetection ?? (_deviceDetection = new DeviceDetection(m_accessControlService.Licensing)); }
        }

        /// <summary>
        /// Gets the device data history manager to access recent actions done on a device.
        /// </summary>
        /// <value>The device data history manager.</value>
        public IDeviceDataHistoryManager DeviceDataHistoryManager
        {
            // Each access returns a new manager over the database service; no state is kept
            // between calls.
            get { return new DeviceDataHistoryManager(m_databaseService); }
        }

        /// <summary>
        /// Removes a user object.
        /// </summary>
        /// <param name="userIdentifier">The unique identifier for the user object.</param>
        public void RemoveUser(Guid userIdentifier)
        {
            // GetUserIdentifier returns -1 for a Guid that has no entry.
            long userId = _userManagement.GetUserIdentifier(userIdentifier);

            // Unknown Guids are ignored; otherwise the long id is narrowed to the uint key the
            // user management uses elsewhere.
            if (userId != -1)
            {
                _userManagement.RemoveUser((uint)userId);
            }
        }

        #region MassStorage

        /// <summary>
        /// Begins to read records from a device connected to mass storage.
        /// </summary>
        /// <param name="entries">The entries.</param>
        /// <param name="period">The period in which the records has to be read.</param>
        /// <param name="userIdentifier">The unique User identifier.</param>
        /// <exception cref="T:System.ArgumentNullException">entries</exception>
        public void BeginReadFromMassStorage(IList<IMassStorageEntry> entries, IPeriod period, Guid userIdentifier)
        {
            // Only the list itself is checked; entries and period are handed to the jobs
            // unchecked.
            if (entries == null)
            {
                throw new ArgumentNullException("entries");
            }

            // One job per mass storage entry, all sharing the same period. They are queued
            // together under one user event id, so they share one progress and result stream.
            IList<IDeviceAccessJob> dafsJobs = new List<IDeviceAccessJob>(entries.Count);

            foreach (IMassStorageEntry massStorageEntry in entries)
            {
                var job = new ReadDataFromMassStorageJob(massStorageEntry, period);
                dafsJobs.Add(job);
            }

            // Only the first job is started here; when one finishes, RaiseDataBlockReadEvent calls
            // ProcessJob again until ImportCompleted reports that none remain.
            uint userEventId = _userManagement.AddJobs(userIdentifier, dafsJobs);
            ProcessJob(userEventId);
        }

        #endregion

        #region Online Interface Communication

        /// <summary>
        /// Begins to read records from a device connected to online interface.
        /// </summary>
        /// <param name="onlineCommunicationSetting">The online communication setting.</param>
        /// <param name="userIdentifier">The unique User identifier.</param>
        public void BeginReadFromOnlineInterface(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier)
        {
            // Delegates with default ReadoutOptions, so a duplicate-device conflict falls back to
            // whatever ReadoutOptions sets by default and service mode follows its default too.
            BeginReadFromOnlineInterface(onlineCommunicationSetting, userIdentifier, new ReadoutOptions());
        }

        /// <summary>
        /// Begins to read records from a device connected to online interface.
        /// </summary>
        /// <param name="onlineCommunicationSetting">The online communication setting.</param>
        /// <param name="userIdentifier">The unique User identifier.</param>
        /// <param name="options">Options that affect the readout.</param>
        public void BeginReadFromOnlineInterface(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier, ReadoutOptions options)
        {
            if (onlineCommunicationSetting == null)
            {
                throw new ArgumentNullException("onlineCommunicationSetting");
            }

            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            // The job carries the options; StartReadDataFromOnlineInterface stores them for the
            // user, and ParseRecord and GetDevice read them back while records arrive.
            var job = new ReadDataFromOnlineInterfaceJob(onlineCommunicationSetting, options);
            uint userEventId = _userManagement.AddJob(userIdentifier, job);
            ProcessJob(userEventId);
        }

        /// <summary>
        /// Begins to read the files on the SD Card from a device connected to online interface.
        /// </summary>
        /// <param name="onlineCommunicationSetting">The online communication settings.</param>
        /// <param name="files">The info about the files on the SD card that shall be imported.</param>
        /// <param name="userIdentifier">The unique User identifier.</param>
        /// <param name="options">Options that affect the readout.</param>
        public void BeginReadFromOnlineSdCard(IOnlineCommunicationSetting onlineCommunicationSetting, IList<MemoryCardFile> files, Guid userIdentifier, ReadoutOptions options)
        {
            if (onlineCommunicationSetting == null)
            {
                throw new ArgumentNullException("onlineCommunicationSetting");
            }

            // Unlike the plain online readout, files and options go into the job without a null
            // check; StartReadDataFromSdCard groups the files by folder when the job starts.
            var job = new ReadDataFromOnlineSdCardJob(onlineCommunicationSetting, files, options);
            uint userEventId = _userManagement.AddJob(userIdentifier, job);
            ProcessJob(userEventId);
        }

        /// <summary>
        /// Cancels an ongoing read records from a device request.
        /// </summary>
        /// <param name="userIdentifier">The unique User identifier.</param>
        public void CancelReadFromOnlineInterface(Guid userIdentifier)
        {
            var errors = new StringCollection();
            // This initial value stays in effect only if a DeviceClientException is thrown before
            // the lookup below assigns the real id; it is then what UpdateUserInfo receives.
            ushort userEventId = 32000;

            try
            {
                // Returning inside the try leaves the method at once, so an unknown user, a
                // missing client or a missing setting produces no progress or Canceled event.
                long value = _userManagement.GetUserIdentifier(userIdentifier);

                if (value == -1)
                {
                    return;
                }

                // The long id is narrowed to ushort here, while other methods work with the uint
                // id; the value is widened again when passed on.
                userEventId = (ushort)value;

                IDeviceClient deviceClient = _userManagement.GetDeviceClient(userEventId);
                IOnlineCommunicationSetting communicationSetting = _userManagement.GetCommunicationSetting(userEventId);

                if (deviceClient == null || communicationSetting == null)
                {
                    return;
                }

                // Cancellation must use the same addressing as the start: CDI readouts were
                // started by data block and cancel without ids, other types were started with
                // DeviceClientIds built from the same setting.
                if (DeviceCommunicationInfo.SupportsCdiReadout(communicationSetting.DeviceCommunicationType))
                {
                    deviceClient.CancelReadRecordData();
                }
                else
                {
                    DeviceClientIds clientIds = DeviceClientBuilder.GetClientIdentifier(communicationSetting);
                    deviceClient.CancelReadRecordData(clientIds);
                }

                // The connection is closed after cancelling, so a later readout for this user
                // through StartReadDataFromOnlineInterface opens it again.
                deviceClient.CloseConnection();
            }
            catch (DeviceClientException deviceClientEx)
            {
                errors.Add(deviceClientEx.Message);
                _logger.Fatal(deviceClientEx);
            }

            // Reached after a successful cancel or a caught DeviceClientException; the 100 passed
            // here is the progress reported for the cancelled read.
            EventHandler<DeviceDataReadProgressEventArgs> importProgress = ImportProgress;
            if (importProgress != null)
            {
                var args = new DeviceDataReadProgressEventArgs(userIdentifier, 100);
                m_synchronizationContext.Post(param => importProgress(this, args), null);
            }

            DeviceDataReadStateEventArgs dataReadArgs;
            lock (_userManagement)
            {
                // Canceled is written with jobCompleted true straight into the user management.
                // Unlike RaiseDataBlockReadEvent this path does not delete temporary files, update
                // templates or start further queued jobs.
                dataReadArgs = _userManagement.UpdateUserInfo(userEventId, RecordStateType.Canceled, true);
            }

            EventHandler<DeviceDataReadStateEventArgs> dataBlockReadEventHandler = DataBlockRead;
            // The event is skipped when UpdateUserInfo returned null.
            if (dataBlockReadEventHandler != null && dataReadArgs != null)
            {
                m_synchronizationContext.Post(param => dataBlockReadEventHandler(this, dataReadArgs), null);
            }
        }

        /// <summary>
        /// Cancels an ongoing read records from a device request.
        /// </summary>
        /// <param name="userIdentifier">The unique User identifier.</param>
        public void CancelReadFromMassStorage(Guid userIdentifier)
        {
            // Mass storage reads have no communication setting, so only the device client is
            // needed to cancel; an unknown Guid returns without any event.
            long value = _userManagement.GetUserIdentifier(userIdentifier);

            if (value == -1)
            {
                return;
            }

            var userEventId = (ushort)value;

            IDeviceClient deviceClient;

            // The events raised inside this lock can reach RaiseProgressEvent, which locks the
            // same object again; C# lock is reentrant on one thread, so this does not block.
            lock (_userManagement)
            {
                deviceClient = _userManagement.GetDeviceClient(userEventId);

                if (deviceClient == null)
                {
                    // A registered user without a client is reported as a failed, completed read
                    // with empty file and error lists, rather than as a cancel.
                    _logger.Fatal("DeviceAccessService::CancelReadFromMassStorage: Unknown device client");
                    RaiseProgressEvent(userEventId, 1, 1, ReadProgressErrorStatus.Error);
                    RaiseDataBlockReadEvent(
                        userEventId,
                        RecordStateType.ReadingDataFailed,
                        true,
                        new StringCollection(),
                        new StringCollection());
                    return;
                }
            }

            // Cancelling is requested outside the lock; the Canceled state below is reported as
            // completed, which lets RaiseDataBlockReadEvent start any further queued job.
            deviceClient.CancelReadRecordData();

            RaiseProgressEvent(userEventId, 1, 1);
            RaiseDataBlockReadEvent(userEventId, RecordStateType.Canceled, true, new StringCollection(), new StringCollection());
        }

        #endregion

        #region Device Information and Communication Parameters

        /// <summary>
        /// Begins to read device information from a device which is connected online.
        /// </summary>
        /// <param name="onlineCommunicationSetting">The online communication setting.</param>
        /// <param name="userIdentifier">The unique User identifier.</param>
        public void BeginReadDeviceInformation(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier)
        {
            if (onlineCommunicationSetting == null)
            {
                throw new ArgumentNullException("onlineCommunicationSetting");
            }

            // HoldConnection is false and the source is device memory, so
            // StartReadDeviceInformationJob closes the connection and removes the user once the
            // information is read.
            var job = new ReadDeviceInformationJob(onlineCommunicationSetting, false, DeviceMemorySource.DeviceMemory);
            uint userEventId = _userManagement.AddJob(userIdentifier, job);
            ProcessJob(userEventId);
        }

        /// <summary>
        /// Begins to read device information hold connection from a device which is connected online.
        /// </summary>
        /// <param name="onlineCommunicationSetting">The online communication setting.</param>
        /// <param name="userIdentifier">The unique User identifier.</param>
        public void BeginReadDeviceInformationHoldConnection(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier)
        {
            BeginReadDeviceInformationHoldConnection(onlineCommunicationSetting, userIdentifier, DeviceMemorySource.DeviceMemory);
        }

        /// <summary>
        /// Begins to read device information hold connection from a device which is connected online.
        /// </summary>
        /// <param name="onlineCommunicationSetting">The online communication setting.</param>
        /// <param name="userIdentifier">The unique User identifier.</param>
        /// <param name="deviceMemorySource">Memory source to use.</param>
        public void BeginReadDeviceInformationHoldConnection(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier, DeviceMemorySource deviceMemorySource)
        {
            if (onlineCommunicationSetting == null)
            {
                throw new ArgumentNullException("onlineCommunicationSetting");
            }

            // None is rejected because StartReadDeviceInformationJob only acts on
            // MemoryCardInDevice or reads plain device information; it has no meaning for a memory
            // source to read from.
            if (deviceMemorySource == DeviceMemorySource.None)
            {
                throw new ArgumentException("Memory source 'None' is not allowed.", "deviceMemorySource");
            }

            // HoldConnection true keeps the client open and the user registered after the
            // information event, so a following readout for the same user id can reuse that
            // client.
            var job = new ReadDeviceInformationJob(onlineCommunicationSetting, true, deviceMemorySource);
            uint userEventId = _userManagement.AddJob(userIdentifier, job);
            ProcessJob(userEventId);
        }

        #endregion

        #region Device Data Operations

        /// <summary>
        /// Deletes the data of a device which is connected online.
        /// </summary>
        /// <param name="onlineCommunicationSetting">The online communication setting.</param>
        /// <param name="userIdentifier">The unique User identifier.</param>
        public void DeleteData(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier)
        {
            // The setting is not checked here; StartDeleteDeviceDataJob reads job.Settings when
            // the job starts, and the outcome arrives through the DeviceDataDeleted event.
            var job = new DeleteDeviceDataJob(onlineCommunicationSetting);
            uint userEventId = _userManagement.AddJob(userIdentifier, job);
            ProcessJob(userEventId);
        }

        /// <summary>
        /// Begins to synchronize date time of a device which is connected online.
        /// </summary>
        /// <param name="onlineCommunicationSetting">The online communication setting.</param>
        /// <param name="userIdentifier">The unique User identifier.</param>
        public void BeginSyncDeviceDataTime(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier)
        {
            // Completion is reported through OnDeviceDateTimeSynchronized;
            // StartSynchronizeDateTimeJob opens, syncs and disposes its own client in one pass.
            var job = new SynchronizeDeviceDataTimeJob(onlineCommunicationSetting);
            uint userEventId = _userManagement.AddJob(userIdentifier, job);
            ProcessJob(userEventId);
        }

        /// <summary>
        /// Begins to read device date time of a device which is connected online.
        /// </summary>
        /// <param name="onlineCommunicationSetting">The online communication setting.</param>
        /// <param name="userIdentifier">The unique User identifier.</param>
        public void BeginReadDeviceDataTime(IOnlineCommunicationSetting onlineCommunicationSetting, Guid userIdentifier)
        {
            // The read time comes back through OnDeviceReadDateTime; the job does not keep a
            // connection.
            var job = new ReadDeviceDataTimeJob(onlineCommunicationSetting);
            uint userEventId = _userManagement.AddJob(userIdentifier, job);
            ProcessJob(userEventId);
        }

        /// <summary>
        /// Begins to import recorder data from Readwin file
        /// </summary>
        /// <param name="fullFileName">The full name of the file that shall be imported.</param>
        /// <param name="userIdentifier">The user identifier.</param>
        public void BeginImportFromReadWin(string fullFileName, Guid userIdentifier)
        {
            if (fullFileName == null)
            {
                throw new ArgumentNullException("fullFileName");
            }

            // The file import runs in the RecorderStorageConverter singleton, not in a device
            // client.
            var job = new ImportDataFromReadwinJob(fullFileName);
            uint userEventId = _userManagement.AddJob(userIdentifier, job);

            // Only the file name is stored for the user, because the converter callbacks look the
            // user up by Path.GetFileName of the imported path.
            string reportFile = Path.GetFileName(fullFileName);
            _userManagement.SetReadwinFile(userEventId, reportFile);

            // The file name must be registered before the job starts, since
            // RecorderStorageConverterOnDataImported may look for it as soon as the converter
            // reports.
            ProcessJob(userEventId);
        }

        /// <summary>
        /// Cancels the import from read win.
        /// </summary>
        /// <param name="fullFileName">The full name of the file that shall be cancelled.</param>
        /// <param name="userIdentifier">The user identifier.</param>
        public void BeginCancelImportFromReadWin(string fullFileName, Guid userIdentifier)
        {
            var errors = new StringCollection();
            long value = _userManagement.GetUserIdentifier(userIdentifier);

            if (value == -1)
            {
                return;
            }

            var userEventId = (ushort)value;

            // The cancel goes to the shared converter by file name; the Canceled state is then
            // reported as a completed job for this user, whatever the converter does with the
            // request.
            RecorderStorageConverter recorderStorageConverter = RecorderStorageConverter.Instance;
            recorderStorageConverter.BeginCancelImportFromReadWin(fullFileName);

            RaiseProgressEvent(userEventId, 1, 1);
            RaiseDataBlockReadEvent(userEventId, RecordStateType.Canceled, true, new StringCollection(), errors);
        }

        #endregion

        #endregion

        /// <summary>
        /// Fetches the next queued job for the user and starts it by type. Starters returning bool
        /// report failure here; the void starters report their own errors through their own events
        /// and count as started.
        /// </summary>
        private void ProcessJob(uint userId)
        {
            IDeviceAccessJob job = _userManagement.GetJob(userId);

            if (job == null)
            {
                return;
            }

            // Stays false for a job type the switch does not list, which then takes the failure
            // path below.
            var jobCorrectlyStarted = false;
            var errors = new StringCollection();

            switch (job.JobType)
            {
                case DeviceAccessJobType.MassStorage:
                    jobCorrectlyStarted = StartReadDataFromMassStorageJob(userId, (ReadDataFromMassStorageJob)job, errors);
                    break;
                case DeviceAccessJobType.OnlineInterface:
                    jobCorrectlyStarted = StartReadDataFromOnlineInterface(userId, (ReadDataFromOnlineInterfaceJob)job, errors);
                    break;
                case DeviceAccessJobType.DeviceInfo:
                    // Device information, delete, date/time read and date/time sync report their
                    // own outcomes, so the job counts as started regardless of what happens
                    // inside.
                    StartReadDeviceInformationJob(userId, (ReadDeviceInformationJob)job);
                    jobCorrectlyStarted = true;
                    break;
                case DeviceAccessJobType.DeleteData:
                    StartDeleteDeviceDataJob(userId, (DeleteDeviceDataJob)job);
                    jobCorrectlyStarted = true;
                    break;
                case DeviceAccessJobType.SynchronizeDateTime:
                    StartSynchronizeDateTimeJob(userId, (SynchronizeDeviceDataTimeJob)job);
                    jobCorrectlyStarted = true;
                    break;
                case DeviceAccessJobType.ReadDateTime:
                    StartReadDateTimeJob(userId, (ReadDeviceDataTimeJob)job);
                    jobCorrectlyStarted = true;
                    break;
                case DeviceAccessJobType.ImportDataFromReadwin:
                    jobCorrectlyStarted = StartImportFromReadwinJob(userId, (ImportDataFromReadwinJob)job, errors);
                    break;
                case DeviceAccessJobType.SdCardImport:
                    jobCorrectlyStarted = StartReadDataFromSdCard(userId, (ReadDataFromOnlineSdCardJob)job, errors);
                    break;
            }

            // Operation not started. So, we have to raise one progress changed and a recordStateChanged event.
            if (!jobCorrectlyStarted)
            {
                // A failed start is reported as completed (jobCompleted true) with
                // ReadingDataFailed, so RaiseDataBlockReadEvent can move on to the next queued
                // job; a list of failing jobs is walked through this recursion.
                RaiseProgressEvent(userId, 1, 1, ReadProgressErrorStatus.Error);
                RaiseDataBlockReadEvent(userId, RecordStateType.ReadingDataFailed, true, new StringCollection(), errors);
            }
        }

        /// <summary>
        /// Opens a short-lived client, reads the device clock and reports it;
        /// RaiseReadDeviceDateTimeEvent removes the user in every outcome handled here.
        /// </summary>
        private void StartReadDateTimeJob(uint userId, ReadDeviceDataTimeJob job)
        {
            try
            {
                // The using block disposes the client after the read, including when
                // OpenConnection or ReadDateTime throws.
                using (IDeviceClient deviceClient = DeviceClientBuilder.CreateDeviceClient(job.Settings.DeviceCommunicationType, job.Settings))
                {
                    if (deviceClient == null)
                    {
                        RaiseReadDeviceDateTimeEvent(userId, null, DeviceTimeStates.DeviceDataTimeError);
                        return;
                    }

                    deviceClient.OpenConnection();
                    // Only DeviceClientException is caught; other exceptions leave the method
                    // without a date/time event and without removing the user.
                    DateTime deviceDateTime = deviceClient.ReadDateTime();
                    RaiseReadDeviceDateTimeEvent(userId, deviceDateTime, DeviceTimeStates.Ok);
                }
            }
            catch (DeviceClientException dcEx)
            {
                RaiseReadDeviceDateTimeEvent(userId, null, DeviceTimeStates.DeviceDataTimeError);
                _logger.Fatal(dcEx, dcEx.InternalMessage);
            }
        }

        /// <summary>
        /// Opens a short-lived client, sets the device clock and reports success or failure;
        /// OnDeviceDateTimeSynchronizedFinished removes the user either way.
        /// </summary>
        private void StartSynchronizeDateTimeJob(uint userId, SynchronizeDeviceDataTimeJob job)
        {
            try
            {
                using (IDeviceClient deviceClient = DeviceClientBuilder.CreateDeviceClient(job.Settings.DeviceCommunicationType, job.Settings))
                {
                    if (deviceClient == null)
                    {
                        // A null client is reported as a failed sync with a fixed internal
                        // message, without opening anything.
                        OnDeviceDateTimeSynchronizedFinished(userId, false, "Internal error:  DeviceClient == null.");
                        return;
                    }

                    deviceClient.OpenConnection();
                    deviceClient.SynchronizeDateTime();
                    OnDeviceDateTimeSynchronizedFinished(userId, true, string.Empty);
                }
            }
            catch (DeviceClientException deviceClientEx)
            {
                // Both the public and the internal message of the exception are passed to the
                // caller, separated by a space.
                string message = string.Format(CultureInfo.InvariantCulture, "{0} {1}", deviceClientEx.Message, deviceClientEx.InternalMessage);
                OnDeviceDateTimeSynchronizedFinished(userId, false, message);
                _logger.Fatal(deviceClientEx, deviceClientEx.InternalMessage);
            }
        }

        /// <summary>
        /// Starts an asynchronous read of record files from one mass storage entry; records arrive
        /// later through OnRecordDataChanged into ParseRecord.
        /// </summary>
        private bool StartReadDataFromMassStorageJob(uint userId, ReadDataFromMassStorageJob job, StringCollection errors)
        {
            try
            {
                // The client is chosen by the entry's device client type and serial number, not by
                // a communication setting; no setting is stored for this user, which is how
                // RaiseDataBlockReadEvent and DatabaseExceptionOccurred tell a mass storage read
                // apart.
                IDeviceClient deviceClient = DeviceClientBuilder.CreateDeviceClient(job.MassStorageEntry.DeviceClient,
                    job.MassStorageEntry.SerialNumber);

                if (deviceClient == null)
                {
                    return false;
                }

                bool successfullyAssigned = _userManagement.SetDeviceClient(userId, deviceClient);

                if (!successfullyAssigned)
                {
                    _logger.Fatal("DeviceAccessService::StartReadDataFromMassStorageJob: Cannot assign device client to user.");
                    return false;
                }

                // Duplicate-device handling and the device name come from the entry, so GetDevice
                // applies them when the first record of this entry arrives.
                var readoutOptions = new ReadoutOptions
                                     {
                                         ExistingDeviceDatabaseId = job.MassStorageEntry.ExistingDeviceDatabaseId,
                                         ResolveDuplicateDeviceConflict = job.MassStorageEntry.ResolveDuplicateDeviceConflict,
                                         NewDeviceName = job.MassStorageEntry.Tag
                                     };

                successfullyAssigned = _userManagement.SetReadoutOptions(userId, readoutOptions);

                if (!successfullyAssigned)
                {
                    _logger.Fatal("DeviceAccessService::StartReadDataFromMassStorageJob: Cannot assign readout options to user.");
                    return false;
                }

                // Must be subscribed before BeginReadRecordData, otherwise records arriving early
                // would not reach ParseRecord.
                deviceClient.OnRecordDataChanged += OnRecordDataChanged;

                string message = string.Format(CultureInfo.InvariantCulture, "Calling BeginReadRecordData: UserId={0}", userId);
                _logger.Info(message);

                // FromMassStorage reads the whole content of the listed files; any other range
                // passes the period's start and stop times to filter records.
                if (job.Period.Range == PeriodRange.FromMassStorage)
                {
                    deviceClient.BeginReadRecordData(job.MassStorageEntry.RecordFullFileNames, userId);
                }
                else
                {
                    deviceClient.BeginReadRecordData(job.Period.StartTime, job.Period.StopTime, job.MassStorageEntry.RecordFullFileNames, userId);
                }

                // The audit event is written only after the read has been started; a
                // DeviceClientException before that returns false and skips it.
                if (AuditTrailService != null)
                {
                    AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.ImportUsb, job.MassStorageEntry.Tag);
                }

                return true;
            }
            catch (DeviceClientException deviceClientEx)
            {
                errors.Add(deviceClientEx.Message);
                _logger.Fatal(deviceClientEx, deviceClientEx.InternalMessage);
            }

            return false;
        }

        /// <summary>
        /// Starts an asynchronous online readout; progress comes through OnDataAmountReceived and
        /// records through OnRecordDataChanged into ParseRecord.
        /// </summary>
        private bool StartReadDataFromOnlineInterface(uint userId, ReadDataFromOnlineInterfaceJob job, StringCollection errors)
        {
            try
            {
                // A client already registered for this user id is reused together with its stored
                // communication setting; only when none exists is a new client built and both are
                // stored.
                IDeviceClient deviceClient = _userManagement.GetDeviceClient(userId);

                if (deviceClient == null)
                {
                    deviceClient = DeviceClientBuilder.CreateDeviceClient(job.Settings.DeviceCommunicationType, job.Settings);
                    bool successfullyAssigned = _userManagement.SetDeviceClient(userId, deviceClient);

                    if (!successfullyAssigned)
                    {
                        _logger.Fatal("DeviceAccessService::StartReadDataFromOnlineInterface: Cannot assign device client to user.");
                        return false;
                    }

                    _userManagement.SetCommunicationSetting(userId, job.Settings);
                }

                // The options are replaced on every start, also for a reused client; GetDevice
                // later overwrites them again with the resolved device id.
                bool optionsSuccessfullyAssigned = _userManagement.SetReadoutOptions(userId, job.Options);

                if (!optionsSuccessfullyAssigned)
                {
                    _logger.Fatal("DeviceAccessService::StartReadDataFromOnlineInterface: Cannot assign readout options to user.");
                    return false;
                }

                // A null client from the builder is only caught here, after SetDeviceClient and
                // SetReadoutOptions have run; no error text is added, so the failure events carry
                // an empty error list.
                if (deviceClient == null)
                {
                    return false;
                }

                // Both handlers are attached before the connection is opened and the read begins,
                // so no callback of this readout is missed.
                deviceClient.OnDataAmountReceived += OnDataAmountReceived;
                deviceClient.OnRecordDataChanged += OnRecordDataChanged;

                // A client that is already connected, for example one kept open by
                // BeginReadDeviceInformationHoldConnection, is used as it is.
                if (!deviceClient.IsConnected)
                {
                    var communication = deviceClient.Communication as CDIUSBCommunication;
                    if (communication != null)
                    {
                        // For USB, the connected devices are enumerated first; if none has the
                        // job's serial number, StrNoUnitConnected is reported instead of trying to
                        // open a device that is not there.
                        List<CDIDeviceIdentity> usbIdentities = USBDeviceDetection.GetAllDevices();
                        if (!usbIdentities.Exists(i => i.SerialNumber == job.Settings.DeviceSerialNumber))
                        {
                            errors.Add(Resources.DataManagement.Resources.StrNoUnitConnected);
                            return false;
                        }

                        // To save CPU load we only try to open USB device if USB device has been detected.
                        deviceClient.OpenConnection();
                    }
                    else
                    {
                        deviceClient.OpenConnection();
                    }
                }

                string message = string.Format(CultureInfo.InvariantCulture, "Calling BeginReadRecordData: UserId={0}", userId);
                _logger.Info(message);

                // CDI readouts continue from a stored data block position; other communication
                // types are addressed with client ids built from the setting.
                if (DeviceCommunicationInfo.SupportsCdiReadout(job.Settings.DeviceCommunicationType))
                {
                    string dataBlock = string.Empty;
                    // Initialize supplies the device's own serial; the stored position of the
                    // matching database device takes priority over the block in the job's setting.
                    IDeviceInfo info = deviceClient.Initialize();
                    if (info != null)
                    {
                        dataBlock = RetrieveStartDataBlockForSerialNumberFromDatabase(info.Serial ?? string.Empty,
                            job.Settings.DeviceCommunicationType);
                    }

                    // Example: the database device has no stored block, so the empty result falls
                    // back to the job setting's DataBlock, or to an empty string when that is
                    // null.
                    if (string.IsNullOrEmpty(dataBlock))
                    {
                        dataBlock = job.Settings.DataBlock ?? string.Empty;
                    }

                    // In service mode null is passed instead of any stored position, and
                    // ParseRecord also skips saving the new last data block afterwards.
                    if (job.Options.IsServiceFunctionalityActive)
                    {
                        dataBlock = null;
                    }
                    deviceClient.BeginReadRecordData(dataBlock, userId);
                }
                else
                {
                    DeviceClientIds clientIds = DeviceClientBuilder.GetClientIdentifier(job.Settings);
                    deviceClient.BeginReadRecordData(clientIds, userId);
                }

                return true;
            }
            catch (DeviceCommunicationException deviceCommunicationEx)
            {
                errors.Add(deviceCommunicationEx.Message);
                _logger.Fatal(deviceCommunicationEx, deviceCommunicationEx.InternalMessage);
            }
            catch (DeviceClientException deviceClientEx)
            {
                // An incompatible device is also written to the audit trail, identified by
                // GetDeviceInformation from the job setting; the message then goes into the error
                // list like any other client failure.
                if (deviceClientEx.ErrorCode == DeviceAccessCodes.IncompatibleDeviceDetected && AuditTrailService != null)
                {
                    AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.IncompatibleDeviceDetected, GetDeviceInformation(job.Settings));
                }

                errors.Add(deviceClientEx.Message);
                _logger.Fatal(deviceClientEx, deviceClientEx.InternalMessage);
            }

            return false;
        }

        /// <summary>
        /// Scans all devices from the structural layer and returns the first one of the given type
        /// whose serial number matches ignoring case. It returns null when the database layer is
        /// unavailable, when nothing matches, or when a DatabaseException is logged.
        /// </summary>
        private IDevice GetDeviceBySerialNumber(string serialNumber, DeviceType deviceType)
        {
            if (!m_databaseService.IsDatabaseLayerAvailable)
            {
                return null;
            }

            DatabaseResultList<IDevice> result;
            try
            {
                result = m_databaseService.StructuralDatabaseLayer.GetAllDevices();
                foreach (IDevice device in result.Results)
                {
                    if (device.DeviceType != deviceType)
                    {
                        continue;
                    }

                    // Example: a stored serial "ab12" matches a requested "AB12", because
                    // OrdinalIgnoreCase compares without case.
                    if (string.Compare(serialNumber, device.SerialNumber, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return device;
                    }
                }
            }
            catch (DatabaseException dbEx)
            {
                _logger.Error(dbEx);
            }

            return null;
        }

        /// <summary>
        /// Returns the data block stored on the database device with this serial, or an empty
        /// string; StartReadDataFromOnlineInterface treats empty as "no stored position".
        /// </summary>
        private string RetrieveStartDataBlockForSerialNumberFromDatabase(string deviceSerialNumber, DeviceCommunicationType deviceCommunicationType)
        {
            DeviceType deviceType = DeviceTypeConversion.MapDeviceCommunicationType(deviceCommunicationType);
            IDevice device = GetDeviceBySerialNumber(deviceSerialNumber, deviceType);
            if (device == null)
            {
                return string.Empty;
            }

            IOnlineCommunicationSetting settings = device.CommunicationSetting;
            // The stored block is used only when the device's setting has the same device
            // communication type and a CDI communication type, so a position saved under another
            // connection kind is ignored.
            if (settings != null && settings.DeviceCommunicationType == deviceCommunicationType &&
                DeviceCommunicationInfo.IsCdiCommunicationType(settings.CommunicationType))
            {
                return settings.DataBlock ?? string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// Starts an asynchronous import of selected memory card files through an online
        /// connection. Client reuse, options and connection handling match
        /// StartReadDataFromOnlineInterface, and records arrive through OnRecordDataChanged.
        /// </summary>
        private bool StartReadDataFromSdCard(uint userId, ReadDataFromOnlineSdCardJob job, StringCollection errors)
        {
            try
            {
                IDeviceClient deviceClient = _userManagement.GetDeviceClient(userId);

                if (deviceClient == null)
                {
                    deviceClient = DeviceClientBuilder.CreateDeviceClient(job.Settings.DeviceCommunicationType, job.Settings);
                    bool successfullyAssigned = _userManagement.SetDeviceClient(userId, deviceClient);

                    if (!successfullyAssigned)
                    {
                        _logger.Fatal("DeviceAccessService::StartReadDataFromSdCard: Cannot assign device client to user.");
                        return false;
                    }

                    _userManagement.SetCommunicationSetting(userId, job.Settings);
                }

                bool optionsSuccessfullyAssigned = _userManagement.SetReadoutOptions(userId, job.Options);

                if (!optionsSuccessfullyAssigned)
                {
                    _logger.Fatal("DeviceAccessService::StartReadDataFromSdCard: Cannot assign readout options to user.");
                    return false;
                }

                if (deviceClient == null)
                {
                    return false;
                }

                deviceClient.OnDataAmountReceived += OnDataAmountReceived;
                deviceClient.OnRecordDataChanged += OnRecordDataChanged;

                if (!deviceClient.IsConnected)
                {
                    var communication = deviceClient.Communication as CDIUSBCommunication;
                    if (communication != null)
                    {
                        List<CDIDeviceIdentity> usbIdentities = USBDeviceDetection.GetAllDevices();
                        if (!usbIdentities.Exists(i => i.SerialNumber == job.Settings.DeviceSerialNumber))
                        {
                            errors.Add(Resources.DataManagement.Resources.StrNoUnitConnected);
                            return false;
                        }

                        // To save CPU load we only try to open USB device if USB device has been detected.
                        deviceClient.OpenConnection();
                    }
                    else
                    {
                        deviceClient.OpenConnection();
                    }
                }

                // A client that cannot read mass storage online, or is not allowed to, ends the
                // start with false and an empty error list.
                var massStorageReader = deviceClient as IOnlineMassStorageReader;

                if (massStorageReader == null || !massStorageReader.IsOnlineMassStorageReadAllowed)
                {
                    return false;
                }

                DeviceClientIds clientIds = DeviceClientBuilder.GetClientIdentifier(job.Settings);
                // Groups the selected files by folder, keeping their order. Example: files A in
                // "X", B in "Y" and C in "X" give {"X": [A, C], "Y": [B]}.
                var fileInfos = new Dictionary<string, List<RecorderFileInfo>>();
                foreach (MemoryCardFile file in job.Files)
                {
                    string folder = file.Folder;

                    if (!fileInfos.ContainsKey(folder))
                    {
                        fileInfos.Add(folder, new List<RecorderFileInfo>());
                    }

                    fileInfos[folder].Add(file.RecorderFileInfo);
                }

                string message = string.Format(CultureInfo.InvariantCulture, "Calling BeginReadOnlineMassStorageData: UserId={0}", userId);
                _logger.Info(message);
                // One request covers all folders; the client ids come from the same setting used
                // to open the connection.
                massStorageReader.BeginReadOnlineMassStorageData(fileInfos, clientIds, userId);

                return true;
            }
            catch (DeviceCommunicationException deviceCommunicationEx)
            {
                errors.Add(deviceCommunicationEx.Message);
                _logger.Fatal(deviceCommunicationEx, deviceCommunicationEx.InternalMessage);
            }
            catch (DeviceClientException deviceClientEx)
            {
                if (deviceClientEx.ErrorCode == DeviceAccessCodes.IncompatibleDeviceDetected && AuditTrailService != null)
                {
                    AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.IncompatibleDeviceDetected, GetDeviceInformation(job.Settings));
                }
                errors.Add(deviceClientEx.Message);
                _logger.Fatal(deviceClientEx, deviceClientEx.InternalMessage);
            }

            return false;
        }

        /// <summary>
        /// Opens a new client, reads the device identity and posts DeviceInformationRead. It may
        /// also start a memory card listing, which is answered later by OnDeviceFileInfosReceived.
        /// </summary>
        private void StartReadDeviceInformationJob(uint userId, ReadDeviceInformationJob job)
        {
            // A new client is built on every call, even if the user already has one registered;
            // SetDeviceClient below stores this new one.
            IDeviceClient deviceClient = DeviceClientBuilder.CreateDeviceClient(job.Settings.DeviceCommunicationType, job.Settings);
            if (deviceClient == null)
            {
                RaiseDeviceInformationReadError(userId, ReadDeviceInfoStatus.DeviceInformationError, string.Empty);
                return;
            }

            Guid userGuid;
            bool delayedClosing;
            // Registration, setting and Guid lookup happen under one lock so the three stay
            // consistent with each other.
            lock (_userManagement)
            {
                var successfullyAssigned = _userManagement.SetDeviceClient(userId, deviceClient);

                if (!successfullyAssigned)
                {
                    _logger.Fatal("DeviceAccessService::StartReadDeviceInformationJob: Cannot assign device client to user.");
                    RaiseDeviceInformationReadError(userId, ReadDeviceInfoStatus.DeviceInformationError, string.Empty);
                    return;
                }

                _userManagement.SetCommunicationSetting(userId, job.Settings);
                userGuid = _userManagement.GetUserIdentifier(userId);
            }

            // Set before the try because the finally block reads it; it becomes true only when a
            // memory card listing was started.
            delayedClosing = false;
            try
            {
                deviceClient.OpenConnection();
                IDeviceInfo deviceInfo = deviceClient.Initialize();

                if (deviceInfo == null)
                {
                    // A null identity is turned into a DeviceClientException so it takes the same
                    // error path as a communication failure and is reported as NotSupported.
                    throw new DeviceClientException(DeviceAccessCodes.NullArgument, DeviceAccessCatgories.Communication, "Can not get the deviceInfo instance");
                }

                // With MemoryCardInDevice and a client that allows online mass storage reads,
                // closing is deferred because the listing is still running when this method
                // returns.
                if (job.MemorySource == DeviceMemorySource.MemoryCardInDevice)
                {
                    var massStorageReader = deviceClient as IOnlineMassStorageReader;
                    if (massStorageReader != null && massStorageReader.IsOnlineMassStorageReadAllowed)
                    {
                        delayedClosing = true;
                        DeviceClientIds clientIds = DeviceClientBuilder.GetClientIdentifier(job.Settings);
                        // The handler is attached before the listing begins;
                        // OnDeviceFileInfosReceived detaches it again when the answer arrives.
                        massStorageReader.OnDeviceFileInfosReceived += OnDeviceFileInfosReceived;
                        massStorageReader.BeginReadOnlineMassStorageInformation(clientIds, userId);
                    }
                }

                // The device's own type and subtype are mapped to database values for the event,
                // which the caller receives with tag, serial and manufacturer.
                DeviceType deviceType = DeviceTypeConversion.MapDeviceType(deviceInfo.DeviceType);
                short deviceSubType = Conversion.MapDeviceSubtype(deviceInfo.DeviceSubType);

                var args = new DeviceInformationEventArgs(userGuid, ReadDeviceInfoStatus.DeviceInformationRead, deviceInfo.Tag, deviceInfo.Serial, deviceType, deviceSubType, deviceInfo.ManufacturerId)
                           {
                               ProgramName = deviceInfo.Name,
                               Version = deviceInfo.Version
                           };

                EventHandler<DeviceInformationEventArgs> eventHandler = DeviceInformationRead;
                if (eventHandler != null)
                {   
                    m_synchronizationContext.Post(param => eventHandler(this, args), null);
                }
            }
            catch (DeviceClientException deviceClientEx)
            {
                _logger.Fatal(deviceClientEx, deviceClientEx.InternalMessage);

                ReadDeviceInfoStatus status;

                // Timeout becomes DeviceNotResponding; an incompatible device is written to the
                // audit trail and, like every other code, becomes NotSupported.
                switch (deviceClientEx.ErrorCode)
                {
                    case DeviceAccessCodes.Timeout:
                        status = ReadDeviceInfoStatus.DeviceNotResponding;
                        break;
                    case DeviceAccessCodes.IncompatibleDeviceDetected:
                        if (AuditTrailService != null)
                        {
                            AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.IncompatibleDeviceDetected, GetDeviceInformation(job.Settings));
                        }
                        status = ReadDeviceInfoStatus.NotSupported;
                        break;
                    default:
                        status = ReadDeviceInfoStatus.NotSupported;
                        break;
                }

                RaiseDeviceInformationReadError(userId, status, deviceClientEx.Message);
            }
            finally
            {
                // With neither hold connection nor a pending memory card listing, the connection
                // is closed and the user removed, also after errors; a DeviceClientException from
                // closing is ignored so the user is still removed.
                if (!job.HoldConnection && !delayedClosing)
                {
                    try
                    {
                        deviceClient.CloseConnection();
                    }
                    catch (DeviceClientException)
                    {
                    }

                    lock (_userManagement)
                    {
                        _userManagement.RemoveUser(userId);
                    }
                }
            }
        }

        /// <summary>
        /// Picks a human-readable identifier for audit messages: the serial number first, then the
        /// address matching the communication type, then the device tag, else Str_UnknowDevice.
        /// </summary>
        private string GetDeviceInformation(IOnlineCommunicationSetting deviceSettings)
        {
            if (deviceSettings == null)
            {
                return Resources.DeviceManagement.Resources.Str_UnknowDevice;
            }

            // A non-empty serial wins over every connection-specific value.
            if (!string.IsNullOrEmpty(deviceSettings.DeviceSerialNumber))
            {
                return deviceSettings.DeviceSerialNumber;
            }

            // Example: an Ethernet setting with no serial number but a server address returns that
            // address; with an empty address it falls through to the tag check at the end.
            if (deviceSettings.CommunicationType == OnlineCommunicationType.Ethernet || deviceSettings.CommunicationType == OnlineCommunicationType.EthernetMsp432)
            {
                if (!string.IsNullOrEmpty(deviceSettings.EthernetServerAddress))
                {
                    return deviceSettings.EthernetServerAddress;
                }
            }

            // Example: a Serial setting with empty serial and SerialPortName "COM3" returns
            // "COM3".
            if (deviceSettings.CommunicationType == OnlineCommunicationType.Serial || deviceSettings.CommunicationType == OnlineCommunicationType.SerialPc3)
            {
                if (!string.IsNullOrEmpty(deviceSettings.SerialPortName))
                {
                    return deviceSettings.SerialPortName;
                }
            }

            if (deviceSettings.CommunicationType == OnlineCommunicationType.Modem || deviceSettings.CommunicationType == OnlineCommunicationType.ModemPc3)
            {
                if (!string.IsNullOrEmpty(deviceSettings.ModemCallNumber))
                {
                    return deviceSettings.ModemCallNumber;
                }
            }

            // For the USB types the tag is used, the same value the general fallback below would
            // return.
            if (deviceSettings.CommunicationType == OnlineCommunicationType.Usb || deviceSettings.CommunicationType == OnlineCommunicationType.UsbPc || deviceSettings.CommunicationType == OnlineCommunicationType.UsbPc3)
            {
                if (!string.IsNullOrEmpty(deviceSettings.DeviceTag))
                {
                    return deviceSettings.DeviceTag;
                }
            }

            if (!string.IsNullOrEmpty(deviceSettings.DeviceTag))
            {
                return deviceSettings.DeviceTag;
            }

            return Resources.DeviceManagement.Resources.Str_UnknowDevice;
        }

        /// <summary>
        /// Starts deletion of the device's records; the outcome arrives through
        /// OnRecordDataDeleted, which removes the user and posts DeviceDataDeleted.
        /// </summary>
        private void StartDeleteDeviceDataJob(uint userId, DeleteDeviceDataJob job)
        {
            try
            {
                DeviceCommunicationType deviceCommunicationType = job.Settings.DeviceCommunicationType;
                // For device types without data deletion, success is reported at once by calling
                // OnRecordDataDeleted directly, so the caller sees Successful and the user is
                // removed without contacting a device.
                if (!DeviceCommunicationInfo.SupportsDeviceDataDeletion(deviceCommunicationType))
                {
                    OnRecordDataDeleted(this, new DeviceDeleteDataEventArgs(DeviceAccessCodes.Success, string.Empty, userId));
                    return;
                }

                IDeviceClient deviceClient = DeviceClientBuilder.CreateDeviceClient(deviceCommunicationType, job.Settings);

                if (deviceClient == null)
                {
                    RaiseDeviceDataDeletedError(userId, string.Empty);
                    return;
                }

                // A client that cannot be registered is reported as a failed deletion;
                // RaiseDeviceDataDeletedError disposes the user's client entry.
                lock (_userManagement)
                {
                    bool successfullyAssigned = _userManagement.SetDeviceClient(userId, deviceClient);

                    if (!successfullyAssigned)
                    {
                        _logger.Fatal("DeviceAccessService::StartDeleteDeviceDataJob: Cannot assign device client to user.");
                        RaiseDeviceDataDeletedError(userId, string.Empty);
                        return;
                    }
                }

                // The handler is attached before the connection opens and before deletion starts,
                // so the completion callback is not missed.
                deviceClient.OnRecordDataDeleted += OnRecordDataDeleted;
                deviceClient.OpenConnection();

                DeviceClientIds clientIds = DeviceClientBuilder.GetClientIdentifier(job.Settings);

                // RecorderClient.BeginDeleteRecordData deletes the device's data.
                deviceClient.BeginDeleteRecordData(clientIds, userId);
            }
            catch (DeviceClientException deviceClientEx)
            {
                RaiseDeviceDataDeletedError(userId, deviceClientEx.Message);
                _logger.Fatal(deviceClientEx, deviceClientEx.InternalMessage);
            }
        }

        /// <summary>
        /// Hands the file to the RecorderStorageConverter singleton; results arrive through
        /// RecorderStorageConverterOnDataImported. The return value of BeginImportFromReadWin
        /// decides whether ProcessJob reports a failed start.
        /// </summary>
        private bool StartImportFromReadwinJob(uint userId, ImportDataFromReadwinJob job, StringCollection errors)
        {
            try
            {
                RecorderStorageConverter recorderStorageConverter = RecorderStorageConverter.Instance;

                // The converter is shared, so its handler is subscribed only on the first import;
                // later imports rely on this subscription and find their user by file name.
                if (!_isEventRegisteredForRecorderStorageConverter)
                {
                    recorderStorageConverter.OnDataImported += RecorderStorageConverterOnDataImported;
                    _isEventRegisteredForRecorderStorageConverter = true;
                }

                bool jobSuccessfullyStarted = recorderStorageConverter.BeginImportFromReadWin(job.FullFileName);

                // The audit event is created whether or not the converter accepted the import.
                if (AuditTrailService != null)
                {
                    string reportFile = Path.GetFileName(job.FullFileName);
                    AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.ImportFromReadwin, reportFile);
                }

                return jobSuccessfullyStarted;
            }
            catch (DeviceClientException deviceClientEx)
            {
                errors.Add(deviceClientEx.Message);
                _logger.Fatal(deviceClientEx, deviceClientEx.InternalMessage);
            }

            return false;
        }


        /// <summary>
        /// Returns true and the block's tag when the device reported a newer configuration protocol
        /// and a block's RecorderBasicConfiguration2 has a protocol version above 6. Example:
        /// blocks with versions 5 and 7 return the tag of the version-7 block; blocks with only
        /// other configuration types return false.
        /// </summary>
        private bool IsUpdateOfFdmNecessary(DeviceRecordDataEventArgs args, out string deviceTag)
        {
            const byte maxProtocolVersion = 6; // FDM currently supports up to protocol version 6

            // As long as no other error direct the reader will read the records that use newer protocols
            // and we will just not import any records that contain with configurations with newer protocols.
            // We wil lonly show an error message if the newer protocol record is read first.
            if (args.ErrorKey == DeviceAccessCodes.NewerConfigurationBlockProtocolDetected && args.Result != null && args.Result.DataBlock != null)
            {
                // Only blocks whose configuration is a RecorderBasicConfiguration2 are checked;
                // the first one over the limit ends the scan.
                foreach (IDeviceDataBlock block in args.Result.DataBlock)
                {
                    var config = block.DeviceConfiguration as RecorderBasicConfiguration2;
                    if (config != null)
                    {
                        byte protocolVersion = config.ProtocolVersion;
                        if (protocolVersion > maxProtocolVersion)
                        {
                            string message = string.Format(
                                CultureInfo.InvariantCulture,
                                "DeviceAccessService::ParseRecord: Device '{0}' (serial number: {1}) uses not supported protocol version {2}.",
                                config.Name,
                                config.Tag,
                                protocolVersion);
                            _logger.Error(message);

                            deviceTag = config.Tag;
                            return true;
                        }
                    }
                }
            }

            deviceTag = null;
            return false;
        }

        /// <summary>
        /// Turns one record event into database data. It checks errors, finds or creates the device
        /// and configuration, gathers each block's values and flushes them with StoreData whenever
        /// the configuration changes and at the end. It finishes with a progress event and a state
        /// event that marks the job complete when EventIndex equals EventCount.
        /// </summary>
        private void ParseRecord(uint userEventId, DeviceRecordDataEventArgs args)
        {
            var errorsWithMassStorageFiles = new StringCollection();
            var errors = new StringCollection();

            // A null event is dropped without any progress or state event.
            if (args == null)
            {
                return;
            }

            string deviceTag;
            // A protocol newer than supported stops processing of this event before anything is
            // stored; the audit trail gets the device tag and the caller a formatted message.
            if (IsUpdateOfFdmNecessary(args, out deviceTag))
            {
                if (AuditTrailService != null)
                {
                    AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.NewerDeviceFirmwareDetected, deviceTag);
                }

                string error = string.Format(
                                CultureInfo.InvariantCulture,
                                Resources.DeviceManagement.Resources.FdmUpdateNecessaryErrorMessage,
                    deviceTag);
                errors.Add(error);

                // The files of a mass storage result are listed as files with errors, except when
                // the error key is FileIsInUse.
                var massStorageResult = args.Result as MassStorageDeviceRecordData;
                if (massStorageResult != null && massStorageResult.Files != null && args.ErrorKey != DeviceAccessCodes.FileIsInUse)
                {
                    foreach (string file in massStorageResult.Files)
                    {
                            errorsWithMassStorageFiles.Add(file);
                    }
                }
                // The event is marked complete only when it is the last of the job, so earlier
                // events of the same job leave the job open.
                RaiseProgressEvent(userEventId, args.EventCount, args.EventIndex, ReadProgressErrorStatus.Error);
                RaiseDataBlockReadEvent(
                    userEventId,
                    RecordStateType.FdmUpdateNecessaryError,
                    args.EventCount == args.EventIndex,
                    errorsWithMassStorageFiles,
                    errors);

                _logger.Error("DeviceAccessService::ParseRecord: New protocol detected. Import was aborted.");

                return;
            }

            // An error message is collected but does not stop processing; a result with blocks
            // then continues and ends with DataIntegrityIssue as its starting status.
            string errorMessage = args.ErrorMessage;

            if (args.IsErrorOccurred && !string.IsNullOrEmpty(errorMessage))
            {
                errors.Add(errorMessage);

                IDevice deviceBeforeReadout = _userManagement.GetDeviceBeforeReadout(userEventId);
                if (AuditTrailService != null && args.ErrorKey == DeviceAccessCodes.IncompatibleDeviceDetected)
                {
                    // The audit identifier comes from the device that existed before the readout,
                    // if GetDevice recorded one; otherwise GetDeviceInformation falls back to
                    // Str_UnknowDevice.
                    AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.IncompatibleDeviceDetected, GetDeviceInformation(deviceBeforeReadout != null ? deviceBeforeReadout.CommunicationSetting : null));
                }
            }

            // With no result or no block list nothing can be stored; the error key picks the
            // reported state and everything else becomes ReadingDataFailed.
            if (args.Result == null || args.Result.DataBlock == null)
            {
                var massStorageResult = args.Result as MassStorageDeviceRecordData;

                if (massStorageResult != null && massStorageResult.Files != null && args.ErrorKey != DeviceAccessCodes.FileIsInUse)
                {
                    foreach (string file in massStorageResult.Files)
                    {
                        errorsWithMassStorageFiles.Add(file);
                    }
                }

                RecordStateType recordState;

                switch (args.ErrorKey)
                {
                    case DeviceAccessCodes.InvalidFiles:
                        recordState = RecordStateType.AtLeastOneInvalidRecordFileFound;
                        break;
                    case DeviceAccessCodes.NewerConfigurationBlockProtocolDetected:
                        recordState = RecordStateType.DataIntegrityIssue;
                        break;
                    case DeviceAccessCodes.NoResponse:
                        recordState = RecordStateType.NoRecordFilesFound;
                        break;
                    default:
                        recordState = RecordStateType.ReadingDataFailed;
                        break;
                }

                RaiseProgressEvent(userEventId, args.EventCount, args.EventIndex, ReadProgressErrorStatus.Error);
                RaiseDataBlockReadEvent(
                    userEventId,
                    recordState,
                    args.EventCount == args.EventIndex,
                    errorsWithMassStorageFiles,
                    errors);

                _logger.Error("DeviceAccessService::ParseRecord: Empty DeviceRecordDataEventArgs arguments.");

                return;
            }

            // A cancel reports progress 1 of 1 and a completed Canceled state; nothing from this
            // event is stored.
            if (args.IsCanceled)
            {
                RaiseProgressEvent(userEventId, 1, 1);
                RaiseDataBlockReadEvent(userEventId, RecordStateType.Canceled, true, errorsWithMassStorageFiles, errors);
                _logger.Info("DeviceAccessService::ParseRecord: User Canceled Readout.");
                return;
            }

            // From here the first non-Ok status found is kept; later problems do not overwrite it,
            // which is what the repeated "already stored" checks in the loop keep.
            RecordStateType returnStatus = RecordStateType.Ok;

            if (args.IsErrorOccurred)
            {
                returnStatus = RecordStateType.DataIntegrityIssue;
            }

            IDeviceClient deviceClient;
            ReadoutOptions readoutOptions;
            // Client and options are read together under the lock so they belong to the same user
            // entry.
            lock (_userManagement)
            {
                deviceClient = _userManagement.GetDeviceClient(userEventId);
                readoutOptions = _userManagement.GetReadoutOptions(userEventId);
            }

            // Missing options count as normal mode, so the last data block position is saved.
            bool isServiceFunctionalityActive = readoutOptions != null && readoutOptions.IsServiceFunctionalityActive;

            if (deviceClient == null)
            {
                _logger.Fatal("DeviceAccessService::OnRecordDataChanged: Unknown device client");
                RaiseProgressEvent(userEventId, args.EventCount, args.EventIndex);
                RaiseDataBlockReadEvent(userEventId, RecordStateType.ReadingDataFailed, args.EventIndex == args.EventCount, errorsWithMassStorageFiles, errors);
                return;
            }

            // The device type comes from the client that produced the records; an unknown key ends
            // this event with ReadingDataFailed.
            DeviceType deviceType = DeviceTypeConversion.MapDeviceType(deviceClient.DeviceKey);
            if (deviceType == DeviceType.None)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "DeviceAccessService::ParseRecord: Unknown device type {0}", deviceClient.DeviceKey);
                _logger.Fatal(message);
                RaiseProgressEvent(userEventId, args.EventCount, args.EventIndex);
                RaiseDataBlockReadEvent(userEventId, RecordStateType.ReadingDataFailed, args.EventIndex == args.EventCount, errorsWithMassStorageFiles, errors);
                return;
            }

            IList<IDeviceDataBlock> dataBlocks = args.Result.DataBlock;

            // An empty block list is not an error on its own: the default state is
            // NoRecordFilesFound unless the error key names a more specific one.
            if (dataBlocks.Count == 0)
            {
                var massStorageResult = args.Result as MassStorageDeviceRecordData;
                if (massStorageResult != null && args.ErrorKey != DeviceAccessCodes.FileIsInUse)
                {
                    errorsWithMassStorageFiles.AddRange(massStorageResult.Files.ToArray());
                }

                RecordStateType emptyRecordState = RecordStateType.NoRecordFilesFound;
                switch (args.ErrorKey)
                {
                    case DeviceAccessCodes.InvalidFiles:
                        emptyRecordState = RecordStateType.AtLeastOneInvalidRecordFileFound;
                        break;
                    case DeviceAccessCodes.NewerConfigurationBlockProtocolDetected:
                        emptyRecordState = RecordStateType.DataIntegrityIssue;
                        break;
                    case DeviceAccessCodes.ReadingDataFailed:
                        emptyRecordState = RecordStateType.ReadingDataFailed;
                        break;
                }

                // Even with no blocks, a CDI readout outside service mode saves the last data
                // block key, so the next readout starts after the blocks already seen; the device
                // is found by the client's serial.
                DeviceCommunicationType deviceCommunicationType = DeviceTypeConversion.MapDeviceCommunicationType(deviceClient.DeviceKey, deviceClient.DeviceSubKey);
                if (DeviceCommunicationInfo.SupportsCdiReadout(deviceCommunicationType) && !isServiceFunctionalityActive && deviceClient.Info != null)
                {
                    UpdateLastDataBlockInDevice(deviceClient.Info.Serial, deviceType, args.Result.LastDataBlockKey);
                }

                _logger.Info("DeviceAccessService::ParseRecord: Recorddata has no data blocks.");
                RaiseProgressEvent(userEventId, args.EventCount, args.EventIndex);
                RaiseDataBlockReadEvent(userEventId, emptyRecordState, args.EventIndex == args.EventCount, errorsWithMassStorageFiles, errors);
                return;
            }

            // device is resolved once, from the first usable block; configurationData collects
            // values until a configuration change or the end flushes them.
            IDevice device = null;
            var configurationData = new ConfigurationData();

            // EventIndex equal to EventCount marks the last event, so with indices 1..EventCount,
            // progressCount is the number of events already finished.
            uint totalProgressCount = args.EventCount;
            uint progressCount = args.EventIndex - 1;

            // The event's progress share is split into one slice per block plus one for the final
            // flush. Example: 3 blocks give 1/4 each; with EventIndex 2, a flush at block 1 covers
            // 1.25 to 1.5 and the final flush 1.75 to 2.
            var progressBlockCount = 1d / (dataBlocks.Count + 1);

            for (int i = 0; i < dataBlocks.Count; i++)
            {
                IDeviceDataBlock block = dataBlocks[i];

                // Every block file is added here, not only failing ones; RaiseDataBlockReadEvent
                // stores the list as error files only for a non-Ok state, and otherwise uses it to
                // locate the temporary folder.
                string file = block.File;
                if (!string.IsNullOrEmpty(file) && !errorsWithMassStorageFiles.Contains(file) && args.ErrorKey != DeviceAccessCodes.FileIsInUse)
                {
                    errorsWithMassStorageFiles.Add(file);
                }

                // A block of poor quality is skipped completely and marks the result as
                // DataIntegrityIssue unless an earlier status is kept.
                if (!Conversion.IsDataBlockQualityOk(block))
                {
                    if (returnStatus == RecordStateType.Ok)
                    {
                        // already stored, don't change stat
                        returnStatus = RecordStateType.DataIntegrityIssue;
                    }

                    continue;
                }

                IDeviceConfiguration deviceConfiguration = block.DeviceConfiguration;

                // A block without a configuration cannot be mapped to channels, so it is skipped
                // and reported as ReadingDataFailed unless an earlier status is kept.
                if (deviceConfiguration == null)
                {
                    if (returnStatus == RecordStateType.Ok)
                    {
                        // already stored, don't change stat
                        returnStatus = RecordStateType.ReadingDataFailed;
                    }
                    _logger.Fatal("DeviceAccessService::ParseRecord: Datablock contains no configuration");
                    continue;
                }

                IConfiguration fdmConfiguration = Conversion.MapConfiguration(deviceConfiguration);

                List<IDeviceChannel> deviceChannels = block.DeviceConfiguration.Channels;

                RecordStateType recordState;

                // Only the first usable block resolves the device; its configuration is then
                // looked up among the device's stored configurations.
                if (device == null)
                {
                    // GetDevice reports its own database errors through DatabaseExceptionOccurred;
                    // a null device here skips the block and marks DatabaseProblem.
                    device = GetDevice(deviceClient.DeviceKey, deviceConfiguration, fdmConfiguration, userEventId, errorsWithMassStorageFiles);

                    if (device == null)
                    {
                        if (returnStatus == RecordStateType.Ok)
                        {
                            // already stored, don't change stat
                            returnStatus = RecordStateType.DatabaseProblem;
                        }

                        continue;
                    }

                    foreach (IConfiguration conf in device.Configurations)
                    {
                        // Probenehmer configurations are compared without channels, because not
                        // all settings can be read from the device; the match is completed by
                        // finding the block's first channel in the stored configuration.
                        if (device.DeviceType == DeviceType.Probenehmer)
                        {
                            if (!conf.EqualsIgnoreChannels(fdmConfiguration))
                            {
                                continue;
                            }

                            // For Probenehmer we cannot read all
                            // configurations from the device. So we don't know
                            // the MeasurementInterval or the sensor type and
                            // information in this fields is not important.
                            // So, only the channels are important.
                            if (deviceChannels.Count == 0)
                            {
                                configurationData.SetConfiguration(conf, deviceChannels);
                                ConnectDatabaseStopIds(userEventId, configurationData);
                                break;
                            }

                            // Looks the block's first channel up among the stored configuration's
                            // original-data channels; if it is missing, the next stored
                            // configuration is tried.
                            IChannel channel = Conversion.FindChannel(deviceChannels[0], conf.Channels, DataIntegrityType.OriginalData);
                            if (channel == null)
                            {
                                _logger.Fatal("ParseRecord: Probenehmer channel does not exist " + deviceChannels[0].Name);
                                continue;
                            }

                            configurationData.SetConfiguration(conf, channel, deviceChannels[0]);
                            ConnectDatabaseStopIds(userEventId, configurationData);
                            break;
                        }

                        // Only store it, when it absolutely equals the config found in the database.
                        if (conf.Equals(fdmConfiguration))
                        {
                            // For other device types only an exact match is taken; if none is
                            // found, configurationData stays empty and the check below reports
                            // DatabaseProblem.
                            configurationData.SetConfiguration(conf, deviceChannels);
                            ConnectDatabaseStopIds(userEventId, configurationData);
                            break;
                        }
                    }
                }

                // New configuration? Store it!
                // But only do this, when this datablck has a unique configuration! (e.g. Variocont config)
                else if (!fdmConfiguration.Equals(configurationData.Configuration))
                {
                    // When the configuration changes, the data gathered so far is written first,
                    // within this block's progress slice, before the new configuration is stored
                    // and takes over.
                    double progressStart = progressCount + i * progressBlockCount;
                    double progressStop = progressCount + (i + 1) * progressBlockCount;

                    recordState = StoreData(configurationData, userEventId, progressStart, progressStop, totalProgressCount, errorsWithMassStorageFiles);

                    if (recordState != RecordStateType.Ok && returnStatus == RecordStateType.Ok)
                    {
                        // already stored, don't change stat
                        returnStatus = recordState;
                    }

                    // Store configuration record
                    IConfiguration newFdmConfiguration = StoreIfNewConfiguration(device, fdmConfiguration, userEventId, errorsWithMassStorageFiles);
                    // StoreIfNewConfiguration returns null after a database error, which the null
                    // check below turns into DatabaseProblem for this block.
                    configurationData.SetConfiguration(newFdmConfiguration, deviceChannels);
                    ConnectDatabaseStopIds(userEventId, configurationData);
                }

                // Reached also when the first block's configuration found no stored match; values
                // cannot be assigned to channels, so the block is skipped.
                if (configurationData.Configuration == null)
                {
                    if (returnStatus == RecordStateType.Ok) // already stored, don't change status
                    {
                        returnStatus = RecordStateType.DatabaseProblem;
                    }

                    _logger.Fatal("DeviceAccessService::ParseRecord: Could not create a configuration.");
                    continue;
                }

                // Process actual measurements, reports, EvvavexEvents and logbooks
                recordState = ProcessDeviceDataBlock(block, configurationData, userEventId, errorsWithMassStorageFiles);

                // Values are only collected in configurationData here; they are written by the
                // next StoreData call.
                if (recordState != RecordStateType.Ok && returnStatus == RecordStateType.Ok) // already stored, don't change status
                {
                    returnStatus = recordState;
                }
            }

            // Covers the last slice up to EventIndex, so the progress for this event ends at a
            // whole number.
            double stopProgress = progressCount + dataBlocks.Count * progressBlockCount;
            uint stopCount = progressCount + 1;

            // Store remaining unsaved measurements in ConfigurationData.
            RecordStateType recordStateResult = StoreData(configurationData, userEventId, stopProgress, stopCount, totalProgressCount, errorsWithMassStorageFiles);

            // The final flush runs even after earlier errors, so values gathered before a problem
            // are still written.
            if (recordStateResult != RecordStateType.Ok && returnStatus == RecordStateType.Ok)
            // already stored, don't change status
            {
                returnStatus = recordStateResult;
            }

            // The last data block position is saved only on the last event of the job and outside
            // service mode, so an interrupted readout repeats from the old position.
            if (!isServiceFunctionalityActive && args.EventIndex >= args.EventCount)
            {
                UpdateLastDataBlockInDevice(device, args.Result.LastDataBlockKey);
            }

            // Reported as complete only on the last event of the job; RaiseDataBlockReadEvent may
            // then start the next queued job.
            RaiseProgressEvent(userEventId, args.EventCount, args.EventIndex);
            RaiseDataBlockReadEvent(
                userEventId,
                returnStatus,
                args.EventIndex == args.EventCount,
                errorsWithMassStorageFiles,
                errors);
        }

        /// <summary>
        /// Makes all data written for one configuration during this job share one DatabaseIds
        /// object, so start and stop ids widen across events. An id set already kept for the
        /// configuration's database id replaces the current one, otherwise the current one is kept.
        /// </summary>
        private void ConnectDatabaseStopIds(uint userEventId, ConfigurationData databaseData)
        {
            IList<DatabaseIds> jobStopIds;
            lock (_userManagement)
            {
                jobStopIds = _userManagement.GetStopIds(userEventId);
                if (jobStopIds == null)
                {
                    return;
                }

                // The loop compares configuration database ids only; the first match is taken.
                foreach (DatabaseIds ids in jobStopIds)
                {
                    if (databaseData.DatabaseIds.Configuration.DatabaseId == ids.Configuration.DatabaseId)
                    {
                        databaseData.DatabaseIds = ids;
                        return;
                    }
                }

                // A configuration seen for the first time in this job adds its ids to the user's
                // list.
                _userManagement.AddStopIds(userEventId, databaseData.DatabaseIds);
            }
        }

        /// <summary>
        /// Fills configurationData with one block's values, reports and messages, in that order,
        /// without writing to the database. Here a later non-Ok status overwrites an earlier one,
        /// unlike ParseRecord.
        /// </summary>
        private RecordStateType ProcessDeviceDataBlock(IDeviceDataBlock deviceDataBlock, ConfigurationData databaseData, uint userId, StringCollection massStorageFiles)
        {
            RecordStateType createStatusSummary = RecordStateType.Ok;

            // First we will process the Probenehmer Logbook values, because
            // the logbook can have entries at times where the analogue values are
            // already in the database.
            var probenehmerDataBlock = deviceDataBlock as ProbenehmerDataBlock;
            RecordStateType recordState;
            // Probenehmer blocks carry logbook analog values and need their own DST handling;
            // other blocks go through ProcessMeasurementValues.
            if (probenehmerDataBlock != null)
            {
                recordState = ProcessProbenehmerValues(databaseData, probenehmerDataBlock);
            }
            else
            {
                recordState = ProcessMeasurementValues(databaseData, deviceDataBlock);
            }

            if (recordState != RecordStateType.Ok)
            {
                createStatusSummary = recordState;
            }

            // A database problem stops the remaining steps for this block, since reports and
            // messages for the device could not be related to it.
            if (createStatusSummary == RecordStateType.DatabaseProblem)  // No more processing of this device
            {
                return createStatusSummary;
            }

            // ProcessReportsAndBatches is the only step here that can report DatabaseProblem,
            // through ReportConversion.
            recordState = ProcessReportsAndBatches(databaseData, deviceDataBlock, userId, massStorageFiles);

            if (recordState != RecordStateType.Ok)
            {
                createStatusSummary = recordState;
            }

            if (createStatusSummary == RecordStateType.DatabaseProblem) // No more processing of this device
            {
                return createStatusSummary;
            }

            // Messages cannot fail here; ProcessMessages only maps them into logbooks and device
            // events.
            recordState = ProcessMessages(databaseData, deviceDataBlock);

            if (recordState != RecordStateType.Ok)
            {
                createStatusSummary = recordState;
            }

            return createStatusSummary;
        }

        /// <summary>
        /// Adds Probenehmer logbook analog values to their channels, sorted by time, and marks the
        /// value before a DST switch. Values of other types are skipped; a missing channel yields
        /// ReadingDataFailed.
        /// </summary>
        private RecordStateType ProcessProbenehmerValues(ConfigurationData configurationData, ProbenehmerDataBlock dataBlock)
        {
            RecordStateType createStatusSummary = RecordStateType.Ok;

            var logbookdComparer = new DataLogbookAnalogValueComparer();
            // Sorts the block's values in place so that equal timestamps are adjacent, non-DST
            // before DST, which the look-ahead below relies on.
            ArrayList.Adapter((IList)dataBlock.Values).Sort(logbookdComparer);

            for (int i = 0; i < dataBlock.Values.Count; i++)
            {
                IDeviceValue val = dataBlock.Values[i];

                var probnehmerValue = val as DataLogbookAnalogValue;
                if (probnehmerValue == null)
                {
                    continue;
                }

                bool dstChanged = false;
                // Example: two values at the same time and offset, the first without and the
                // second with DST; after sorting the first gets DstStart and the second None.
                if (i + 1 < dataBlock.Values.Count)
                {
                    var nextProbnehmerValue = dataBlock.Values[i + 1] as DataLogbookAnalogValue;
                    if (nextProbnehmerValue != null && nextProbnehmerValue.TimeStamp == probnehmerValue.TimeStamp && nextProbnehmerValue.TimeUTCOffset == probnehmerValue.TimeUTCOffset
                        && nextProbnehmerValue.IsDaylightSavingTime != probnehmerValue.IsDaylightSavingTime)
                    {
                        dstChanged = true;
                    }
                }

                // A channel number that the current configuration does not define is skipped with
                // ReadingDataFailed kept as the first failure.
                ChannelMeasurements channelMeasurement = configurationData.GetChannelMeasurements(probnehmerValue.ChannelNr);

                if (channelMeasurement == null)
                {
                    _logger.Fatal("DeviceAccessService::ProcessDeviceDataBlock: Missing analog channel!");

                    if (createStatusSummary == RecordStateType.Ok)
                    {
                        createStatusSummary = RecordStateType.ReadingDataFailed;
                    }

                    continue;
                }

                var measurementType = dstChanged ? MeasurementType.DstStart : MeasurementType.None;

                var measurement = new AnalogMeasurement
                                  {
                                      Timestamp = probnehmerValue.TimeStamp,
                                      TimestampOffset = probnehmerValue.TimeUTCOffset,
                                      Value = probnehmerValue.Value,
                                      State = Conversion.MapStateType(probnehmerValue.Status),
                                      MeasurementType = measurementType
                                  };

                channelMeasurement.AnalogMeasurements.Add(measurement);
            }

            return createStatusSummary;
        }

        /// <summary>
        /// Sorts recorder analog and digital values into the channel lists of configurationData. A
        /// missing channel yields ReadingDataFailed; a value whose channel has no list for its kind
        /// is only logged.
        /// </summary>
        private RecordStateType ProcessMeasurementValues(ConfigurationData configurationData, IDeviceDataBlock dataBlock)
        {
            // Limits logging of unknown value types to one message per block.
            var typesDontMatch = false;
            RecordStateType createStatusSummary = RecordStateType.Ok;

            foreach (IDeviceValue val in dataBlock.Values)
            {
                // A value in the repeated hour when clocks go back is flagged as DstStart; the
                // same flag is applied to analog and digital values.
                bool hour25 = val.IsHour25;

                var analogVal = val as RecorderAnalogValue;

                if (analogVal != null)
                {
                    DateTime timeStamp = analogVal.TimeStamp;
                    TimeSpan timeUTCOffset = analogVal.TimeUTCOffset;

                    MeasurementType measurementType = hour25 ? MeasurementType.DstStart : MeasurementType.None;
                    StateType state = Conversion.MapStateType(analogVal.State);
                    LimitType limit = Conversion.MapLimitType(analogVal.Limit);

                    // High speed is an extra flag combined with the DST flag, so a value can carry
                    // both.
                    if (MeasurementConversion.IsHighSpeed(analogVal))
                    {
                        measurementType = measurementType | MeasurementType.IsHighspeed;
                    }

                    // An envelope curve channel stores two series: the minimum goes to the min
                    // channel and the maximum to the max channel, both with the same time, state
                    // and limit.
                    bool patternRecord = configurationData.IsEnvelopeCurve(analogVal.ChannelNr);

                    if (patternRecord)
                    {
                        var measurement = new AnalogMeasurement
                                          {
                                              Timestamp = timeStamp,
                                              TimestampOffset = timeUTCOffset,
                                              Value = analogVal.MinValue,
                                              MeasurementType = measurementType,
                                              State = state,
                                              Limit = limit
                                          };

                        // The max series is filled only when the min channel exists; otherwise the
                        // value is dropped after one ReadingDataFailed.
                        ChannelMeasurements channelMeasurement = configurationData.GetChannelMeasurements(analogVal.ChannelNr, true, false);

                        if (channelMeasurement == null)
                        {
                            _logger.Fatal("DeviceAccessService::ProcessMeasurementValues: Missing analog channel (envelope curve min)!");
                            if (createStatusSummary == RecordStateType.Ok)
                            {
                                createStatusSummary = RecordStateType.ReadingDataFailed;
                            }
                        }
                        else
                        {
                            channelMeasurement.AnalogMeasurements.Add(measurement);

                            measurement = new AnalogMeasurement
                                          {
                                              Timestamp = timeStamp,
                                              TimestampOffset = timeUTCOffset,
                                              Value = analogVal.MaxValue,
                                              MeasurementType = measurementType,
                                              State = state,
                                              Limit = limit
                                          };

                            ChannelMeasurements channelMeasurement2 = configurationData.GetChannelMeasurements(analogVal.ChannelNr, false, true);

                            if (channelMeasurement2 == null)
                            {
                                _logger.Fatal("DeviceAccessService::ProcessMeasurementValues: Missing analog channel (envelope curve max)!");
                                if (createStatusSummary == RecordStateType.Ok)
                                {
                                    createStatusSummary = RecordStateType.ReadingDataFailed;
                                }
                            }
                            else
                            {
                                channelMeasurement2.AnalogMeasurements.Add(measurement);
                            }
                        }
                    }
                    else
                    {
                        // Ordinary analog channels take the single Value field; MinValue and
                        // MaxValue are only used for envelope curves.
                        ChannelMeasurements channelMeasurement = configurationData.GetChannelMeasurements(analogVal.ChannelNr);

                        if (channelMeasurement == null)
                        {
                            _logger.Fatal("DeviceAccessService::ProcessMeasurementValues: Missing analog channel!");
                            if (createStatusSummary == RecordStateType.Ok)
                            {
                                createStatusSummary = RecordStateType.ReadingDataFailed;
                            }
                        }
                        else
                        {
                            var measurement = new AnalogMeasurement
                                              {
                                                  Timestamp = timeStamp,
                                                  TimestampOffset = timeUTCOffset,
                                                  Value = analogVal.Value,
                                                  MeasurementType = measurementType,
                                                  State = state,
                                                  Limit = limit
                                              };

                            // A null analog list means the channel is digital; the value is logged
                            // and dropped without changing the status.
                            if (channelMeasurement.AnalogMeasurements != null)
                            {
                                channelMeasurement.AnalogMeasurements.Add(measurement);
                            }
                            else
                            {
                                _logger.Error(string.Format(
                                        CultureInfo.InvariantCulture,
                                        "An analog value has been delivered for channel '{0}' but the device only defines digital channels.",
                                        val.ChannelNr));
                            }
                        }
                    }
                }
                else
                {
                    // Digital values get the same DST and high-speed flags as analog ones; a null
                    // digital list means the channel is analog.
                    var digitalVal = val as RecorderDigitalValue;
                    if (digitalVal != null)
                    {
                        ChannelMeasurements channelMeasurement = configurationData.GetChannelMeasurements(digitalVal.ChannelNr);

                        if (channelMeasurement == null)
                        {
                            _logger.Fatal("DeviceAccessService::ProcessMeasurementValues: Missing digital channel!");
                            if (createStatusSummary == RecordStateType.Ok)
                            {
                                createStatusSummary = RecordStateType.ReadingDataFailed;
                            }
                        }
                        else
                        {
                            var measurement = new DigitalMeasurement
                                              {
                                                  Timestamp = digitalVal.TimeStamp,
                                                  TimestampOffset = digitalVal.TimeUTCOffset,
                                                  Value = digitalVal.Value,
                                                  MeasurementType = hour25 ? MeasurementType.DstStart : MeasurementType.None
                                              };

                            if (MeasurementConversion.IsHighSpeed(digitalVal))
                            {
                                measurement.MeasurementType = measurement.MeasurementType | MeasurementType.IsHighspeed;
                            }

                            if (channelMeasurement.DigitalMeasurements != null)
                            {
                                channelMeasurement.DigitalMeasurements.Add(measurement);
                            }
                            else
                            {
                                _logger.Error(string.Format(
                                        CultureInfo.InvariantCulture,
                                        "A digital value has been delivered for channel '{0}' but the device only defines analog channels.",
                                        val.ChannelNr));
                            }
                        }
                    }
                    else if (!typesDontMatch)
                    {
                        // Values that are neither analog nor digital are ignored; the returned
                        // status is not changed by them.
                        _logger.Error("DeviceAccessService::ProcessMeasurementValues: Unknown type found :" + val.ToString());
                        typesDontMatch = true;
                    }
                }
            }

            return createStatusSummary;
        }

        /// <summary>
        /// Without a database layer the readout is stopped through DatabaseExceptionOccurred;
        /// otherwise ReportConversion fills configurationData with the block's reports.
        /// </summary>
        private RecordStateType ProcessReportsAndBatches(ConfigurationData databaseData, IDeviceDataBlock dataBlock, uint userId, StringCollection massStorageFiles)
        {
            if (!m_databaseService.IsDatabaseLayerAvailable)
            {
                DatabaseExceptionOccurred(userId, new DatabaseException("No database layer available!"), massStorageFiles);
                return RecordStateType.DatabaseProblem;
            }

            // A new ReportConversion per block; its LastException holds the cause when it returns
            // DatabaseProblem.
            var reportConversion = new ReportConversion(m_databaseService);
            RecordStateType result = reportConversion.ParseReports(dataBlock, databaseData);

            if (result == RecordStateType.DatabaseProblem)
            {
                DatabaseExceptionOccurred(userId, reportConversion.LastException, massStorageFiles);
            }

            return result;
        }

        /// <summary>
        ///     Fills the EvvavexEvents and logbookentries of a databaseData data structure. This method doesn't write to the
        ///     database!
        /// </summary>
        /// <param name="databaseData">The database data to be filled.</param>
        /// <param name="dataBlock">The data block holding all logbook- and messageentries that are groupable into the logbooks</param>
        private static RecordStateType ProcessMessages(ConfigurationData databaseData, IDeviceDataBlock dataBlock)
        {
            // A block without messages is fine and leaves the logbook and event lists unchanged.
            if (dataBlock.Messages == null)
            {
                return RecordStateType.Ok; // No Exception, everything's acceptable
            }

            foreach (IDeviceMessage vsMessage in dataBlock.Messages)
            {
                // Probenehmer logbook messages become logbook entries, dropped when the mapping
                // returns null; every other message becomes a device event.
                var logbookEntry = vsMessage as ProbenehmerLogbookMessage;
                if (logbookEntry != null)
                {
                    ILogbook logBook = DeviceEventConversion.MapLogbook(logbookEntry);

                    if (logBook != null)
                    {
                        databaseData.Logbooks.Add(logBook);
                    }
                }
                else
                {
                    //Must be a normal EvvavexEvent 
                    IDeviceEvent recorderEvent = DeviceEventConversion.MapDeviceEvent(vsMessage);
                    databaseData.DeviceEvents.Add(recorderEvent);
                }
            }

            return RecordStateType.Ok;
        }

        /// <summary>
        /// Finds or creates the database device for a readout from the first block's configuration.
        /// It applies the user's readout options, grants access rights, records the device and the
        /// device before readout for the user, and returns null after any database error.
        /// </summary>
        private IDevice GetDevice(DeviceTypeKeys deviceTypeKey, IDeviceConfiguration deviceConnectionConfiguration, IConfiguration configuration, uint userId,
            StringCollection massStorageFiles)
        {
            if (!m_databaseService.IsDatabaseLayerAvailable)
            {
                DatabaseExceptionOccurred(userId, new DatabaseException("No database layer available!"), massStorageFiles);
                return null;
            }

            IStructuralDatabaseLayer structuralDatabaseLayer = m_databaseService.StructuralDatabaseLayer;

            // Type and subtype come from the client's key and the block's configuration, not from
            // a communication setting.
            var deviceInfo = new DeviceInfo
            {
                DeviceType = DeviceTypeConversion.MapDeviceType(deviceTypeKey),
                Subtype = Conversion.MapDeviceSubtype(deviceConnectionConfiguration.SubType)
            };

            // Mass storage and file imports store no setting, so a new setting is built from the
            // device communication type; its CommunicationType is then compared below to decide on
            // the change event.
            deviceInfo.OnlineSetting = _userManagement.GetCommunicationSetting(userId);
            if (deviceInfo.OnlineSetting == null)
            {
                DeviceCommunicationType deviceCommunicationType = DeviceTypeConversion.MapDeviceCommunicationType(deviceTypeKey, deviceConnectionConfiguration.SubType);
                deviceInfo.OnlineSetting = new OnlineCommunicationSetting(deviceCommunicationType);
            }

            deviceInfo.DataIntegrity = DataIntegrityType.OriginalData;
            // The plant node name defaults to the device tag; a NewDeviceName in the readout
            // options replaces it.
            string plantNodeName = deviceConnectionConfiguration.Tag ?? string.Empty;
            DuplicateDeviceBehavior resolveDuplicateDeviceConflict = DuplicateDeviceBehavior.CreateNewDevice;
            long? existingDeviceDatabaseId = null;

            // Without options, a duplicate creates a new device and no existing database id is
            // preselected.
            ReadoutOptions readoutOptions = _userManagement.GetReadoutOptions(userId);

            if (readoutOptions != null)
            {
                resolveDuplicateDeviceConflict = readoutOptions.ResolveDuplicateDeviceConflict;
                string newDeviceName = readoutOptions.NewDeviceName;

                if (!string.IsNullOrEmpty(newDeviceName))
                {
                    plantNodeName = newDeviceName;
                }

                existingDeviceDatabaseId = readoutOptions.ExistingDeviceDatabaseId;
            }

            deviceInfo.Name = deviceConnectionConfiguration.Name ?? string.Empty;
            deviceInfo.PlantNodeName = plantNodeName;
            deviceInfo.ResolveDuplicateDeviceConflict = resolveDuplicateDeviceConflict;
            deviceInfo.ExistingDeviceDatabaseId = existingDeviceDatabaseId;
            deviceInfo.SerialNumber = deviceConnectionConfiguration.SerialNumber ?? string.Empty;
            deviceInfo.VersionNumber = deviceConnectionConfiguration.Version ?? string.Empty;
            deviceInfo.OrderCode = deviceConnectionConfiguration.OrderCode ?? string.Empty;
            deviceInfo.OrderIdent = deviceConnectionConfiguration.OrderIdent ?? string.Empty;
            deviceInfo.ProgramInformation = deviceConnectionConfiguration.ProgramInfo ?? string.Empty;
            deviceInfo.EnpVersion = deviceConnectionConfiguration.ENPVersion ?? string.Empty;
            deviceInfo.ManufacturerIdent = deviceConnectionConfiguration.ManufacturerId;
            // New devices are created with status TemporarilyInactive.
            deviceInfo.Status = DeviceStatus.TemporarilyInactive;

            var welnevan = deviceConnectionConfiguration as ProbenehmerConfiguration;

            if (welnevan != null)
            {
                deviceInfo.HumanReadableDeviceName = welnevan.HumanReadableName;
            }

            ConfigurationInfo fdmConfigurationInfo = Conversion.CreateConfigurationInfo(configuration);

            try
            {
                // Queried before creation, so the list holds only devices that existed before this
                // readout; the last one may become the device before readout below.
                DatabaseResultList<IDevice> result = structuralDatabaseLayer.GetDevices(deviceInfo);

                // Probenehmer only:
                // When you change the configuration of the device an existing
                // device node with the same serial number must be used.
                DeviceResult createDeviceResult;

                // For Probenehmer an existing device with the same serial must be kept when its
                // configuration changed, so channels are ignored when matching.
                if (deviceInfo.DeviceType == DeviceType.Probenehmer)
                {
                    createDeviceResult = structuralDatabaseLayer.CreateDeviceIgnoreChannels(m_accessControlService, deviceInfo, fdmConfigurationInfo);
                }
                else
                {
                    createDeviceResult = structuralDatabaseLayer.CreateIfNewDevice(m_accessControlService, deviceInfo, fdmConfigurationInfo);
                }

                IDevice fdmDevice = createDeviceResult.Device;

                // A null device is returned as null; only a missing create right is logged, other
                // statuses return silently.
                if (fdmDevice == null)
                {
                    if (createDeviceResult.Status == CreateDeviceStatus.ErrorNoRightsToCreateNewDevice)
                    {
                        _logger.Error(
                            "No access rights to create device {0} ({1}) with serial number '{2}'.",
                            deviceInfo.DeviceType,
                            deviceInfo.Subtype,
                            deviceInfo.SerialNumber);
                    }
                    return null;
                }

                // Restore or reset the service mode flag that has been filled
                // by the HMI to overwrite the one of the device.
                var tempOptions = new ReadoutOptions
                                  {
                                      ResolveDuplicateDeviceConflict = DuplicateDeviceBehavior.CreateNewDevice,
                                      ExistingDeviceDatabaseId = fdmDevice.DatabaseId
                                  };

                if (readoutOptions != null)
                {
                    tempOptions.IsServiceFunctionalityActive = readoutOptions.IsServiceFunctionalityActive;
                }

                // Later events of the same job then resolve to this same device by its id instead
                // of repeating the duplicate handling; only the service mode flag is carried over.
                _userManagement.SetReadoutOptions(userId, tempOptions);

                // The audit record for a new device uses the plant node created with it.
                if (AuditTrailService != null && CreateDeviceStatus.NewDeviceCreated == createDeviceResult.Status)
                {   // A new device has been created!
                    AuditTrailService.CreateAuditTrailEventForDevice(
                        AuditTrailEventType.DeviceCreated,
                        deviceInfo.PlantNodeName,
                        createDeviceResult.NewlyCreatedPlantNode.DeviceOrConfigurationId);
                }

                // Rights are granted before the device is recorded for the user, also for an
                // existing device found by the layer.
                GrantAccessRights(structuralDatabaseLayer, createDeviceResult, fdmDevice);

                // The change event is raised directly on this thread, not posted, and only when
                // the readout used a known communication type that differs from the one stored on
                // the device.
                if (deviceInfo.OnlineSetting.CommunicationType != OnlineCommunicationType.Unknown
                    && !fdmDevice.CommunicationSetting.Equals(deviceInfo.OnlineSetting))
                {
                    EventHandler<DeviceCommunicationChangedEventArgs> onDeviceCommChanged = OnDeviceCommunicationChanged;
                    if (onDeviceCommChanged != null)
                    {
                        onDeviceCommChanged(this, new DeviceCommunicationChangedEventArgs(deviceInfo.OnlineSetting, fdmDevice));
                    }
                }

                _userManagement.SetDevice(userId, fdmDevice, createDeviceResult.Status, createDeviceResult.NewlyCreatedPlantNode);

                // The last known device of the current device can only be the device
                // in the ResultList, when this list of nodes contains no new available node.
                if (result.Results != null && result.Results.Count > 0 && resolveDuplicateDeviceConflict == DuplicateDeviceBehavior.CreateNewDevice)
                {
                    // Uses the last entry of the earlier query, and only when duplicates create
                    // new devices; RaiseDataBlockReadEvent later uses it for template updates and
                    // audit ids.
                    IDevice lastKnownDevice = result.Results[result.Results.Count - 1];
                    _userManagement.SetDeviceBeforeReadout(userId, lastKnownDevice);
                }

                return fdmDevice;
            }
            catch (DatabaseException fdmDbException)
            {
                DatabaseExceptionOccurred(userId, fdmDbException, massStorageFiles);
            }
            catch (Exception e)
            {
                DatabaseExceptionOccurred(userId, e, massStorageFiles);
            }

            return null;
        }

        /// <summary>
        /// With user administration on and the create-or-delete right, makes sure the current user
        /// can see the device's plant node, assigning it and writing an audit event when needed.
        /// </summary>
        private void GrantAccessRights(IStructuralDatabaseLayer structuralDatabaseLayer, DeviceResult deviceResult, IDevice device)
        {
            if (m_accessControlService.IsUserAdministrationEnabled && m_accessControlService.IsAllowed(PermissionType.CreateOrDeleteDevice))
            {
                // Assign device/plant node to the creating user
                // if he is not an administrator, because administrator
                // have all rights.
                IUser user = m_accessControlService.GetUserByUserId(m_accessControlService.UserId);

                if (user != null)
                {
                    string userName = string.Format(CultureInfo.InvariantCulture, "{0} ({1})", user.UserId, TranslationHelper.GetUserRoleName(user.AccessRole));

                    // A newly created device gets its new plant node assigned to the user straight
                    // away.
                    if (deviceResult.Status == CreateDeviceStatus.NewDeviceCreated)
                    { // A new device has been created!
                        structuralDatabaseLayer.AssignUserToTopology(user, deviceResult.NewlyCreatedPlantNode.DatabaseId);

                        if (AuditTrailService != null)
                        {
                            AuditTrailService.CreateAuditTrailEvent(
                                AuditTrailEventType.UserAssignedToDevice,
                                userName + ": " + deviceResult.NewlyCreatedPlantNode.Name);
                        }
                    }
                    else if (TopologyService != null)
                    {   // Nothing has been created, we have to search for the device!
                        // For an existing device the plant node is looked up through the topology
                        // service; without one, nothing is assigned.
                        IPlantNode node = TopologyService.GetDeviceNode(device);
                        
                        if (node == null)
                        {
                            _logger.Warn("DeviceAccessService.GrantAccessRights: User management is enabled and new device was created, however no plant node was found.");
                            return;
                        }

                        // If the current plant is not assigned to the current user
                        // we have to add it.
                        IList<int> userNodeIds = m_accessControlService.GetUserAccessRights(user);
                        bool currentNodeFound = false;

                        // A null rights list counts as access to every node, so nothing is
                        // assigned.
                        if (userNodeIds == null)
                        {
                            currentNodeFound = true;
                        }
                        else
                        {
                            foreach (int id in userNodeIds)
                            {
                                if (id == node.DatabaseId)
                                {
                                    currentNodeFound = true;
                                    break;
                                }
                            }
                        }

                        // The node is assigned only when its database id is not among the user's
                        // ids.
                        if (!currentNodeFound)
                        {
                            structuralDatabaseLayer.AssignUserToTopology(user, node.DatabaseId);

                            if (AuditTrailService != null)
                            {
                                AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.UserAssignedToDevice, userName + ": " + node.Name);
                            }
                        }
                    }
                }
                else
                {
                    _logger.Warn("DeviceAccessService.GrantAccessRights: User management is enabled and new device was created, however it was not possible to assign the current user.");
                }
            }
        }

        /// <summary>
        /// Stores the configuration for the device or returns the existing one as chosen by
        /// CreateIfNewConfiguration. It returns null after reporting a missing layer or any
        /// exception through DatabaseExceptionOccurred.
        /// </summary>
        private IConfiguration StoreIfNewConfiguration(IDevice fdmDevice, IConfiguration configuration, uint userId, StringCollection massStorageFiles)
        {
            if (!m_databaseService.IsDatabaseLayerAvailable)
            {
                DatabaseExceptionOccurred(userId, new DatabaseException("No database layer available!"), massStorageFiles);
                return null;
            }

            IStructuralDatabaseLayer structuralDatabaseLayer = m_databaseService.StructuralDatabaseLayer;
            ConfigurationInfo fdmConfigurationInfo = Conversion.CreateConfigurationInfo(configuration);

            // Logged before the call, so the message appears even when the layer finds the
            // configuration already stored.
            _logger.Info("DeviceAccessService::StoreIfNewConfiguration: Created new configuration.");
            try
            {
                return structuralDatabaseLayer.CreateIfNewConfiguration(fdmDevice, fdmConfigurationInfo);
            }
            catch (DatabaseException fdmDbException)
            {
                DatabaseExceptionOccurred(userId, fdmDbException, massStorageFiles);
                return null;
            }
            catch (Exception e)
            {
                DatabaseExceptionOccurred(userId, e, massStorageFiles);
                return null;
            }
        }

        /// <summary>
        /// Updates the user's progress and posts it as ImportProgress. eventNumber may be
        /// fractional, as StoreData passes points inside a slice; any error status forces the
        /// posted progress to 0.
        /// </summary>
        private void RaiseProgressEvent(uint userEventId, double eventCount, double eventNumber, ReadProgressErrorStatus errorStatus = ReadProgressErrorStatus.Ok)
        {
            DeviceDataReadProgressEventArgs args;
            // UpdateProgressInfo returns null for an unknown user id, in which case nothing is
            // posted.
            lock (_userManagement)
            {
                args = _userManagement.UpdateProgressInfo(userEventId, eventNumber, eventCount);
            }

            if (args == null)
            {
                return;
            }

            args.ErrorStatus = errorStatus;
            if (errorStatus != ReadProgressErrorStatus.Ok)
            {
                args.Progress = 0;
            }

            if (ImportProgress != null)
            {
                m_synchronizationContext.Post(param => ImportProgress(this, args), null);
            }
        }

        /// <summary>
        /// Records errors and files for the user, builds the state event and, when the job is
        /// completed, cleans up temporary files, writes audit events, updates templates and starts
        /// the next queued job. The state is posted before the next job starts.
        /// </summary>
        private void RaiseDataBlockReadEvent(uint userEventId, RecordStateType recordState, bool jobCompleted, StringCollection massStorageFiles, StringCollection errors)
        {
            IDevice deviceBeforeReadout = _userManagement.GetDeviceBeforeReadout(userEventId);
            // No stored communication setting marks a mass storage or file import; online and SD
            // card reads store one when they start.
            bool isMassStorageRead = _userManagement.GetCommunicationSetting(userEventId) == null;

            // Files and errors are kept only for a non-Ok state; NoRecordFilesFound files are
            // stored as empty files, every other state stores them as files with errors.
            if (recordState != RecordStateType.Ok)
            {
                _userManagement.SetErrors(userEventId, errors);
                if (recordState == RecordStateType.NoRecordFilesFound)
                {
                    _userManagement.SetEmptyMassStorageFiles(userEventId, massStorageFiles);
                }
                else
                {
                    _userManagement.SetMassStorageFilesWithErrors(userEventId, massStorageFiles);
                }
            }

            // UpdateUserInfo returns null for an unknown user id; nothing else happens then.
            DeviceDataReadStateEventArgs args = _userManagement.UpdateUserInfo(userEventId, recordState, jobCompleted);

            if (args == null)
            {
                return;
            }

            // For a completed online read without import errors, the folder of the first listed
            // file is taken as the temporary folder and cleared except for damaged files.
            if (jobCompleted)
            {
                if (!isMassStorageRead && !args.ErrorOccuredDuringImport)
                {
                    string path = null;
                    if (massStorageFiles != null && massStorageFiles.Count > 0) // All files are stored in the same path, so we return only one.
                    {
                        path = Path.GetDirectoryName(massStorageFiles[0]);
                    }

                    DeleteTemporaryMassStorageFiles(path, args.DamagedMassStorageFiles);
                }
            }

            // For a completed mass storage read, each damaged file is audited; the device id comes
            // from the device before readout or, with exactly one device in the result, from that
            // device's plant node.
            if (jobCompleted && isMassStorageRead && AuditTrailService != null)
            {
                // Create an audit trail event for every file with an error.
                foreach (string file in args.DamagedMassStorageFiles)
                {
                    long? deviceIdOrConfigurationId = null;

                    if (deviceBeforeReadout != null)
                    {
                        deviceIdOrConfigurationId = deviceBeforeReadout.DatabaseId;
                    }
                    else if (args.DeviceInformations.Count == 1)
                    {
                        deviceIdOrConfigurationId = args.DeviceInformations[0].DevicePlantNode.DeviceOrConfigurationId;
                    }

                    if (deviceIdOrConfigurationId.HasValue)
                    {
                        AuditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.ImportFtpFileWithError, Path.GetFileName(file), deviceIdOrConfigurationId.Value);
                    }
                    else
                    {
                        AuditTrailService.CreateAuditTrailEvent(AuditTrailEventType.ImportFtpFileWithError, Path.GetFileName(file));
                    }
                }
            }

            // Templates are updated only when a device existed before the readout; UpdateTemplates
            // returns at once for null.
            if (jobCompleted)
            {
                UpdateTemplates(deviceBeforeReadout);
            }

            // Raise the event to the outside.
            EventHandler<DeviceDataReadStateEventArgs> dataBlockReadEventHandler = DataBlockRead;
            if (dataBlockReadEventHandler != null)
            {
                m_synchronizationContext.Post(param => dataBlockReadEventHandler(this, args), null);
            }

            // jobCompleted means this job is done; ImportCompleted false means more jobs are
            // queued for the user, so the next one is started.
            if (jobCompleted && !args.ImportCompleted)
            {
                // There are more jobs, which have to be processed!
                ProcessJob(userEventId);
            }
        }

        /// <summary>
        /// Disposes the user's device client and posts a DeviceInformationRead event carrying the
        /// status and message, with empty identity fields and DeviceType.None. The Guid is read
        /// before the dispose.
        /// </summary>
        private void RaiseDeviceInformationReadError(uint userId, ReadDeviceInfoStatus status, string errorMessage)
        {
            Guid userGuid = _userManagement.GetUserIdentifier(userId);
            _userManagement.DisposeDeviceClient(userId);
            EventHandler<DeviceInformationEventArgs> eventHandler = DeviceInformationRead;
            if (eventHandler != null)
            {
                var args = new DeviceInformationEventArgs(userGuid, status, string.Empty, string.Empty, DeviceType.None, 0, 0)
                           {
                               ErrorMessage = errorMessage
                           };

                m_synchronizationContext.Post(param => eventHandler(this, args), null);
            }
        }

        /// <summary>
        /// The Guid is read before the user is removed, since the lookup would fail afterwards; the
        /// event is then posted with the time, or null on error.
        /// </summary>
        private void RaiseReadDeviceDateTimeEvent(uint userId, DateTime? deviceTime, DeviceTimeStates state)
        {
            Guid userGuid = _userManagement.GetUserIdentifier(userId);
            _userManagement.RemoveUser(userId);

            if (OnDeviceReadDateTime != null)
            {
                m_synchronizationContext.Post(
                    param => OnDeviceReadDateTime(this, new DeviceReadDateTimeEventArgs(userGuid, deviceTime, state)), null);
            }
        }

        /// <summary>
        /// Same order as the date/time read: take the Guid and remove the user under the lock, then
        /// post the result.
        /// </summary>
        private void OnDeviceDateTimeSynchronizedFinished(uint userId, bool succeeded, string message)
        {
            Guid userGuid;
            lock (_userManagement)
            {
                userGuid = _userManagement.GetUserIdentifier(userId);
                _userManagement.RemoveUser(userId);
            }

            if (OnDeviceDateTimeSynchronized != null)
            {
                m_synchronizationContext.Post(param => OnDeviceDateTimeSynchronized(this, new DeviceSynchronizeDateTimeEventArgs(userGuid, succeeded, message)), null);
            }
        }

        /// <summary>
        /// Disposes the user's client and posts a Failed deletion event with the given message; the
        /// user entry itself is not removed here.
        /// </summary>
        private void RaiseDeviceDataDeletedError(uint userId, string error)
        {
            Guid userGuid = _userManagement.GetUserIdentifier(userId);
            _userManagement.DisposeDeviceClient(userId);

            if (DeviceDataDeleted != null)
            {
                var args = new DeviceDataDeletedEventArgs(userGuid, DeviceDataDeletedErrorCode.Failed)
                           {
                               ErrorMessage = error
                           };

                m_synchronizationContext.Post(param => DeviceDataDeleted(this, args), null);
            }
        }

        /// <summary>
        /// Writes everything gathered in configurationData and reports progress in four steps
        /// within the given slice. Whatever happens, the configuration range is updated and the
        /// gathered data is cleared, so the next batch starts empty.
        /// </summary>
        private RecordStateType StoreData(ConfigurationData databaseData, uint userId, double progressStart, double progressStop, uint totalProgress, StringCollection massStorageFiles)
        {
            const double FinalProgressStep = 4;

            // Example: a slice from 1.25 to 1.5 gives steps of 0.0625, reported at 1.3125, 1.375,
            // 1.4375 and 1.5.
            double progressCalcStep = (progressStop - progressStart) / FinalProgressStep;

            // Without a database layer the method returns before the try, so this early exit
            // neither updates the range nor clears the gathered data.
            if (!m_databaseService.IsDatabaseLayerAvailable)
            {
                DatabaseExceptionOccurred(userId, new DatabaseException("No database layer available!"), massStorageFiles);
                return RecordStateType.DatabaseProblem;
            }

            IMeasurementDatabaseLayer measurementDbLayer = m_databaseService.MeasurementDatabaseLayer;
            var returnStatus = RecordStateType.Ok;

            try
            {
                /*
                 * We use always Store if new on measurement data, because it is not necessary to check
                 * the measurement table, i.e. the id's always grow.
                 */

                // Store measurement records
                ICollection<ChannelMeasurements> channelMeasurements = databaseData.ChannelMeasurements;
                foreach (ChannelMeasurements measurements in channelMeasurements)
                {
                    // Each channel stores only its own kind of list, and only when it holds
                    // values; the returned ids widen the analog or digital id range.
                    if (measurements.Channel.IsAnalog && measurements.AnalogMeasurements.Count > 0)
                    {
                        // We store and sort them by time.
                        ArrayList.Adapter((IList)measurements.AnalogMeasurements).Sort(_comparer);
                        DatabaseIdInfo storeResult = measurementDbLayer.StoreIfNewAnalogMeasurements(measurements.AnalogMeasurements, measurements.Channel);

                        UpdateAnalogMeasurementIds(databaseData, storeResult);
                    }
                    else if (!measurements.Channel.IsAnalog && measurements.DigitalMeasurements.Count > 0)
                    {
                        // We store and sort them by time.
                        ArrayList.Adapter((IList)measurements.DigitalMeasurements).Sort(_comparer);
                        DatabaseIdInfo storeResult = measurementDbLayer.StoreIfNewDigitalMeasurements(measurements.DigitalMeasurements, measurements.Channel);

                        UpdateDigitalMeasurementsIds(databaseData, storeResult);
                    }
                }
                RaiseProgressEvent(userId, totalProgress, progressStart + progressCalcStep);

                // Store AnalogReports
                if (databaseData.AnalogChannelReports.Count > 0)
                {
                    // Reports and events are stored against the configuration's database id, and
                    // the returned ids are written back into configurationData.
                    DatabaseIdInfo analogReportesult = measurementDbLayer.StoreIfNewAnalogChannelReports(databaseData.Configuration.DatabaseId, databaseData.AnalogChannelReports);

                    ReportConversion.UpdateReportIds(databaseData, analogReportesult);
                }

                RaiseProgressEvent(userId, totalProgress, progressStart + 2 * progressCalcStep);

                // Store DigitalReports
                if (databaseData.DigitalChannelReports.Count > 0)
                {
                    DatabaseIdInfo digitalReportResult = measurementDbLayer.StoreIfNewDigitalChannelReports(databaseData.Configuration.DatabaseId, databaseData.DigitalChannelReports);

                    ReportConversion.UpdateReportIds(databaseData, digitalReportResult);
                }

                RaiseProgressEvent(userId, totalProgress, progressStart + 3 * progressCalcStep);

                // Store AlarmReports
                if (databaseData.AlarmReports.Count > 0)
                {
                    DatabaseIdInfo alarmReportResult = measurementDbLayer.StoreIfNewAlarmReports(databaseData.Configuration.DatabaseId, databaseData.AlarmReports);
                    ReportConversion.UpdateReportIds(databaseData, alarmReportResult);
                }

                // Store DeviceEvents
                if (databaseData.DeviceEvents.Count > 0)
                {
                    DatabaseIdInfo processResult = measurementDbLayer.StoreIfNewDeviceEvents(databaseData.Configuration.DatabaseId, databaseData.DeviceEvents);

                    UpdateEventIds(databaseData, processResult);
                }

                // Store Logbooks
                if (databaseData.Logbooks.Count > 0)
                {
                    // Logbooks are sorted before storing, but their returned ids are not tracked
                    // in DatabaseIds.
                    ArrayList.Adapter((IList)databaseData.Logbooks).Sort(_logBookComparer);
                    measurementDbLayer.StoreIfNewLogbookEntry(databaseData.Configuration.DatabaseId, databaseData.Logbooks);
                }

                // The last progress point equals progressStop, so the slice ends where the
                // caller's next slice begins.
                RaiseProgressEvent(userId, totalProgress, progressStart + 4 * progressCalcStep);
            }
            catch (DatabaseException fdmDbException)
            {
                DatabaseExceptionOccurred(userId, fdmDbException, massStorageFiles);
                returnStatus = RecordStateType.DatabaseProblem;
            }
            catch (Exception e)
            {
                DatabaseExceptionOccurred(userId, e, massStorageFiles);
                returnStatus = RecordStateType.DatabaseProblem;
            }
            finally
            {
                // Runs in finally so the range is updated even after a failed write. It must come
                // before ClearAllData, because it checks whether anything was gathered.
                Exception ex = UpdateConfigurationRangeInPlantView(databaseData);

                if (ex != null)
                {
                    DatabaseExceptionOccurred(userId, ex, massStorageFiles);
                    returnStatus = RecordStateType.DatabaseProblem;
                }

                // Clears the gathered values so they are not written twice by a later StoreData
                // for the same configuration.
                databaseData.ClearAllData();
            }

            return returnStatus;
        }

        /// <summary>
        /// Updates the configuration's range in the structural layer when anything was gathered,
        /// and returns the exception instead of throwing so StoreData can report it from its
        /// finally block.
        /// </summary>
        private Exception UpdateConfigurationRangeInPlantView(ConfigurationData databaseData)
        {
            try
            {
                // Only update database when something has been stored and not only the stop values changed
                if (databaseData.ChannelMeasurements.Count > 0 || databaseData.AnalogChannelReports.Count > 0 || databaseData.DigitalChannelReports.Count > 0
                    || databaseData.AlarmReports.Count > 0 || databaseData.DeviceEvents.Count > 0 || databaseData.Logbooks.Count > 0)
                {
                    // The count check looks at channel entries, reports, events and logbooks.
                    m_databaseService.StructuralDatabaseLayer.UpdateConfigurationRange(databaseData.Configuration.DatabaseId);
                }
            }
            catch (Exception ex)
            {
                return ex;
            }

            return null;
        }

        /// <summary>
        /// Widens the event id range with a stored batch: the stop id only grows and the start id
        /// only shrinks. Example: a range of 10 to 20 and a batch of 5 to 15 gives 5 to 20; a null
        /// info leaves the range unchanged.
        /// </summary>
        private static void UpdateEventIds(ConfigurationData databaseData, DatabaseIdInfo databaseIdInfo)
        {
            if (databaseIdInfo == null)
            {
                return;
            }

            // Update EventStop, because database contains everytime the newest one.
            // But update the EventStop only, when the medium one is bigger!
            if (databaseData.DatabaseIds.EventStopId.HasValue)
            {
                if (databaseData.DatabaseIds.EventStopId.Value < databaseIdInfo.StopId)
                {
                    databaseData.DatabaseIds.EventStopId = databaseIdInfo.StopId;
                }
            }
            else
            {
                databaseData.DatabaseIds.EventStopId = databaseIdInfo.StopId;
            }

            // Update EventStart, because database contains everytime the oldest one.
            // But update the EventStart only, when the medium one is smaller!
            if (databaseData.DatabaseIds.EventStartId.HasValue)
            {
                if (databaseIdInfo.StartId < databaseData.DatabaseIds.EventStartId)
                {
                    databaseData.DatabaseIds.EventStartId = databaseIdInfo.StartId;
                }
            }
            else
            {
                databaseData.DatabaseIds.EventStartId = databaseIdInfo.StartId;
            }
        }

        /// <summary>
        /// Widens the digital measurement id range like UpdateEventIds, but the ids are compared
        /// after conversion with DatabaseHelper.LongToDateTime rather than as raw numbers.
        /// </summary>
        private static void UpdateDigitalMeasurementsIds(ConfigurationData databaseData, DatabaseIdInfo databaseIdInfo)
        {
            if (databaseIdInfo == null)
            {
                return;
            }

            // Update MeasurementStop, because database contains everytime the newest one.
            // But update the MeasurementStop only, when the old one is smaller!
            if (databaseData.DatabaseIds.DigitalMeasurementStopId.HasValue)
            {
                // The stop id is replaced only when the batch's converted stop time is later than
                // the kept one.
                DateTime stopTimeFromDbInfo = DatabaseHelper.LongToDateTime(databaseIdInfo.StopId);
                DateTime dataBaseStopTime = DatabaseHelper.LongToDateTime(databaseData.DatabaseIds.DigitalMeasurementStopId.Value);
                if (dataBaseStopTime < stopTimeFromDbInfo)
                {
                    databaseData.DatabaseIds.DigitalMeasurementStopId = databaseIdInfo.StopId;
                }
            }
            else
            {
                databaseData.DatabaseIds.DigitalMeasurementStopId = databaseIdInfo.StopId;
            }

            // Update MeasurementStart, because database contains everytime the oldest one.
            // But update the MeasurementStart only, when the new one is smaller!
            if (databaseData.DatabaseIds.DigitalMeasurementStartId.HasValue)
            {
                DateTime startTimeFromDbInfo = DatabaseHelper.LongToDateTime(databaseIdInfo.StartId);
                DateTime databaseStartTime = DatabaseHelper.LongToDateTime(databaseData.DatabaseIds.DigitalMeasurementStartId.Value);
                if (startTimeFromDbInfo < databaseStartTime)
                {
                    databaseData.DatabaseIds.DigitalMeasurementStartId = databaseIdInfo.StartId;
                }
            }
            else
            {
                databaseData.DatabaseIds.DigitalMeasurementStartId = databaseIdInfo.StartId;
            }
        }

        /// <summary>
        /// Same widening for analog measurements: the later stop and the earlier start are kept,
        /// compared as converted times.
        /// </summary>
        private static void UpdateAnalogMeasurementIds(ConfigurationData databaseData, DatabaseIdInfo databaseIdInfo)
        {
            if (databaseIdInfo == null)
            {
                return;
            }

            // Update MeasurementStop, because database contains everytime the newest one.
            // But update the MeasurementStop only, when the old one is smaller!
            if (databaseData.DatabaseIds.AnalogMeasurementStopId.HasValue)
            {
                DateTime stopTimeFromDbInfo = DatabaseHelper.LongToDateTime(databaseIdInfo.StopId);
                DateTime dataBaseStopTime = DatabaseHelper.LongToDateTime(databaseData.DatabaseIds.AnalogMeasurementStopId.Value);
                if (dataBaseStopTime < stopTimeFromDbInfo)
                {
                    databaseData.DatabaseIds.AnalogMeasurementStopId = databaseIdInfo.StopId;
                }
            }
            else
            {
                databaseData.DatabaseIds.AnalogMeasurementStopId = databaseIdInfo.StopId;
            }

            // Update MeasurementStart, because database contains everytime the oldest one.
            // But update the MeasurementStart only, when the new one is smaller!
            if (databaseData.DatabaseIds.AnalogMeasurementStartId.HasValue)
            {
                DateTime startTimeFromDbInfo = DatabaseHelper.LongToDateTime(databaseIdInfo.StartId);
                DateTime databaseStartTime = DatabaseHelper.LongToDateTime(databaseData.DatabaseIds.AnalogMeasurementStartId.Value);
                if (startTimeFromDbInfo < databaseStartTime)
                {
                    databaseData.DatabaseIds.AnalogMeasurementStartId = databaseIdInfo.StartId;
                }
            }
            else
            {
                databaseData.DatabaseIds.AnalogMeasurementStartId = databaseIdInfo.StartId;
            }
        }

        /// <summary>
        /// Logs the exception, reports a database problem for the user and then cancels the read.
        /// The online or mass storage cancel path is chosen by whether a communication setting is
        /// stored.
        /// </summary>
        private void DatabaseExceptionOccurred(uint userId, Exception exception, StringCollection massStorageFiles)
        {
            _logger.Error(exception);

            // The DatabaseProblem state is sent with jobCompleted false; completion comes from the
            // cancel that follows.
            RaiseProgressEvent(userId, 1, 1, ReadProgressErrorStatus.Error);
            RaiseDataBlockReadEvent(userId, RecordStateType.DatabaseProblem, false, massStorageFiles, new StringCollection());

            Guid userGuid;
            IOnlineCommunicationSetting communicationSetting;

            lock (_userManagement)
            {
                userGuid = _userManagement.GetUserIdentifier(userId);
                communicationSetting = _userManagement.GetCommunicationSetting(userId);
            }

            // Mass storage reads and file imports store no setting, so both go through
            // CancelReadFromMassStorage.
            if (communicationSetting != null)
            {
                CancelReadFromOnlineInterface(userGuid);
            }
            else
            {
                CancelReadFromMassStorage(userGuid);
            }
        }

        /// <summary>
        /// Deletes temporary copies in the folder after an import, keeping only the files listed as
        /// having errors; IO, access and path errors are logged and end the cleanup.
        /// </summary>
        private void DeleteTemporaryMassStorageFiles(string path, StringCollection filesWithErrors)
        {
            try
            {
                // With no folder known, or a folder that no longer exists, nothing is deleted.
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                if (!Directory.Exists(path))
                {
                    return;
                }

                // Without files to keep, the whole folder tree is deleted at once.
                if (filesWithErrors == null || filesWithErrors.Count == 0)
                {
                    Directory.Delete(path, true);
                    return;
                }

                // Lists all files under the folder, including subfolders, before any deletion.
                string[] files = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);

                foreach (string file in files)
                {
                    var deleteFile = true;

                    foreach (string fileWithError in filesWithErrors)
                    {
                        // A file is kept when its full path matches a listed file, ignoring case.
                        if (string.Compare(Path.GetFullPath(file), Path.GetFullPath(fileWithError), StringComparison.OrdinalIgnoreCase) == 0
                            && string.Compare(Path.GetFileName(file), Path.GetFileName(fileWithError), StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            deleteFile = false;
                            break;
                        }
                    }

                    if (!deleteFile)
                    {
                        continue;
                    }

                    // Delete the file
                    File.Delete(file);

                    // After each deletion, its folder is removed once it holds no files.
                    var folder = Path.GetDirectoryName(file);
                    if (string.IsNullOrEmpty(folder))
                    {
                        continue;
                    }

                    // Delete the folder if it is empty
                    var folderFiles = Directory.GetFiles(folder);
                    var filesInFolder = folderFiles.Length;
                    if (filesInFolder == 0)
                    {
                        Directory.Delete(folder, true);
                    }
                }
            }
            catch (ArgumentException aex)
            {
                _logger.Fatal(aex, "DeviceAccessService::DeleteTemporaryMassStorageFile");
            }
            catch (IOException ioex)
            {
                _logger.Fatal(ioex, "DeviceAccessService::DeleteTemporaryMassStorageFile");
            }
            catch (NotSupportedException nsex)
            {
                _logger.Fatal(nsex, "DeviceAccessService::DeleteTemporaryMassStorageFile");
            }
            catch (UnauthorizedAccessException uaex)
            {
                _logger.Fatal(uaex, "DeviceAccessService::DeleteTemporaryMassStorageFile");
            }
            catch (SecurityException sex)
            {
                _logger.Fatal(sex, "DeviceAccessService::DeleteTemporaryMassStorageFile");
            }
        }

        /// <summary>
        /// Finds the database device by serial and type and saves the data block key on it; nothing
        /// happens when no device matches.
        /// </summary>
        private void UpdateLastDataBlockInDevice(string deviceSerialNumber, DeviceType deviceType, string newDataBlockNumber)
        {
            IDevice device = GetDeviceBySerialNumber(deviceSerialNumber, deviceType);
            if (device != null)
            {
                UpdateLastDataBlockInDevice(device, newDataBlockNumber);
            }
        }

        /// <summary>
        /// Saves the last data block key on a CDI device's setting so the next readout continues
        /// from it. Nothing is written for a null device or setting, an empty key, a non-CDI type,
        /// an unchanged key or a missing database layer.
        /// </summary>
        private void UpdateLastDataBlockInDevice(IDevice device, string newDataBlockNumber)
        {
            if (device == null)
            {
                return;
            }

            IOnlineCommunicationSetting communicationSetting = device.CommunicationSetting;
            if (communicationSetting == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(newDataBlockNumber))
            {
                return;
            }

            if (!DeviceCommunicationInfo.IsCdiCommunicationType(communicationSetting.CommunicationType))
            {
                return;
            }

            // Compared ordinally, so only an exact match skips the update.
            if (string.Compare(communicationSetting.DataBlock, newDataBlockNumber, StringComparison.Ordinal) == 0)
            {
                return;
            }

            if (!m_databaseService.IsDatabaseLayerAvailable)
            {
                return;
            }

            // The in-memory device is changed before the database update; if UpdateDevice throws a
            // DatabaseException, that change stays and the error is only logged.
            device.CommunicationSetting.DataBlock = newDataBlockNumber;

            IStructuralDatabaseLayer structuralDatabaseLayer = m_databaseService.StructuralDatabaseLayer;

            try
            {
                structuralDatabaseLayer.UpdateDevice(device);
            }
            catch (DatabaseException dexc)
            {
                // Show only an error in the log, because no database is also possible.
                _logger.Fatal(dexc);
            }
        }

        /// <summary>
        /// Compares the device before readout with its current database state and lets
        /// AutomaticTemplateUpdater update templates. Without a device before readout nothing is
        /// done; any exception from the updater is logged.
        /// </summary>
        private void UpdateTemplates(IDevice deviceBeforeReadout)
        {
            if (deviceBeforeReadout == null)
            {
                return;
            }

            IDevice deviceAfterReadout = null;

            try
            {
                // Checks the structural layer for null rather than IsDatabaseLayerAvailable; a
                // DatabaseException leaves the device after readout null.
                if (m_databaseService.StructuralDatabaseLayer != null)
                {
                    deviceAfterReadout = m_databaseService.StructuralDatabaseLayer.GetDevice(deviceBeforeReadout.DatabaseId).Result;
                }
            }
            catch (DatabaseException ex)
            {
                _logger.Error(ex);
            }

            // A missing device after readout is only logged; the updater still runs and receives
            // null for it.
            if (deviceAfterReadout == null)
            {
                _logger.Error("DeviceAccessService.UpdateTemplates: Cannot find device after readout was completed!");
            }

            try
            {
                var utkb = new AutomaticTemplateUpdater(
                    deviceBeforeReadout,
                    deviceAfterReadout,
                    m_databaseService,
                    m_accessControlService,
                    AuditTrailService,
                    TopologyService,
                    _optionService);
                utkb.UpdateTemplates();
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        /// <summary>
        /// Device clients report records with the user event id in the args, which is all
        /// ParseRecord needs to find the user's state.
        /// </summary>
        private void OnRecordDataChanged(object sender, DeviceRecordDataEventArgs args)
        {
            ParseRecord(args.UserEventId, args);
        }

        /// <summary>
        /// Ends a delete job: the user is removed under the lock before the result is posted.
        /// Success maps to Successful, NoResponse to DeviceNotResponding, everything else to
        /// Failed.
        /// </summary>
        private void OnRecordDataDeleted(object sender, DeviceDeleteDataEventArgs evtArgs)
        {
            Guid userGuid;
            DeviceDataDeletedErrorCode errorCode;

            lock (_userManagement)
            {
                userGuid = _userManagement.GetUserIdentifier(evtArgs.UserEventId);
                // The user is removed even when nobody listens to DeviceDataDeleted.
                _userManagement.RemoveUser(evtArgs.UserEventId);
            }

            if (DeviceDataDeleted != null)
            {
                switch (evtArgs.ErrorKey)
                {
                    case DeviceAccessCodes.Success:
                        errorCode = DeviceDataDeletedErrorCode.Successful;
                        break;
                    case DeviceAccessCodes.NoResponse:
                        errorCode = DeviceDataDeletedErrorCode.DeviceNotResponding;
                        break;
                    default:
                        errorCode = DeviceDataDeletedErrorCode.Failed;
                        break;
                }

                var args = new DeviceDataDeletedEventArgs(userGuid, errorCode)
                           {
                               ErrorMessage = evtArgs.ErrorMessage ?? string.Empty
                           };

                m_synchronizationContext.Post(param => DeviceDataDeleted(this, args), null);
            }
        }

        /// <summary>
        /// Turns the raw amount a device client has received into an ImportProgress event with a
        /// fraction in Progress; events for unknown users are dropped.
        /// </summary>
        private void OnDataAmountReceived(object sender, DeviceDataAmountEventArgs evtArgs)
        {
            EventHandler<DeviceDataReadProgressEventArgs> importProgress = ImportProgress;

            if (importProgress != null)
            {
                Guid userGuid;
                lock (_userManagement)
                {
                    userGuid = _userManagement.GetUserIdentifier(evtArgs.UserEventId);
                }

                // GetUserIdentifier gives Guid.Empty for an unknown id, for example after the user
                // was removed by a cancel.
                if (userGuid == Guid.Empty)
                {
                    return;
                }

                var args = new DeviceDataReadProgressEventArgs(userGuid, 0.0)
                           {
                               AmountReceived = evtArgs.Amount,
                               TotalAmount = evtArgs.TotalAmount,
                               FileName = evtArgs.FileName,
                               ReceivingDataFromDevice = true,
                               IsPercentValue = evtArgs.IsPercentValue
                           };

                // Example: 512 of 2048 received gives a Progress of 0.25; with a TotalAmount of 0
                // the progress stays at 0.0.
                if (args.TotalAmount > 0)
                {
                    double amountReceived = args.AmountReceived;
                    double totalAmount = args.TotalAmount;

                    args.Progress = amountReceived / totalAmount;
                }

                m_synchronizationContext.Post(param => importProgress(this, args), null);
            }
        }

        /// <summary>
        /// Maps a converter progress report to the user by file name and posts it as
        /// ImportProgress.
        /// </summary>
        private void RecorderStorageConverterOnDataImportProgress(object sender, OnDataImportProgressEventArgs e)
        {
            EventHandler<DeviceDataReadProgressEventArgs> importProgress = ImportProgress;

            if (importProgress == null)
            {
                return; // Nothing to fire
            }

            string readwinFile = Path.GetFileName(e.Path);

            // An unknown file name gives -1, which this cast turns into uint.MaxValue; the
            // Guid.Empty check below then drops the report if no user has that id.
            var userEventId = (uint)_userManagement.GetUserIdByReadwinFile(readwinFile);

            Guid userGuid = _userManagement.GetUserIdentifier(userEventId);
            if (userGuid == Guid.Empty)
            {
                return;
            }

            var eventArgs = new DeviceDataReadProgressEventArgs(userGuid, e.Progress);
            m_synchronizationContext.Post(param => importProgress(this, eventArgs), null);
        }

        /// <summary>
        /// Receives results from the file converter, finds the user by file name, and checks the
        /// data, license and device whitelist before handing it to ParseRecord. Each rejected case
        /// is reported with the imported path as the error file.
        /// </summary>
        private void RecorderStorageConverterOnDataImported(object sender, OnDataImportedEventArgs args)
        {
            if (args == null || args.Data == null)
            {
                return;
            }

            uint userEventId;

            lock (_userManagement)
            {
                string readwinFile = Path.GetFileName(args.Path);

                // When the file name is unknown, the first user waiting for a file import is
                // taken; with none, the result is ignored.
                var id = _userManagement.GetUserIdByReadwinFile(readwinFile);

                if (id == -1)
                {
                    id = _userManagement.GetFirstUserIdForReadwinFile();

                    if (id == -1)
                    {
                        return;
                    }
                }

                userEventId = (uint)id;
            }

            if (args.Data.Result == null || args.Data.Result.DataBlock.Count == 0)
            {
                var errorsWithReadwinFiles = new StringCollection { args.Path };

                var errors = new StringCollection();
                string errorMessage = args.Data.ErrorMessage;
                if (args.Data.IsErrorOccurred && !string.IsNullOrEmpty(errorMessage))
                {
                    errors.Add(errorMessage);
                }

                // A cancelled import is reported as DataIntegrityIssue, any other empty result as
                // ReadingDataFailed.
                RecordStateType recordState = args.Key == ImportKeys.Canceled ? RecordStateType.DataIntegrityIssue : RecordStateType.ReadingDataFailed;

                RaiseProgressEvent(userEventId, args.Data.EventCount, args.Data.EventIndex);
                RaiseDataBlockReadEvent(userEventId, recordState, args.Data.EventCount == args.Data.EventIndex, errorsWithReadwinFiles, errors);

                _logger.Fatal("DeviceAccessService::RecorderStorageConverterOnDataImported: Invalid DeviceRecordDataEventArgs arguments.");
                return;
            }

            var successfullyAssigned = true;

            DeviceType deviceType;
            AccessLevel accessLevel;
            IDeviceClient deviceClient;
            // ParseRecord needs a device client for the device type, so for a file import one is
            // built from the first block's configuration when the user has none.
            lock (_userManagement)
            {
                // ParseRecord requires deviceClient. We have to assign device client to the user.
                deviceClient = _userManagement.GetDeviceClient(userEventId);

                if (deviceClient == null)
                {
                    deviceClient = DeviceClientBuilder.CreateDeviceClient(args.Data.Result.DataBlock[0].DeviceConfiguration);
                    successfullyAssigned = _userManagement.SetDeviceClient(userEventId, deviceClient);
                }
            }

            // The license check uses the type of the first block's device and the license read at
            // construction; Denied rejects the whole result.
            deviceType = DeviceTypeConversion.MapDeviceType(deviceClient.DeviceKey);
            accessLevel = DeviceLicenseInfo.DeviceAccessLevel(_currentLicense, deviceType);
            if (accessLevel == AccessLevel.Denied)
            {
                var errorsWithReadwinFiles = new StringCollection { args.Path };
                var errors = new StringCollection { Resources.Import.Resources.Str_ImportLicenseError };

                if (args.Data.EventCount == args.Data.EventIndex)
                {
                    _logger.Fatal("DeviceAccessService::RecorderStorageConverterOnDataImported: Device not supported by license.");
                }

                RaiseProgressEvent(userEventId, args.Data.EventCount, args.Data.EventIndex);
                RaiseDataBlockReadEvent(userEventId, RecordStateType.ReadingDataFailed, args.Data.EventCount == args.Data.EventIndex, errorsWithReadwinFiles, errors);
                return; // We will not import that device.
            }

            // The whitelist check uses the manufacturer of the first block's configuration.
            int manufacturer = args.Data.Result.DataBlock[0].DeviceConfiguration.ManufacturerId;

            if (!DeviceLicenseInfo.IsDeviceSupportedByWhitelist(deviceType, manufacturer))
            {
                var errorsWithReadwinFiles = new StringCollection { args.Path };
                var errors = new StringCollection { Resources.Import.Resources.Str_DeviceNotSupported };

                if (args.Data.EventCount == args.Data.EventIndex)
                {
                    _logger.Fatal("DeviceAccessService::RecorderStorageConverterOnDataImported: Device not supported.");
                }

                RaiseProgressEvent(userEventId, args.Data.EventCount, args.Data.EventIndex);
                RaiseDataBlockReadEvent(userEventId, RecordStateType.ReadingDataFailed, args.Data.EventCount == args.Data.EventIndex, errorsWithReadwinFiles, errors);
                return; // We will not import that device.
            }

            // A client that could not be registered is checked only after the license and
            // whitelist checks, so those errors are reported first.
            if (!successfullyAssigned)
            {
                var errorsWithReadwinFiles = new StringCollection { args.Path };
                var errors = new StringCollection();

                _logger.Fatal("DeviceAccessService::RecorderStorageConverterOnDataImported: Cannot assign device client to user.");
                RaiseProgressEvent(userEventId, args.Data.EventCount, args.Data.EventIndex);
                RaiseDataBlockReadEvent(userEventId, RecordStateType.ReadingDataFailed, args.Data.EventCount == args.Data.EventIndex, errorsWithReadwinFiles, errors);
                return;
            }

            // From here the import takes the same path as a device readout.
            ParseRecord(userEventId, args.Data);
        }

        /// <summary>
        /// Answers the memory card listing started by StartReadDeviceInformationJob: detaches
        /// itself, converts the folder map into MemoryCardContentEventArgs and posts
        /// MemoryCardReaded.
        /// </summary>
        private void OnDeviceFileInfosReceived(object sender, RecorderFileInfosEventArgs args)
        {
            IDeviceClient deviceClient;
            lock (_userManagement)
            {
                deviceClient = _userManagement.GetDeviceClient(args.UserEventId);
            }

            // Detaching keeps the handler from running again for a later listing on the same
            // client.
            var massStorageReader = deviceClient as IOnlineMassStorageReader;
            if (massStorageReader != null)
            {
                // The device file info event is a one shot event.
                massStorageReader.OnDeviceFileInfosReceived -= OnDeviceFileInfosReceived;
            }

            // Each folder name becomes a MemoryCardFolder whose files carry that folder name,
            // which StartReadDataFromSdCard later uses to group them.
            var eventArgs = new MemoryCardContentEventArgs();
            if (args.DirFileInfos != null)
            {
                foreach (KeyValuePair<string, List<RecorderFileInfo>> dirFileInfo in args.DirFileInfos)
                {
                    var folder = new MemoryCardFolder
                                    {
                                        FolderName = dirFileInfo.Key
                                    };

                    var files = new List<MemoryCardFile>(dirFileInfo.Value.Count);
                    foreach (RecorderFileInfo file in dirFileInfo.Value)
                    {
                        var tempFile = new MemoryCardFile(folder.FolderName, file);
                        files.Add(tempFile);
                    }

                    folder.AddFiles(files);
                    eventArgs.AddFolder(folder);
                }
            }

            // A receive timeout maps to Timeout, every other error to Other; the internal message
            // is passed on as error text.
            if (args.Error != null)
            {
                switch (args.Error.ErrorCode)
                {
                    case DeviceAccessCodes.CommunicationTimeoutReceivingResponseDetail:
                        eventArgs.ErrorCode = MemoryCardReadErrorCode.Timeout;
                        break;
                    default:
                        eventArgs.ErrorCode = MemoryCardReadErrorCode.Other;
                        break;
                }
                eventArgs.ErrorText = args.Error.InternalMessage;
            }

            EventHandler<MemoryCardContentEventArgs> eventHandler = MemoryCardReaded;
            if (eventHandler != null)
            {
                m_synchronizationContext.Post(param => eventHandler(this, eventArgs), null);
            }
        }

        /// <summary>
        /// Orders DataLogbookAnalogValue items by timestamp and, at equal times, non-DST before
        /// DST. Example: two values at the same time, one with DST, sort with the DST one second.
        /// </summary>
        private class DataLogbookAnalogValueComparer : IComparer
        {
            #region IComparer Members

            public int Compare(object x, object y)
            {
                var xDataLogAnalogValue = (DataLogbookAnalogValue)x;
                var yDataLogAnalogValue = (DataLogbookAnalogValue)y;

                int comp = xDataLogAnalogValue.TimeStamp.CompareTo(yDataLogAnalogValue.TimeStamp);

                if (comp != 0)
                {
                    return comp;
                }

                // Only the DST flag breaks ties; two values with equal timestamp and equal flag
                // compare as equal.
                if (xDataLogAnalogValue.IsDaylightSavingTime && !yDataLogAnalogValue.IsDaylightSavingTime)
                {
                    return 1;
                }

                if (!xDataLogAnalogValue.IsDaylightSavingTime && yDataLogAnalogValue.IsDaylightSavingTime)
                {
                    return -1;
                }

                return 0;
            }

            #endregion
        }
    }
}
