/*
 * Drives a recorder over a PCW serial, modem or Ethernet link by sending device commands in a
 * fixed order and saving the replies into temporary files. Read, restore, delete and configuration
 * requests each begin with a DC command and pause between commands. Bulk transfers go through
 * ReadOutAndSaveResult, which takes a first reply and then acknowledges numbered packages until
 * the device reports no more data. Initialize must run before the clock methods, because it reads
 * the options string that decides whether clock access is allowed. Errors in the long operations
 * are stored in event arguments and raised as events rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands;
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
using DaCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands.DaCmd;
using DcCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands.DcCmd;
using DdCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands.DdCmd;
using DiCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands.DiCmd;
using DiCmdValue = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands.DiCmdValue;
using DkCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands.DkCmd;
using DrCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Commands.DrCmd;
using DeviceClientIds = Jalvirio.DeviceAccess.Connection.Shared.DeviceClientIds;
using DeviceCommunicationException = Jalvirio.DeviceAccess.Communication.DeviceCommunicationException;
using DeviceTypeKeys = Jalvirio.DeviceAccess.Connection.Shared.DeviceClientBase.DeviceTypeKeys;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS
{
    /// <summary>
    /// The class is sealed, so StorageInterpreter always returns its own
    /// MemographSStorageInterpreter, and MStorageInterpreter relies on that when it casts.
    /// </summary>
    public sealed class MemographSClient : RecorderClientBase2
    {
        /// <summary>
        /// Pause of 500 milliseconds placed between consecutive device commands; it is also the
        /// read timeout of the default serial port.
        /// </summary>
        private const int WaitBeforeNextCmd = 500;

        /// <summary>
        /// Cache that stays null until StorageInterpreter is first read.
        /// </summary>
        private MemographSStorageInterpreter storageInterpreter;

        /// <summary>
        /// Extension of the configuration file read by DoReadDeviceConfiguration; ReadOutRecordData
        /// gives its DK reply the same ".set" ending as a literal.
        /// </summary>
        readonly string ConfigExtension = ".set";

        public MemographSClient(IDeviceCommunication communication)
            : base(communication)
        {
            // Null and any layer other than the three PCW kinds accepted by
            // IsCommunicationSupported are rejected before the cast below, which sets the layer's
            // send retry count to 1.
            if (!IsCommunicationSupported(communication))
            {
                throw new NotSupportedException("MemographSClient Need PCWSerialCommunication Layer");
            }
            ((PCWCommunicationBase) communication).SendRetryCount = 1;
        }

        /// <summary>
        /// No communication layer is checked or configured here, so one has to be assigned through
        /// the Communication setter, which also applies the retry count of 1.
        /// </summary>
        public MemographSClient(string name)
            : base(name)
        {
        }

        public MemographSClient()
            : this(String.Empty)
        {
        }

        /// <summary>
        /// Calls Dispose when the object is collected.
        /// </summary>
        ~MemographSClient()
        {
            Dispose();
        }

        /// <summary>
        /// Set only by Initialize from the device's options string; it is false until then, which
        /// blocks ReadDateTime and SynchronizeDateTime.
        /// </summary>
        private bool IsTimeSyncEnabled { get; set; }

        public override DeviceTypeKeys DeviceKey
        {
            get { return DeviceTypeKeys.MemographS; }
        }

        /// <summary>
        /// Only the setter is overridden; the getter comes from the base. Because the setter casts
        /// to PCWCommunicationBase, the assigned layer has to be of that kind.
        /// </summary>
        public override IDeviceCommunication Communication
        {
            set
            {
                // The base assignment must come first, because the next line casts the base field
                // that it fills.
                base.Communication = value;
                ((PCWCommunicationBase) communication).SendRetryCount = 1;
            }
        }

        /// <summary>
        /// Read out the Data saved by the device into the directory. 
        /// the File Name has to be different for each file.
        /// The File name will be extented with "_[number]" (where number is starting from 1) 
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="dir"></param>
        /// <param name="fileName"></param>
        /// <param name="userEventId"></param>
        /// <returns>a set of files that contains the read out data</returns>
        private Dictionary<string, DeviceClientException> ReadOutRecordData(
            DeviceClientIds clientId, string dir, string fileName, uint userEventId)
        {
            try
            {
                // The DK reply (the same command ReadOutConfiguration uses) is saved next to the
                // records under the same base name with a .set ending; ReadOutAndSaveResult
                // finishes with its own DC command.
                ReadOutAndSaveResult<DkCmd>(clientId, dir, fileName + ".set", false, userEventId);
                // A further DC is sent and must be valid before the DA transfer may start; an
                // invalid reply throws a command-execution error, which the catch below turns into
                // the result.
                var dcCmdValue = new DcCmd((PCWCommunicationBase)Communication).Execute();
                if (!dcCmdValue.IsValid)
                {
                    Logger.Error("MemographSClient.ReadOutRecordData Key. DC Command Error.",
                        DeviceAccessCodes.DeviceError_CommandExecution);
                    throw new DeviceClientException(DeviceAccessCodes.DeviceError_CommandExecution,
                        DeviceAccessCatgories.Device, "RecorderClientBase.ReadOutConfiguration Key. DC Command Error.");
                }
                Thread.Sleep(WaitBeforeNextCmd);

                // The DA reply holds the record data and is written as one file named fileName
                // plus the base Extension.
                ReadOutAndSaveResult<DaCmd>(clientId, dir, fileName + Extension, false, userEventId);

                // The storage interpreter cuts that file into pieces no larger than
                // MaxMassStorageFileSize. Each resulting path becomes a key with a null exception,
                // meaning that file was read without error.
                var recordsFiles = MStorageInterpreter.SplitRecordDataFiles(dir, fileName, MaxMassStorageFileSize);
                var recordFileDict = new Dictionary<string, DeviceClientException>();
                recordsFiles.ForEach(r => recordFileDict.Add(r, null));

                return recordFileDict;
            }
            catch (DeviceClientException ex)
            {
                // A DeviceClientException from any step above yields a single entry, keyed by the
                // combined record file path, that carries the error. Callers therefore get these
                // failures inside the dictionary instead of as a throw; other exception types
                // still propagate.
                return new Dictionary<String, DeviceClientException> {{dir + fileName + Extension, ex}};
            }
        }

        /// <summary>
        /// Read out data from the device and save it into the file with the encoded value.
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="dir"></param>
        /// <param name="file"></param>
        /// <param name="append"> </param>
        private void ReadOutAndSaveResult<T>(DeviceClientIds clientId, string dir, string file, bool append,
            uint userEventId)
        {
            // This check sits before the try, so an invalid argument throws a plain Exception and
            // the closing DC command in the finally block is not sent.
            if (String.IsNullOrEmpty(dir) || String.IsNullOrEmpty(file))
            {
                Logger.Error("RecorderClientBase.ReadOutAndSaveResult Invalid Arguments.",
                    DeviceAccessCodes.DeviceError_InvalidArguments);
                throw new Exception("RecorderClientBase.ReadOutAndSaveResult Invalid Arguments.");
            }

            try
            {
                // One stream receives the first reply and every later package, and the using block
                // closes it on every path.
                using (FileStream stream = FileHelper.Create(dir, file, append))
                {
                    // T is built by reflection with the communication layer as its only
                    // constructor argument. It must therefore have such a constructor, implement
                    // IReadOutCmd and derive from DeviceCmdBase; otherwise this line or the cast
                    // two lines down throws.
                    var commandBaseValue = (IReadOutCmd) Activator.CreateInstance(typeof (T), new object[] {Communication});

                    commandBaseValue.ClientId = clientId;

                    DeviceCmdValue commandValue = ((DeviceCmdBase) commandBaseValue).Execute();

                    if (!commandValue.IsValid)
                    {
                        Logger.Error("RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error.",
                            DeviceAccessCodes.DeviceError_CommandExecution);
                        throw new DeviceClientException(DeviceAccessCodes.DeviceError_CommandExecution,
                            DeviceAccessCatgories.Device, "RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error.");
                    }
                    // The first reply already carries data, and its ExistMore tells whether
                    // further packages follow.
                    var readOutCmdValue = (IReadOutCmdValue) commandValue;
                    stream.Write(readOutCmdValue.Data, 0, readOutCmdValue.Data.Length);
                    stream.Flush();

                    // Progress is reported per chunk with the byte count just written, tagged with
                    // the caller's userEventId.
                    FireOnDataAmountReceived(new DeviceDataAmountEventArgs(readOutCmdValue.Data.Length, userEventId));

                    Boolean more = readOutCmdValue.ExistMore;

                    // The device sends the remaining data in numbered packages. Every package number
                    // follows its predecessor (1 follows 0, ..., 0 follows 9).
                    Int32 checkNumber = 0;
                    // checkNumber holds the package number expected next. It starts at 0, so the
                    // first package after the initial reply is expected to carry 1.
                    Int32 checkNumberControl;
                    // Each pass waits ReadTimeOut, sends an ACK for command type T, and receives
                    // the next package with its number and a fresh ExistMore flag.
                    while (more)
                    {
                        Thread.Sleep(ReadTimeOut);
                        var ackValue = (AckCmdValue)new AckCmd((PCWCommunicationBase)Communication, typeof(T)).Execute();
                        byte[] data = ackValue.Data;
                        more = ackValue.ExistMore; //receiving next command from device possible
                        // Advances the expected number cyclically: 3 becomes 4, and 9 wraps to 0.
                        if (checkNumber < 9)
                        {
                            checkNumberControl = ++checkNumber;
                        }
                        else
                        {
                            checkNumberControl = 0;
                        }
                        checkNumber = checkNumberControl;

                        // Sequence checks apply only while the device says more data follows; the
                        // final package (ExistMore false) is written without comparing its number.
                        if (more)
                        {
                            // If the Checknumber is not equal to the Value of the package send by the Device
                            if (!ackValue.IsValid || ackValue.Number != checkNumber)
                            {
                                // A mismatched package is never written. Its data is cleared, and
                                // the cases below either recover the expected package, skip a
                                // repeated one, or leave data null, which ends the transfer with a
                                // communication error. That last outcome covers a number ahead of
                                // the expected one and a NACK that never turns valid.
                                data = null;
                                int auxiliaryValue;
                                // Numbers above 9 are treated as 0. Negative numbers pass through
                                // unchanged and mark a reply without a usable package number.
                                if (ackValue.Number <= 9)
                                {
                                    auxiliaryValue = ackValue.Number;
                                }
                                else
                                {
                                    auxiliaryValue = 0;
                                }
                                int numberDiff = auxiliaryValue;
                                // A negative number means no package number could be read, so the
                                // package is requested again with NACK.
                                if (numberDiff < 0)
                                {
                                    // Command NACK must be executed at the first time (always if not get a numeric value as a answer)
                                    var nackValue = (NackCmdValue) new NackCmd((PCWCommunicationBase) Communication, typeof(T)).Execute();
                                    // If NACK also yields no number, it is repeated up to five
                                    // more times with one-second pauses, stopping early at a valid
                                    // reply with a positive number.
                                    if (!nackValue.IsValid && nackValue.Number < 0)
                                    {
                                        // If not valid try again with a longer delay.
                                        for (int i = 0; i < 5; i++)
                                        {
                                            Thread.Sleep(1000);
                                            nackValue = (NackCmdValue)new NackCmd((PCWCommunicationBase)Communication, typeof(T)).Execute();
                                            if (nackValue.IsValid && nackValue.Number > 0)
                                            {
                                                break;
                                            }
                                        }    
                                    }
                                    // Only a valid answer from the command "NACK" can deliver data
                                    if (nackValue.IsValid)
                                    {
                                        // Case that Number = checkNumber (Number gets the Value of the package from device)
                                        if (nackValue.Number == checkNumber)
                                        {
                                            // NACK delivered the expected package, so its data
                                            // replaces the rejected one and is written below like
                                            // any other package.
                                            data = nackValue.Data;
                                        }
                                        // Case that Number is smaller than checkNumber: count again
                                        else if (nackValue.Number < checkNumber || nackValue.Number == 9 && checkNumber == 0)
                                        {
                                            // The device resent an older package, for example
                                            // expected 4 but got 3, or expected 0 but got 9.
                                            // Lowering checkNumber and continuing discards this
                                            // package; the next pass raises the number back, so
                                            // the next ACK is checked against the same expected
                                            // value. From 0 it briefly becomes -1, and the
                                            // increment returns it to 0.
                                            --checkNumber;
                                            continue;
                                        }
                                    }
                                }
                                else if (numberDiff < checkNumber || numberDiff == 9 && checkNumber == 0)
                                {
                                    // Same skip of a repeated package, for the case where the ACK
                                    // reply itself carried a readable number.
                                    --checkNumber;
                                    continue;
                                }
                            }
                        }
                        if (data == null)
                        {
                            Logger.Error("MemographS.ReadOutAndSaveResult. ReadOut Command Error.",
                                DeviceAccessCodes.DeviceError_Communication);
                            throw new DeviceClientException(DeviceAccessCodes.DeviceError_Communication,
                                DeviceAccessCatgories.Device);
                        }
                        
                        // Accepted packages are appended in arrival order, so the file holds the
                        // first reply followed by packages 1, 2, … 9, 0, 1 and so on.
                        stream.Write(data, 0, data.Length);
                        stream.Flush();
                        FireOnDataAmountReceived(new DeviceDataAmountEventArgs(data.Length, userEventId));

                        // Cancellation is checked only after a package has been written. The
                        // partly written file stays on disk, and the finally block still sends DC.
                        if (abortReadOut)
                            throw new DeviceClientBase.CancelException();
                    }
                }
            }
            finally
            {
                // DC is sent after success, error and cancellation alike, once the argument check
                // has passed.
                new DcCmd((PCWCommunicationBase) Communication).Execute();
            }
        }

        /// <summary>
        /// Typed view of StorageInterpreter; the cast holds because StorageInterpreter in this
        /// sealed class always creates a MemographSStorageInterpreter.
        /// </summary>
        private MemographSStorageInterpreter MStorageInterpreter
        {
            get { return (MemographSStorageInterpreter) StorageInterpreter; }
        }

        /// <summary>
        /// Pause in milliseconds (100) before each package acknowledgement in ReadOutAndSaveResult.
        /// </summary>
        protected override int ReadTimeOut
        {
            get { return 100; }
        }

        /// <summary>
        /// Sends DC, waits, then sends DD for the given client. The command replies are not
        /// inspected, so only an exception marks failure; it is logged and stored in the event
        /// arguments, and OnRecordDataDeleted is raised in the finally block on every path.
        /// </summary>
        protected override void DoDeleteDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            var eventArgs = new DeviceDeleteDataEventArgs(userEventId);
            try
            {
                // Command DC (can only be started from the last active in memory location, no numeric id is listed with this command)
                new DcCmd((PCWCommunicationBase) Communication).Execute();
                Thread.Sleep(WaitBeforeNextCmd);

                // Command DD (can only be started from the last active in memory location, no numeric id is listed with this command)
                new DdCmd((PCWCommunicationBase) Communication)
                                        {
                                            ClientId = clientId
                                        }.Execute();
            }
            catch (DeviceClientException ex)
            {
                SetEvtArgsError(eventArgs, ex);
                Logger.Error("MemographSClient.DoDeleteDeviceRecordData DeviceClientException. ",
                    DeviceAccessCodes.DeviceError_CommandExecution, ex);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(eventArgs, ex);
                Logger.Error("MemographSClient.DoDeleteDeviceRecordData Exception. ",
                    DeviceAccessCodes.DeviceError_CommandExecution, ex);
            }
            finally
            {
                FireOnRecordDataDeleted(eventArgs);
            }
        }

        /// <summary>
        /// For Restoring the data we'll read the temp file witch the recorded data. 
        /// This temp file will be deleted after the data has been parsed.
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="userEventId"></param>
        protected override void DoRestoreDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            var eventArgs = new DeviceRecordDataEventArgs(userEventId);
            // Temp folder for the readout; this method deletes it only on cancellation.
            string tempSavePath = GetTempSavePath();

            try
            {
                // Command DC (can only be started from the last active in memory location, no numeric id is listed with this command)
                new DcCmd((PCWCommunicationBase) Communication).Execute();
                Thread.Sleep(WaitBeforeNextCmd);

                // Command Dr (can only be started from the last active in memory location, no numeric id is listed with this command)
                new DrCmd((PCWCommunicationBase) Communication)
                                        {
                                            ClientId = clientId
                                        }.Execute();
                // A second DC and pause follow DR before the readout, which itself starts straight
                // away with a DK transfer.
                Thread.Sleep(WaitBeforeNextCmd);

                // Command DC (can only be started from the last active in memory location, no numeric id is listed with this command)
                new DcCmd((PCWCommunicationBase)Communication).Execute();
                Thread.Sleep(WaitBeforeNextCmd);

                // DeviceClientException errors during the readout come back inside the dictionary
                // instead of being thrown, so they reach the parse step rather than the catch
                // blocks below. The parse call gets DateTime.MinValue for both dates, an empty
                // string and true.
                var deviceRecordFilesDictionary = ReadOutRecordData(clientId, tempSavePath, RecordsFileName, userEventId);
                DoParseMassStorageRecordData(DateTime.MinValue, DateTime.MinValue, deviceRecordFilesDictionary,
                    string.Empty, userEventId, true);
            }
            catch (CancelException)
            {
                // Cancellation removes the temp folder and reports NotDone; on success this method
                // raises no event itself.
                PathHelper.Delete(tempSavePath, 1);
                SetEvtArgsError(eventArgs, DeviceAccessCodes.NotDone, Strings.Cancel);
                FireOnRecordDataChanged(eventArgs);
            }
            catch (DeviceClientException ex)
            {
                // Errors are logged and reported through OnRecordDataChanged instead of being
                // thrown to the caller.
                SetEvtArgsError(eventArgs, ex);
                Logger.Error("MemographSClient.DoRestoreDeviceRecordData DeviceClientException. ",
                    DeviceAccessCodes.DeviceError_CommandExecution, ex);
                FireOnRecordDataChanged(eventArgs);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(eventArgs, ex);
                Logger.Error("MemographSClient.DoRestoreDeviceRecordData Exception. ",
                    DeviceAccessCodes.DeviceError_CommandExecution, ex);
                FireOnRecordDataChanged(eventArgs);
            }
        }

        /// <summary>
        /// For Reading out the data we'll read out the whole data to a temp Folder named with time.
        /// </summary>
        /// <param name="clientId"></param>
        /// <param name="userEventId"></param>
        protected override void DoReadDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            var eventArgs = new DeviceRecordDataEventArgs(userEventId);
            string tempSavePath = GetTempSavePath();

            // Unlike the later failures, a missing temp path is thrown to the caller before the
            // try, so no event is raised.
            if (String.IsNullOrEmpty(tempSavePath))
            {
                Logger.Error("MemographSClient.DoReadDeviceRecordData. Can't create the temp save path.",
                    DeviceAccessCodes.DeviceError_InvalidPath);
                throw new
                    DeviceClientException(DeviceAccessCodes.DeviceError_CommandExecution, DeviceAccessCatgories.Device,
                    "MemographSClient.DoReadDeviceRecordData Error. Can't create the temp save path.");
            }
            try
            {
                // Command DC (can only be started from the last active in memory location, no numeric id is listed with this command)
                var dcCmdValue = (UserCmdValue)Execute<DcCmd>();
                // An invalid DC reply is reported as command not supported, and no further command
                // is sent.
                if (!dcCmdValue.IsValid) 
                    throw new DeviceClientException(DeviceAccessCodes.DeviceError_CommandNotSupported,
                        DeviceAccessCatgories.Device);

                Thread.Sleep(WaitBeforeNextCmd);

                // Command DI (the specific id is able to be read)
                var deviceInforCmdValue = (DiCmdValue)new DiCmd((PCWCommunicationBase) Communication)
                                          {
                                              ClientId = clientId
                                          }.Execute();

                // DI reports on the stored values for the client. An invalid reply is an execution
                // error, and empty memory ends with NoValuesMemorized before any transfer starts.
                if (!deviceInforCmdValue.IsValid)
                {
                    Logger.Error("MemographSClient.DoReadDeviceRecordData Key. DI command.",
                        DeviceAccessCodes.DeviceError_CommandExecution);
                    throw new DeviceClientException(DeviceAccessCodes.DeviceError_CommandExecution,
                        DeviceAccessCatgories.Device,
                        "MemographSClient.DoReadDeviceRecordData Error. DI Cmd.");
                }
                else if (!deviceInforCmdValue.ExistValues)
                {
                    throw new DeviceClientException(DeviceAccessCodes.DeviceMsg_NoValuesMemorized,
                        DeviceAccessCatgories.Device);
                }

                Thread.Sleep(WaitBeforeNextCmd);

                //read the data records from device
                var deviceRecordFilesDictionary = ReadOutRecordData(clientId, tempSavePath, RecordsFileName, userEventId);

                //save a temp information
                DoParseMassStorageRecordData(DateTime.MinValue, DateTime.MinValue, deviceRecordFilesDictionary,
                    string.Empty, userEventId, true);
            }
            catch (CancelException)
            {
                // Same cancellation handling as the restore path: temp folder removed, NotDone
                // reported through OnRecordDataChanged.
                PathHelper.Delete(tempSavePath, 1);
                SetEvtArgsError(eventArgs, DeviceAccessCodes.NotDone, Strings.Cancel);
                FireOnRecordDataChanged(eventArgs);
            }
            catch (DeviceClientException ex)
            {
                SetEvtArgsError(eventArgs, ex);
                Logger.Error("MemographSClient.DoReadDeviceRecordData DeviceClientException. ",
                    DeviceAccessCodes.DeviceError_CommandExecution, ex);
                FireOnRecordDataChanged(eventArgs);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(eventArgs, ex);
                Logger.Error("MemographSClient.DoReadDeviceRecordData Exception. ",
                    DeviceAccessCodes.DeviceError_CommandExecution, ex);
                FireOnRecordDataChanged(eventArgs);
            }
        }

        //read out of the device configuration
        protected override IDeviceConfiguration DoReadDeviceConfiguration(DeviceClientIds clientId,
            uint userEventId)
        {
            var eventArgs = new DeviceConfigDataEventArgs(userEventId);
            // The nested try lets every path, including the early returns, pass through the outer
            // finally. OnReadConfiguration is therefore always raised with whatever the event
            // arguments hold at that point.
            string tempSavePath = GetTempSavePath();

            try
            {
                try
                {
                    var dcCmdValue = new DcCmd((PCWCommunicationBase)Communication).Execute();
                    // The DC reply must be valid before the configuration is fetched.
                    if (!dcCmdValue.IsValid)
                    {
                        Logger.Error("MemographSClient.DoReadDeviceConfiguration DC Command Error.",
                            DeviceAccessCodes.DeviceError_CommandExecution);
                        throw new DeviceClientException(DeviceAccessCodes.DeviceError_CommandExecution,
                            DeviceAccessCatgories.Device,
                            "RecorderClientBase.DoReadDeviceConfiguration DC Command Error.");
                    }

                    // The current configuration is written to ConfigFileName plus .set in the temp
                    // folder and then parsed back from that file.
                    ReadOutCurrentConfiguration(clientId, tempSavePath, ConfigFileName + ConfigExtension, userEventId);

                    IDeviceConfiguration configuration;
                    MassStorageQuality massStorageQuality = StorageInterpreter.ParseConfiguration(
                        tempSavePath + ConfigFileName + ConfigExtension, out configuration);

                    // The parsed configuration is attached to the event even when its quality is
                    // not Ok.
                    eventArgs.Configuration = configuration;

                    // Cancellation is checked after parsing and before the quality check, so a
                    // cancelled read reports NotDone rather than a quality error.
                    if (abortReadOut)
                        throw new CancelException();

                    // A quality other than Ok sets the error, returns null and leaves the temp
                    // folder in place; only success and cancellation delete it.
                    if (massStorageQuality != MassStorageQuality.Ok)
                    {
                        SetEvtArgsError(eventArgs, massStorageQuality);
                        Logger.Error("MemographSClient.DoReadDeviceConfiguration ReadOutCurrentConfiguration Key. ",
                            DeviceAccessCodes.DeviceError_CommandExecution);
                        return null;
                    }

                    PathHelper.Delete(tempSavePath, 1);
                    return configuration;
                }
                catch (CancelException)
                {
                    PathHelper.Delete(tempSavePath, 1);
                    SetEvtArgsError(eventArgs, DeviceAccessCodes.NotDone, Strings.Cancel);
                }
                catch (DeviceClientException ex)
                {
                    SetEvtArgsError(eventArgs, ex);
                    Logger.Error("MemographSClient.DoReadDeviceConfiguration DeviceClientException. ",
                        DeviceAccessCodes.DeviceError_CommandExecution, ex);
                }
                catch (Exception ex)
                {
                    SetEvtArgsError(eventArgs, ex);
                    Logger.Error("MemographSClient.DoReadDeviceConfiguration Exception. ",
                        DeviceAccessCodes.DeviceError_CommandExecution, ex);
                }
            }
            finally
            {
                FireOnReadConfiguration(eventArgs);
            }

            // Reached after any caught exception; the error is then recorded only in the event
            // arguments.
            return null;
        }

        /// <summary>
        /// Sends DC, requires a valid reply, then saves the DK reply into dir and fileName;
        /// ReadOutAndSaveResult ends with another DC.
        /// </summary>
        protected override void ReadOutConfiguration(DeviceClientIds clientId, string dir, string fileName,
            ushort configId, uint userEventId)
        {
            // Command DC (can only be started from the last active in memory location, no numeric id is listed with this command)
            var dcCmdValue = new DcCmd((PCWCommunicationBase)Communication).Execute();
            if (!dcCmdValue.IsValid)
            {
                Logger.Error("MemographSClient.ReadOutConfiguration Key. DC Command Error.",
                    DeviceAccessCodes.DeviceError_CommandExecution);
                throw new DeviceClientException(DeviceAccessCodes.DeviceError_CommandExecution,
                    DeviceAccessCatgories.Device, "RecorderClientBase.ReadOutConfiguration Key. DC Command Error.");
            }

            ReadOutAndSaveResult<DkCmd>(clientId, dir, fileName, false, userEventId);
        }

        protected override bool IsDeviceSupported(string program, Version version)
        {
            // An empty program name or a null version is rejected. Otherwise support depends only
            // on the program name, and the version value itself is not compared.
            if (String.IsNullOrEmpty(program) || version == null)
                return false;

            return JalvirioDeviceIdentifier.IsMemographS(program);
        }

        /// <summary>
        /// A request for the VCmdBase type is redirected to the concrete VCmd; every other type
        /// goes to the base unchanged.
        /// </summary>
        protected override DeviceCmdValue Execute<T>()
        {
            if (typeof(T) == typeof(VCmdBase))
                return base.Execute<VCmd>();

            return base.Execute<T>();
        }

        protected override IMassStorageInterpreter StorageInterpreter
        {
            // Created on first access and reused after that.
            get { return storageInterpreter ?? (storageInterpreter = new MemographSStorageInterpreter()); }
        }

        public override SerialPort SerialDefaultPort
        {
            get
            {
                // Each read builds a new, unopened port object: COM1, 38400 baud, 8 data bits, no
                // parity, one stop bit, and a 500 ms read timeout taken from WaitBeforeNextCmd.
                var default232Port = new SerialPort
                                     {
                                         PortName = "COM1",
                                         BaudRate = 38400,
                                         DataBits = 8,
                                         ReadTimeout = WaitBeforeNextCmd,
                                         Parity = Parity.None,
                                         StopBits = StopBits.One
                                     };
                return default232Port;
            }
        }

        /// <summary>
        /// Synchronized locks the instance, so concurrent calls run one at a time and a later
        /// caller returns the Info already set.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public override IDeviceInfo Initialize()
        {
            // Already initialized?
            if (Info != null)
                return Info;

            try
            {
                // TAG Command needs a initialization startsignal. 
                var userCmdValue = (UserCmdValue)Execute<DcCmd>();
                if (!userCmdValue.IsValid)
                    throw new DeviceClientException(DeviceAccessCodes.DeviceError_CommandNotSupported,
                        DeviceAccessCatgories.Device);

                // The base initialization runs after the DC start signal and must leave Info set;
                // otherwise initialization fails with invalid arguments.
                base.Initialize();

                if (Info == null)
                    throw new DeviceClientException(DeviceAccessCodes.DeviceError_InvalidArguments,
                        DeviceAccessCatgories.Device, "MemographSClient.Initialize Error. deviceInfoBase == null.");

                // TAG supplies the tag. On success, this client also fixes the type fields of Info
                // itself.
                var tagCmdValue = (TagCmdValue)Execute<TagCmd>();
                if (!tagCmdValue.IsValid)
                    throw new DeviceClientException(DeviceAccessCodes.DeviceError_CommandExecution,
                        DeviceAccessCatgories.Device, "MemographSClient.Initialize Error. TAG Cmd Error.");
                else
                {
                    ((DeviceInfoBase)Info).Tag = tagCmdValue.Tag;
                    ((DeviceInfoBase)Info).DeviceType = DeviceTypeKeys.MemographS;
                    ((DeviceInfoBase)Info).DeviceSubType = DeviceSubTypeKeys.None;

                    string options = ((DeviceInfoBase)Info).Options;
                    // Time access is enabled when the options string has at least 16 characters
                    // and its 16th character is not '0'. For example, "0000000000000001" enables
                    // it, while "0000000000000000" or a 15-character string disables it.
                    IsTimeSyncEnabled = !string.IsNullOrEmpty(options) && options.Length >= 16 && options[15] != '0';
                }

                return Info;
            }
            catch (DeviceCommunicationException ex)
            {
                // Communication errors are wrapped, client errors are logged and rethrown
                // unchanged, and anything else becomes an execution error carrying its message.
                throw new DeviceClientException(ex);
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("MemographSClient.Initialize Key. DeviceClientException: ",
                    DeviceAccessCodes.DeviceError_CommandExecution, ex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("MemograhMClient.Initialize General Key.", DeviceAccessCodes.DeviceError_CommandExecution, ex);
                throw new DeviceClientException(DeviceAccessCodes.DeviceError_CommandExecution,
                    DeviceAccessCatgories.Device, ex.Message);
            }
        }

        public bool IsCommunicationSupported(IDeviceCommunication comm)
        {
            if (comm == null)
                return false;

            // Accepts only the three PCW layers; null and any other type give false.
            return comm is PCWSerialCommunication ||
                   comm is PCWModemCommunication ||
                   comm is PCWEthernetCommunication;
        }

        /// <summary>
        /// Mirrors the flag that Initialize derives from the options string.
        /// </summary>
        public bool IsDeviceTimeAccessAllowed
        {
            get { return IsTimeSyncEnabled; }
        }

        public override DateTime ReadDateTime()
        {
            try
            {
                // Three guards run in order: connected, initialized and time access enabled. Each
                // failure throws a DeviceClientException, which the catch below logs and rethrows.
                if (!IsConnected)
                    throw new DeviceClientException(DeviceAccessCodes.DeviceError_NotConnected,
                        DeviceAccessCatgories.Device, "RecorderClientBase.ReadDateTime Error. !IsConnected.");

                if (!IsInitialized)
                    throw new DeviceClientException(DeviceAccessCodes.DeviceError_InvalidArguments,
                        DeviceAccessCatgories.Device, "RecorderClientBase.ReadDateTime Error. !IsInitialized.");

                if (!IsDeviceTimeAccessAllowed)
                    throw new DeviceClientException(DeviceAccessCodes.DeviceError_NotEnabled,
                        DeviceAccessCatgories.Device,
                        "RecorderClientBase.SynchronizeDateTime not enabled from the device!.");

                var atrCmdBase = new AtrCmd((PCWCommunicationBase) Communication);

                // Time Received
                var atrCmdValue = (AtrCmdValue) atrCmdBase.Execute();
                // ATR reads the device clock; an invalid reply is reported as invalid arguments.
                if (!atrCmdValue.IsValid)
                    throw new DeviceClientException(DeviceAccessCodes.DeviceError_InvalidArguments,
                        DeviceAccessCatgories.Device, "RecorderClientBase.ReadDateTime Error. ATR Cmd.");

                return atrCmdValue.DateTime;
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("Memograph.ReadDateTime Key. DeviceClientException: ",
                    DeviceAccessCodes.DeviceError_CommandExecution, ex);
                throw;
            }
            catch (DeviceCommunicationException ex)
            {
                Logger.Error("Memograph.ReadDateTime Key. DeviceCommunicationException: ",
                    DeviceAccessCodes.DeviceError_CommandExecution, ex);
                throw new DeviceClientException(ex);
            }
            catch (Exception ex)
            {
                Logger.Error("Memograph.ReadDateTime Key. Exception: ", DeviceAccessCodes.DeviceError_CommandExecution,
                    ex);
                throw new DeviceClientException(DeviceAccessCodes.DeviceError_CommandExecution,
                    DeviceAccessCatgories.Device, ex.Message);
            }
        }
        
        public override void SynchronizeDateTime()
        {
            // Same three guards as ReadDateTime, but outside any try, so their exceptions reach
            // the caller unlogged. The time setting itself is done by the base.
            if (!IsConnected)
                throw new DeviceClientException(DeviceAccessCodes.DeviceError_NotConnected,
                    DeviceAccessCatgories.Device, "RecorderClientBase.SynchronizeDateTime Error. !IsConnected.");
           
            if (!IsInitialized)
                throw new DeviceClientException(DeviceAccessCodes.DeviceError_InvalidArguments,
                    DeviceAccessCatgories.Device, "RecorderClientBase.SynchronizeDateTime Error. !IsInitialized.");

            if (!IsDeviceTimeAccessAllowed)
                throw new DeviceClientException(DeviceAccessCodes.DeviceError_NotEnabled,
                    DeviceAccessCatgories.Device,
                    "RecorderClientBase.SynchronizeDateTime not enabled from the device!.");

            base.SynchronizeDateTime();
        }
    }
}
