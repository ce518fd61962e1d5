/*
 * Drives a Memograph recorder over a PCW serial, modem or Ethernet layer. It initializes device
 * info, reads and restores record data, deletes it, reads the configuration, and reads or sets the
 * device clock. Most device operations begin with a DC command, usually followed by a
 * WaitBeforeNextCmd pause. Block transfers go through ReadOutAndSaveResult, which writes the first
 * reply and each acknowledged follow-up block to a file, tracks a 0–9 sequence number and sends DC
 * again when done. The Do* operations mostly report their outcome through event args instead of
 * throwing, while Initialize caches Info and sets the time-access flag that gates ReadDateTime and
 * SynchronizeDateTime.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Shared;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Resources;
using Jalvirio.Shared.File;
using DaCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands.DaCmd;
using DcCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands.DcCmd;
using DdCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands.DdCmd;
using DiCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands.DiCmd;
using DiCmdValue = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands.DiCmdValue;
using DkCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands.DkCmd;
using DrCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Commands.DrCmd;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph
{
    /// <summary>
    /// Memograph client for device access with FDM transport layer.
    /// </summary>
    public sealed class MemographClient : RecorderClientBase2
    {
        /// <summary>
        /// Pause in milliseconds (500) between consecutive device commands; it also serves as the
        /// ReadTimeout of the default serial port.
        /// </summary>
        private const int WaitBeforeNextCmd = 500;
        /// <summary>
        /// Backing field for the StorageInterpreter getter; it stays null until that getter is
        /// first read.
        /// </summary>
        private MemographStorageInterpreter storageInterpreter;
        /// <summary>
        /// Extension of the configuration file written during configuration readout;
        /// ReadOutRecordData uses the same ".set" literal for its DK readout file.
        /// </summary>
        private readonly string ConfigExtension = ".set";

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="communication"></param>
        public MemographClient( IDeviceCommunication communication )
            : base( communication )
        {
            // Only the PCW serial, modem and Ethernet layers pass this check; null fails it as
            // well and leads to NotSupportedException.
            if ( !IsCommunicationSupported( communication ) )
            {
                throw new NotSupportedException( "MemographClient Need PCWSerialCommunication Layer" );
            }
            ( (PCWCommunicationBase) communication ).SendRetryCount = 1;
        }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="name"></param>
        public MemographClient( string name )
            : base( name )
        {
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public MemographClient()
            : this( "" )
        {

        }

        /// <summary>
        /// Dtor.
        /// </summary>
        ~MemographClient()
        {
            Dispose();
        }

        /// <summary>
        /// Set by Initialize from the device options string. It stays false until Initialize
        /// reaches that step, which makes the date/time operations refuse to run.
        /// </summary>
        private bool IsTimeSyncEnabled { get; set; }

        /// <summary>
        /// Gets the device key.
        /// </summary>
        public override DeviceTypeKeys DeviceKey
        {
            get { return DeviceTypeKeys.Memograph; }
        }

        /// <summary>
        /// Set only
        /// </summary>
        public override IDeviceCommunication Communication
        {
            // Assigns through the base setter first, then casts the stored layer to
            // PCWCommunicationBase to allow one send retry. A layer of any other type makes that
            // cast throw InvalidCastException after the assignment has already taken place.
            set
            {
                base.Communication = value;
                ( (PCWCommunicationBase) communication ).SendRetryCount = 1;
            }
        }

        /// <summary>
        /// Reads the key (DK) and record (DA) data into two files under dir, then passes the record
        /// file and MaxMassStorageFileSize to the interpreter's split. It returns a map of file
        /// path to error. On success every entry has a null error. A DeviceClientException from any
        /// step instead yields a single entry for dir + fileName + Extension that carries that
        /// exception. Other exception types propagate to the caller.
        /// </summary>
        private Dictionary<string, DeviceClientException> ReadOutRecordData( DeviceClientIds clientId, string dir, string fileName,
            uint userEventId )
        {
            Dictionary<string, DeviceClientException> recordFileDict;
            try
            {
                // Read out key.
                ReadOutAndSaveResult<DkCmd>( clientId, dir, fileName + ".set", false, userEventId );
                // Send DC command after DK command.
                var dcCmdValue = new DcCmd( (PCWCommunicationBase) Communication ).Execute();
                // ReadOutAndSaveResult has already sent DC in its finally block. This second DC is
                // checked, and an invalid reply aborts before the DA readout starts.
                if ( !dcCmdValue.IsValid )
                {
                    Logger.Error( "MemographClient.ReadOutRecordData Key. DC Command Error.",
                        DeviceAccessCodes.DeviceError_CommandExecution );
                    throw new DeviceClientException( DeviceAccessCodes.DeviceError_CommandExecution,
                        DeviceAccessCatgories.Transfer, "RecorderClientBase.ReadOutConfiguration Key. DC Command Error." );
                }
                // Gives the device WaitBeforeNextCmd (500 ms) after DC before the DA readout
                // command.
                Thread.Sleep( WaitBeforeNextCmd );
                // Read out recorder.
                ReadOutAndSaveResult<DaCmd>( clientId, dir, fileName + Extension, false, userEventId );

                var fileList = MStorageInterpreter.SplitRecordDataFiles( dir, fileName, MaxMassStorageFileSize );

                recordFileDict = new Dictionary<string, DeviceClientException>();
                // Dictionary.Add throws ArgumentException if the split returns the same path
                // twice.
                fileList.ForEach( r => recordFileDict.Add( r, null ) );
            }
            catch ( DeviceClientException e )
            {
                // The key is built by plain string concatenation, so it names the written file
                // only when dir ends with a path separator.
                recordFileDict = new Dictionary<string, DeviceClientException>
                {
                    { dir + fileName + Extension, e }
                };
            }
            return recordFileDict;
        }

        /// <summary>
        /// Generic readout. T is instantiated by reflection with Communication as its single
        /// constructor argument, so T needs such a constructor, must implement IReadOutCmd and must
        /// derive from DeviceCmdBase, or the casts below throw. The first reply and every follow-up
        /// block go into one file; each write is flushed and reported through
        /// FireOnDataAmountReceived with its byte count. DC is sent in the finally block whatever
        /// the outcome.
        /// </summary>
        private void ReadOutAndSaveResult<T>( DeviceClientIds clientId, string dir, string file, bool append, UInt32 userEventId )
        {
            // Null or empty dir or file is rejected with a plain Exception before the try, so no
            // file is opened and the finally block's DC is not sent in this case.
            if ( string.IsNullOrEmpty( dir ) || string.IsNullOrEmpty( file ) )
            {
                Logger.Error( "RecorderClientBase.ReadOutAndSaveResult Invalid Arguments.", DeviceAccessCodes.DeviceError_InvalidArguments );
                throw new Exception( "RecorderClientBase.ReadOutAndSaveResult Invalid Arguments." );
            }
            try
            {
                // Open/Create a file for appendend.
                using ( var fileStream = FileHelper.Create( dir, file, append ) )
                {
                    // The same command type is handed to every AckCmd and NackCmd created below.
                    var type = typeof ( T );

                    // Create and execute the read out command.
                    var cmd = (IReadOutCmd) System.Activator.CreateInstance( type, Communication );
                    cmd.ClientId = clientId;
                    var cmdValue = ( (DeviceCmdBase) cmd ).Execute();
                    if ( !cmdValue.IsValid )
                    {
                        Logger.Error( "RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error.",
                            DeviceAccessCodes.DeviceError_CommandExecution );
                        throw new DeviceClientException( DeviceAccessCodes.DeviceError_CommandExecution,
                            DeviceAccessCatgories.Transfer, "RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error." );
                    }

                    // A valid reply is cast to IReadOutCmdValue for its Data block and for the
                    // ExistMore flag that drives the loop.
                    var readOutCmdValue = (IReadOutCmdValue) cmdValue;
                    fileStream.Write( readOutCmdValue.Data, 0, readOutCmdValue.Data.Length );
                    fileStream.Flush();

                    FireOnDataAmountReceived( new DeviceDataAmountEventArgs( readOutCmdValue.Data.Length, userEventId ) );

                    var existMore = readOutCmdValue.ExistMore;
                    // k 10=> 0~9、in cumulative
                    var bigK = 0;
                    // Each pass requests the next block with an ACK, checks its sequence number
                    // against bigK, writes the block and checks for cancellation. The loop ends
                    // when a reply reports no more data.
                    while ( existMore )
                    {
                        // Pauses ReadTimeOut (100 ms in this class) before each acknowledgement.
                        Thread.Sleep( ReadTimeOut );

                        var ackCmdValue = (AckCmdValue) new AckCmd( (PCWCommunicationBase) Communication, type ).Execute();
                        var data = ackCmdValue.Data;
                        // ExistMore is taken from the reply even when the reply is invalid. The
                        // sequence check below runs only while more data follows, so the final
                        // block is written without it.
                        existMore = ackCmdValue.ExistMore;
                        // workaround for incorrect sequence number from device.
                        // see: RecChgDoc_en_V11_186.pdf, page 99 "Fehler-Recovery Layer 2(Error-Recovery Layer 2)"
                        bigK = bigK < 9 ? bigK + 1 : 0;
                        if ( existMore )
                        {
                            // A block is accepted only when the reply is valid and its number
                            // equals bigK. Example: bigK runs 1..9 over the first nine ACKs and
                            // wraps to 0, so the tenth ACK reply must carry 0.
                            if ( !ackCmdValue.IsValid || ackCmdValue.Number != bigK )
                            {
                                data = null;
                                // Numbers above 9 are treated as 0, while negative numbers are
                                // kept and select the NACK path.
                                var number = ackCmdValue.Number <= 9 ? ackCmdValue.Number : 0;
                                if ( number < 0 )
                                {
                                    // 此時數字顯示多少為錯誤訊息代號
                                    var nackCmdValue = (NackCmdValue) new NackCmd( (PCWCommunicationBase) Communication, type ).Execute();

                                    if ( !nackCmdValue.IsValid && nackCmdValue.Number < 0 )
                                    {
                                        // Sends up to five further NACKs, one second apart. The
                                        // loop stops early only on a valid reply with a number
                                        // above zero.
                                        for ( var i = 0; i < 5; i++ )
                                        {
                                            Thread.Sleep( 1000 );
                                            nackCmdValue = (NackCmdValue) new NackCmd( (PCWCommunicationBase) Communication, type ).Execute();

                                            if ( nackCmdValue.IsValid && nackCmdValue.Number > 0 )
                                                break;
                                        }
                                    }

                                    // A valid NACK whose number equals bigK supplies the block.
                                    // One whose number lies behind bigK, or is 9 while bigK is 0,
                                    // is handled as a repeat of the previous block. Any other NACK
                                    // leaves data null.
                                    if ( nackCmdValue.IsValid )
                                    {
                                        if ( nackCmdValue.Number == bigK )
                                        {
                                            data = nackCmdValue.Data;
                                        }
                                        else if ( nackCmdValue.Number < bigK || ( nackCmdValue.Number == 9 && bigK == 0 ) )
                                        {
                                            // Decrementing here cancels the increment at the top
                                            // of the next pass, so the same number is expected
                                            // again. Example: bigK 3 and reply 2 give bigK 2, and
                                            // the next pass restores 3. With bigK 0 and reply 9,
                                            // bigK becomes -1, and the next pass gives 0. Continue
                                            // skips both the write and the cancellation check.
                                            bigK--;
                                            continue;
                                        }
                                    }
                                }
                                else if ( number < bigK || ( number == 9 && bigK == 0 ) )
                                {
                                    // Same repeat handling for a lower number taken straight from
                                    // the ACK, with no NACK sent. Example: bigK 4 and ACK number
                                    // 12 map to 0, which is below 4, so the block is requested
                                    // again. A number above bigK, other than the 9-to-0 wrap,
                                    // leaves data null.
                                    bigK--;
                                    continue;
                                }
                            }
                        }
                        // Data is null whenever this pass produced no acceptable block, including
                        // a final reply without data. Every such case ends the readout with
                        // CommunicationError, and the finally block still sends DC.
                        if ( data == null )
                        {
                            Logger.Error(
                                "Memograph.ReadOutAndSaveResult. ReadOut Command Error.",
                            DeviceAccessCodes.CommunicationError );
                            throw new DeviceClientException( DeviceAccessCodes.CommunicationError,
                                                             DeviceAccessCatgories.Transfer );
                        }

                        fileStream.Write( data, 0, data.Length );
                        fileStream.Flush();

                        FireOnDataAmountReceived( new DeviceDataAmountEventArgs( data.Length, userEventId ) );

                        // Cancellation is checked only after a block has been written, so the file
                        // keeps the blocks received so far before CancelException leaves the
                        // method.
                        if ( abortReadOut )
                        {
                            throw new CancelException();
                        }
                    }
                }
            }
            finally
            {
                // close communication
                new DcCmd( (PCWCommunicationBase) Communication ).Execute();
            }
        }

        /// <summary>
        /// Typed view of StorageInterpreter. The cast holds because the getter below only ever
        /// creates a MemographStorageInterpreter.
        /// </summary>
        private MemographStorageInterpreter MStorageInterpreter
        {
            get { return (MemographStorageInterpreter) StorageInterpreter; }
        }

        /// <summary>
        /// Get the read time out.
        /// </summary>
        protected override int ReadTimeOut
        {
            // Used by ReadOutAndSaveResult as the pause before each ACK in a multi-block readout.
            get { return 100; }
        }

        /// <summary>
        /// Overridden. Deletes the record data from the device.<BR/>
        /// Do not use this method directly.<BR/>
        /// Use the <see cref="RecorderClientBase.DeleteDeviceRecordDataAsync"/> method instead.
        /// </summary>
        protected override void DoDeleteDeviceRecordData( DeviceClientIds clientId, uint userEventId )
        {
            // Errors from any step are stored in args rather than thrown, and the finally block
            // raises the deleted event in every case.
            var args = new DeviceDeleteDataEventArgs( userEventId );
            try
            {
                // Neither the DC nor the DD reply is inspected. Only exceptions thrown by the
                // commands reach the catch blocks and mark args as failed.
                new DcCmd( (PCWCommunicationBase)Communication ).Execute();
                Thread.Sleep( WaitBeforeNextCmd );
                var ddCmd = new DdCmd( (PCWCommunicationBase)Communication ) { ClientId = clientId };

                ddCmd.Execute();
            }
            catch ( DeviceClientException e )
            {
                SetEvtArgsError( args, e );
                Logger.Error( "MemographClient.DoDeleteDeviceRecordData DeviceClientException. ",
                    DeviceAccessCodes.DeviceError_CommandExecution, e );
            }
            catch ( Exception e )
            {
                SetEvtArgsError( args, e );
                Logger.Error( "MemographClient.DoDeleteDeviceRecordData Exception. ",
                              DeviceAccessCodes.DeviceError_CommandExecution, e );
            }
            finally
            {
                FireOnRecordDataDeleted( args );
            }
        }

        /// <summary>
        /// Reads out the recorded data from Device.<BR/>
        /// (Not suitable for use with overwrite setting "Yes").<BR/>
        /// Read out command: RM:AllReadWithoutDelete
        /// Clear command: RM:Delete
        /// Do not use this method directly.<BR/>
        /// Use the <see cref="RecorderClientBase.RestoreDeviceRecordDataAsync"/> method instead.
        /// </summary>
        protected override void DoRestoreDeviceRecordData( DeviceClientIds clientId, uint userEventId )
        {
            // This method raises the changed event only from its catch blocks; the success path
            // ends with DoParseMassStorageRecordData.
            var args = new DeviceRecordDataEventArgs( userEventId );
            var tempSavePath = GetTempSavePath();
            try
            {
                // Runs DC, DR and DC with a WaitBeforeNextCmd pause after each, then the same
                // readout as DoReadDeviceRecordData. None of these three replies is inspected.
                new DcCmd( (PCWCommunicationBase)Communication ).Execute();
                Thread.Sleep( WaitBeforeNextCmd );
                var drCmd = new DrCmd( (PCWCommunicationBase)Communication )
                {
                    ClientId = clientId
                };
                drCmd.Execute();

                Thread.Sleep( WaitBeforeNextCmd );
                new DcCmd( (PCWCommunicationBase)Communication ).Execute();
                Thread.Sleep( WaitBeforeNextCmd );

                // A transfer failure comes back as a dictionary entry carrying the exception. That
                // entry is passed on to DoParseMassStorageRecordData rather than caught below.
                var recordFileDict = ReadOutRecordData( clientId, tempSavePath, RecordsFileName, userEventId );
                DoParseMassStorageRecordData( DateTime.MinValue, DateTime.MinValue, recordFileDict, string.Empty, userEventId, true );
            }
            catch ( CancelException )
            {
                // Only cancellation removes the temp directory; the other failure paths leave it
                // in place.
                PathHelper.Delete( tempSavePath );
                SetEvtArgsError( args, DeviceAccessCodes.UserCanceled, Strings.Cancel );
                FireOnRecordDataChanged( args );
            }
            catch ( DeviceClientException e )
            {
                SetEvtArgsError( args, e );
                Logger.Error( "MemographClient.DoRestoreDeviceRecordData DeviceClientException. ",
                    DeviceAccessCodes.DeviceError_CommandExecution, e );
                FireOnRecordDataChanged( args );
            }
            catch ( Exception e )
            {
                SetEvtArgsError( args, e );
                Logger.Error( "MemographClient.DoRestoreDeviceRecordData Exception. ",
                    DeviceAccessCodes.DeviceError_CommandExecution, e );
                FireOnRecordDataChanged( args );
            }
        }

        /// <summary>
        /// Overridden. Gets the record data from the device asynchronous.<BR/>
        /// Do not use this method directly.<BR/>
        /// Use the <see cref="RecorderClientBase.ReadDeviceRecordDataAsync"/> method instead.
        /// </summary>
        protected override void DoReadDeviceRecordData( DeviceClientIds clientId, uint userEventId )
        {
            var args = new DeviceRecordDataEventArgs( userEventId );
            var tempSavePath = GetTempSavePath();
            // This check sits outside the try, so a missing temp directory throws to the caller
            // instead of being reported through the changed event.
            if ( string.IsNullOrEmpty( tempSavePath ) ) // Temp directory can't be created.
            {
                Logger.Error( "MemographClient.DoReadDeviceRecordData. Can't create the temp save path.",
                    DeviceAccessCodes.DeviceError_InvalidPath );
                throw new DeviceClientException( DeviceAccessCodes.DeviceError_CommandExecution, DeviceAccessCatgories.Transfer,
                    "MemographClient.DoReadDeviceRecordData Error. Can't create the temp save path." );
            }
            try
            {
                // Goes through the Execute override, which passes DC straight to the base
                // implementation. An invalid DC reply is reported as DeviceHasRunningProcess.
                var dcCmdValue = (UserCmdValue) Execute<DcCmd>();
                if ( !dcCmdValue.IsValid )
                {
                    throw new DeviceClientException( DeviceAccessCodes.DeviceHasRunningProcess, DeviceAccessCatgories.Transfer );
                }

                Thread.Sleep( WaitBeforeNextCmd );
                var diCmd = new DiCmd( (PCWCommunicationBase)Communication ) { ClientId = clientId };
                var diCmdValue = (DiCmdValue) diCmd.Execute();
                // Device has communication error. Try again.
                if ( !diCmdValue.IsValid )
                {
                    Logger.Error( "MemographClient.DoReadDeviceRecordData Key. DI command.",
                        DeviceAccessCodes.DeviceError_CommandExecution );
                    throw new DeviceClientException( DeviceAccessCodes.DeviceError_CommandExecution,
                        DeviceAccessCatgories.Transfer, "MemographClient.DoReadDeviceRecordData Error. DI Cmd." );
                }
                // A valid DI reply without values ends the read with NoRecordData before any
                // readout starts.
                if ( !diCmdValue.ExistValues )
                {
                    throw new DeviceClientException( DeviceAccessCodes.NoRecordData, DeviceAccessCatgories.Transfer );
                }
                Thread.Sleep( WaitBeforeNextCmd );

                // Same readout and parse as the restore path. ReadOutRecordData turns
                // DeviceClientException into a dictionary entry instead of throwing.
                var recordFileDict = ReadOutRecordData( clientId, tempSavePath, RecordsFileName, userEventId );
                DoParseMassStorageRecordData( DateTime.MinValue, DateTime.MinValue, recordFileDict, string.Empty, userEventId, true );
            }
            catch ( CancelException )
            {
                PathHelper.Delete( tempSavePath );
                SetEvtArgsError( args, DeviceAccessCodes.UserCanceled, Strings.Cancel );
                FireOnRecordDataChanged( args );
            }
            catch ( DeviceClientException e )
            {
                SetEvtArgsError( args, e );
                Logger.Error( "MemographClient.DoReadDeviceRecordData DeviceClientException. ",
                    DeviceAccessCodes.DeviceError_CommandExecution, e );
                FireOnRecordDataChanged( args );
            }
            catch ( Exception e )
            {
                SetEvtArgsError( args, e );
                Logger.Error( "MemographClient.DoReadDeviceRecordData Exception. ",
                    DeviceAccessCodes.DeviceError_CommandExecution, e );
                FireOnRecordDataChanged( args );
            }
        }

        /// <summary>
        /// Overridden. Get the current configuration from the device asynchronous.<BR/>
        /// Do not use this method directly.<BR/>
        /// Use the <see cref="RecorderClientBase.ReadDeviceConfiguration(uint)"/> method instead.
        /// </summary>
        protected override IDeviceConfiguration DoReadDeviceConfiguration( DeviceClientIds clientId, uint userEventId )
        {
            // The read-configuration event is raised from the finally block on every exit,
            // including the successful return and each null return.
            var args = new DeviceConfigDataEventArgs( userEventId );
            var tempSavePath = GetTempSavePath();
            try
            {
                // Send DC command to close communication with device.
                var dcCmdValue = new DcCmd( (PCWCommunicationBase) Communication ).Execute();
                if ( !dcCmdValue.IsValid )
                {
                    Logger.Error( "MemographClient.DoReadDeviceConfiguration DC Command Error.",
                        DeviceAccessCodes.DeviceError_CommandExecution );
                    throw new DeviceClientException( DeviceAccessCodes.DeviceError_CommandExecution, DeviceAccessCatgories.Transfer,
                        "RecorderClientBase.DoReadDeviceConfiguration DC Command Error." );
                }
                // The parser below reads tempSavePath + ConfigFileName + ConfigExtension, a path
                // built by plain string concatenation.
                ReadOutCurrentConfiguration( clientId, tempSavePath, ConfigFileName + ConfigExtension, userEventId );
                IDeviceConfiguration deviceConfiguration;
                MassStorageQuality quality = StorageInterpreter.ParseConfiguration(
                    tempSavePath + ConfigFileName + ConfigExtension, out deviceConfiguration );
                // Configuration is set on args before the cancel and quality checks, so the event
                // carries the parsed object even when the method returns null.
                args.Configuration = deviceConfiguration;
                if ( abortReadOut )
                {
                    throw new CancelException();
                }
                // A parse quality other than Ok records the error on args, leaves the temp files
                // in place and returns null.
                if ( quality != MassStorageQuality.Ok )
                {
                    SetEvtArgsError( args, quality );
                    Logger.Error( "MemographClient.DoReadDeviceConfiguration ReadOutCurrentConfiguration Key. ",
                        DeviceAccessCodes.DeviceError_CommandExecution );
                    return null;
                }
                // Temp files are deleted only after a successful parse or on cancellation.
                PathHelper.Delete( tempSavePath );
                return deviceConfiguration;
            }
            catch ( CancelException )
            {
                PathHelper.Delete( tempSavePath );
                SetEvtArgsError( args, DeviceAccessCodes.UserCanceled, Strings.Cancel );
            }
            catch ( DeviceClientException e )
            {
                SetEvtArgsError( args, e );
                Logger.Error( "MemographClient.DoReadDeviceConfiguration DeviceClientException. ",
                    DeviceAccessCodes.DeviceError_CommandExecution, e );
            }
            catch ( Exception e )
            {
                SetEvtArgsError( args, e );
                Logger.Error( "MemographClient.DoReadDeviceConfiguration Exception. ",
                    DeviceAccessCodes.DeviceError_CommandExecution, e );
            }
            finally
            {
                FireOnReadConfiguration( args );
            }
            // Reached only after a caught exception, so every failure, cancellation included,
            // returns null to the caller.
            return null;
        }

        /// <summary>
        /// Overridden. Reads out the current configuration from the device and save the result into the temporary directory.
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="dir"></param>
        /// <param name="fileName"></param>
        /// <param name="configId"></param>
        /// <param name="userEventId"></param>
        protected override void ReadOutConfiguration( DeviceClientIds clientId, string dir, string fileName, ushort configId, uint userEventId )
        {
            // Send DC command to close communication with device.
            var dcCmdValue = new DcCmd( (PCWCommunicationBase) Communication ).Execute();
            // An invalid DC reply aborts before the DK readout. The readout writes the result to
            // the given dir and fileName and sends DC again in its finally block.
            if ( !dcCmdValue.IsValid )
            {
                Logger.Error( "MemographClient.ReadOutConfiguration Key. DC Command Error.",
                    DeviceAccessCodes.DeviceError_CommandExecution );
                throw new DeviceClientException( DeviceAccessCodes.DeviceError_CommandExecution, DeviceAccessCatgories.Transfer,
                    "RecorderClientBase.ReadOutConfiguration Key. DC Command Error." );
            }

            ReadOutAndSaveResult<DkCmd>( clientId, dir, fileName, false, userEventId );
        }

        /// <summary>
        /// Overridden. Determinate, whether the device is ready including the program/version for operation.
        /// </summary>
        protected override bool IsDeviceSupported( string program, Version version )
        {
            // Returns false for a null or empty program or a null version. Otherwise the result
            // rests on the program string alone, and the version value is not compared.
            if ( string.IsNullOrEmpty( program ) || version == null )
            {
                return false;
            }
            return JalvirioDeviceIdentifier.IsMemograph( program );
        }

        /// <summary>
        /// Overridden. Executes a device access command.
        /// </summary>
        protected override DeviceCmdValue Execute<T>()
        {
            var type = typeof ( T );
            // A request for VCmdBase is redirected to VCmd; every other type goes to the base
            // unchanged.
            if ( type == typeof ( VCmdBase ) )
            {
                return base.Execute<VCmd>();
            }

            return base.Execute<T>();
        }

        /// <summary>
        /// Overridden. Returns the device specific <see cref="IMassStorageInterpreter"/>.
        /// </summary>
        protected override IMassStorageInterpreter StorageInterpreter
        {
            get
            {
                // Created on first access and reused on every later access.
                return storageInterpreter ?? ( storageInterpreter = new MemographStorageInterpreter() );
            }
        }

        /// <summary>
        /// Gets the default serial port which is connected with the device.
        /// </summary>
        public override SerialPort SerialDefaultPort
        {
            get
            {
                // Builds a new SerialPort on every get: COM1, 19200 baud, 8 data bits, no parity,
                // one stop bit, and a 500 ms read timeout taken from WaitBeforeNextCmd.
                return new SerialPort
                {
                    PortName = "COM1",
                    BaudRate = 19200,
                    DataBits = 8,
                    ReadTimeout = WaitBeforeNextCmd,
                    Parity = Parity.None,
                    StopBits = StopBits.One,
                };
            }
        }

        /// <summary>
        /// Overridden. Gets the device info asynchronous.<BR/>
        /// Do not use this method directly.<BR/>
        /// Use the <see cref="DeviceClientBase.InitializeAsync()"/> method instead.
        /// </summary>
        [MethodImpl( MethodImplOptions.Synchronized )]
        public override IDeviceInfo Initialize()
        {
            // Synchronized locks on this instance, so concurrent calls run one after another. Once
            // Info is set, later calls return it with no device traffic.
            if ( Info != null )
            {
                return Info;
            }

            try
            {
                // DC is sent first. An invalid reply is reported as DeviceHasRunningProcess before
                // the base initialization runs.
                var userCmdValue = (UserCmdValue)Execute<DcCmd>();
                if ( !userCmdValue.IsValid )
                {
                    throw new DeviceClientException( DeviceAccessCodes.DeviceHasRunningProcess, DeviceAccessCatgories.Transfer );
                }
                base.Initialize();
                // The base call is expected to fill Info; if Info is still null, initialization
                // fails with DeviceError_InvalidArguments.
                if ( Info == null )
                {
                    throw new DeviceClientException( DeviceAccessCodes.DeviceError_InvalidArguments, DeviceAccessCatgories.Transfer,
                        "MemographClient.Initialize Error. deviceInfoBase == null." );
                }

                // The TAG reply supplies the tag. Type and subtype are then fixed to Memograph and
                // None, whatever the base initialization set.
                var tagCmdValue = (TagCmdValue)Execute<TagCmd>();
                if ( !tagCmdValue.IsValid )
                {
                    throw new DeviceClientException( DeviceAccessCodes.DeviceError_CommandExecution, DeviceAccessCatgories.Transfer,
                        "MemographClient.Initialize Error. TAG Cmd Error." );
                }
                ( (DeviceInfoBase) Info ).Tag = tagCmdValue.Tag;
                ( (DeviceInfoBase) Info ).DeviceType = DeviceTypeKeys.Memograph;
                ( (DeviceInfoBase) Info ).DeviceSubType = DeviceSubTypeKeys.None;

                var options = ( (DeviceInfoBase) Info ).Options;
                // Time access is enabled only when options has at least 16 characters and its
                // character at index 15 is not '0'. Example: a 16-character string ending in '1'
                // gives true, while a 15-character, empty or null string gives false.
                IsTimeSyncEnabled = !( string.IsNullOrEmpty( options ) || ( options.Length < 16 || options[ 15 ] == '0' ) );
            }
            catch ( DeviceCommunicationException e )
            {
                // If a failure occurs after base.Initialize has set Info, Info stays set, and the
                // next call returns it at once. Communication errors are wrapped, client errors
                // are logged and rethrown unchanged, and anything else becomes a CommandExecution
                // error with the original message.
                throw new DeviceClientException( e );
            }
            catch ( DeviceClientException e )
            {
                Logger.Error( "MemographClient.Initialize Key. DeviceClientException: ", DeviceAccessCodes.DeviceError_CommandExecution, e );
                throw;
            }
            catch ( Exception e )
            {
                Logger.Error( "MemograhMClient.Initialize General Key.", DeviceAccessCodes.DeviceError_CommandExecution, e );
                throw new DeviceClientException( DeviceAccessCodes.DeviceError_CommandExecution,
                    DeviceAccessCatgories.Transfer, e.Message );
            }
            return Info;
        }

        /// <summary>
        /// Check communication.
        /// </summary>
        /// <param name="comm"></param>
        /// <returns></returns>
        public bool IsCommunicationSupported( IDeviceCommunication comm )
        {
            // Null and any other layer type return false; the constructor that takes a layer
            // throws NotSupportedException on false.
            return comm != null &&
                   ( comm is PCWSerialCommunication || comm is PCWModemCommunication || comm is PCWEthernetCommunication );
        }

        /// <summary>
        /// Gets whether the device time is accessible (enabled in the device UI).
        /// </summary>
        public bool IsDeviceTimeAccessAllowed
        {
            get
            {
                // Reflects the options flag read by Initialize and stays false before that.
                return IsTimeSyncEnabled;
            }
        }

        /// <summary>
        /// Synchronous read of device date and time for a recorder.
        /// </summary>
        /// <returns></returns>
        public override DateTime ReadDateTime()
        {
            try
            {
                // All three guards throw inside the try, so the DeviceClientException catch logs
                // each one before rethrowing it.
                if ( !IsConnected )
                {
                    throw new DeviceClientException( DeviceAccessCodes.DeviceDisconnected, DeviceAccessCatgories.Transfer,
                        "RecorderClientBase.ReadDateTime Error. !IsConnected." );
                }
                if ( !IsInitialized )
                {
                    throw new DeviceClientException( DeviceAccessCodes.DeviceError_InvalidArguments, DeviceAccessCatgories.Transfer,
                        "RecorderClientBase.ReadDateTime Error. !IsInitialized." );
                }
                // Time access must have been enabled by the device options read in Initialize;
                // otherwise NotSupported is thrown.
                if ( !IsDeviceTimeAccessAllowed )
                {
                    throw new DeviceClientException( DeviceAccessCodes.NotSupported, DeviceAccessCatgories.Transfer,
                        "RecorderClientBase.SynchronizeDateTime not enabled from the device!." );
                }

                var atrCmd = new AtrCmd( (PCWCommunicationBase) Communication );
	            var atrCmdValue = (AtrCmdValue) atrCmd.Execute();
                // An invalid ATR reply is reported as DeviceError_InvalidArguments.
                if ( !atrCmdValue.IsValid )
                {
                    throw new DeviceClientException( DeviceAccessCodes.DeviceError_InvalidArguments, DeviceAccessCatgories.Transfer,
                        "RecorderClientBase.ReadDateTime Error. ATR Cmd." );
                }
	            return atrCmdValue.DateTime;
            }
            catch ( DeviceClientException e )
            {
                Logger.Error( "Memograph.ReadDateTime Key. DeviceClientException: ", DeviceAccessCodes.DeviceError_CommandExecution, e );
                throw;
            }
            catch ( DeviceCommunicationException e )
            {
                Logger.Error( "Memograph.ReadDateTime Key. DeviceCommunicationException: ",
                    DeviceAccessCodes.DeviceError_CommandExecution, e );
                // Communication failures are logged and rethrown wrapped in DeviceClientException.
                // Any other exception becomes a CommandExecution error carrying the original
                // message.
                throw new DeviceClientException( e );
            }
            catch ( Exception e )
            {
                Logger.Error( "Memograph.ReadDateTime Key. Exception: ", DeviceAccessCodes.DeviceError_CommandExecution, e );
                throw new DeviceClientException( DeviceAccessCodes.DeviceError_CommandExecution, DeviceAccessCatgories.Transfer, e.Message );
            }
        }

        /// <summary>
        /// Synchronous set device date and time for a recorder.
        /// Min. date and time which can be set in the device memory: 1980-01-01 00:00:00.
        /// </summary>
        public override void SynchronizeDateTime()
        {
            // These guards run outside any try, so they throw without being logged, unlike the
            // same checks in ReadDateTime.
            if ( !IsConnected )
            {
                throw new DeviceClientException( DeviceAccessCodes.DeviceDisconnected, DeviceAccessCatgories.Transfer,
                    "RecorderClientBase.SynchronizeDateTime Error. !IsConnected." );
            }
            if ( !IsInitialized )
            {
                throw new DeviceClientException( DeviceAccessCodes.DeviceError_InvalidArguments, DeviceAccessCatgories.Transfer,
                    "RecorderClientBase.SynchronizeDateTime Error. !IsInitialized." );
            }
            if ( !IsDeviceTimeAccessAllowed )
            {
                throw new DeviceClientException( DeviceAccessCodes.NotSupported, DeviceAccessCatgories.Transfer,
                    "RecorderClientBase.SynchronizeDateTime not enabled from the device!." );
            }

            // The clock write is left to the base implementation once the Memograph time-access
            // check has passed.
            base.SynchronizeDateTime();
        }
    }
}
