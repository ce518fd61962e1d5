/*
 * Shared client logic for a device reached through an IDeviceCommunication: it opens and closes
 * the connection and starts configuration and record-data read-outs that run on delegate
 * BeginInvoke workers. Each Begin method checks its preconditions under the instance lock, clears
 * the shared abortReadOut flag and hands the work to a protected virtual Do method that derived
 * classes override. The matching callback ends the call, discards any return value and swallows
 * exceptions, so results reach callers through the events. The mass-storage path has
 * StorageInterpreter parse each file and raises OnRecordDataChanged once per file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Connection.Shared
{
    /// <summary>
    /// Base class for device communication. Enables read out ereignis, aggregation and configuration information.
    /// </summary>
    public abstract class DeviceClientBase : IDeviceClient, IDisposable
    {
        /// <summary>
        /// Marker exception thrown inside the per-file try of DoParseMassStorageRecordData when
        /// abortReadOut is seen, so control jumps to the cancel catch, which marks the result as
        /// cancelled and breaks out of the loop.
        /// </summary>
        protected class CancelException : Exception
        {
        }

        /// <summary>
        /// Number of files grouped into one OnRecordDataChanged event. Because it is 1, the firing
        /// condition procent % FileReadCount == 0 is always true, so every file gets its own event.
        /// </summary>
        private const int FileReadCount = 1;

        /// <summary>
        /// Private delegate types mirror the signatures of the Do methods so that each Begin method
        /// can start its worker with BeginInvoke and its callback can cast AsyncState back to the
        /// same type for EndInvoke.
        /// </summary>
        private delegate void OnExecuteReadRecordDataDelegate(DateTime recordBegin, DateTime recordEnd, Dictionary<string, DeviceClientException> recordFiles, string lastDataBlockKey, uint userEventId, bool isOnline);

        private delegate void OnExecuteReadOnlineRecordDataDelegate(DeviceClientIds clientId, uint userEventId);

        private delegate void OnExecuteReadOnlineRecordDataDelegate2(string lastDataBlockKey, uint userEventId);

        private delegate IDeviceConfiguration OnExecuteReadConfigurationDelegate(DeviceClientIds clientId, uint userEventId);

        private delegate IDeviceConfiguration OnExecuteReadConfigurationDelegate2(uint userEventId);

        /// <summary>
        /// Backing fields for the four events, written only through the compare-exchange add and
        /// remove accessors below and read by the Fire and CanFire members.
        /// </summary>
        private OnDataAmountReceivedDelegate mOnDataAmountReceived;

        private OnDeleteRecordDataDelegate mOnRecordDataDeleted;

        private OnReadConfigurationDelegate mOnReadConfiguration;

        private OnRecordDataDelegate mOnRecordDataChanged;

        /// <summary>
        /// None is -1, so the implicit values continue from there: Recorder is 0, DataManager 1,
        /// WelnevanLiquiline 2 and Recorder2 3.
        /// </summary>
        public enum DeviceFamilyKeys
        {
            None = -1,
            Recorder,
            DataManager,
            WelnevanLiquiline,
            Recorder2
        }

        /// <summary>
        /// Values are implicit and start at None = 0, so inserting or reordering members changes
        /// the numbers of every member after the change.
        /// </summary>
        public enum DeviceTypeKeys
        {
            None,
            EcographT,
            MemographM,
            DataManagerCompact,
            WelnevanLiquilineDevice,
            Ecograph,
            EcographA,
            EcographC,
            Memograph,
            MemographS,

            /// <summary>
            /// Memores Recordertype / RSG35
            /// </summary>
            EcographT_RSG35,

            /// <summary>
            /// M5000 Recordertype/RSG45
            /// </summary>
            MemographM_RSG45
        }

        /// <summary>
        /// Explicit values run up to LiquilineUnknown = 122. The members after it get implicit
        /// values from there: CardioPlus is 123, EccoM_ModBus 124, and so on up to SmartView at
        /// 134. Inserting a member before them shifts all of these numbers.
        /// </summary>
        public enum DeviceSubTypeKeys
        {
            None = 0,
            CVM40 = 1,
            MemoMA = 2,
            DM_Heatcounter = 24,
            DM_Steamcounter = 25,
            DM_Flowtotalizer = 26,
            DM_Batchcontroller = 27,
            Liquistation = 100,
            LiquiPort = 101,
            LiquilineCM44 = 102,
            LiquisystemCA80 = 103,
            LiquilineUnknown = 122,
            CardioPlus,
            EccoM_ModBus,
            EccoS_ModBus,
            EccoT_RSG35_ModBus,
            EliaM_RSG45_ModBus,
            Macs,
            Map,
            Memograph,
            MemographM,
            MemographS,
            OfflineMap,
            SmartView
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceClientBase"/> class.
        /// </summary>
        protected DeviceClientBase()
        {
            // sets the current SAP language culture code to thread culture.
            DeviceAccessCultureInfo.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceClientBase"/> class.
        /// </summary>
        /// <param name="communication">The device communication.</param>
        protected DeviceClientBase(IDeviceCommunication communication)
            : this()
        {
            // Stores the communication directly in the field. Unlike the Communication setter,
            // this does not dispose any earlier instance; none exists yet at construction.
            this.communication = communication;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceClientBase"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        protected DeviceClientBase(string name)
            : this()
        {
            // Only the name is set here. communication stays null, so IsConnected reports false
            // until Communication is assigned.
            Name = name;
        }

        /// <summary>
        /// Gets the device type.
        /// </summary>
        public abstract DeviceTypeKeys DeviceKey { get; }

        /// <summary>
        /// Gets the interpreter for the mass storage files.
        /// </summary>
        protected abstract IMassStorageInterpreter StorageInterpreter { get; }

        /// <summary>
        /// Gets or sets the device info base.
        /// </summary>
        public IDeviceInfo Info { get; set; }

        /// <summary>
        /// Gets a value indicating whether the device connection is open.
        /// </summary>
        public virtual bool IsConnected
        {
            get
            {
                try
                {
                    // A null communication counts as not connected instead of throwing, so the
                    // Begin, Open and Close methods can all call this before any communication is
                    // assigned.
                    var connected = (communication != null) ? communication.IsConnected : false;
                    return connected;
                }
                catch (DeviceCommunicationException ex)
                {
                    // Communication errors are rethrown as the client-level exception type that
                    // callers of this class handle.
                    throw new DeviceClientException(ex);
                }
                catch (Exception)
                {
                    // Any other failure while querying the connection is treated as disconnected.
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device is initialized.
        /// </summary>
        public bool IsInitialized
        {
            get 
            { 
                // Info is set only by a successful OpenConnection (the result of Initialize) or by
                // an outside caller, and is cleared by CloseConnection and Dispose. Every online
                // Begin method refuses to start while it is null.
                return (Info != null);
            }
        }

        /// <summary>
        /// Gets or sets the device communication.
        /// </summary>
        public virtual IDeviceCommunication Communication
        {
            get { return communication; }
            set 
            {
                // Assigning a new communication disposes the one currently held, so the client
                // owns the object it holds. A replaced instance must not be used afterwards, and
                // assigning the instance already held disposes it before storing it again.
                if (communication != null)
                    communication.Dispose();
                communication = value; 
            }
        }

        /// <summary>
        /// Gets this object id.
        /// </summary>
        public Guid Id
        {
            // Fixed for the lifetime of the instance by the field initializer. It is copied into
            // ClientId of every record result so that listeners can tell which client produced it.
            get { return id; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// gets or sets the device sub type.
        /// </summary>
        public DeviceSubTypeKeys DeviceSubKey { get; set; }

        /// <summary>
        /// Logger instance
        /// </summary>
        protected EventLogger Logger
        {
            get
            {
                // Created lazily from the shared EventLogger instance on first use. Until then the
                // logger field stays null, which is what ToString shows.
                if (logger == null)
                {
                    logger = EventLogger.Instance;
                }

                return logger;
            }
        }

        /// <summary>
        /// Occurs when data amount recieved event.
        /// </summary>
        public event OnDataAmountReceivedDelegate OnDataAmountReceived
        {
            add
            {
                OnDataAmountReceivedDelegate proc;
                OnDataAmountReceivedDelegate comparand;
                do
                {
                    // Lock-free subscription: the current delegate list is read, a combined list
                    // is built, and CompareExchange stores it only if the field still holds the
                    // list that was read. If another thread changed it in between, the loop
                    // retries with the new value, so no concurrent add or remove is lost.
                    proc = mOnDataAmountReceived;
                    comparand = System.Threading.Interlocked.CompareExchange(ref mOnDataAmountReceived, (OnDataAmountReceivedDelegate)System.Delegate.Combine(proc, value), proc);
                } while (!Object.ReferenceEquals(proc, comparand));
            }
            remove
            {
                OnDataAmountReceivedDelegate proc;
                OnDataAmountReceivedDelegate comparand;
                do
                {
                    // Same retry loop as add, but with Delegate.Remove. Removing a handler that
                    // was never added leaves the list unchanged.
                    proc = mOnDataAmountReceived;
                    comparand = System.Threading.Interlocked.CompareExchange(ref mOnDataAmountReceived, (OnDataAmountReceivedDelegate)System.Delegate.Remove(proc, value), proc);
                } while (!Object.ReferenceEquals(proc, comparand));
            }
        }

        protected void FireOnDataAmountReceived(DeviceDataAmountEventArgs dataAmountEventArgs)
        {
            // The field is copied to a local before the null check, so a handler removed on
            // another thread between the check and the call cannot cause a null invocation.
            // Handlers run synchronously on the calling thread.
            var acount = mOnDataAmountReceived;
            if (acount != null)
            {
                acount(this, dataAmountEventArgs);
            }
        }

        protected bool CanFireOnDataAmountReceived
        {
            // Lets derived classes skip computing amount data when nobody listens.
            get { return (null != mOnDataAmountReceived); }
        }

        /// <summary>
        /// Occurs when on record data deleted event.
        /// </summary>
        public event OnDeleteRecordDataDelegate OnRecordDataDeleted
        {
            add
            {
                OnDeleteRecordDataDelegate proc;
                OnDeleteRecordDataDelegate comparand;
                do
                {
                    proc = mOnRecordDataDeleted;
                    // Same compare-and-retry subscription as OnDataAmountReceived, applied to the
                    // delete event.
                    comparand = System.Threading.Interlocked.CompareExchange(ref mOnRecordDataDeleted, (OnDeleteRecordDataDelegate)System.Delegate.Combine(proc, value), proc);
                } while (!Object.ReferenceEquals(proc, comparand));
            }
            remove
            {
                OnDeleteRecordDataDelegate proc;
                OnDeleteRecordDataDelegate comparand;
                do
                {
                    proc = mOnRecordDataDeleted;
                    comparand = System.Threading.Interlocked.CompareExchange(ref mOnRecordDataDeleted, (OnDeleteRecordDataDelegate)System.Delegate.Remove(proc, value), proc);
                } while (!Object.ReferenceEquals(proc, comparand));
            }
        }

        protected void FireOnRecordDataDeleted(DeviceDeleteDataEventArgs deleteDataEventArgs)
        {
            // Copied to a local for the same reason as in FireOnDataAmountReceived.
            // BeginDeleteRecordData uses this to report completion.
            var procMember = mOnRecordDataDeleted;
            if (procMember != null)
            {
                procMember(this, deleteDataEventArgs);
            }
        }

        protected bool CanFireOnRecordDataDeleted
        {
            get {
                // True when at least one delete handler is subscribed.
                return null != mOnRecordDataDeleted;
            }
        }

        /// <summary>
        /// Occurs when on read configuration event.
        /// </summary>
        public event OnReadConfigurationDelegate OnReadConfiguration
        {
            add
            {
                OnReadConfigurationDelegate proc;
                OnReadConfigurationDelegate comparand;
                do
                {
                    proc = mOnReadConfiguration;
                    // Same compare-and-retry subscription pattern for the configuration event.
                    comparand = System.Threading.Interlocked.CompareExchange(ref mOnReadConfiguration, (OnReadConfigurationDelegate)System.Delegate.Combine(proc, value), proc);
                } while (!Object.ReferenceEquals(proc, comparand));
            }
            remove
            {
                OnReadConfigurationDelegate proc;
                OnReadConfigurationDelegate comparand;
                do
                {
                    proc = mOnReadConfiguration;
                    comparand = System.Threading.Interlocked.CompareExchange(ref mOnReadConfiguration, (OnReadConfigurationDelegate)System.Delegate.Remove(proc, value), proc);
                } while (!Object.ReferenceEquals(proc, comparand));
            }
        }

        protected void FireOnReadConfiguration(DeviceConfigDataEventArgs configDataEventArgs)
        {
            // Raises the event only when a handler exists. The Begin configuration methods require
            // a subscriber before starting, so a read-out normally has at least one listener.
            if (mOnReadConfiguration != null)
            {
                mOnReadConfiguration(this, configDataEventArgs);
            }
        }

        protected bool CanFireOnReadConfigurationEvent
        {
            // Checked by both BeginReadConfiguration overloads. Without a subscriber they throw
            // instead of starting a read whose result could not be delivered.
            get { return (null != mOnReadConfiguration); }
        }

        /// <summary>
        /// Occurs when on record data changed event.
        /// </summary>
        public event OnRecordDataDelegate OnRecordDataChanged
        {
            add
            {
                OnRecordDataDelegate proc;
                OnRecordDataDelegate comparand;
                do
                {
                    proc = mOnRecordDataChanged;
                    // Same compare-and-retry subscription pattern for the record-data event.
                    comparand = System.Threading.Interlocked.CompareExchange(ref mOnRecordDataChanged, (OnRecordDataDelegate)System.Delegate.Combine(proc, value), proc);
                } while (!Object.ReferenceEquals(proc, comparand));
            }
            remove
            {
                OnRecordDataDelegate proc;
                OnRecordDataDelegate comparand;
                do
                {
                    proc = mOnRecordDataChanged;
                    comparand = System.Threading.Interlocked.CompareExchange(ref mOnRecordDataChanged, (OnRecordDataDelegate)System.Delegate.Remove(proc, value), proc);
                } while (!Object.ReferenceEquals(proc, comparand));
            }
        }

        protected void FireOnRecordDataChanged(DeviceRecordDataEventArgs args)
        {
            // Null args are skipped as well as a missing subscriber, so callers such as the parse
            // loop's finally block can pass whatever result they hold without checking it first.
            if (mOnRecordDataChanged != null && args != null)
            {
                mOnRecordDataChanged(this, args);
            }
        }

        protected bool CanFireOnRecordDataChangedEvents
        {
            // Checked by the online BeginReadRecordData overloads before they start. The file-list
            // overload does not check it.
            get { return (null != mOnRecordDataChanged); }
        }

        /// <summary>
        /// Base implementation does nothing and raises no event; derived classes that support
        /// restoring override it.
        /// </summary>
        public virtual void BeginRestoreRecordData(DeviceClientIds clientId, uint userEventId)
        {
        }
        public virtual void BeginDeleteRecordData(DeviceClientIds clientId, uint userEventId)
        {
            // Base implementation performs no device work. It fires OnRecordDataDeleted at once,
            // on the caller's thread, carrying only the user event id.
            FireOnRecordDataDeleted(new DeviceDeleteDataEventArgs(userEventId));
        }

        /// <summary>
        /// Sets the AbortReadOut flag. it will be handled in the DoReadDeviceDataFiles method
        /// </summary>
        public virtual void CancelReadConfiguration(DeviceClientIds clientId)
        {
            // The clientId is ignored. The flag is shared by every read-out, so this also stops a
            // running record-data read, and the next Begin call resets it to false.
            abortReadOut = true;
        }
        public virtual void CancelReadConfiguration()
        {
            // Convenience overload that forwards with DeviceClientIds.None, which the base
            // implementation ignores anyway.
            CancelReadConfiguration(DeviceClientIds.None);
        }

        /// <summary>
        /// Sets the AbortReadOut flag. it will be handled in the process parsing download file loop
        /// </summary>
        public virtual void CancelReadRecordData(DeviceClientIds clientId)
        {
            // Same shared flag as CancelReadConfiguration. The mass-storage parse loop polls it
            // after each file, so cancellation takes effect only once the current file is
            // finished.
            abortReadOut = true;
        }
        public virtual void CancelReadRecordData()
        {
            // Forwards with DeviceClientIds.None; the clientId is not used by the base
            // implementation.
            CancelReadRecordData(DeviceClientIds.None);
        }

        /// <summary>
        /// Starts the asynchronous reading of the record data from the device.
        /// If the event OnRecordDataChanged is fired the read-out data are included in the data part of the event arguments.
        /// OnRecordDataChanged(RecorderData data).
        /// To abort the read-out, use CancelReadRecordData.
        /// </summary>
        /// <param name="recordFiles">Download single files from selectet Multi files</param>
        /// <param name="userEventId">The user event id.</param>
        /// <remarks>
        /// Caution! This method cannot be used on a Recorderobjectinstance that is opening with DeviceClientIds.MultiRecord,
        /// because the list of specified files will be ignored and the recordbegi+nn and recordend DateTime will be used.
        /// Use BeginReadRecordData(DateTime recordBegin, DateTime recordEnd, List[string] recordFiles) instead.
        /// </remarks>
         [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void BeginReadRecordData(List<string> recordFiles, uint userEventId)
        {
            // Passing DateTime.MaxValue for both bounds is the signal DoParseMassStorageRecordData
            // uses to parse each whole file instead of filtering by time.
            BeginReadRecordData(DateTime.MaxValue , DateTime.MaxValue, recordFiles, userEventId);
        }

        /// <summary>
        /// Starts the asynchronous reading of the record data from the device.
        /// If the event OnRecordDataChanged is fired the read-out data are included in the data part of the event arguments.
        /// OnRecordDataChanged(RecorderData data).
        /// To abort the read-out, use CancelReadRecordData.
        /// </summary>
        /// <param name="recordBegin">The record start access timestamp filter.</param>
        /// <param name="recordEnd">The record end access timestamp filter.</param>
        /// <param name="recordFiles">Download single files from selectet Multi files</param>
         [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void BeginReadRecordData(DateTime recordBegin, DateTime recordEnd, List<string> recordFiles, uint userEventId)
        {
            try
            {
                // An empty list is rejected here rather than in the worker. The ArgumentException
                // is caught below and rethrown as a DeviceClientException with the access-failed
                // code.
                if (recordFiles == null || recordFiles.Count <= 0)
                    throw new ArgumentException("BeginReadRecordData recordFiles cannot be null!");

                var fileNameToError = new Dictionary<string, DeviceClientException>();

                // The dictionary removes duplicate names while keeping one entry per file; for
                // example ["a", "b", "a"] yields two entries, so two events are raised. Every
                // value starts as null, meaning no error is known yet for that file.
                foreach (string fileName in recordFiles)
                {
                    if (!fileNameToError.ContainsKey(fileName))
                        fileNameToError.Add(fileName, null);
                }
                // Reset before starting so that a cancel from an earlier read-out does not stop
                // this one immediately. This overload reads files through StorageInterpreter and
                // does not check IsConnected, IsInitialized or whether a record-data subscriber
                // exists.
                abortReadOut = false;

                OnExecuteReadRecordDataDelegate del = new OnExecuteReadRecordDataDelegate(DoParseMassStorageRecordData);
                // The worker runs with isOnline false and an empty last-block key. The delegate
                // itself is passed as the async state so that ReadRecordDataCallbackMethod can
                // call EndInvoke on it. The synchronized lock is released when this method
                // returns, not when the worker finishes.
                del.BeginInvoke(recordBegin, recordEnd, fileNameToError, string.Empty, userEventId, false,
                    new AsyncCallback(ReadRecordDataCallbackMethod), del);
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("DevicerClientBase.BeginReadRecordData. DeviceClientException: " + ex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("DevicerClientBase.BeginReadRecordData. Exception: " + ex.Message);
                // Any non-client exception is logged with its message only and rethrown as a
                // DeviceClientException carrying that message.
                throw new DeviceClientException(DeviceAccessCodes.JalvirioAccessFailes, DeviceAccessCatgories.Drivers, ex.Message);
            }
        }

        /// <summary>
        /// Starts the asynchronous reading of the configuration from the device.
        /// If the event OnReadConfiguration is fired the read-out data are included in the data part of the event arguments.
        /// OnReadConfiguration(IDeviceConfiguration data).
        /// To abort the read-out, use CancelReadConfiguration.
        /// </summary>
         [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void BeginReadConfiguration(DeviceClientIds clientId, uint userEventId)
        {
            try
            {
                // The three checks run in order: connection, then Info, then subscriber. The first
                // one that fails decides the error message.
                if (IsConnected != true)
                    throw new DeviceCommunicationException(DeviceAccessCodes.JalvirioAccessFailes, DeviceAccessCatgories.Drivers, "DeviceClientBase.BeginReadConfiguration Error. Device is not connected.");

                if(IsInitialized != true)
                    throw new DeviceCommunicationException(DeviceAccessCodes.JalvirioAccessFailes, DeviceAccessCatgories.Drivers, "DeviceClientBase.BeginReadConfiguration Error. Device is not initialized.");

                // Results are delivered only through OnReadConfiguration, because the callback
                // discards the worker's return value, so a read without a listener is refused.
                if (CanFireOnReadConfigurationEvent != true)
                    throw new ArgumentException("You must set the DeviceClienBase.OnReadConfigurationEvent event listener before.");
                
                // Clears any earlier cancellation before the new worker starts.
                abortReadOut = false;

                OnExecuteReadConfigurationDelegate del = new OnExecuteReadConfigurationDelegate(DoReadDeviceConfiguration);
                // DoReadDeviceConfiguration runs asynchronously. Its exceptions, including
                // NotImplementedException from the base version, end up in
                // ReadConfigurationCallbackMethod and are swallowed there, so a derived
                // implementation must report errors through the event.
                del.BeginInvoke(clientId, userEventId, new AsyncCallback(ReadConfigurationCallbackMethod), del);
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("DeviceClientBase.BeginReadConfiguration DeviceClientException: " + ex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("DeviceClientBase.BeginReadConfiguration Exception. Message: " + ex.Message);
                // Failures before the worker starts, including the precondition checks unless
                // their exception is already a DeviceClientException, reach the caller with the
                // begin-read error code.
                throw new DeviceClientException(DeviceAccessCodes.JalvirioConfigurationBeginReadError, DeviceAccessCatgories.Drivers, ex.Message);
            }
        }

        /// <summary>
        /// Starts the asynchronous reading of the configuration from the device.
        /// If the event OnReadConfiguration is fired the read-out data are included in the data part of the event arguments.
        /// OnReadConfiguration(IDeviceConfiguration data).
        /// To abort the read-out, use CancelReadConfiguration.
        /// </summary>
         [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void BeginReadConfiguration(uint userEventId)
        {
            try
            {
                // Same preconditions and order as the clientId overload. Only the worker delegate
                // and its callback differ.
                if (IsConnected != true)
                    throw new DeviceCommunicationException(DeviceAccessCodes.JalvirioAccessFailes, DeviceAccessCatgories.Drivers, "DeviceClientBase.BeginReadConfiguration Error. Device is not connected.");

                if (IsInitialized != true)
                    throw new DeviceCommunicationException(DeviceAccessCodes.JalvirioAccessFailes, DeviceAccessCatgories.Drivers, "DeviceClientBase.BeginReadConfiguration Error. Device is not initialized.");

                if (CanFireOnReadConfigurationEvent != true)
                    throw new ArgumentException("You must set the DeviceClienBase.OnReadConfigurationEvent event listener before.");

                // Clears any earlier cancellation before the new worker starts.
                abortReadOut = false;

                OnExecuteReadConfigurationDelegate2 del = new OnExecuteReadConfigurationDelegate2(DoReadDeviceConfiguration);
                // Uses the single-argument DoReadDeviceConfiguration and its own callback, whose
                // cast must match OnExecuteReadConfigurationDelegate2.
                del.BeginInvoke(userEventId, new AsyncCallback(ReadConfiguration2CallbackMethod), del);
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("DeviceClientBase.BeginReadConfiguration DeviceClientException: " + ex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("DeviceClientBase.BeginReadConfiguration Exception. Message: " + ex.Message);
                throw new DeviceClientException(DeviceAccessCodes.JalvirioConfigurationBeginReadError, DeviceAccessCatgories.Drivers, ex.Message);
            }
        }

        /// <summary>
        /// Starts the asynchronous reading of the record data from the device.
        /// If the event OnRecordDataChanged is fired the read-out data are included in the data part of the event arguments.
        /// OnRecordDataChanged(RecorderData data).
        /// To abort the read-out, use CancelReadRecordData.
        /// </summary>
         [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void BeginReadRecordData(DeviceClientIds clientId, uint userEventId)
        {
            try
            {
                // Same connection, Info and subscriber checks as the configuration reads, but the
                // subscriber required is the one for OnRecordDataChanged.
                if(IsConnected != true)
                    throw new DeviceCommunicationException(DeviceAccessCodes.JalvirioAccessFailes, DeviceAccessCatgories.Drivers, "DeviceClientBase.BeginReadRecordData Error. Device is not connected.");

                if(IsInitialized != true)
                    throw new DeviceCommunicationException(DeviceAccessCodes.JalvirioAccessFailes, DeviceAccessCatgories.Drivers, "DeviceClientBase.BeginReadRecordData Error. Device is not initialized.");

                if (CanFireOnRecordDataChangedEvents != true)
                    throw new ArgumentException("You must set the DeviceClienBase.BeginReadRecordData event listener before.");

                // Clears any earlier cancellation before the new worker starts.
                abortReadOut = false;

                // DoReadDeviceRecordData returns nothing, so everything it reads must be delivered
                // by raising OnRecordDataChanged from the worker thread.
                OnExecuteReadOnlineRecordDataDelegate del = new OnExecuteReadOnlineRecordDataDelegate(DoReadDeviceRecordData);
                del.BeginInvoke(clientId, userEventId, new AsyncCallback(ReadOnlineRecordDataCallbackMethod), del);
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("DeviceClientBase.BeginReadRecordData DeviceClientException: " + ex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("DeviceClientBase.BeginReadRecordData Exception: " + ex.Message);
                // Pre-start failures in the record-data overloads are reported with the same
                // begin-read error code as configuration reads.
                throw new DeviceClientException(DeviceAccessCodes.JalvirioConfigurationBeginReadError, DeviceAccessCatgories.Drivers, ex.Message);
            }
        }

        /// <summary>
        /// Starts the asynchronous reading of the record data from the device, beginning after the given data block.
        /// If the event OnRecordDataChanged is fired the read-out data are included in the data part of the event arguments.
        /// To abort the read-out, use CancelReadRecordData.
        /// </summary>
        /// <param name="lastDataBlockKey">The key of the last data block already read.</param>
        /// <param name="userEventId">The user event id.</param>
         [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void BeginReadRecordData(string lastDataBlockKey, uint userEventId)
        {
            try
            {
                if (IsConnected != true)
                    throw new DeviceCommunicationException(DeviceAccessCodes.JalvirioAccessFailes, DeviceAccessCatgories.Drivers, "DeviceClientBase.BeginReadRecordData Error. Device is not connected.");

                if (IsInitialized != true)
                    throw new DeviceCommunicationException(DeviceAccessCodes.JalvirioAccessFailes, DeviceAccessCatgories.Drivers, "DeviceClientBase.BeginReadRecordData Error. Device is not initialized.");

                // Identical preconditions to the clientId overload. This one resumes after
                // lastDataBlockKey through DoReadDeviceRecordDataByBlockNr.
                if (CanFireOnRecordDataChangedEvents != true)
                    throw new ArgumentException("You must set the DeviceClienBase.BeginReadRecordData by blockNr event listener before.");

                // Clears any earlier cancellation before the new worker starts.
                abortReadOut = false;

                OnExecuteReadOnlineRecordDataDelegate2 del = new OnExecuteReadOnlineRecordDataDelegate2(DoReadDeviceRecordDataByBlockNr);
                // The key is passed through unchanged. Interpreting it is left entirely to the
                // derived worker.
                del.BeginInvoke(lastDataBlockKey, userEventId, new AsyncCallback(ReadOnlineRecordData2CallbackMethod), del);
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("DeviceClientBase.BeginReadRecordData by blockNr DeviceClientException: " + ex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("DeviceClientBase.BeginReadRecordData by blockNr Exception: " + ex.Message);
                throw new DeviceClientException(DeviceAccessCodes.JalvirioConfigurationBeginReadError, DeviceAccessCatgories.Drivers, ex.Message);
            }
        }

        /// <summary>
        /// Opens a connection to the device.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void OpenConnection()
        {
            try
            {
                // The finally block below still runs after this early return, so a connection that
                // is open but has no Info is closed there.
                if (IsConnected == true)
                {
                    Logger.Info("DeviceClientBase.OpenConnection. Connection is already open.");
                    return;
                }

                // Connect returning false becomes a DeviceCommunicationException, which the second
                // catch below turns into a DeviceClientException.
                if (this.Communication.Connect() != true)
                {
                    Logger.Error("DeviceClientBase.OpenConnection. Can't connect please check the general interface settings.");
                    throw new DeviceCommunicationException(DeviceAccessCodes.JalvirioCommunicationOpenError, DeviceAccessCatgories.Drivers, "DeviceClientBase.OpenConnection Error. Can't connect.");
                }

                // Info is assigned only after a successful Connect and Initialize. If Initialize
                // throws, Info stays null and the finally block tears the connection down.
                Info = Initialize();
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("DeviceClientBase.OpenConnection Key. DeviceClientException: " + ex.Message);
                throw;
            }
            catch (DeviceCommunicationException ex)
            {
                Logger.Error("DeviceClientBase.OpenConnection Key. DeviceCommunicationException: " + ex.InternalMessage);
                // Communication failures are converted so that callers only ever see
                // DeviceClientException from this method.
                throw new DeviceClientException(ex);
            }
            catch (Exception ex)
            {
                Logger.Error("DeviceClientBase.OpenConnection Key. Exception: " + ex.Message);
                throw new DeviceClientException(DeviceAccessCodes.JalvirioCommunicationOpenError, DeviceAccessCatgories.Drivers, ex.Message);
            }
            finally
            {
                // release all communication reference when device initialize was not ok.
                if (Info == null)
                {
                    Logger.Error("DeviceClientBase.OpenConnection can't open the connection. Try to release all references.");
                    // Runs on success, on failure and on the early return. Whenever Info is still
                    // null, the connection is released so that no half-open state is left behind.
                    CloseConnection();
                }
            }
        }

        /// <summary>
        /// Closes the connection to the device.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void CloseConnection()
        {
            try
            {
                // Not connected also covers a null communication. Info is still cleared by the
                // finally block.
                if (IsConnected != true)
                {
                    Logger.Info("DeviceClientBase.CloseConnection connection is already closed.");
                    return;
                }

                // A failed Disconnect is raised as a communication error and converted below. In
                // that case the communication is not disposed.
                if (this.Communication.Disconnect() != true)
                {
                    Logger.Error("DeviceClientBase.CloseConnection. Can't close connection.");
                    throw new DeviceCommunicationException(DeviceAccessCodes.JalvirioCommunicationCloseError, DeviceAccessCatgories.Drivers, "DeviceClientBase.CloseConnection. Can't close connection. ");
                }
                // The object stays in the communication field after disposal. Only the
                // Communication setter or Dispose(true) replaces or clears it.
                this.Communication.Dispose();
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("RecorderClientBase.CloseConnection Key. DeviceClientException: " + ex);
                throw;
            }
            catch (DeviceCommunicationException ex)
            {
                Logger.Error("RecorderClientBase.CloseConnection Key. DeviceCommunicationException: " + ex);
                throw new DeviceClientException(ex);
            }
            catch (Exception ex)
            {
                Logger.Error("RecorderClientBase.CloseConnection Key. Exception: " + ex.Message);
                throw new DeviceClientException(DeviceAccessCodes.JalvirioCommunicationCloseError, DeviceAccessCatgories.Drivers, ex.Message);
            }
            finally
            {
                // Always runs, so IsInitialized becomes false after any close attempt, successful
                // or not, and the Begin methods refuse to start until OpenConnection runs again.
                Info = null;
            }
        }

        /// <summary>
        /// Initializes this object on open connection.
        /// </summary>
        /// <returns></returns>
        public abstract IDeviceInfo Initialize();

        /// <summary>
        /// Reads the current date time.
        /// </summary>
        /// <returns></returns>
        public abstract DateTime ReadDateTime();

        /// <summary>
        /// Synchronizes the PC datetime.
        /// </summary>
        public abstract void SynchronizeDateTime();

        /// <summary>
        /// Reads the device configuration.
        /// </summary>
        /// <exception cref="DeviceClientException">Is thrown by Devices.DeviceClientException if some error occurs.</exception>
        /// <returns>Device configuration</returns>
        protected virtual IDeviceConfiguration DoReadDeviceConfiguration(DeviceClientIds clientId, uint userEventId)
        {
            // Derived classes that support configuration read-out override this. When it is not
            // overridden, the exception is swallowed by the async callback and no event is raised.
            throw new NotImplementedException("DeviceClientBase.DoReadDeviceConfiguration");
        }

        protected virtual IDeviceConfiguration DoReadDeviceConfiguration(uint userEventId)
        {
            // Counterpart for the overload without clientId, used by BeginReadConfiguration(uint).
            throw new NotImplementedException("DeviceClientBase.DoReadDeviceConfiguration");
        }

        /// <summary>
        /// Reads the record data from the device.
        /// </summary>
        protected virtual void DoReadDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            // Called on the worker thread by BeginReadRecordData(clientId, userEventId). Overrides
            // must raise OnRecordDataChanged themselves.
            throw new NotImplementedException("DeviceClientBase.DoReadDeviceRecordData");
        }

        protected virtual void DoReadDeviceRecordDataByBlockNr(string lastDataBlockKey, uint userEventId)
        {
            // Called on the worker thread by the lastDataBlockKey overload of BeginReadRecordData.
            throw new NotImplementedException("DeviceClientBase.DoReadDeviceRecordDataByBlockNr");
        }

        /// <summary>
        /// Reads the device record data.
        /// </summary>
        protected virtual void DoParseMassStorageRecordData(DateTime recordBegin, DateTime recordEnd, Dictionary<string, DeviceClientException> recordFiles, string lastDataBlockKey, uint userEventId, bool isOnline)
        {
           // Forwards with isOnlineConnectionBroken false, so errors keep their own codes instead
           // of being reported as a partial read.
           DoParseMassStorageRecordData(recordBegin, recordEnd, recordFiles, lastDataBlockKey, userEventId, isOnline, false);
        }

        protected virtual void DoParseMassStorageRecordData(DateTime recordBegin, DateTime recordEnd, Dictionary<string, DeviceClientException> recordFiles, string lastDataBlockKey, uint userEventId, bool isOnline, bool isOnlineConnectionBroken)
        {
            // With no files a single event is still raised, with count 0 and the no-data code, so
            // listeners always get a completion.
            if (recordFiles == null || recordFiles.Count <= 0)
            {
                FireOnRecordDataChanged(GetRecordEventArgument(0, userEventId, lastDataBlockKey,
                                                         DeviceAccessCodes.JalvirioRecordDataNoDataAvailable));
                return;
            }

            // Number of events, rounded up: recordCount = ceil(files / FileReadCount). With
            // FileReadCount 1 and 5 files, 5 % 1 == 0, so the count is 5 / 1 = 5.
            uint recordCount = (uint)((recordFiles.Count % FileReadCount == 0)
                                    ? recordFiles.Count / FileReadCount
                                    : recordFiles.Count / FileReadCount + 1);
            // procent is the 1-based index of the current file and becomes EventIndex. It starts
            // at FileReadCount and is incremented in the finally block after every file.
            uint procent = FileReadCount;

            // Holds the args being filled for the current group of files. It is set back to null
            // after each firing, so the next file starts fresh.
            var currentResult = default(DeviceRecordDataEventArgs);

            foreach (var entry in recordFiles)
            {
                try
                {
                    // Creates a new args object for the first file of each group; within a group
                    // the same one is reused.
                    currentResult = currentResult ?? GetRecordEventArgument(recordCount, userEventId, lastDataBlockKey);
                    // The dictionary value is an error already known for this file. The first
                    // non-OK key and the first non-empty message win, so a later file in the same
                    // group cannot overwrite an earlier error.
                    currentResult.ErrorKey = GetFirstErrorKey(currentResult.ErrorKey, entry.Value);
                    currentResult.ErrorMessage = GetFirstErrorMessage(currentResult.ErrorMessage, entry.Value);

                    // With one file per event, EventIndex runs 1, 2, 3 against EventCount 3 for
                    // three files, which lets listeners track progress.
                    currentResult.EventIndex = procent;

                    ((MassStorageDeviceRecordData)currentResult.Result).Files.Add(entry.Key);

                    DeviceRecordData.MassStorageQuality recordDataQualityBits;

                    // Both bounds equal to MaxValue means that no time filter was given; otherwise
                    // only data between recordBegin and recordEnd is parsed. Parsing appends into
                    // the same result object that the event carries.
                    if (recordBegin.Equals(DateTime.MaxValue) && recordEnd.Equals(DateTime.MaxValue))
                    {
                        recordDataQualityBits = StorageInterpreter.ParseRecordData(entry.Key, (MassStorageDeviceRecordData)currentResult.Result);
                    }
                    else
                    {
                        recordDataQualityBits = StorageInterpreter.ParseRecordData(entry.Key, recordBegin, recordEnd, (MassStorageDeviceRecordData)currentResult.Result);
                    }

                    // Only a non-Ok quality is translated into an error code. Because that mapping
                    // writes only while ErrorKey is still OK, an error already taken from the
                    // dictionary is kept.
                    if (recordDataQualityBits != DeviceRecordData.MassStorageQuality.Ok)
                    {
                        SetEvtArgsError(currentResult, recordDataQualityBits, isOnline, isOnlineConnectionBroken);
                    }

                    // The returned key is written to the result and also carried forward in the
                    // local variable, so the next file and any fallback args start from it. The
                    // base GetLastDataBlockKey always returns an empty string.
                    currentResult.Result.LastDataBlockKey  = lastDataBlockKey = GetLastDataBlockKey(entry.Key, lastDataBlockKey, currentResult); 

                    // Checked after the file is fully parsed, so a cancel request never interrupts
                    // a file midway.
                    if (abortReadOut)
                    {
                        throw new CancelException();
                    }
                }
                catch (CancelException)
                {
                    // Only an online read-out removes its temporary download directory on cancel;
                    // offline file lists are left untouched.
                    if (isOnline)
                        DeleteReadOutFiles();
                    
                    // Fallback for the case where no args exist yet: count 1 and user event id 1.
                    currentResult = currentResult ?? GetRecordEventArgument(1, 1, lastDataBlockKey);
                    // Setting the index equal to the count marks the event as the last one. The
                    // break leaves the loop, but the finally block still runs and fires this
                    // cancelled result.
                    currentResult.EventIndex = currentResult.EventCount;
                    currentResult.ErrorKey = DeviceAccessCodes.Cancel;
                    break;
                }
                catch (DeviceClientException ex)
                {
                    // if current result is null create new one for error handling.
                    currentResult = currentResult ?? GetRecordEventArgument(recordCount, procent, lastDataBlockKey);

                    // A client exception marks the current args with its code and message, or with
                    // the partial-read code when an online connection broke. The loop then
                    // continues with the next file.
                    SetEvtArgsError(currentResult, ex, isOnline, isOnlineConnectionBroken);
                }
                catch (Exception ex)
                {
                    Logger.Error("DeviceClientBase.DoParseMassStorageRecordData Exception. Message: " + ex.Message);

                    // Set read out finish and abort cancel communication.
                    currentResult = currentResult ?? GetRecordEventArgument(recordCount, procent, lastDataBlockKey);
                    // An unexpected exception marks the event as final by setting the index to the
                    // count, then records the error.
                    currentResult.EventIndex = currentResult.EventCount;

                    SetEvtArgsError(currentResult, ex, isOnline, isOnlineConnectionBroken);
                }
                finally
                {
                    // With FileReadCount 1 the middle test is always true, so every file fires. An
                    // abort also forces firing, and the last file fires because procent reaches
                    // the file count.
                    if (abortReadOut || procent % FileReadCount == 0 || procent >= (uint)recordFiles.Count)
                    {
                        FireOnRecordDataChanged(currentResult);
                        currentResult = null;
                    }

                    // Incremented in finally, so the index advances even for files that threw.
                    procent++;
                }
            }
        }

        /// <summary>
        /// Base version reports no problems; derived classes can override it.
        /// </summary>
        protected virtual bool ExistsConfig2EventProblems()
        {
            return false;
        }

        /// <summary>
        /// overlappedConfigEventList is only filled when overlapped config 2 events exist on months changes
        /// </summary>
        protected Dictionary<string, List<IDeviceMessage>> overlappedConfigEventList = new Dictionary<string, List<IDeviceMessage>>();

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void RepairConfig2EventMapping(MassStorageDeviceRecordData result)
        {
            // Keys have one-second resolution, so messages whose timestamps format to the same
            // string share one list.
            string format = "yyyy-MM-dd hh:mm:ss";

            foreach(var dataBlock in result.DataBlock)
            {
                // Walks backwards so that RemoveAt does not shift the messages that have not been
                // visited yet.
                for (int i = dataBlock.Messages.Count - 1; i >= 0; i--)
                {
                    var timeStamp = dataBlock.Messages[i].TimeStamp;

                    // A message stamped after its block's End is moved out of the block and parked
                    // by timestamp. For example, a 10:05 message in a block ending at 10:00 is
                    // parked.
                    if (timeStamp.CompareTo(dataBlock.End) > 0)
                    {
                        // if list with the same timestamp as the config2 exists add the message to the list if not create new list.
                        List<IDeviceMessage> list = null;
                        if (overlappedConfigEventList.ContainsKey(dataBlock.Messages[i].TimeStamp.ToString(format)))
                        {
                            list = overlappedConfigEventList[dataBlock.Messages[i].TimeStamp.ToString(format)];
                        }
                        else
                        {
                            list = new List<IDeviceMessage>();
                            overlappedConfigEventList.Add(dataBlock.Messages[i].TimeStamp.ToString(format), list);
                        }

                        list.Add(dataBlock.Messages[i]);
                        // Removed only after being parked, so the message is never lost between
                        // the two lists.
                        dataBlock.Messages.RemoveAt(i);
                    }
                }

                // Keys to drop are collected and removed after the loop, because removing from a
                // Dictionary while enumerating it throws InvalidOperationException.
                List<string> removeEntries = new List<string>();
                // the datablock is added when all messages are added, then check if some messages needs to be included
                foreach (var configMsg in overlappedConfigEventList)
                {
                    // The key is turned back into a DateTime with the same format used to create
                    // it, so the round trip is exact to the second.
                    var timestp = DateTime.ParseExact(configMsg.Key, format, null);
                    // Parked messages whose time lies inside this block's range, bounds included,
                    // are put back into it. The parked 10:05 message goes into a following block
                    // running from 10:00 to 11:00, even in the same call.
                    if (timestp.CompareTo(dataBlock.Begin) >= 0 && timestp.CompareTo(dataBlock.End) <= 0)
                    {
                        // Reverse iteration allows RemoveAt, but it also appends the messages in
                        // reverse of their parked order.
                        for (int i = configMsg.Value.Count - 1; i >= 0; i--)
                        {
                            dataBlock.Messages.Add(configMsg.Value[i]);
                            configMsg.Value.RemoveAt(i);
                        }

                        // Only fully emptied lists are removed. Since the inner loop moves every
                        // message, any entry that matched is emptied.
                        if (configMsg.Value.Count <= 0)
                            removeEntries.Add(configMsg.Key);
                    }
                }

                foreach (var item in removeEntries)
                {
                    overlappedConfigEventList.Remove(item);
                }
            }
        }

        protected virtual string GetLastDataBlockKey(string fileName, string lastRecordPosition, DeviceRecordDataEventArgs recordData)
        {
            // Base version has no notion of blocks. Derived classes return a key that the parse
            // loop passes to the next file.
            return String.Empty;
        }

        protected void SetEvtArgsError(DeviceClientEventArgBase evtArgs, Exception ex)
        {
            if (evtArgs != null && ex != null)
            {
                evtArgs.ErrorMessage = ex.Message;
                // Non-client exceptions map to the generic access-failed code. Unlike the quality
                // overloads, this one overwrites any error already present.
                evtArgs.ErrorKey = (ex is DeviceClientException) ? (ex as DeviceClientException).ErrorCode : DeviceAccessCodes.JalvirioAccessFailes;                
            }
        }

        protected void SetEvtArgsError(DeviceClientEventArgBase evtArgs, Exception ex, bool isOnline, bool isOnlineConnectionBroken)
        {
            if (evtArgs != null && ex != null)
            {
                // A broken online connection takes priority over the exception: the event reports
                // a partial read instead of the exception's own code and message.
                if (isOnline)
                {
                    if (isOnlineConnectionBroken)
                    {
                        evtArgs.ErrorKey = DeviceAccessCodes.JalvirioRecordDataReadingPartionallyCompleted;
                        evtArgs.ErrorMessage = DeviceRecordData.QualityToString(DeviceRecordData.MassStorageQuality.MassStorageReadPartially);
                        return;
                    }
                }

                // Otherwise the exception message and code are used, as in the two-argument
                // overload.
                evtArgs.ErrorMessage = ex.Message;
                evtArgs.ErrorKey = (ex is DeviceClientException) ? (ex as DeviceClientException).ErrorCode : DeviceAccessCodes.JalvirioAccessFailes;
            }
        }

        protected void SetEvtArgsError(DeviceClientEventArgBase evtArgs, DeviceAccessCodes rtnCode, string message)
        {
            if (evtArgs != null)
            {
                // Writes the given code and message unconditionally, even over an existing error.
                evtArgs.ErrorKey = rtnCode;
                evtArgs.ErrorMessage = message;
            }
        }

        protected void SetEvtArgsError(DeviceClientEventArgBase evtArgs, DeviceRecordData.MassStorageQuality quality)
        {
            // Offline defaults with no extra message.
            SetEvtArgsError(evtArgs, quality, String.Empty, false, false);
        }

        protected void SetEvtArgsError(DeviceClientEventArgBase evtArgs, DeviceRecordData.MassStorageQuality quality, bool isOnline, bool isOnlineConnectionBroken)
        {
            // Forwards with an empty extra message.
            SetEvtArgsError(evtArgs, quality, String.Empty, isOnline, isOnlineConnectionBroken);
        }

        protected void SetEvtArgsError(DeviceClientEventArgBase evtArgs, DeviceRecordData.MassStorageQuality quality, String message, bool isOnline, bool isOnlineConnectionBroken) 
        {
            // Only the first error is recorded: when ErrorKey is already non-OK, the call changes
            // nothing. A null evtArgs is ignored.
            if (evtArgs != null && evtArgs.ErrorKey == DeviceAccessCodes.OK)
            {
                switch (quality)
                {
                    case DeviceRecordData.MassStorageQuality.Ok:
                        {
                            evtArgs.ErrorKey = DeviceAccessCodes.OK;
                            break;
                        }
                    case DeviceRecordData.MassStorageQuality.MassStorageNotKnown:
                        {
                            evtArgs.ErrorKey = DeviceAccessCodes.JalvirioRecordDataNoDataAvailable;
                            break;
                        }
                    case DeviceRecordData.MassStorageQuality.MassStorageNotReceived:
                        {
                            evtArgs.ErrorKey = DeviceAccessCodes.JalvirioConfigurationBeginReadError;
                            break;
                        }
                    case DeviceRecordData.MassStorageQuality.MassStorageNotFound:
                        {
                            evtArgs.ErrorKey = DeviceAccessCodes.JalvirioRecordDataFileNotFoundOnDevice;
                            break;
                        }
                    case DeviceRecordData.MassStorageQuality.MassStorageDamaged:
                        {
                            evtArgs.ErrorKey = DeviceAccessCodes.JalvirioRecordDataFileDamaged;
                            break;
                        }
                    case DeviceRecordData.MassStorageQuality.Cancel:
                        {
                            evtArgs.ErrorKey = DeviceAccessCodes.Cancel;
                            break;
                        }
                    case DeviceRecordData.MassStorageQuality.NoMassStorageWithinTimeSpan:
                        {
                            evtArgs.ErrorKey = DeviceAccessCodes.JalvirioRecordDataNoDataAvailableWithinTimeSpan;
                            break;
                        }
                    case DeviceRecordData.MassStorageQuality.MassStorageEmpty:
                        {
                            evtArgs.ErrorKey = DeviceAccessCodes.JalvirioRecordDataFileEmpty;
                            break;
                        }
                    case DeviceRecordData.MassStorageQuality.MassStorageReadPartially:
                        {
                            evtArgs.ErrorKey = DeviceAccessCodes.JalvirioRecordDataReadingPartionallyCompleted;
                            break;
                        }
                    default:
                        {
                            // A quality value not listed above throws. Inside the parse loop this
                            // is caught by the generic catch and reported as an access failure.
                            throw new ArgumentOutOfRangeException("quality");
                        }
                }

                // The message text comes from the quality itself, for example
                // QualityToString(MassStorageDamaged) alongside the file-damaged code.
                evtArgs.ErrorMessage = DeviceRecordData.QualityToString(quality);

                // As in the exception overload, a broken online connection replaces the mapped
                // code and message with the partial-read ones.
                if (isOnline)
                {
                    if (isOnlineConnectionBroken)
                    {
                        evtArgs.ErrorKey = DeviceAccessCodes.JalvirioRecordDataReadingPartionallyCompleted;
                        evtArgs.ErrorMessage = DeviceRecordData.QualityToString(DeviceRecordData.MassStorageQuality.MassStorageReadPartially);
                    }
                }
                // A non-empty extra message is appended after a ". " separator. For example,
                // Damaged with message "x" ends as the damaged text followed by ". x"; null or
                // empty adds nothing.
                evtArgs.ErrorMessage += (message == null || message.Equals(String.Empty)) ? "" : ". " + message;
            }
        }

        protected void SetEvtArgsError(DeviceClientEventArgBase evtArgs, DeviceRecordData.MassStorageQuality quality, string message)
        {
            // Offline variant that still appends the given message.
            SetEvtArgsError(evtArgs, quality, message, false, false);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // logger is shown as null until the Logger property has been read once.
            return string.Format("Key: {0}, Communication: {1}, DeviceInfoBase: {2}, Logger: {3}, Name: {4}, DeviceSubKey: {5}",
                id, communication, Info, logger, Name, DeviceSubKey);
        }

        /// <summary>
        /// Disposes the resources.
        /// </summary>
        public void Dispose()
        {
            // Routes to Dispose(true), which also disposes the communication. GC.SuppressFinalize
            // is not called, so the finalizer later reaches Dispose(false) and returns at the
            // isDisposed guard.
            Dispose(true);
        }

        /// <summary>
        /// Gets the temporary save path.
        /// </summary>
        protected virtual string GetTempSavePath()
        {
            // Side effect: records the base temporary directory in CurrentWorkingDirectory, which
            // DeleteReadOutFiles removes on an online cancel. The returned path is a plain string
            // concatenation with no separator added.
            CurrentWorkingDirectory = MassStorageTempLocation.DeviceMassStorageTempPath;
            return CurrentWorkingDirectory + MassStorageTempLocation.RelativeTransactionPath;
        }

        /// <summary>
        /// Empty until GetTempSavePath runs. DeleteReadOutFiles does nothing while it is null or
        /// empty.
        /// </summary>
        protected string CurrentWorkingDirectory { get; set; }

        /// <summary>
        /// Disposes the resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second call, for example the finalizer after an explicit Dispose, a
            // no-op. The method is synchronized, so two threads cannot both pass the check.
            if (isDisposed == true)
                return;
            isDisposed = true;

            try
            {
                // Removes subscribers first so that a worker still running cannot deliver events
                // to listeners after disposal.
                EventHelper.RemoveAllEventHandlers(this);
                Info = null;

                // Setting the shared abort flag makes a running parse loop stop after its current
                // file.
                abortReadOut = true;

                // From the finalizer, disposing is false and the communication object is left
                // alone.
                if (disposing)
                {
                    if (communication != null)
                        communication.Dispose();

                    communication = null;
                }
                // Forces a full collection on every dispose. Any failure in this block is
                // swallowed.
                GC.Collect();
            }
            catch (Exception)
            {
                // dispose failure can't be fixed anyway.
            }
        }

        /// <summary>
        /// Provides a finalizer and calls the Dispose method in order to clean up unmanaged resources used by devices.
        /// </summary>
         ~DeviceClientBase()
        {
            // Passes false so that only this object's own state is reset and the communication is
            // not touched.
            Dispose(false);
        }

        /// <summary>
        /// Returns the existing message when one is set. Otherwise it uses the file's known error
        /// message, or the standard OK message when there is none, so the message is never left
        /// null.
        /// </summary>
        private string GetFirstErrorMessage(string lastErrorMessage, DeviceClientException currentError)
        { 
            // select the first error message which causes an error.
            if (!String.IsNullOrEmpty(lastErrorMessage))
                return lastErrorMessage;
            
            return (currentError != null) ? currentError.Message : DeviceAccessErrorHelper.GetMessage(DeviceAccessCodes.OK);
        }

        /// <summary>
        /// Keeps the first non-OK key. Otherwise it takes the file's known error code, or OK.
        /// </summary>
        private DeviceAccessCodes GetFirstErrorKey(DeviceAccessCodes lastErrorKey, DeviceClientException currentError)
        { 
            if (lastErrorKey != DeviceAccessCodes.OK)
                return lastErrorKey;

            return (currentError != null) ? currentError.ErrorCode : DeviceAccessCodes.OK;
        }

        /// <summary>
        /// Every record event starts with an empty file list, a fixed early Begin and End, and
        /// ClientId set to this client's Id, so the parse loop can append files to Result.Files
        /// right away.
        /// </summary>
        private DeviceRecordDataEventArgs GetRecordEventArgument(uint evtCount, uint userEventId, string lastDataBlockKey, DeviceAccessCodes accessCode, string errorMessage)
        {
            return new DeviceRecordDataEventArgs(userEventId)
            {
                Result = new MassStorageDeviceRecordData() { Files = new List<string>(), Begin = new DateTime(1800, 1, 1), End = new DateTime(1800,1,1), LastDataBlockKey = lastDataBlockKey, ClientId = Id },
                ErrorKey = accessCode,
                ErrorMessage = errorMessage,
                EventCount = evtCount,
                EventIndex = 0
            };
        }

        private DeviceRecordDataEventArgs GetRecordEventArgument(uint evtCount, uint userEventId,string lastDataBlockKey, DeviceAccessCodes accessCode)
        {
            // Looks up the standard message for the given code, as used for the empty-file-list
            // event.
            return GetRecordEventArgument(evtCount, userEventId, lastDataBlockKey, accessCode, DeviceAccessErrorHelper.GetMessage(accessCode));
        }

        private DeviceRecordDataEventArgs GetRecordEventArgument(uint evtCount, uint userEventId, string lastDataBlockKey)
        {
            // Success args with a null message. GetFirstErrorMessage fills the message on the
            // first file.
            return GetRecordEventArgument(evtCount, userEventId, lastDataBlockKey, DeviceAccessCodes.OK, null);
        }

        /// <summary>
        /// Deletes the temporary read-out directory recursively. A missing path or any IO error is
        /// ignored, so a cancel always completes.
        /// </summary>
        private void DeleteReadOutFiles()
        {
            try
            {
                if (string.IsNullOrEmpty(CurrentWorkingDirectory))
                    return;

                Directory.Delete(CurrentWorkingDirectory, true);
            }
            catch (Exception)
            {
                //ignore all errors here!?
            }
        }

        /// <summary>
        /// Gets the serial default port.
        /// </summary>
        public virtual SerialPort SerialDefaultPort
        {
            // Base clients have no default serial port; derived classes that use serial
            // communication override it.
            get { return null; }
        }

        public virtual ProtocolTypes SerialAutoProtocol
        {
            // The base value is -1 cast to ProtocolTypes; derived classes override it.
            get { return (ProtocolTypes)(-1); }
        }

        /// <summary>
        /// Executes the specified cmd.
        /// </summary>
        protected virtual DeviceCmdValue Execute<T>()
        {
            // T must implement IDeviceCmd and have a public constructor that takes the
            // communication; otherwise Activator or the cast throws. The command runs
            // synchronously on the current Communication.
            return ((IDeviceCmd)Activator.CreateInstance(typeof(T), Communication)).Execute();
        }

        /// <summary>
        /// Handler for read record data callback
        /// </summary>
        /// <param name="ar"></param>
        private void ReadRecordDataCallbackMethod(IAsyncResult ar)
        {
            try
            {
                // The async state is the delegate passed to BeginInvoke; the cast must match
                // OnExecuteReadRecordDataDelegate.
                OnExecuteReadRecordDataDelegate del = (OnExecuteReadRecordDataDelegate)ar.AsyncState;
                // EndInvoke completes the asynchronous call and rethrows any exception from the
                // worker, which the catch below discards.
                del.EndInvoke(ar);
            }
            catch (Exception)
            {
                // avoid unhandled exceptions in asynchronous call back after call of the dispose method.
            }
        }

        /// <summary>
        /// Handler for read configuration callback
        /// </summary>
        /// <param name="ar"></param>
        private void ReadConfigurationCallbackMethod(IAsyncResult ar)
        {
            try
            {
                // Cast matches the delegate passed by BeginReadConfiguration(clientId,
                // userEventId). The configuration returned by EndInvoke is discarded.
                OnExecuteReadConfigurationDelegate del = (OnExecuteReadConfigurationDelegate)ar.AsyncState;
                del.EndInvoke(ar);
            }
            catch (Exception)
            {
                // avoid unhandled exceptions in asynchronous call back after call of the dispose method.
            }
        }

        /// <summary>
        /// Handler for read configuration callback
        /// </summary>
        /// <param name="ar"></param>
        private void ReadConfiguration2CallbackMethod(IAsyncResult ar)
        {
            try
            {
                // Paired with BeginReadConfiguration(uint). The returned configuration is
                // discarded.
                OnExecuteReadConfigurationDelegate2 del = (OnExecuteReadConfigurationDelegate2)ar.AsyncState;
                del.EndInvoke(ar);
            }
            catch (Exception)
            {
                // avoid unhandled exceptions in asynchronous call back after call of the dispose method.
            }
        }

        /// <summary>
        /// Handler for read record data callback
        /// </summary>
        /// <param name="ar"></param>
        private void ReadOnlineRecordDataCallbackMethod(IAsyncResult ar)
        {
            try
            {
                // Paired with BeginReadRecordData(clientId, userEventId). Worker exceptions
                // rethrown by EndInvoke are dropped.
                OnExecuteReadOnlineRecordDataDelegate del = (OnExecuteReadOnlineRecordDataDelegate)ar.AsyncState;
                del.EndInvoke(ar);
            }
            catch (Exception)
            {
                // avoid unhandled exceptions in asynchronous call back after call of the dispose method.
            }
        }

        private void ReadOnlineRecordData2CallbackMethod(IAsyncResult ar)
        {
            try
            {
                // Paired with the lastDataBlockKey overload of BeginReadRecordData. Worker
                // exceptions rethrown by EndInvoke are dropped.
                OnExecuteReadOnlineRecordDataDelegate2 del = (OnExecuteReadOnlineRecordDataDelegate2)ar.AsyncState;
                del.EndInvoke(ar);
            }
            catch (Exception)
            {
                // avoid unhandled exceptions in asynchronous call back after call of the dispose method.
            }
        }

        /// <summary>
        /// Current device connection
        /// </summary>
        protected IDeviceCommunication communication;
        
        /// <summary>
        /// Read operation abort flag
        /// </summary>
        protected bool abortReadOut;

        /// <summary>
        /// internal logger
        /// </summary>
        private EventLogger logger;

        /// <summary>
        /// Common device id
        /// </summary>
        private readonly Guid id = Guid.NewGuid();

        /// <summary>
        /// Is Disposed flag
        /// </summary>
        private bool isDisposed;
    }
}
