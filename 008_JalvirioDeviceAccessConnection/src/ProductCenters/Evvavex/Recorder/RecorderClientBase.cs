/*
 * Shared client logic for recorder devices reached over the PCW serial, Ethernet, modem or USB
 * communications. It covers initialization through the V command, reading and setting the clock,
 * configuration readout, record data readout and reading files from the device's mass storage.
 * Most readouts follow one pattern: a first command answer, then repeated read-out commands whose
 * Data chunks are appended to a temp file until ExistMore is false. After that, MergeMassStorage
 * or MergeMassStorage2 copies in configuration block files, read from the device when missing, and
 * SplitMassStorage cuts results larger than MaxMassStorageFileSize. Public Begin methods check
 * connection and initialization, then hand the work to a background thread or a delegate's
 * BeginInvoke, so results come back through events rather than return values. The Synchronized
 * methods and the Communication setter share the monitor on this, so a running file readout holds
 * it until it ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Memory;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Shared;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.Shared.File;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder
{
    /// <summary>
    /// Derived clients must implement IsDeviceSupported, DoRestoreDeviceRecordData and
    /// DoDeleteDeviceRecordData. They may override the virtual readout steps, ReadTimeOut,
    /// SendKeepAlive and IsOnlineMassStorageReadAllowed. IOnlineMassStorageReader is served by the
    /// two BeginReadOnlineMassStorage methods.
    /// </summary>
    public abstract class RecorderClientBase : DeviceClientBase, IOnlineMassStorageReader
    {
        #region Delegates

        /// <summary>
        /// Signature matching DoRestoreDeviceRecordData, so BeginRestoreRecordData can run it with
        /// BeginInvoke. The delegate instance itself is passed as async state so the callback can
        /// call EndInvoke on it.
        /// </summary>
        private delegate void OnExecuteRestoreRecordDataDelegate(DeviceClientIds clientId, uint userEventId);
        /// <summary>
        /// Same role for DoDeleteDeviceRecordData and BeginDeleteRecordData.
        /// </summary>
        private delegate void OnExecuteDeleteRecordDataDelegate(DeviceClientIds clientId, uint userEventId);

        #endregion

        #region Constants

        /// <summary>
        /// Size limit in bytes passed to SplitMassStorage. A file is split only when its length is
        /// strictly greater, so a file of exactly 5000000 bytes stays whole.
        /// </summary>
        protected const int MaxMassStorageFileSize = 5000000;
        /// <summary>
        /// Base names of temp files, always combined with Extension. Block files also get an
        /// underscore and a configuration Id, for example FdmDataBlockValues_7.dat for Id 7.
        /// </summary>
        protected const string RecordsFileName = "FdmAllRecordValues";
        protected const string EventsFileName = "FdmAllEventValues";
        protected const string ConfigFileName = "FdmConfigFile";
        protected const string DataBlockFileName = "FdmDataBlockValues";
        protected const string EventBlockFileName = "FdmEventBlockValues";
        protected const string Extension = ".dat";

        #endregion

        #region Fields

        /// <summary>
        /// Backing field of OnDeviceFileInfosReceived, changed only through the lock-free add and
        /// remove accessors. Null means no listener, which CanFireOnRecordFileInformationRead
        /// reports.
        /// </summary>
        private EventHandler<RecorderFileInfosEventArgs> deviceFileInfosReceived;
        /// <summary>
        /// Set on the first Dispose call so that every later call, including the finalizer's,
        /// returns at once.
        /// </summary>
        private bool isDisposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Rejects any communication that IsCommunicationSupported does not accept, passing the
        /// ArgumentException through Logger.Fatal before throwing it.
        /// </summary>
        protected RecorderClientBase( IDeviceCommunication communication )
            :
                base( communication )
        {

            if ( !IsCommunicationSupported( communication ) )
            {
                throw Logger.Fatal( new ArgumentException( "Communication Type not supported!" ) );
            }

            // True skips the ReadTimeOut pause between read-out chunks in both
            // ReadOutAndSaveResult methods. Derived classes can set it false to throttle the
            // readout.
            IsMaxSpeedAllowed = true;
        }

        /// <summary>
        /// Creates a client without a communication, so no type check happens here; the
        /// Communication setter checks the type once one is assigned.
        /// </summary>
        protected RecorderClientBase( string name )
            :
                base( name )
        {
            IsMaxSpeedAllowed = true;
        }

        /// <summary>
        /// Chains to the name constructor with an empty name.
        /// </summary>
        protected RecorderClientBase()
            : this( "" )
        {
        }

        /// <summary>
        /// Finalizer path. Dispose does not use its flag beyond the isDisposed guard, so this runs
        /// the same unsubscribe and handler removal as an explicit Dispose.
        /// </summary>
        ~RecorderClientBase()
        {
            Dispose(false);
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Accepts only the four PCW communication types. Null also returns false because every is
        /// test fails on null, so a null communication is rejected by the constructor and the
        /// setter.
        /// </summary>
        private bool IsCommunicationSupported( IDeviceCommunication comm )
        {
            return (comm is PCWEthernetCommunication) ||
                   (comm is PCWSerialCommunication) ||
                   (comm is PCWModemCommunication) ||
                   (comm is PCWUSBCommunication);
        }

        /// <summary>
        /// The base interpreter cast with as, so it is null unless the base holds a
        /// RecorderStorageInterpreter. MergeMassStorage, MergeMassStorage2 and SplitMassStorage
        /// call through it and need that type.
        /// </summary>
        private RecorderStorageInterpreter MassStorageInterpreter
        {
            get
            {
                return StorageInterpreter as RecorderStorageInterpreter;
            }
        }

        /// <summary>
        /// Turns a MassStorageQuality into the DeviceClientException stored in the per-file result
        /// dictionaries. Ok also yields an exception object, with code Ok. MassStorageNotReceived
        /// is reported as GeneralCommunicationError, and an unlisted value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private DeviceClientException GetExceptionFromMassStorageQuality( MassStorageQuality quality )
        {
            switch ( quality )
            {
                case MassStorageQuality.Ok:
                    return new DeviceClientException( DeviceAccessCodes.Ok, 
                                                                            DeviceAccessCatgories.Common , 
                                                                            Resources.Strings.Ok );
                case MassStorageQuality.MassStorageNotKnown:
                    return new DeviceClientException( DeviceAccessCodes.MassStorageNotKnownError , 
                                                                            DeviceAccessCatgories.Common , 
                                                                            Resources.Strings.MassStorageNotKnownError);

                case MassStorageQuality.MassStorageNotReceived:
                    return new DeviceClientException(   DeviceAccessCodes.GeneralCommunicationError , 
                                                                            DeviceAccessCatgories.Common ,
                                                                            Resources.Strings.GeneralCommunicationError );
                case MassStorageQuality.MassStorageNotFound:
                    return new DeviceClientException( DeviceAccessCodes.MassStorageNotFoundError, 
                                                                            DeviceAccessCatgories.Common ,
                                                                            Resources.Strings.MassStorageNotFoundError );
                case MassStorageQuality.MassStorageDamaged:
                    return new DeviceClientException( DeviceAccessCodes.MassStorageDamagedError ,
                                                                            DeviceAccessCatgories.Common ,
                                                                            Resources.Strings.MassStorageDamagedError);

                case MassStorageQuality.Cancel:
                    return new DeviceClientException( DeviceAccessCodes.Cancel ,
                                                                            DeviceAccessCatgories.Common ,
                                                                            Resources.Strings.Cancel );
                default:
                    throw new ArgumentOutOfRangeException("quality");
            }
        }

        /// <summary>
        /// Reads at most the first two characters of one dotted version part as an integer. "07"
        /// gives 7, "123" gives 12, "5" gives 5, and null or empty gives 0. "5a" fails int.Parse,
        /// is logged and gives 0, so a malformed part never aborts version parsing.
        /// </summary>
        private int ParseSubVersion( string subVersion )
        {
            try
            {
                if ( string.IsNullOrEmpty( subVersion ) )
                    return 0;

                if ( subVersion.Length > 1 )
                {
                    // With two or more characters only the first two count, so any further
                    // characters are dropped.
                    return int.Parse( subVersion.Substring( 0, 2 ) );
                }


                return int.Parse( subVersion.Substring( 0, 1 ) );
            }
            catch ( Exception )
            {
                Logger.Error( "RecorderClientBase.ParseSubVersion unknown device version format." );
                return 0;
            }
        }

        #endregion

        #region Events Fire Methods

        #region CallBack Methods

        /// <summary>
        /// Completes one asynchronous handler call. Any exception a listener threw is swallowed, so
        /// one failing subscriber has no effect on the readout thread or the other subscribers.
        /// </summary>
        private void DeviceFileInfosReceivedCallbackMethod( IAsyncResult ar )
        {
            try
            {
                (ar.AsyncState as EventHandler<RecorderFileInfosEventArgs>).EndInvoke(ar);
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Calls each subscriber separately, because BeginInvoke works only on a delegate with a
        /// single target; each handler is passed as its own async state for EndInvoke. The field
        /// must be non-null, which callers check through CanFireOnRecordFileInformationRead.
        /// </summary>
        private void BeginRaiseDeviceFileInfosReceived( RecorderFileInfosEventArgs args )
        {
            foreach ( EventHandler<RecorderFileInfosEventArgs> handler in deviceFileInfosReceived.GetInvocationList() )
            {
                handler.BeginInvoke( this, args, DeviceFileInfosReceivedCallbackMethod, handler );
            }
        }

        #endregion


        /// <summary>
        /// Runs on the thread started by BeginReadOnlineMassStorageInformation and lists the files
        /// on the device's storage. It checks the file version answer, locks the file system, pages
        /// through FileNameCmd answers, unlocks in finally and raises OnDeviceFileInfosReceived
        /// with the list. Failures are also delivered through that event instead of being thrown.
        /// Being Synchronized, it holds the monitor on this for the whole listing.
        /// </summary>
        [MethodImpl( MethodImplOptions.Synchronized )]
        private void ReadOutInternalFileInfo( object userEventId )
        {
            try
            {
                // Checked again on this thread because the event is the only way it can deliver a
                // result.
                if ( !CanFireOnRecordFileInformationRead )
                {
                    throw new NotSupportedException( "RecorderClientBase.ReadOutInternalFileInfo must be initialized!" );
                }

                if ( !IsOnlineMassStorageReadAllowed )
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotSupported , 
                                                                     DeviceAccessCatgories.Command , 
                                                                     "The device does not provide file system informations.");
                }

                // The answer is tested in a fixed order: storage readiness first, then version
                // support, then general validity. A card that is not ready is therefore reported
                // as MassStorageBusyError even when other flags are also bad.
                var fileVersionCmd = (FileVersionCmdValue)Execute<FileVersionCmd>();

                if ( !fileVersionCmd.IsSDCardAvailableAndReady )
                {
                    throw new DeviceClientException( DeviceAccessCodes.MassStorageBusyError, 
                                                                     DeviceAccessCatgories.Command , 
                                                                     "RecorderClientBase.Initialize Error. FileVersion Cmd Error." );
                }

                if ( !fileVersionCmd.IsVersionValid )
                {
                    throw new DeviceClientException( DeviceAccessCodes.SDCardNotSupported ,
                                                                     DeviceAccessCatgories.Command , 
                                                                     "RecorderClientBase.Initialize Error. FileVersion Cmd Error." );
                }

                if ( !fileVersionCmd.IsValid )
                {
                    throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError, 
                                                                     DeviceAccessCatgories.Common , 
                                                                     "RecorderClientBase.Initialize Error. FileVersion Cmd Error." );
                }

                // Locks the device file system for the listing. After a successful lock, every
                // path passes through the finally below, which sends the matching unlock.
                var fileLockCmd = new FileLockCmd( Communication as PCWCommunicationBase ){ IsUnlock = false};
                var fileLockCmdValue = fileLockCmd.Execute() as FileLockCmdValue;
                if ( fileLockCmdValue == null || !fileLockCmdValue.IsValid )
                {
                    throw new DeviceClientException( DeviceAccessCodes.MassStorageLockError , 
                                                                     DeviceAccessCatgories.Common , 
                                                                     "RecorderClientBase.Initialize Error. FileLock Cmd Error." );
                }

                if ( !fileLockCmdValue.IsSDCardAvailableAndReady )
                {
                    throw new DeviceClientException( DeviceAccessCodes.MassStorageBusyError , 
                                                                     DeviceAccessCatgories.Command , 
                                                                     "RecorderClientBase.Initialize Error. FileLock Cmd Error." );
                }

                // A 100 ms pause after locking, before the first file command;
                // ReadOutInternalFileData makes the same pause after its lock.
                Thread.Sleep( 100 );

                // Result keyed by drive name. The listing fills a single entry under the empty
                // string, so a successful event carries exactly one key.
                var folderInfos = new Dictionary<string, List<RecorderFileInfo>>();

                // The same FileNameCmd instance is executed repeatedly, and each answer carries
                // one FileInfo.
                var readOutFolderStructure = new FileNameCmd( Communication as PCWCommunicationBase );
                var readOutFolderStructureValue = readOutFolderStructure.Execute() as FileNameCmdValue;
                if ( readOutFolderStructureValue == null || !readOutFolderStructureValue.IsValid )
                {
                    throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , 
                                                                     DeviceAccessCatgories.Common , 
                                                                     "RecorderClientBase.Initialize Error. FileName Cmd Error." );
                }

                // The first answer also reports card availability; a missing card becomes
                // MassStorageBusyError.
                if ( !readOutFolderStructureValue.IsSDCardAvaiable )
                {
                    throw new DeviceClientException( DeviceAccessCodes.MassStorageBusyError , 
                                                                     DeviceAccessCatgories.Common , 
                                                                     "RecorderClientBase.Initialize Error. FileName Cmd Error." );
                } 
                
                var workingDrive = String.Empty;
                try
                {
                    // The first answer's FileInfo is added without an ExistMore check, since that
                    // answer was already validated above.
                    folderInfos.Add( workingDrive, new List<RecorderFileInfo> { new RecorderFileInfo( readOutFolderStructureValue.FileInfo ) } );

                    // Paging ends on a null answer or one whose ExistMore is false, and that last
                    // answer's FileInfo is not added. An answer with ExistMore true is added even
                    // when invalid; its IsValid then ends the loop at the next check.
                    while( readOutFolderStructureValue.IsValid )
                    {
                        readOutFolderStructureValue = readOutFolderStructure.Execute() as FileNameCmdValue;
                        if ( readOutFolderStructureValue == null || !readOutFolderStructureValue.ExistMore) break;
                        folderInfos[workingDrive].Add( new RecorderFileInfo( readOutFolderStructureValue.FileInfo ) );
                    }
                }
                finally
                {
                    // The unlock runs after a successful lock even when paging threw. An unlock
                    // failure throws from here and lands in the catch blocks below.
                    var unlockCmd = new FileLockCmd( Communication as PCWCommunicationBase ) { IsUnlock = true };
                    var fileUnlockCmdValue = unlockCmd.Execute() as FileLockCmdValue;
                    if ( fileUnlockCmdValue == null || !fileUnlockCmdValue.IsValid )
                    {
                        throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , 
                                                                         DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.Initialize Error. FileUnLock Cmd Error." );
                    }

                    if ( !fileUnlockCmdValue.IsSDCardAvailableAndReady )
                    {
                        throw new DeviceClientException( DeviceAccessCodes.MassStorageBusyError , 
                                                                         DeviceAccessCatgories.Command , 
                                                                         "RecorderClientBase.Initialize Error. FileLock Cmd Error." );
                    }
                }

                // The unboxing cast works because BeginReadOnlineMassStorageInformation starts the
                // thread with a uint; any other boxed type would fail here.
                BeginRaiseDeviceFileInfosReceived( new RecorderFileInfosEventArgs( folderInfos, (uint)userEventId ) );
            }

            catch ( DeviceClientException dcex )
            {
                // Every catch reports through the same event. Non-client exceptions are wrapped in
                // a DeviceClientException, so listeners always receive that one type.
                Logger.Error( "RecorderClientBase.ReadInternalFileInfo. DeviceClientException: ", DeviceAccessCodes.GeneralCommunicationError, dcex );

                BeginRaiseDeviceFileInfosReceived( new RecorderFileInfosEventArgs( dcex, (uint)userEventId ) );
            }

            catch ( DeviceCommunicationException dcex )
            {
                Logger.Error( "RecorderClientBase.ReadInternalFileInfo. DeviceCommunicationException: ", DeviceAccessCodes.GeneralCommunicationError, dcex );

                BeginRaiseDeviceFileInfosReceived( new RecorderFileInfosEventArgs( new DeviceClientException( dcex ), (uint)userEventId) );
            }

            catch ( Exception ex )
            {
                Logger.Error("RecorderClientBase.ReadInternalFileInfo. Exception: ", DeviceAccessCodes.GeneralCommunicationError, ex );

                // Unexpected exceptions are reported as MassStorageBusyError in the MassStorage
                // category and carry only the original message.
                BeginRaiseDeviceFileInfosReceived( new RecorderFileInfosEventArgs( new DeviceClientException( DeviceAccessCodes.MassStorageBusyError , 
                                                                                                                                                                               DeviceAccessCatgories.MassStorage , 
                                                                                                                                                                               ex.Message), (uint)userEventId) );

            }
        }

        /// <summary>
        /// Runs on the thread started by BeginReadOnlineMassStorageData. It copies the selected
        /// device files into temp storage, merges and splits them like a normal record readout, and
        /// passes the results to DoParseMassStorageRecordData. Results and errors reach listeners
        /// through that parse step or FireOnRecordDataChanged, never as thrown exceptions. The
        /// argument is the three-element array built by the starter: the file dictionary, the
        /// client Id and the user event Id.
        /// </summary>
        [MethodImpl( MethodImplOptions.Synchronized )]
        private void ReadOutInternalFileData( object fileInfos )
        {
            // Rejects any argument that does not have exactly that shape and those element types.
            // No user event Id is known yet, so the only trace is a log entry and no event is
            // fired.
            if ( fileInfos == null || !(fileInfos is object[]) || (fileInfos as object[]).Length != 3 || 
                !( (fileInfos as object[])[0] is Dictionary<string, List<RecorderFileInfo>> ) ||
                !( (fileInfos as object[])[1] is DeviceClientIds) || !( (fileInfos as object[])[2] is uint) )
            {
                Logger.Error("RecorderClientBase.ReadOutInternalFileData. FileInfo object invalid. ");
                return;
            }

            var deviceClientId = (DeviceClientIds)(fileInfos as object[])[1];
            var userEventId = (uint)(fileInfos as object[])[2];

            // Prepared up front so the catch blocks can fire an error event carrying the caller's
            // userEventId.
            var deviceRecordDataEventArgs = new DeviceRecordDataEventArgs( userEventId );

            // Collects every temp directory created, so a cancel can remove them all; on success
            // they are left for the parse step.
            var tempFilePathsToDelete = new List<string>();
            
            try
            {
                if ( !IsOnlineMassStorageReadAllowed )
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotSupported, 
                                                                        DeviceAccessCatgories.Command , 
                                                                        "RecorderClientBase.ReadOutInternalFileData. The device does not provide file system informations." );
                }

                // Locks the file system before any file is opened. The finally further down
                // unlocks it even when a file step throws.
                var lockCmd = new FileLockCmd( Communication as PCWCommunicationBase ) { IsUnlock = false };
                var lockCmdValue = lockCmd.Execute() as FileLockCmdValue;
                if ( lockCmdValue == null || !lockCmdValue.IsValid )
                {
                    throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , 
                                                                        DeviceAccessCatgories.Common , 
                                                                        "RecorderClientBase.ReadOutInternalFileData Error. FileLock Cmd Error." );
                }

                if ( !lockCmdValue.IsSDCardAvailableAndReady )
                {
                    throw new DeviceClientException( DeviceAccessCodes.MassStorageBusyError , 
                                                                        DeviceAccessCatgories.Command , 
                                                                        "RecorderClientBase.ReadOutInternalFileData Error. FileLock Cmd Error." );
                }

                Thread.Sleep( 100 );

                // Collects per-file results from all files: path keys with null for success, or
                // the exception for that file.
                var exceptionDict = new Dictionary<string, DeviceClientException>();

                try
                {
                    // Drive names are ignored; the files in all lists are processed one after
                    // another in dictionary order.
                    var dictFolderInfo = (Dictionary<string, List<RecorderFileInfo>>)( fileInfos as object[] )[0];

                    foreach ( var folderInfo in dictFolderInfo )
                    {
                        foreach( RecorderFileInfo recorderFileInfo in folderInfo.Value )
                        {
                            // Opens the file by name, and the checks below map each failure flag
                            // to its own error code. The first failing file aborts the whole loop,
                            // while the unlock in the outer finally still runs.
                            var openCmd = new FileOpenCmd( Communication as PCWCommunicationBase, recorderFileInfo.FileName );
                            var openCmdValue = openCmd.Execute() as FileOpenCmdValue;

                            if ( openCmdValue == null || !openCmdValue.IsValid )
                            {
                                throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError, 
                                                                                    DeviceAccessCatgories.Common , 
                                                                                    "RecorderClientBase.ReadOutInternalFileData Error. FileOpenCmdValue Invalid." );
                            }

                            if ( openCmdValue.IsFileMissing || openCmdValue.IsInvalidFileName )
                            {
                                throw new DeviceClientException( DeviceAccessCodes.MassStorageFileNotFoundError, 
                                                                                    DeviceAccessCatgories.Common , 
                                                                                    "RecorderClientBase.ReadOutInternalFileData Error. IsFileMissing || IsInvalidFileName." );
                            }

                            if ( openCmdValue.IsSDCardNotLooked )
                            {
                                throw new DeviceClientException( DeviceAccessCodes.MassStorageLockError, 
                                                                                    DeviceAccessCatgories.Common , 
                                                                                    "RecorderClientBase.ReadOutInternalFileData Error. IsSDCardNotLooked.");
                            }

                            if ( !openCmdValue.IsSDCardAvaiable )
                            {
                                throw new DeviceClientException( DeviceAccessCodes.MassStorageBusyError, 
                                                                                    DeviceAccessCatgories.Common , 
                                                                                    "RecorderClientBase.ReadOutInternalFileData Error. !IsSDCardAvaiable." );
                            }

                            try
                            {
                                // Each opened file gets its own temp directory. It is recorded
                                // before use, so cancel cleanup includes it even if the readout
                                // stops midway.
                                var tempPath = GetTempSavePath();
                                tempFilePathsToDelete.Add( tempPath );

                                //read out all data 
                                ReadOutAndSaveResult2<FileReadCmd>( ReadOutData.FileData,
                                                                   deviceClientId,
                                                                   tempPath,
                                                                   RecordsFileName + Extension,
                                                                   recorderFileInfo.FileSize, 
                                                                   false,
                                                                   userEventId,
                                                                   recorderFileInfo.FileName );


                                //merge the needed configuration blocks into the data
                                var miniDtaExceptionDict = MergeMassStorage2( deviceClientId, 
                                                                             tempPath,
                                                                             RecordsFileName, 
                                                                             DataBlockFileName, 
                                                                             userEventId);


                                //split into chunks of at most 5 MB
                                exceptionDict.AddRange( SplitMassStorage( miniDtaExceptionDict, MaxMassStorageFileSize ) );
                            }
                            finally
                            {
                                //close file    
                                var closeCmdValue = new FileCloseCmd( Communication as PCWCommunicationBase ).Execute() as FileCloseCmdValue;
                                // The close runs for every file whose open succeeded, whether the
                                // readout, merge and split succeeded or threw.
                                if ( closeCmdValue == null || !closeCmdValue.IsValid )
                                {
                                    throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , 
                                                                                        DeviceAccessCatgories.Common , 
                                                                                        "RecorderClientBase.ReadOutInternalFileData Error. FileName Cmd Error." );
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // The unlock runs once, after all files or after the first failure.
                    var unlockCmd = new FileLockCmd( Communication as PCWCommunicationBase ) { IsUnlock = true };
                    var unlockCmdValue = unlockCmd.Execute() as FileLockCmdValue;
                    if ( unlockCmdValue == null || !unlockCmdValue.IsValid )
                    {
                        throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , 
                                                                             DeviceAccessCatgories.Common , 
                                                                             "RecorderClientBase.ReadOutInternalFileData Error. FileUnLock Cmd Error." );
                    }

                    if ( !unlockCmdValue.IsSDCardAvailableAndReady )
                    {
                        throw new DeviceClientException( DeviceAccessCodes.MassStorageBusyError , 
                                                                            DeviceAccessCatgories.Command , 
                                                                            "RecorderClientBase.Initialize Error. FileLock Cmd Error." );
                    }
                }

                // Both time bounds are DateTime.MaxValue and the string is empty; the result
                // dictionary of all files is handed over in one call.
                DoParseMassStorageRecordData( DateTime.MaxValue , DateTime.MaxValue , exceptionDict, string.Empty , userEventId, true);
                
            }
            catch ( CancelException )
            {
                // Cancellation thrown from the chunk loop removes every temp directory created so
                // far before reporting Cancel.
                foreach (var tempFilePath in tempFilePathsToDelete)
                {
                    PathHelper.Delete(tempFilePath);
                }

                SetEvtArgsError( deviceRecordDataEventArgs, DeviceAccessCodes.Cancel ,
                                 Resources.Strings.Cancel );
                FireOnRecordDataChanged( deviceRecordDataEventArgs );
            }
            catch ( Exception exc )
            {
                // Any other failure, including one thrown from the close or unlock steps, is
                // copied into the event arguments and fired. Temp files stay in place on this
                // path.
                SetEvtArgsError( deviceRecordDataEventArgs, exc );

                Logger.Error( "RecorderClientBase.ReadOutInternalFileData Exception. ", DeviceAccessCodes.GeneralCommunicationError, exc );
                FireOnRecordDataChanged( deviceRecordDataEventArgs );
            }
        }

        #endregion

        /// <summary>
        /// Maps a recognized device identity to the settings text shown when Initialize meets a
        /// known device this client does not support. Any other identity falls back to the
        /// InvalidVersion message.
        /// </summary>
        private string GetForeignDeviceDescription( JalvirioDeviceIdentity foreignDI )
        {
            switch ( foreignDI )
            {
                case JalvirioDeviceIdentity.Ecograph:
                    return Settings.Default.EcographDescription;
                case JalvirioDeviceIdentity.EcographA:
                    return Settings.Default.EcographADescription;
                case JalvirioDeviceIdentity.EcographC:
                    return Settings.Default.EcographCDescription;
                case JalvirioDeviceIdentity.EcographT:
                    return Settings.Default.EcographTDescription;
                case JalvirioDeviceIdentity.Memograph:
                    return Settings.Default.MemographDescription;
                case JalvirioDeviceIdentity.MemographS:
                    return Settings.Default.MemographSDescription;
                case JalvirioDeviceIdentity.MemographM:
                    return Settings.Default.MemographMDescription;
                case JalvirioDeviceIdentity.EngyCal:
                    return Settings.Default.EngyCalDescription;
                default:
                    return DeviceAccessErrorHelper.GetMessage( DeviceAccessCodes.InvalidVersion );
            }
        }

        #region Callbacks

        /// <summary>
        /// Ends the restore call and swallows any exception, so DoRestoreDeviceRecordData must
        /// report its own errors through events.
        /// </summary>
        private void RestoreRecordDataCallbackMethod( IAsyncResult ar )
        {
            try
            {
                ( ar.AsyncState as OnExecuteRestoreRecordDataDelegate ).EndInvoke( ar );
            }
            catch ( Exception )
            {
            }
        }

        /// <summary>
        /// Ends the delete call and swallows any exception, so DoDeleteDeviceRecordData must report
        /// its own errors through events.
        /// </summary>
        private void DeleteRecordDataCallbackMethod( IAsyncResult ar )
        {
            try
            {
                ( ar.AsyncState as OnExecuteDeleteRecordDataDelegate ).EndInvoke( ar );
            }
            catch ( Exception )
            {
            }
        }

        #endregion

        /// <summary>
        /// Called by OnCommunicationAlive while connected. The base version does nothing; derived
        /// clients override it to act on each alive notification.
        /// </summary>
        protected virtual void SendKeepAlive()
        {
            return;
        }

        #region DeviceClientBase Implementation

        #region ReadConfiguration Implementation

        /// <summary>
        /// Reads the active configuration into a temp directory and parses it with the storage
        /// interpreter. The configuration is both returned and reported through
        /// FireOnReadConfiguration, which the finally fires on every path. Errors are not thrown:
        /// they are set on the event arguments and the method returns null.
        /// </summary>
        protected override IDeviceConfiguration DoReadDeviceConfiguration( DeviceClientIds clientId, 
                                                                          uint userEventId )
        {
            var evtargs = new DeviceConfigDataEventArgs( userEventId );
            var tempPath = GetTempSavePath();

            try
            {
                // The DcCmd answer must be valid before the readout. ReadOutConfiguration, reached
                // through ReadOutCurrentConfiguration, executes DcCmd again around its own
                // commands.
                var dcCmd = new DcCmd( Communication as PCWCommunicationBase ) { ClientId = clientId };
                var dcCmdValue = dcCmd.Execute();
                if ( !dcCmdValue.IsValid )
                {
                    Logger.Error( "RecorderClientBase.DoReadDeviceConfiguration DC Command Error.", DeviceAccessCodes.GeneralCommunicationError );
                    throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , 
                                                                         DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.DoReadDeviceConfiguration DC Command Error." );
                }

                ReadOutCurrentConfiguration( clientId, tempPath, ConfigFileName + Extension, userEventId );

                IDeviceConfiguration config;
                // config is stored into the event arguments before the quality is checked, so
                // listeners receive whatever the parser produced even on a bad quality.
                var quality = StorageInterpreter.ParseConfiguration( tempPath + ConfigFileName + Extension, out config );
                evtargs.Configuration = config;

                // The hook runs before the abort and quality checks, so overrides also see the
                // configuration when parsing reported a problem.
                ReadExtraConfigurationInfo( config, clientId, userEventId );

                // abortReadOut is checked after the readout, so a cancel requested during it ends
                // here as a CancelException.
                if ( abortReadOut ) 
                    throw new CancelException();

                // A bad quality is reported through the event as the mapped error, and the method
                // returns null. The temp directory is deleted only on success and on cancel.
                if ( quality != MassStorageQuality.Ok )
                {
                    SetEvtArgsError( evtargs, quality );

                    Logger.Error("RecorderClientBase.DoReadDeviceConfiguration ReadOutCurrentConfiguration Key. ",
                                 DeviceAccessCodes.GeneralCommunicationError );

                    return null;
                }

                // On success the directory is removed before returning, and the finally still
                // fires the event with the configuration.
                PathHelper.Delete(tempPath);

                return config;
            }
            catch ( CancelException )
            {
                PathHelper.Delete(tempPath);
                SetEvtArgsError( evtargs, DeviceAccessCodes.Cancel , Resources.Strings.Cancel );
            }
            catch ( DeviceClientException cex )
            {
                SetEvtArgsError( evtargs, cex );
                Logger.Error( "RecorderClientBase.DoReadDeviceConfiguration DeviceClientException. ",
                              DeviceAccessCodes.GeneralCommunicationError, cex );
            }
            catch ( Exception ex )
            {
                SetEvtArgsError( evtargs, ex );
                Logger.Error( "RecorderClientBase.DoReadDeviceConfiguration Exception. ",
                              DeviceAccessCodes.GeneralCommunicationError, ex );
            }
            finally
            {
                FireOnReadConfiguration( evtargs );
            }

            return null;
        }

        /// <summary>
        /// Hook for reading extra configuration details; empty in the base.
        /// </summary>
        protected virtual void ReadExtraConfigurationInfo( IDeviceConfiguration deviceConfiguration, 
                                                                             DeviceClientIds clientId, 
                                                                             uint userEventId )
        {
        }

        /// <summary>
        /// Reads record data: the first answer and all following DnCmd chunks go to
        /// dir+fileName+Extension, the needed configuration blocks are merged, and oversized
        /// results are split. It returns path-keyed results where null marks success. A
        /// DeviceClientException from any step becomes a single entry for the data file instead of
        /// propagating; other exception types propagate.
        /// </summary>
        protected virtual
            Dictionary<string, DeviceClientException> ReadOutRecordData( IReadOutCmdValue initCmdValue,
                                                       DeviceClientIds clientId,
                                                       ReadOutData readOutData,
                                                       string dir, string fileName, string blockFileName,
                                                       uint userEventId )
        {
            try
            {
                //read out all data 
                ReadOutAndSaveResult<DnCmd>( initCmdValue,
                                             readOutData,
                                             clientId,
                                             dir,
                                             fileName + Extension,
                                             false,
                                             userEventId );

                //deserialize all data and split them up within needed configurations
                Dictionary<string, DeviceClientException> exceptionDict =
                    MergeMassStorage(clientId, dir, fileName, blockFileName, userEventId);

                return SplitMassStorage(exceptionDict, MaxMassStorageFileSize);
            }
            catch ( DeviceClientException dcex )
            {
                return new Dictionary<string, DeviceClientException> { { dir + fileName + Extension, dcex } };
            }
        }

        /// <summary>
        /// Writes a readout that began with firstReadOut. That answer's Data goes to the file
        /// first, then a command of type T is executed while ExistMore is true, each chunk appended
        /// and flushed. T must implement IReadOutCmd, derive from DeviceCmdBase and have a
        /// constructor taking the communication object, because it is built with
        /// Activator.CreateInstance. Each chunk fires a data amount event and is followed by the
        /// abort check.
        /// </summary>
        protected virtual void ReadOutAndSaveResult<T>( IReadOutCmdValue firstReadOut,
                                                        ReadOutData dataTyp,
                                                        DeviceClientIds clientId,
                                                        string dir, string file, bool append,
                                                        uint userEventId )
        {

            // A null first answer or data, or an empty path part, is an argument error thrown as a
            // plain Exception, not a DeviceClientException.
            if ( firstReadOut == null || firstReadOut.Data == null || string.IsNullOrEmpty( dir ) || string.IsNullOrEmpty( file ) )
            {
                Logger.Error( "RecorderClientBase.ReadOutAndSaveResult Invalid Arguments.", DeviceAccessCodes.InvalidArgument );
                throw new Exception( "RecorderClientBase.ReadOutAndSaveResult Invalid Arguments." );
            }

            // The Size from the ApsizeCmd answer becomes the read-out command's BufferSize.
            var apsizeCmdValue = (ApsizeCmdValue)Execute<ApsizeCmd>();

            if ( !apsizeCmdValue.IsValid )
            {
                Logger.Error( "RecorderClientBase.ReadOutAndSaveResult Key. APSIZE command.",
                              DeviceAccessCodes.GeneralCommunicationError );

                throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , DeviceAccessCatgories.Common , "RecorderClientBase.ReadOutAndSaveResult Key. APSIZE command." );
            }

            // append selects, through FileHelper.Create, whether an existing file is extended or a
            // new one started. The stream is disposed when the loop ends or throws.
            using ( FileStream fileStream = FileHelper.Create( dir, file, append ) )
            {
                // The event starts with the first chunk's length, and each later chunk overwrites
                // Amount with its own length. Each event therefore carries one chunk size, not a
                // running total: chunks of 512, 512 and 100 bytes fire 512, 512 and 100.
                var evtargs = new DeviceDataAmountEventArgs( firstReadOut.Data.Length, userEventId );

                FireOnDataAmountReceived( evtargs );

                fileStream.Write( firstReadOut.Data, 0, firstReadOut.Data.Length );
                fileStream.Flush();

                var readOutCmd = (IReadOutCmd)Activator.CreateInstance( typeof( T ), Communication );
                readOutCmd.ClientId = clientId;
                readOutCmd.BufferSize = apsizeCmdValue.Size;
                readOutCmd.Typ = dataTyp;

                // When the first answer's ExistMore is false, no further command is sent and the
                // file holds only the first chunk.
                var readMore = firstReadOut.ExistMore;
                while ( readMore )
                {
                    var result = ((DeviceCmdBase)readOutCmd).Execute();

                    if ( !result.IsValid )
                    {
                        Logger.Error( "RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error.",
                                      DeviceAccessCodes.GeneralCommunicationError );

                        throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , DeviceAccessCatgories.Common , "RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error." );
                    }

                    // A valid answer can still report PCIdAlreadyInUse, which aborts the readout
                    // with DeviceClientIdAlreadyInUse.
                    if ( ((IReadOutCmdValue)result).PCIdAlreadyInUse )
                    {
                        Logger.Error( "RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error.",
                                      DeviceAccessCodes.DeviceClientIdAlreadyInUse );

                        throw new DeviceClientException( DeviceAccessCodes.DeviceClientIdAlreadyInUse, 
                                                                            DeviceAccessCatgories.Common );
                    }

                    var value = result as IReadOutCmdValue;

                    fileStream.Write( value.Data, 0, value.Data.Length );
                    fileStream.Flush();

                    readMore = value.ExistMore;

                    evtargs.Amount = value.Data.Length;

                    FireOnDataAmountReceived( evtargs );

                    // The abort check follows the write, so a cancel leaves the chunks read so far
                    // in the file.
                    if ( abortReadOut ) 
                        throw new CancelException();

                    // Only when IsMaxSpeedAllowed is false: waits ReadTimeOut milliseconds, 50 by
                    // default, before the next command.
                    if ( !IsMaxSpeedAllowed )
                    {
                        Thread.Sleep( ReadTimeOut );
                    }
                }
            }
        }

        //The DnCmd cannot be used here since it asks for config instead of fileread
        protected virtual void ReadOutAndSaveResult2<T>( ReadOutData dataTyp, 
                                                        DeviceClientIds clientId,
                                                        string dir, string file, long totalAmount, bool append,
                                                        uint userEventId, string userFileName )
        {
            // Unlike ReadOutAndSaveResult there is no first answer. readMore starts true, so the
            // first T command is always sent, and each event carries userFileName and totalAmount.
            // For example, a 1000-byte file read in 400-byte chunks fires Amount 400, 400 and 200
            // against a total of 1000.
            if ( string.IsNullOrEmpty( dir ) || string.IsNullOrEmpty( file ) )
            {
                Logger.Error( "RecorderClientBase.ReadOutAndSaveResult2 Invalid Arguments.", DeviceAccessCodes.InvalidArgument );
                throw new Exception( "RecorderClientBase.ReadOutAndSaveResult2 Invalid Arguments." );
            }

            var apsizeCmdValue = (ApsizeCmdValue)Execute<ApsizeCmd>();

            if ( !apsizeCmdValue.IsValid )
            {
                Logger.Error( "RecorderClientBase.ReadOutAndSaveResult2 Key. APSIZE command.",
                              DeviceAccessCodes.GeneralCommunicationError );

                throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , DeviceAccessCatgories.Common , "RecorderClientBase.ReadOutAndSaveResult Key. APSIZE command." );
            }

            using ( FileStream fileStream = FileHelper.Create( dir, file, append ) )
            {
                // Amount starts at 0 and is then set to each chunk's length; totalAmount, the size
                // from the file listing, lets listeners show progress.
                var evtargs = new DeviceDataAmountEventArgs( userFileName, 0, totalAmount, userEventId );


                var readOutCmd = (IReadOutCmd)Activator.CreateInstance( typeof( T ), Communication );
                readOutCmd.ClientId = clientId;
                readOutCmd.BufferSize = apsizeCmdValue.Size;
                readOutCmd.Typ = dataTyp;

                var readMore = true;
                while ( readMore )
                {
                    var result = ((DeviceCmdBase)readOutCmd).Execute();

                    if ( !result.IsValid )
                    {
                        Logger.Error( "RecorderClientBase.ReadOutAndSaveResult2 Key. ReadOut Command Error.",
                                      DeviceAccessCodes.GeneralCommunicationError );

                        throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , DeviceAccessCatgories.Common , "RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error." );
                    }

                    if ( ((IReadOutCmdValue)result).PCIdAlreadyInUse )
                    {
                        Logger.Error( "RecorderClientBase.ReadOutAndSaveResult2 Key. ReadOut Command Error.",
                                      DeviceAccessCodes.DeviceClientIdAlreadyInUse );

                        throw new DeviceClientException( DeviceAccessCodes.DeviceClientIdAlreadyInUse,
                                                                            DeviceAccessCatgories.Common );
                    }

                    var value = result as IReadOutCmdValue;

                    fileStream.Write( value.Data, 0, value.Data.Length );
                    fileStream.Flush();

                    readMore = value.ExistMore;

                    evtargs.Amount = value.Data.Length;

                    FireOnDataAmountReceived( evtargs );

                    if ( abortReadOut ) 
                        throw new CancelException();

                    if ( !IsMaxSpeedAllowed )
                    {
                        Thread.Sleep( ReadTimeOut );
                    }
                }
            }
        }


        /// <summary>
        /// Extracts the configuration ranges referenced by the data file and makes sure each
        /// configuration's block file exists, reading it from the device when missing. Each block
        /// is then passed with its Start and Stop to FileHelper.Copy together with the data file.
        /// In the result, the data file appears only when extraction failed, and each block file
        /// maps to null on success or to its exception. A failing block is skipped, so the other
        /// blocks still merge.
        /// </summary>
        protected Dictionary<string, DeviceClientException> MergeMassStorage( DeviceClientIds clientId,
                                                                                                string dataDir, 
                                                                                                string dataFile, 
                                                                                                string blockFileName,
                                                                                                uint userEventId)
        {
            var exceptionDict = new Dictionary<string, DeviceClientException>();

            var dataFilePath = dataDir + dataFile + Extension;

            var quality = MassStorageQuality.Ok;

            // quality is passed by ref. A failure is recorded, but the loop still runs over
            // whatever configInfo came back.
            var configInfo = MassStorageInterpreter.ExtractConfigInfo( dataFilePath, ref quality );

            if ( quality != MassStorageQuality.Ok )
            {
                Logger.Error("RecoderClientBase.MergeMassStorage MassStorageInterpreter.ExtractConfigInfo Error. ",
                    DeviceAccessCodes.MassStorageDamagedError);

                exceptionDict.Add( dataFilePath, GetExceptionFromMassStorageQuality( quality ) );
            }

            // The parent of the data file is the temp directory itself; its Name is used below to
            // strip that last folder from dataDir.
            var dataDirInfo = Directory.GetParent( dataFilePath );

            if ( dataDirInfo == null )
            {
                throw new NullReferenceException( "RecoderClientBase.MergeMassStorage Directory.GetParent(filePath) == null" );
            }

            // Removes the trailing backslash and then the temp folder name, so block files live in
            // the parent folder. For example, dataDir C:\Temp\A1\ with folder name A1 becomes
            // C:\Temp\. Block files therefore outlive one readout and are reused later through the
            // File.Exists check.
            dataDir = dataDir.TrimEnd( "\\".ToCharArray() );
            dataDir = dataDir.Remove( dataDir.Length - dataDirInfo.Name.Length );

            foreach ( var massStorageConfigInfo in configInfo )
            {
                // blockFileName FdmDataBlockValues and Id 7 give FdmDataBlockValues_7.dat in that
                // parent folder.
                var blockFile = blockFileName + "_" + massStorageConfigInfo.Id + Extension;
                var blockFilePath = dataDir + blockFile;

                // A block is read from the device only when it is not already on disk. A read
                // failure records the exception and moves on to the next range.
                if ( !File.Exists( blockFilePath ) )
                {
                    try
                    {
                        ReadOutConfiguration( clientId, dataDir, blockFile, massStorageConfigInfo.Id, userEventId );
                    }
                    catch ( DeviceClientException dce )
                    {
                        Logger.Error( string.Format( "RecorderClientBase.MergeMassStorage ReadOutConfiguration Error. Can't read out the needed configuration {1}. FilePath: {0}",
                                                     blockFilePath,
                                                     massStorageConfigInfo.Id ), DeviceAccessCodes.MassStorageDamagedError );

                        exceptionDict.Add( blockFilePath, dce );
                        continue;
                    }
                }

                try
                {
                    // The final true is passed unchanged to FileHelper.Copy. Any exception from
                    // the copy is recorded as MassStorageDamagedError for that block.
                    FileHelper.Copy( blockFilePath, dataFilePath, massStorageConfigInfo.Start, massStorageConfigInfo.Stop, true );
                }
                catch ( Exception ex )
                {
                    Logger.Error( string.Format( "RecorderClientBase.MergeMassStorage FileHelper.Copy Error. FilePath: {0}",
                                                 blockFilePath ),
                                  DeviceAccessCodes.MassStorageDamagedError );

                    exceptionDict.Add( blockFilePath,
                                       new DeviceClientException( DeviceAccessCodes.MassStorageDamagedError, 
                                                                                    DeviceAccessCatgories.Common , 
                                                                                    ex.Message ) );
                    continue;
                }


                // Several ranges can share one Id; this guard keeps a single success entry per
                // block file.
                if ( !exceptionDict.ContainsKey( blockFilePath ) )
                {
                    exceptionDict.Add( blockFilePath, null );
                }
            }

            return exceptionDict;
        }



        /// <summary>
        /// Same as MergeMassStorage except for a missing block whose Id2 equals Id and whose Start
        /// is above zero. In that case Start is set to 0 and no configuration is read from the
        /// device. It is used by the online file readout.
        /// </summary>
        protected Dictionary<string, DeviceClientException> MergeMassStorage2( DeviceClientIds clientId,
                                                                                                string dataDir, 
                                                                                                string dataFile, 
                                                                                                string blockFileName,
                                                                                                uint userEventId)
        {
            var exceptionDict = new Dictionary<string, DeviceClientException>();

            var dataFilePath = dataDir + dataFile + Extension;

            var quality = MassStorageQuality.Ok;

            var configInfo = MassStorageInterpreter.ExtractConfigInfo( dataFilePath, ref quality );

            if ( quality != MassStorageQuality.Ok )
            {
                Logger.Error("RecoderClientBase.MergeMassStorage MassStorageInterpreter.ExtractConfigInfo Error. ",
                    DeviceAccessCodes.MassStorageDamagedError);

                exceptionDict.Add( dataFilePath, GetExceptionFromMassStorageQuality( quality ) );
            }

            var dataDirInfo = Directory.GetParent( dataFilePath );

            if ( dataDirInfo == null )
            {
                throw new NullReferenceException( "RecoderClientBase.MergeMassStorage Directory.GetParent(filePath) == null" );
            }

            dataDir = dataDir.TrimEnd( "\\".ToCharArray() );
            dataDir = dataDir.Remove( dataDir.Length - dataDirInfo.Name.Length );

            foreach ( var massStorageConfigInfo in configInfo )
            {
                var blockFile = blockFileName + "_" + massStorageConfigInfo.Id + Extension;
                var blockFilePath = dataDir + blockFile;

                if ( !File.Exists( blockFilePath ) )
                {
                    try
                    {
                        //In the one special case the needed blockfile is already contained within the dataFile
                        //No readout command is defined for that case so get around ReadOutConfiguration

                        if ( massStorageConfigInfo.Start > 0 && massStorageConfigInfo.Id2 == massStorageConfigInfo.Id )
                        {
                            // Changes Start on the item inside configInfo, and FileHelper.Copy
                            // receives that changed value below.
                            massStorageConfigInfo.Start = 0;
                            //Just copy from start. this will later retreive the correct part of the file; no additional readout needed
                        }
                        else
                        {
                            //Normal case
                            ReadOutConfiguration( clientId, dataDir, blockFile, massStorageConfigInfo.Id, userEventId );

                        }
                    }
                    catch ( DeviceClientException dce )
                    {
                        Logger.Error( string.Format( "RecorderClientBase.MergeMassStorage2 ReadOutConfiguration Error. Can't read out the needed configuration {1}. FilePath: {0}",
                                                     blockFilePath, massStorageConfigInfo.Id ), DeviceAccessCodes.MassStorageDamagedError );

                        exceptionDict.Add( blockFilePath, dce );
                        continue;
                    }
                }

                try
                {
                     FileHelper.Copy( blockFilePath, dataFilePath, massStorageConfigInfo.Start, massStorageConfigInfo.Stop, true );
                }
                catch ( Exception ex )
                {
                    Logger.Error( string.Format( "RecorderClientBase.MergeMassStorage FileHelper.Copy Error. FilePath: {0}",
                                                 blockFilePath ),
                                  DeviceAccessCodes.MassStorageDamagedError );

                    exceptionDict.Add( blockFilePath,
                                       new DeviceClientException( DeviceAccessCodes.MassStorageDamagedError, 
                                                                                    DeviceAccessCatgories.Common , 
                                                                                    ex.Message ) );
                    continue;
                }


                if ( !exceptionDict.ContainsKey( blockFilePath ) )
                {
                    exceptionDict.Add( blockFilePath, null );
                }
            }

            return exceptionDict;
        }


        /// <summary>
        /// Passes each entry through unless its file exists and is larger than maxFileSize. Such a
        /// file is split by the interpreter into new files, and the original is deleted only when
        /// splitting succeeded. Missing files pass through with their original value. With the
        /// 5000000 limit, a 4000000-byte file passes through unchanged, and a 12000000-byte file is
        /// replaced by the interpreter's pieces.
        /// </summary>
        protected Dictionary<string, DeviceClientException> SplitMassStorage( ICollection<KeyValuePair<string, DeviceClientException>> sourceFiles, int maxFileSize )
        {
            Dictionary<string, DeviceClientException> destinationFiles = new Dictionary<string, DeviceClientException>();

            // Null or empty input gives an empty dictionary, never null.
            if ( sourceFiles == null || sourceFiles.Count <= 0 )
                return destinationFiles;

            foreach ( KeyValuePair<string, DeviceClientException> sourceFile in sourceFiles )
            {
                var file = new FileInfo( sourceFile.Key );
                if ( file.Exists && file.Length > maxFileSize )
                {
                    var quality = MassStorageQuality.Ok;
                    var files = MassStorageInterpreter.SplitMassStorage( sourceFile.Key, maxFileSize, ref quality );

                    // On a failed split the pieces still get entries, all carrying the same mapped
                    // error, and the source file stays.
                    if ( quality != MassStorageQuality.Ok )
                    {
                        Logger.Error( "RecorderClientBase.SplitMassStorage MassStorageInterpreter.SplitMassStorage Error.",
                                        DeviceAccessCodes.MassStorageDamagedError );

                        files.ForEach( new Action<string>( ( s ) => destinationFiles.Add( s, GetExceptionFromMassStorageQuality( quality ) ) ) );
                    }
                    else
                    {
                        files.ForEach( new Action<string>( ( s ) => destinationFiles.Add( s, null ) ) );
                        File.Delete( sourceFile.Key );
                    }
                }
                else
                {
                    // The original value is kept, so a recorded error for a small file is
                    // preserved.
                    destinationFiles.Add( sourceFile.Key, sourceFile.Value );
                }
            }

            return destinationFiles;
        }

        /// <summary>
        /// Asks the device for the active configuration Id with DbCmd and reads that configuration
        /// through ReadOutConfiguration.
        /// </summary>
        protected virtual void ReadOutCurrentConfiguration( DeviceClientIds clientId,
                                                            string dir, string fileName, uint userEventId )
        {
            var dbCmdValue = (DbCmdValue)Execute<DbCmd>();

            if ( !dbCmdValue.IsValid )
            {
                Logger.Error( "RecorderClientBase.ReadOutCurrentConfiguration Key. DB command.",
                              DeviceAccessCodes.GeneralCommunicationError );

                throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError,
                                                                     DeviceAccessCatgories.Common , 
                                                                     "RecorderClientBase.ReadOutCurrentConfiguration Key. DB command." );
            }

            ReadOutConfiguration( clientId, dir, fileName, dbCmdValue.ConfigId, userEventId );
        }

        /// <summary>
        /// Reads one configuration by Id into dir+fileName. DcCmd must succeed first, then DkCmd
        /// returns the first chunk, which must be valid and non-empty, and DmCmd commands fetch the
        /// rest through ReadOutAndSaveResult. A second DcCmd runs in finally whether the DkCmd step
        /// succeeded or threw, and its answer is not checked.
        /// </summary>
        protected virtual void ReadOutConfiguration( DeviceClientIds clientId, 
                                                     string dir, string fileName, 
                                                     ushort configId, 
                                                     uint userEventId )
        {
            var dcCmd = new DcCmd( Communication as PCWCommunicationBase ) { ClientId = clientId };
            var dcCmdValue = dcCmd.Execute();
            if ( !dcCmdValue.IsValid )
            {
                Logger.Error( "RecorderClientBase.ReadOutConfiguration Key. DC Command Error.", DeviceAccessCodes.GeneralCommunicationError );
                throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , DeviceAccessCatgories.Common , "RecorderClientBase.ReadOutConfiguration Key. DC Command Error." );
            }

            try
            {
                var dkCmd = new DkCmd( Communication as PCWCommunicationBase ) { ClientId = clientId, ConfigId = configId };
                var dkCmdValue = (DkCmdValue)dkCmd.Execute();

                if ( !dkCmdValue.IsValid || dkCmdValue.Data == null || dkCmdValue.Data.Length <= 0 )
                {
                    Logger.Error( "RecorderClientBase.ReadOutConfiguration Key. DK Command Error.",
                                  DeviceAccessCodes.GeneralCommunicationError );

                    throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , DeviceAccessCatgories.Common , "RecorderClientBase.ReadOutConfiguration Key. DK Command Error." );
                }

                // ReadOutData.None is the Typ given to the DmCmd commands, and the DkCmd answer
                // serves as the first chunk.
                ReadOutAndSaveResult<DmCmd>( dkCmdValue, ReadOutData.None, clientId, dir, fileName, false, userEventId );
            }
            finally
            {
                var dcCmd2 = new DcCmd( Communication as PCWCommunicationBase ) { ClientId = clientId };
                dcCmd2.Execute();
            }
        }

        #endregion

        protected Version GetVersion( string version )
        {
            try
            {
                if (string.IsNullOrEmpty(version))
                {
                    throw new ArgumentException( "Version Null Or Empty." );
                }

                var subVersions = version.Split( '.' );

                var v = 1;
                var av = 0;
                var bv = 0;
                var ev = 0;

                for ( var i = 0; i < subVersions.Length; i++ )
                {
                    if ( subVersions[i].Contains( "x" ) || subVersions[i].Contains( "X" ) ) continue;

                    switch ( i )
                    {
                        case 0:
                            v = ParseSubVersion( subVersions[i] );
                            break;
                        case 1:
                            av = ParseSubVersion( subVersions[i] );
                            break;
                        case 2:
                            bv = ParseSubVersion( subVersions[i] );
                            break;
                        case 3:
                            ev = ParseSubVersion( subVersions[i] );
                            break;
                    }
                }

                return new Version( v, av, bv, ev );
            }
            catch (Exception ex)
            {
                Logger.Error( "RecorderClientBase.GetVersion Key While Parsing Version. ", DeviceAccessCodes.GeneralError, ex );
                throw new DeviceClientException( DeviceAccessCodes.GeneralError , DeviceAccessCatgories.Common , ex.Message );
            }
        }

        /// <summary>
        /// Set to true by every constructor; false makes both chunk loops wait ReadTimeOut between
        /// commands.
        /// </summary>
        protected bool IsMaxSpeedAllowed
        {
            get;
            set;
        }

        /// <summary>
        /// Pause in milliseconds between read-out commands when IsMaxSpeedAllowed is false; derived
        /// clients can change it.
        /// </summary>
        protected virtual int ReadTimeOut
        {
            get
            {
                return 50; //msecs
            }
        }

        #region Conditions

        /// <summary>
        /// Every recorder client reports true to the base for this condition.
        /// </summary>
        protected override bool ExistsConfig2EventProblems()
        {
            return true;
        }

        /// <summary>
        /// True when at least one OnDeviceFileInfosReceived listener is attached; checked before
        /// the file listing starts and again on its thread.
        /// </summary>
        protected bool CanFireOnRecordFileInformationRead
        {
            get { return deviceFileInfosReceived != null; }
        }

        #endregion

        #endregion Device IDataOnline Implementation

        #region Dispose

        /// <summary>
        /// Guarded by isDisposed, so it runs once. It detaches OnCommunicationAlive from a PCW
        /// communication, removes all event handlers through EventHelper and disposes the base,
        /// swallowing any exception. Being Synchronized, it waits for a running file readout to
        /// release the monitor.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override void Dispose(bool disposing) 
        {
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;

            try
            {
                if (Communication is PCWCommunicationBase)
                {
                    (Communication as PCWCommunicationBase).OnCommunicationAlive -= OnCommunicationAlive;
                }
                EventHelper.RemoveAllEventHandlers(this);
                base.Dispose(true);
            }
            catch (Exception)
            {}
        }

        #endregion Dispose

        #region IDataOnline Implementation

        #region FileReadout

        /// <summary>
        /// False in the base, which makes both online mass storage readouts report NotSupported;
        /// derived clients override it for devices that allow it.
        /// </summary>
        public virtual bool IsOnlineMassStorageReadAllowed
        {
            get { return false; }
        }

 


        /// <summary>
        /// Checks connection, initialization and that a file info listener exists, then starts
        /// ReadOutInternalFileInfo on a background thread. The thread takes the caller's cultures,
        /// so resource texts and formatting match the caller. Only these checks can throw here; the
        /// listing's results and errors come through OnDeviceFileInfosReceived.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void BeginReadOnlineMassStorageInformation(DeviceClientIds clientId,
                                                              uint userEventId)
        {
            try
            {
                if (!IsConnected)
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotConnected , DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.ReadDateTime Error. !IsConnected." );
                }

                if (!IsInitialized)
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotInitialized , DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.ReadDateTime Error. !IsInitialized." );
                }

                if (!CanFireOnRecordFileInformationRead)
                {
                    throw Logger.Fatal( new ArgumentException( "You must set the RecorderClientBase.OnDeviceFileInfosReceived event listener before." ) );
                }


                var startThread = new Thread(new ParameterizedThreadStart(ReadOutInternalFileInfo)) 
                                      {
                                          IsBackground = true,
                                          CurrentCulture = Thread.CurrentThread.CurrentCulture,
                                          CurrentUICulture = Thread.CurrentThread.CurrentUICulture
                                      };
                // userEventId is boxed as a uint, which ReadOutInternalFileInfo unboxes with an
                // exact uint cast.
                startThread.Start( userEventId );
            }
            catch (DeviceClientException dcex)
            {
                // Same translation as the other public calls: DeviceClientException is rethrown
                // unchanged, DeviceCommunicationException is wrapped, and anything else becomes
                // GeneralCommunicationError with the original message.
                Logger.Error( "RecorderClientBase.BeginReadOutSDCardFileInformation. DeviceClientException: ", DeviceAccessCodes.GeneralCommunicationError, dcex );
                throw;
            }
            catch (DeviceCommunicationException comex)
            {
                Logger.Error( "RecorderClientBase.BeginReadOutSDCardFileInformation. DeviceCommunicationException: ", DeviceAccessCodes.GeneralCommunicationError, comex );
                throw new DeviceClientException( comex );
            }
            catch (Exception ex)
            {
                Logger.Error( "RecorderClientBase.BeginReadOutSDCardFileInformation. Exception: ", DeviceAccessCodes.GeneralCommunicationError, ex );
                throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , 
                                                                    DeviceAccessCatgories.Common, ex.Message );
            }
        }

        /// <summary>
        /// Requires a record data listener rather than a file info listener, because the results
        /// arrive through record data events. It starts ReadOutInternalFileData on a background
        /// thread with the caller's cultures.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void BeginReadOnlineMassStorageData(Dictionary< string, List< RecorderFileInfo >> fileInfos, 
            DeviceClientIds clientId,
            uint userEventId)
        {
            try
            {
                if (!IsConnected)
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotConnected , DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.ReadDateTime Error. !IsConnected." );
                }

                if (!IsInitialized)
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotInitialized , DeviceAccessCatgories.Common, 
                                                                         "RecorderClientBase.ReadDateTime Error. !IsInitialized." );
                }

                if (!CanFireOnRecordDataChangedEvents)
                {
                    throw Logger.Fatal( new ArgumentException( "You must set the RecorderClientBase.OnDeviceFileInfosReceived event listener before." ) );
                }


                var startThread = new Thread(new ParameterizedThreadStart(ReadOutInternalFileData)) 
                                      {
                                          IsBackground = true,
                                          CurrentCulture = Thread.CurrentThread.CurrentCulture,
                                          CurrentUICulture = Thread.CurrentThread.CurrentUICulture
                                      };
                // The array order (files, client Id, user event Id) must match the shape
                // ReadOutInternalFileData checks, or that thread only logs and returns.
                startThread.Start(new object[]{fileInfos,clientId, userEventId});

            }
            catch (DeviceClientException dcex)
            {
                Logger.Error( "RecorderClientBase.BeginReadOutSDCardFileData. DeviceClientException: ", DeviceAccessCodes.GeneralCommunicationError, dcex );
                throw;
            }
            catch (DeviceCommunicationException comex)
            {
                Logger.Error( "RecorderClientBase.BeginReadOutSDCardFileData. DeviceCommunicationException: ", DeviceAccessCodes.GeneralCommunicationError, comex );
                throw new DeviceClientException( comex );
            }
            catch (Exception ex)
            {
                Logger.Error( "RecorderClientBase.BeginReadOutSDCardFileData. Exception: ", DeviceAccessCodes.GeneralCommunicationError, ex );
                throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , 
                                                                    DeviceAccessCatgories.Common , ex.Message );
            }
        }
        #endregion

        #region IDeviceConnection Implementation

        /// <summary>
        /// Serial auto detection uses MPro for every recorder client.
        /// </summary>
        public override ProtocolTypes SerialAutoProtocol
        {
            get { return ProtocolTypes.MPro; }
        }

        #endregion IDeviceConnection Implementation


        #region IDeviceConfiguration File

        #endregion IDeviceConfiguration File

        #region IDeviceInformation
        
        /// <summary>
        /// Reads the device clock with AtrCmd after the connection and initialization checks; an
        /// invalid answer is reported as GeneralError.
        /// </summary>
        public override DateTime ReadDateTime()
        {
            try
            {
                if (!IsConnected)
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotConnected , DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.ReadDateTime Error. !IsConnected." );
                }

                if (!IsInitialized)
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotInitialized , DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.ReadDateTime Error. !IsInitialized." );
                }

                var cmd = new AtrCmd( Communication as PCWCommunicationBase );
                var val = (AtrCmdValue)cmd.Execute();

                if ( !val.IsValid )
                {
                    throw new DeviceClientException( DeviceAccessCodes.GeneralError , DeviceAccessCatgories.Common , "RecorderClientBase.ReadDateTime Error. ATR Cmd." );
                }

                return val.DateTime;
            }
            catch (DeviceClientException dcex)
            {
                Logger.Error( "RecorderClientBase.ReadDateTime Key. DeviceClientException: ", DeviceAccessCodes.GeneralCommunicationError, dcex );
                throw;
            }
            catch (DeviceCommunicationException comex)
            {
                Logger.Error( "RecorderClientBase.ReadDateTime Key. DeviceCommunicationException: ", DeviceAccessCodes.GeneralCommunicationError, comex );
                throw new DeviceClientException( comex );
            }
            catch (Exception ex)
            {
                Logger.Error( "RecorderClientBase.ReadDateTime Key. Exception: ", DeviceAccessCodes.GeneralCommunicationError, ex );
                throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , 
                                                                    DeviceAccessCatgories.Common , ex.Message );
            }
        }

        public override void SynchronizeDateTime()
        {
            try
            {
                if (!IsConnected)
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotConnected , DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.SynchronizeDateTime Error. !IsConnected." );
                }

                if (!IsInitialized)
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotInitialized , DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.SynchronizeDateTime Error. !IsInitialized." );
                }

                // Sends the PC's local time as 14 digits, year first down to seconds. The de-DE
                // DateTime format fixes the Gregorian calendar, so the digits do not depend on the
                // caller's culture.
                var cmd = new AtwCmd( Communication as PCWCommunicationBase ) { DateTime = DateTime.Now.ToString( "yyyyMMddHHmmss", new CultureInfo( "de-DE" ).DateTimeFormat ) };
                var val = (AtwCmdValue)cmd.Execute();

                if ( !val.IsValid )
                {
                    throw new DeviceClientException( DeviceAccessCodes.GeneralError , DeviceAccessCatgories.Common , "RecorderClientBase.SynchronizeDateTime Error. ATR Cmd." );
                }
            }
            catch (DeviceClientException dcex)
            {
                Logger.Error( "RecorderClientBase.SynchronizeDateTime Key. DeviceClientException: ", DeviceAccessCodes.GeneralCommunicationError, dcex );
                throw;
            }
            catch (DeviceCommunicationException comex)
            {
                Logger.Error( "RecorderClientBase.SynchronizeDateTime Key. DeviceCommunicationException: ", DeviceAccessCodes.GeneralCommunicationError, comex );
                throw new DeviceClientException( comex );
            }
            catch (Exception ex)
            {
                Logger.Error( "RecorderClientBase.SynchronizeDateTime Key. Exception: ", DeviceAccessCodes.GeneralCommunicationError, ex );
                throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , 
                                                                    DeviceAccessCatgories.Common , ex.Message );
            }
        }


        #endregion IDeviceInformation

        #region IDeviceCommunication

        /// <summary>
        /// Locks this, the same monitor the Synchronized methods use. It rejects unsupported types,
        /// detaches the alive handler from the old PCW communication, then stores the new one. Only
        /// Initialize attaches the handler again.
        /// </summary>
        public override IDeviceCommunication Communication
        {
            set
            {
                lock ( this )
                {
                    if ( !IsCommunicationSupported( value ) )
                    {
                        throw Logger.Fatal( new Exception( "Communication Type not supported!" ) );
                    }

                    if ( Communication is PCWCommunicationBase )
                    {
                        ( Communication as PCWCommunicationBase ).OnCommunicationAlive -= OnCommunicationAlive;
                    }

                    base.Communication = value;
                }
            }
        }

        #endregion

        #region IDeviceInitialize

        /// <summary>
        /// Initializes once; a later call while IsInitialized returns the cached Info. It waits 150
        /// ms, checks CanCommunicate, reads the V command, parses its version and asks
        /// IsDeviceSupported. A rejected device known by its program name yields DeviceNotSupported
        /// with that device's description; an unknown one yields InvalidVersion.
        /// </summary>
        [MethodImpl( MethodImplOptions.Synchronized )]
        public override IDeviceInfo Initialize()
        {
            try
            {
                if ( !IsConnected )
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotConnected , 
                                                                         DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.Initialize Error. !IsConnected." );
                }

                if ( IsInitialized )
                {
                    return Info;
                }

                Thread.Sleep( 150 );

                if ( !Communication.CanCommunicate() )
                {
                    throw new DeviceClientException( DeviceAccessCodes.NoDeviceResponse , DeviceAccessCatgories.Common );
                }

                var cmd = (VCmdBaseValue)Execute<VCmdBase>();
                if ( !cmd.IsValid )
                {
                    throw new DeviceClientException( DeviceAccessCodes.DeviceNotSupported , 
                                                                         DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.Initialize Error. V Cmd." );
                }

                // GetVersion throws a DeviceClientException on a bad string, which the first catch
                // rethrows unchanged.
                var version = GetVersion( cmd.Version );

                if ( !IsDeviceSupported( cmd.Programm, version ) )
                {
                    var foreignDI = JalvirioDeviceIdentifier.GetIdentity( cmd.Programm );
                    if ( foreignDI == JalvirioDeviceIdentity.Unknown )
                    {
                        throw new DeviceClientException( DeviceAccessCodes.InvalidVersion , DeviceAccessCatgories.Common );
                    }

                    var description = GetForeignDeviceDescription( foreignDI );
                    throw new DeviceClientException( DeviceAccessCodes.DeviceNotSupported , 
                                                                         DeviceAccessCatgories.Common , description );
                }

                (Communication as PCWCommunicationBase).OnCommunicationAlive += OnCommunicationAlive;

                // The alive handler above is attached only after the support check, so a rejected
                // device never leads to SendKeepAlive.
                var devInfo = new DeviceInfoBase {Name = cmd.Programm, Serial = cmd.CpuNr, Version = version};
                devInfo.DeviceClient = GetType();
                devInfo.DeviceFamily = DeviceClientBase.DeviceFamilyKeys.Recorder;
                devInfo.Options = cmd.Options.AsString;

                return Info = devInfo;
            }
            catch ( DeviceClientException dcex )
            {
                Logger.Error( "RecorderClientBase.Initialize Key. DeviceClientException: ",
                              DeviceAccessCodes.GeneralCommunicationError, dcex );

                throw;
            }
            catch ( DeviceCommunicationException comex )
            {
                // A protocol error during initialization is reported as NoDeviceResponse; other
                // communication errors keep their details through the wrapping constructor.
                if ( comex.ErrorCode == DeviceAccessCodes.CommunicationProtocolError )
                {
                    Logger.Error( "RecorderClientBase.Initialize Key. DeviceCommunicationException: ",
                                  DeviceAccessCodes.NoDeviceResponse, comex );

                    throw new DeviceClientException( DeviceAccessCodes.NoDeviceResponse , 
                                                                         DeviceAccessCatgories.Common);
                }
                Logger.Error( "RecorderClientBase.Initialize Key. DeviceCommunicationException: ",
                              DeviceAccessCodes.GeneralCommunicationError, comex );

                throw new DeviceClientException( comex );
            }
            catch ( Exception ex )
            {
                Logger.Error( "RecorderClientBase.Initialize Key. Exception: ",
                              DeviceAccessCodes.GeneralCommunicationError, ex );

                throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , 
                                                                     DeviceAccessCatgories.Common , ex.Message );
            }
        }

        #endregion IDeviceInitialize

        #region IDeviceRecordData

        /// <summary>
        /// Checks state, a record data listener and a real client Id, clears abortReadOut, then
        /// runs DoRestoreDeviceRecordData on the thread pool through BeginInvoke. Its results must
        /// come through events.
        /// </summary>
        [MethodImpl( MethodImplOptions.Synchronized )]
        public override void BeginRestoreRecordData( DeviceClientIds clientId, uint userEventId )
        {
            try
            {
                if ( !IsConnected )
                {
                    Logger.Error( "RecorderClientBase.BeginRestoreRecordData Key. No Connection.", DeviceAccessCodes.NotConnected );

                    throw new DeviceClientException( DeviceAccessCodes.NotConnected , 
                                                                         DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.BeginRestoreRecordData Error. !IsConnected." );
                }

                if ( !IsInitialized )
                {
                    Logger.Error( "RecorderClientBase.BeginRestoreRecordData Key. Device Client not initialized.", DeviceAccessCodes.NotInitialized );
                    throw new DeviceClientException( DeviceAccessCodes.NotInitialized , 
                                                                         DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.BeginRestoreRecordData Error. !IsInitialized." );
                }

                if ( !CanFireOnRecordDataChangedEvents )
                {
                    throw Logger.Fatal( new ArgumentException( "You must set the DeviceClienBase.BeginRestoreRecordData event listener before." ) );
                }

                if ( clientId == DeviceClientIds.None )
                {
                    throw new ArgumentException( "RecorderClientBase.BeginRestoreRecordData invalid ClientId!" );
                }

                // Cleared before starting, so a cancel left from an earlier readout does not stop
                // this one at its first abort check.
                abortReadOut = false;
                var d = new OnExecuteRestoreRecordDataDelegate( DoRestoreDeviceRecordData );
                d.BeginInvoke( clientId, userEventId, RestoreRecordDataCallbackMethod, d );
            }
            catch ( DeviceClientException dcex )
            {
                Logger.Error( "RecorderClientBase.BeginRestoreRecordData Key. DeviceClientException: ", DeviceAccessCodes.GeneralCommunicationError, dcex );

                throw;
            }
            catch ( Exception ex )
            {
                Logger.Error( "RecorderClientBase.BeginRestoreRecordData General Key. Message: ", DeviceAccessCodes.GeneralCommunicationError, ex );

                throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , DeviceAccessCatgories.Common , ex.Message );
            }
        }

        /// <summary>
        /// Same pattern for deletion, checked against the deleted-data listener; abortReadOut is
        /// not cleared here.
        /// </summary>
        [MethodImpl( MethodImplOptions.Synchronized )]
        public override void BeginDeleteRecordData( DeviceClientIds clientId, uint userEventId )
        {
            try
            {
                if ( !IsConnected )
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotConnected , 
                                                                         DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.BeginDeleteRecordData Error. !IsConnected." );
                }

                if ( !IsInitialized )
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotInitialized , 
                                                                         DeviceAccessCatgories.Common , 
                                                                         "RecorderClientBase.BeginDeleteRecordData Error. !IsInitialized." );
                }

                if ( !CanFireOnRecordDataDeleted )
                {
                    throw new ArgumentException( "You must set the DeviceClienBase.BeginDeleteRecordData event listener before." );
                }

                if ( clientId == DeviceClientIds.None )
                {
                    throw new ArgumentException( "RecorderClientBase.BeginDeleteRecordData invalid ClientId!" );
                }

                var d = new OnExecuteDeleteRecordDataDelegate( DoDeleteDeviceRecordData );
                d.BeginInvoke( clientId, userEventId, DeleteRecordDataCallbackMethod, d );
            }
            catch ( DeviceClientException dcex )
            {
                Logger.Error( "RecorderClientBase.BeginDeleteRecordData Key. DeviceClientException: ", DeviceAccessCodes.GeneralCommunicationError, dcex );

                throw;
            }
            catch ( Exception ex )
            {
                Logger.Error( "RecorderClientBase.BeginDeleteRecordData General Key. Message: ", DeviceAccessCodes.GeneralCommunicationError, ex );

                throw new DeviceClientException( DeviceAccessCodes.GeneralCommunicationError , DeviceAccessCatgories.Common , ex.Message );
            }
        }

        /// <summary>
        /// Run on the thread pool by BeginDeleteRecordData. The callback swallows its exceptions,
        /// so implementations report success and failure through events.
        /// </summary>
        protected abstract void DoDeleteDeviceRecordData( DeviceClientIds clientId, uint userEventId );

        /// <summary>
        /// Run on the thread pool by BeginRestoreRecordData after abortReadOut is cleared. The
        /// callback swallows its exceptions, so implementations report through events.
        /// </summary>
        protected abstract void DoRestoreDeviceRecordData( DeviceClientIds clientId, uint userEventId );

        #endregion

        /// <summary>
        /// Called by Initialize with the V command's program name and parsed version; false rejects
        /// the device.
        /// </summary>
        protected abstract bool IsDeviceSupported( string program, Version version );

        #endregion

        #region Events

        /// <summary>
        /// Lock-free subscribe and unsubscribe. Each accessor builds a new combined delegate and
        /// publishes it with Interlocked.CompareExchange, retrying if another thread changed the
        /// field in between. If thread A reads H1 and thread B then swaps in H1+H2, A's exchange
        /// returns H1+H2 instead of H1, so A retries from H1+H2 and no handler is lost.
        /// </summary>
        public event EventHandler< RecorderFileInfosEventArgs > OnDeviceFileInfosReceived
        {
            add
            {
                var handler = deviceFileInfosReceived;
                EventHandler< RecorderFileInfosEventArgs > comparand;
                do
                {
                    comparand = handler;

                    var options = Delegate.Combine( comparand, value );

                    handler = Interlocked.CompareExchange( ref deviceFileInfosReceived, options as EventHandler< RecorderFileInfosEventArgs >, comparand );
                }
                while ( handler != comparand );
            }
            remove
            {
                var handler = deviceFileInfosReceived;
                EventHandler< RecorderFileInfosEventArgs > comparand;
                do
                {
                    comparand = handler;

                    // Removing a handler that is not present leaves the list unchanged. Removing
                    // the last one yields null, which turns CanFireOnRecordFileInformationRead
                    // false.
                    var options = Delegate.Remove( comparand, value );

                    handler = Interlocked.CompareExchange( ref deviceFileInfosReceived, options as EventHandler< RecorderFileInfosEventArgs >, comparand );
                }
                while ( handler != comparand );
            }
        }

        #endregion Events

        #region EventHandler

        /// <summary>
        /// Alive notifications from the PCW communication lead to SendKeepAlive only while
        /// connected.
        /// </summary>
        private void OnCommunicationAlive(object sender, PCWCommunicationAliveArgs e)
        {
            if (!IsConnected)
            {
                return;
            }

            SendKeepAlive();
        }

        #endregion EventHandler
    }
}
