/*
 * Drives a recorder over a PCW serial, modem or Ethernet link by sending short command sequences.
 * Most sequences begin with a DcCmd and pause WaitBeforeNextCmd between commands. Record data and
 * configuration are streamed block by block into files under a temporary path, using an ack/nack
 * scheme with a sequence number that wraps from 9 to 0. The files are then handed to an
 * EcographStorageInterpreter for splitting and parsing. Initialize must run first: it caches the
 * device info and decides whether time access is allowed, which ReadDateTime and
 * SynchronizeDateTime require. The Do* operations mostly report failures through event args
 * instead of throwing.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Threading;
    using Jalvirio.DeviceAccess.Common;
    using Jalvirio.DeviceAccess.Communication;
    using Jalvirio.DeviceAccess.Communication.PCW;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using DaCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands.DaCmd;
    using DcCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands.DcCmd;
    using DdCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands.DdCmd;
    using DiCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands.DiCmd;
    using DiCmdValue = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands.DiCmdValue;
    using DkCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands.DkCmd;
    using DrCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands.DrCmd;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Shared;
    using Jalvirio.DeviceAccess.Connection.Shared;
    using Jalvirio.DeviceAccess.Connection.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
    using static Jalvirio.DeviceAccess.Connection.Shared.DeviceRecordData;
    using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
    using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
    using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
    public sealed class EcographClient : RecorderClientBase2
    {
        /// <summary>
        /// Pause in milliseconds between consecutive device commands. SerialDefaultPort also uses
        /// it as the read timeout.
        /// </summary>
        private const int WaitBeforeNextCmd = 500;
        /// <summary>
        /// Backing field created lazily by the StorageInterpreter getter, so a single interpreter
        /// instance serves this client.
        /// </summary>
        private EcographStorageInterpreter storageInterpreter;
        /// <summary>
        /// Extension of the configuration file written by DoReadDeviceConfiguration.
        /// ReadOutRecordData writes the same ".set" suffix as a literal.
        /// </summary>
        private readonly string ConfigExtension = ".set";

        /// <summary>
        /// Rejects any link other than the three PCW types accepted by IsCommunicationSupported,
        /// including null. Once the check passes, the cast to PCWCommunicationBase lets it force a
        /// single send retry.
        /// </summary>
        public EcographClient(IDeviceCommunication communication) : base(communication)
        {
            if (!this.IsCommunicationSupported(communication))
            {
                throw new NotSupportedException("EcographClient Need PCWSerialCommunication Layer");
            }
            ((PCWCommunicationBase)communication).SendRetryCount = 1;
        }

        /// <summary>
        /// Unlike the communication constructor, this one performs no communication-type check.
        /// </summary>
        public EcographClient(string name) : base(name)
        {
        }

        public EcographClient() : this(string.Empty)
        {
        }

        /// <summary>
        /// Runs Dispose when the object is finalized.
        /// </summary>
        ~EcographClient()
        {
            Dispose();
        }

        /// <summary>
        /// Set only by Initialize from the device options string. It starts out false, so time
        /// access stays denied until Initialize succeeds.
        /// </summary>
        private bool IsTimeSyncEnabled { get; set; }

        /// <summary>
        ///     Gets the device key.
        /// </summary>
        /// <value>The device key.</value>
        public override DeviceTypeKeys DeviceKey
        {
            get
            {
                return DeviceTypeKeys.Ecograph;
            }
        }

        /// <summary>
        ///     Sets the value of the IDeviceCommunication interface used by communication based device clients.
        /// </summary>
        public override IDeviceCommunication Communication
        {
            // Unlike the communication constructor, the setter does not call
            // IsCommunicationSupported. After the base setter runs, it casts the field to
            // PCWCommunicationBase and forces SendRetryCount to 1 again.
            set
            {
                base.Communication = value;
                ((PCWCommunicationBase)communication).SendRetryCount = 1;
            }
        }

        /// <summary>
        /// Reads the key/settings block into fileName + ".set", sends a DcCmd, waits, and reads the
        /// data block into fileName + Extension. It then splits that file by
        /// MaxMassStorageFileSize. The result maps each split file to null, meaning no error. Only
        /// a DeviceClientException is converted, into a one-entry dictionary keyed by dir +
        /// fileName + Extension that holds the exception, so the parser still receives an entry.
        /// Anything else propagates.
        /// </summary>
        private Dictionary<string, DeviceClientException> ReadOutRecordData(DeviceClientIds clientId, string dir,
                                                                            string fileName, uint userEventId)
        {
            DeviceCmdValue cmdVal;
            try
            {
                ReadOutAndSaveResult<DkCmd>(clientId, dir, fileName + ".set", false, userEventId);

                cmdVal = new DcCmd((PCWCommunicationBase)Communication).Execute();
                if (!cmdVal.IsValid)
                {
                    this.Logger.Error("EcographClient.ReadOutRecordData Key. DC Command Error.",
                                      DeviceAccessCodes.RecordDataReadFailed);
                    throw new DeviceClientException(DeviceAccessCodes.RecordDataReadFailed,
                                                    DeviceAccessCatgories.DeviceAccessComponent
                                                  , "RecorderClientBase.ReadOutConfiguration Key. DC Command Error.");
                }

                // Gives the device time after the DC command before the DA read-out starts.
                Thread.Sleep(WaitBeforeNextCmd);

                ReadOutAndSaveResult<DaCmd>(clientId, dir, fileName + Extension, false, userEventId);

                List<string> recordDataFiles = MStorageInterpreter.SplitRecordDataFiles(dir, fileName,
                                                                                        MaxMassStorageFileSize);
                var recordFileDict = new Dictionary<string, DeviceClientException>();
                recordDataFiles.ForEach(r => recordFileDict.Add(r, null));

                return recordFileDict;
            }
            catch (DeviceClientException ex)
            {
                return new Dictionary<string, DeviceClientException>() { { dir + fileName + Extension, ex } };
            }
        }

        /// <summary>
        /// Generic read-out for any IReadOutCmd type T, which must have a constructor taking the
        /// communication object. The first block comes from T itself. Each further block is
        /// requested with an AckCmd and must carry the next sequence number: 1, 2, …, 9, 0, 1, and
        /// so on. Every accepted block is written and flushed to the file, and each one raises
        /// FireOnDataAmountReceived. All callers in this class pass append = false.
        /// </summary>
        private void ReadOutAndSaveResult<T>(DeviceClientIds clientId, string dir, string file, bool append,
                                               uint userEventId)
        {
            // Empty arguments throw a plain Exception rather than a DeviceClientException.
            // ReadOutRecordData therefore does not catch it.
            if (string.IsNullOrEmpty(dir) || string.IsNullOrEmpty(file))
            {
                this.Logger.Error("RecorderClientBase.ReadOutAndSaveResult Invalid Arguments.",
                                  DeviceAccessCodes.NotInitialized);
                throw new Exception("RecorderClientBase.ReadOutAndSaveResult Invalid Arguments.");
            }

            try
            {
                using (FileStream stream = Jalvirio.Shared.File.FileHelper.Create(dir, file, append))
                {
                    // Activator picks the constructor of T by the runtime type of Communication. A
                    // T without a matching constructor fails here, before any data is written.
                    var cmd = (IReadOutCmd)Activator.CreateInstance(typeof(T), new object[] { this.Communication });
                    cmd.ClientId = clientId;
                    DeviceCmdValue cmdVal = ((DeviceCmdBase)cmd).Execute();
                    if (!cmdVal.IsValid)
                    {
                        this.Logger.Error("RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error.",
                                          DeviceAccessCodes.RecordDataReadFailed);
                        throw new DeviceClientException(DeviceAccessCodes.RecordDataReadFailed,
                                                        DeviceAccessCatgories.DeviceAccessComponent
                                                      , "RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error.");
                    }

                    var curCmdValue = (IReadOutCmdValue)cmdVal;
                    stream.Write(curCmdValue.Data, 0, curCmdValue.Data.Length);
                    stream.Flush();

                    FireOnDataAmountReceived(new DeviceDataAmountEventArgs(curCmdValue.Data.Length, userEventId));

                    // ExistMore on each response decides whether another ack round follows. The
                    // first block carries no sequence number, so ackNum starts at 0 and the first
                    // ack expects 1.
                    bool existMore = curCmdValue.ExistMore;
                    int ackNum = 0;
                    while (existMore)
                    {
                        // Waits ReadTimeOut (100 ms in this class) before every ack request.
                        Thread.Sleep(ReadTimeOut);
                        var ackMore = (AckCmdValue)new AckCmd((PCWCommunicationBase)Communication, typeof(T)).Execute();
                        byte[] dataReadBuffer = ackMore.Data;
                        existMore = ackMore.ExistMore;
                        // Advances the expected number with wrap-around. For example, 8 becomes 9,
                        // and 9 becomes 0 instead of 10.
                        ackNum = ackNum < 9 ? ackNum + 1 : 0;

                        // The sequence check applies only while the response says more data
                        // follows. A final block with ExistMore false is taken without comparing
                        // its number.
                        if (existMore && (!ackMore.IsValid || ackMore.Number != ackNum))
                        {
                            dataReadBuffer = null;
                            // Any received number above 9 is treated as 0. A negative number is
                            // taken to mean no usable sequence number and leads to the nack path.
                            int number = ackMore.Number > 9 ? 0 : ackMore.Number;
                            if (number < 0)
                            {
                                // Asks for the block again. If the answer is invalid with a
                                // negative number, it retries up to five more times, one second
                                // apart. It stops early on a valid answer whose number is above 0.
                                var curNackVal =
                                    (NackCmdValue)new NackCmd((PCWCommunicationBase)Communication, typeof(T)).Execute();

                                if (!curNackVal.IsValid && curNackVal.Number < 0)
                                {
                                    for (int count = 0; count < 5; count++)
                                    {
                                        Thread.Sleep(1000);
                                        curNackVal =
                                            (NackCmdValue)new NackCmd((PCWCommunicationBase)Communication, typeof(T)).Execute();
                                        if (curNackVal.IsValid && curNackVal.Number > 0)
                                        {
                                            break;
                                        }
                                    }
                                }

                                if (curNackVal.IsValid)
                                {
                                    // A resent block with the expected number is accepted as the
                                    // data for this round.
                                    if (curNackVal.Number == ackNum)
                                    {
                                        dataReadBuffer = curNackVal.Data;
                                    }
                                    else if (curNackVal.Number < ackNum || (curNackVal.Number == 9 && ackNum == 0))
                                    {
                                        ackNum -= 1;
                                        continue;
                                    }
                                }
                            }
                            else if (number < ackNum || number == 9 && ackNum == 0)
                            {
                                ackNum -= 1;
                                continue;
                            }
                        }

                        // Reached when the block was out of sequence and could not be recovered,
                        // or when the device sent no data. The read-out ends with UploadDataError.
                        if (dataReadBuffer == null)
                        {
                            this.Logger.Error("EcographClient.ReadOutAndSaveResult. ReadOut Command Error.",
                                              DeviceAccessCodes.UploadDataError);
                            throw new DeviceClientException(DeviceAccessCodes.UploadDataError,
                                                            DeviceAccessCatgories.DeviceAccessComponent);
                        }

                        stream.Write(dataReadBuffer, 0, dataReadBuffer.Length);
                        stream.Flush();

                        FireOnDataAmountReceived(new DeviceDataAmountEventArgs(dataReadBuffer.Length, userEventId));

                        // Cancellation is checked only after a block is stored, so the block in
                        // flight is always written first.
                        if (abortReadOut)
                        {
                            throw new CancelException();
                        }
                    }
                }
            }
            finally
            {
                // Sends a DcCmd after every read-out, whether it completed, failed or was
                // cancelled. Its result is not checked.
                new DcCmd((PCWCommunicationBase)Communication).Execute();
            }
        }

        /// <summary>
        /// Typed view of StorageInterpreter, giving access to SplitRecordDataFiles.
        /// </summary>
        private EcographStorageInterpreter MStorageInterpreter
        {
            get
            {
                return (EcographStorageInterpreter)StorageInterpreter;
            }
        }


        /// <summary>
        /// Used as the pause before each ack request in ReadOutAndSaveResult.
        /// </summary>
        protected override int ReadTimeOut
        {
            get
            {
                return 100;
            }
        }

        /// <summary>
        /// Sends DC, waits, then sends DD for the given client. Neither command's returned value is
        /// checked, so only an exception marks the args as failed. The deleted event fires in every
        /// case from the finally block.
        /// </summary>
        protected override void DoDeleteDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            var args = new DeviceDeleteDataEventArgs(userEventId);
            try
            {
                new DcCmd((PCWCommunicationBase)Communication).Execute();
                Thread.Sleep(WaitBeforeNextCmd);
                var delCmd = new DdCmd((PCWCommunicationBase)Communication) { ClientId = clientId };

                delCmd.Execute();
            }
            catch (DeviceClientException ex)
            {
                SetEvtArgsError(args, ex);
                this.Logger.Error("EcographClient.DoDeleteDeviceRecordData DeviceClientException. ",
                                  DeviceAccessCodes.RecordDataReadFailed, ex);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(args, ex);
                this.Logger.Error("EcographClient.DoDeleteDeviceRecordData Exception. ",
                                  DeviceAccessCodes.RecordDataReadFailed, ex);
            }
            finally
            {
                FireOnRecordDataDeleted(args);
            }
        }

        /// <summary>
        /// Sends DC, DR and DC with a pause after each, then reads out and parses the record data
        /// from the temp path. On success this method fires no event itself. Each catch fires
        /// FireOnRecordDataChanged with the error set. Only cancellation deletes the temp path.
        /// </summary>
        protected override void DoRestoreDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            var args = new DeviceRecordDataEventArgs(userEventId);
            string tempSavePath = GetTempSavePath();
            try
            {
                new DcCmd((PCWCommunicationBase)Communication).Execute();
                Thread.Sleep(WaitBeforeNextCmd);

                var drCmd = new DrCmd((PCWCommunicationBase)Communication) { ClientId = clientId };
                drCmd.Execute();

                Thread.Sleep(WaitBeforeNextCmd);

                new DcCmd((PCWCommunicationBase)Communication).Execute();
                Thread.Sleep(WaitBeforeNextCmd);

                Dictionary<string, DeviceClientException> recordDataFileDict = ReadOutRecordData(
                    clientId, tempSavePath, RecordsFileName, userEventId);

                // Both DateTime.MinValue arguments and the empty string are passed unchanged into
                // the parse of the files just read. The dictionary may hold a single error entry
                // from ReadOutRecordData.
                DoParseMassStorageRecordData(DateTime.MinValue, DateTime.MinValue, recordDataFileDict
                                           , string.Empty, userEventId, true);
            }
            catch (CancelException)
            {
                Jalvirio.Shared.File.PathHelper.Delete(tempSavePath, 1);
                SetEvtArgsError(args, DeviceAccessCodes.RecordDataReadCancelled, Resources.Strings.Cancel);
                FireOnRecordDataChanged(args);
            }
            catch (DeviceClientException ex)
            {
                SetEvtArgsError(args, ex);
                this.Logger.Error("EcographClient.DoRestoreDeviceRecordData DeviceClientException. ",
                                  DeviceAccessCodes.RecordDataReadFailed, ex);
                FireOnRecordDataChanged(args);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(args, ex);
                this.Logger.Error("EcographClient.DoRestoreDeviceRecordData Exception. ",
                                  DeviceAccessCodes.RecordDataReadFailed, ex);
                FireOnRecordDataChanged(args);
            }
        }

        /// <summary>
        /// Checks with DC and DI that the device has record data before reading it out and parsing
        /// it, as in the restore path. An empty temp path throws before the try block, so that case
        /// reaches the caller as an exception instead of an event.
        /// </summary>
        protected override void DoReadDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            var args = new DeviceRecordDataEventArgs(userEventId);

            string tempSavePath = GetTempSavePath();
            if (string.IsNullOrEmpty(tempSavePath))
            {
                this.Logger.Error("EcographClient.DoReadDeviceRecordData. Can't create the temp save path.",
                                  DeviceAccessCodes.ArgumentOutOfRange);
                throw new DeviceClientException(DeviceAccessCodes.RecordDataReadFailed
                                              , DeviceAccessCatgories.DeviceAccessComponent
                                              , "EcographClient.DoReadDeviceRecordData Error. Can't create the temp save path.");
            }
            try
            {
                // Goes through the overridden Execute<T>, unlike the other DcCmd calls, which
                // construct the command directly.
                var dcCmdVaL = (UserCmdValue)Execute<DcCmd>();
                if (!dcCmdVaL.IsValid)
                {
                    throw new DeviceClientException(DeviceAccessCodes.InvalidCommand
                                                  , DeviceAccessCatgories.DeviceAccessComponent);
                }

                Thread.Sleep(WaitBeforeNextCmd);


                var diCmdVaL = (DiCmdValue)new DiCmd((PCWCommunicationBase)Communication) { ClientId = clientId }.Execute();
                if (!diCmdVaL.IsValid)
                {
                    this.Logger.Error("EcographClient.DoReadDeviceRecordData Key. DI command.",
                                      DeviceAccessCodes.RecordDataReadFailed);
                    throw new DeviceClientException(DeviceAccessCodes.RecordDataReadFailed,
                                                    DeviceAccessCatgories.DeviceAccessComponent,
                                                    "EcographClient.DoReadDeviceRecordData Error. DI Cmd.");
                }

                // A valid DI answer with no values ends the read as NoRecordData. The error is
                // reported through the catch below, and nothing is read out.
                if (!diCmdVaL.ExistValues)
                {
                    throw new DeviceClientException(DeviceAccessCodes.NoRecordData,
                                                    DeviceAccessCatgories.DeviceAccessComponent);
                }

                Thread.Sleep(WaitBeforeNextCmd);

                Dictionary<string, DeviceClientException> recordDataFileDict = ReadOutRecordData(
                    clientId, tempSavePath, RecordsFileName, userEventId);

                DoParseMassStorageRecordData(DateTime.MinValue, DateTime.MinValue, recordDataFileDict
                                           , string.Empty, userEventId, true);
            }
            catch (CancelException)
            {
                Jalvirio.Shared.File.PathHelper.Delete(tempSavePath, 1);
                SetEvtArgsError(args, DeviceAccessCodes.RecordDataReadCancelled, Resources.Strings.Cancel);
                FireOnRecordDataChanged(args);
            }
            catch (DeviceClientException ex)
            {
                SetEvtArgsError(args, ex);
                this.Logger.Error("EcographClient.DoReadDeviceRecordData DeviceClientException. ",
                                  DeviceAccessCodes.RecordDataReadFailed, ex);
                FireOnRecordDataChanged(args);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(args, ex);
                this.Logger.Error("EcographClient.DoReadDeviceRecordData Exception. ",
                                  DeviceAccessCodes.RecordDataReadFailed, ex);
                FireOnRecordDataChanged(args);
            }
        }

        /// <summary>
        /// Sends DC, reads the current configuration into tempConfigPath + ConfigFileName +
        /// ConfigExtension, and parses that file. The configuration is returned only when the parse
        /// quality is Ok. Every exit, success included, fires FireOnReadConfiguration from the
        /// finally block, with args.Configuration set if parsing ran. Error and cancel paths return
        /// null.
        /// </summary>
        protected override IDeviceConfiguration DoReadDeviceConfiguration(DeviceClientIds clientId,
                                                                          uint userEventId)
        {
            var args = new DeviceConfigDataEventArgs(userEventId);
            string tempConfigPath = GetTempSavePath();
            try
            {
                DeviceCmdValue cmdVal = new DcCmd((PCWCommunicationBase)Communication).Execute();
                if (!cmdVal.IsValid)
                {
                    this.Logger.Error("EcographClient.DoReadDeviceConfiguration DC Command Error.",
                                      DeviceAccessCodes.RecordDataReadFailed);
                    throw new DeviceClientException(DeviceAccessCodes.RecordDataReadFailed,
                                                    DeviceAccessCatgories.DeviceAccessComponent
                                                  , "RecorderClientBase.DoReadDeviceConfiguration DC Command Error.");
                }

                ReadOutCurrentConfiguration(clientId, tempConfigPath, ConfigFileName + ConfigExtension, userEventId);
                IDeviceConfiguration resultConfig;
                // The path is built by plain concatenation, so the temp path is expected to end
                // with a directory separator. The same rule applies to the dictionary key in
                // ReadOutRecordData.
                MassStorageQuality ms = StorageInterpreter.ParseConfiguration(tempConfigPath + ConfigFileName + ConfigExtension, out resultConfig);
                args.Configuration = resultConfig;

                // Cancellation is honoured only after the whole configuration has been read and
                // parsed.
                if (abortReadOut)
                {
                    throw new CancelException();
                }
                // A bad parse quality returns null without deleting the temp files. The event
                // still fires from the finally block, carrying the quality as its error.
                if (ms != MassStorageQuality.Ok)
                {
                    SetEvtArgsError(args, ms);
                    this.Logger.Error("EcographClient.DoReadDeviceConfiguration ReadOutCurrentConfiguration Key. ",
                                      DeviceAccessCodes.RecordDataReadFailed);
                    return null;
                }

                Jalvirio.Shared.File.PathHelper.Delete(tempConfigPath, 1);


                return resultConfig;
            }
            catch (CancelException)
            {
                Jalvirio.Shared.File.PathHelper.Delete(tempConfigPath, 1);
                SetEvtArgsError(args, DeviceAccessCodes.RecordDataReadCancelled, Resources.Strings.Cancel);
            }
            catch (DeviceClientException ex)
            {
                SetEvtArgsError(args, ex);
                this.Logger.Error("EcographClient.DoReadDeviceConfiguration DeviceClientException. ",
                                  DeviceAccessCodes.RecordDataReadFailed, ex);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(args, ex);
                this.Logger.Error("EcographClient.DoReadDeviceConfiguration Exception. ",
                                  DeviceAccessCodes.RecordDataReadFailed, ex);
            }
            finally
            {
                FireOnReadConfiguration(args);
            }

            return null;
        }

        /// <summary>
        /// Sends DC and then reads the DK block straight into the given file. The DC result must be
        /// valid, or the read fails with RecordDataReadFailed.
        /// </summary>
        protected override void ReadOutConfiguration(DeviceClientIds clientId, string dir, string fileName,
                                                     ushort configId, uint userEventId)
        {
            DeviceCmdValue cmdVal = new DcCmd((PCWCommunicationBase)Communication).Execute();
            if (!cmdVal.IsValid)
            {
                this.Logger.Error("EcographClient.ReadOutConfiguration Key. DC Command Error.",
                                  DeviceAccessCodes.RecordDataReadFailed);
                throw new DeviceClientException(DeviceAccessCodes.RecordDataReadFailed,
                                                DeviceAccessCatgories.DeviceAccessComponent
                                              , "RecorderClientBase.ReadOutConfiguration Key. DC Command Error.");
            }

            ReadOutAndSaveResult<DkCmd>(clientId, dir, fileName, false, userEventId);
        }

        /// <summary>
        /// Returns false for an empty program name or a null version. Otherwise it decides from the
        /// program string alone, and the version value itself is not compared.
        /// </summary>
        protected override bool IsDeviceSupported(string program, Version version)
        {
            if (string.IsNullOrEmpty(program) || version == null)
            {
                return false;
            }
            return JalvirioDeviceIdentifier.IsEcograph(program);
        }

        /// <summary>
        /// Requests for the abstract VCmdBase are redirected to the concrete VCmd. Every other type
        /// goes to the base unchanged.
        /// </summary>
        protected override DeviceCmdValue Execute<T>()
        {
            return typeof(T) == typeof(VCmdBase) ? base.Execute<VCmd>() : base.Execute<T>();
        }

        protected override IMassStorageInterpreter StorageInterpreter
        {
            get
            {
                // Creates the interpreter on the first read and returns the cached instance
                // afterwards.
                return storageInterpreter ?? (storageInterpreter = new EcographStorageInterpreter());
            }
        }

        /// <summary>
        /// Builds a new SerialPort on every read: COM1 at 19200 baud, 8 data bits, no parity, one
        /// stop bit, with a 500 ms read timeout.
        /// </summary>
        public override SerialPort SerialDefaultPort
        {
            get
            {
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
        /// Synchronized locks on this instance, so concurrent callers cannot run the initialization
        /// sequence twice. A later caller gets the cached Info.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public override IDeviceInfo Initialize()
        {
            // Once Info is set, later calls skip every command and leave IsTimeSyncEnabled as
            // first computed.
            if (Info != null)
            {
                return Info;
            }

            try
            {
                // A valid DC answer is required before the base initialization queries the device.
                var usrVal = (UserCmdValue)Execute<DcCmd>();
                if (!usrVal.IsValid)
                {
                    throw new DeviceClientException(DeviceAccessCodes.InvalidCommand
                                                  , DeviceAccessCatgories.DeviceAccessComponent);
                }

                base.Initialize();
                if (Info == null)
                {
                    throw new DeviceClientException(DeviceAccessCodes.NotInitialized
                                                  , DeviceAccessCatgories.DeviceAccessComponent
                                                  , "EcographClient.Initialize Error. deviceInfoBase == null.");
                }

                // Adds the device tag from TAG and fixes the type fields that the base filled in.
                var tagVal = (TagCmdValue)Execute<TagCmd>();
                if (!tagVal.IsValid)
                {
                    throw new DeviceClientException(DeviceAccessCodes.RecordDataReadFailed
                                                       , DeviceAccessCatgories.DeviceAccessComponent
                                                       , "EcographClient.Initialize Error. TAG Cmd Error.");
                }
                ((DeviceInfoBase)Info).Tag = tagVal.Tag;
                ((DeviceInfoBase)Info).DeviceType = DeviceTypeKeys.Ecograph;
                ((DeviceInfoBase)Info).DeviceSubType = DeviceSubTypeKeys.None;
                string options = ((DeviceInfoBase)Info).Options;
                // Time access is enabled when the options string has at least 16 characters and
                // the 16th, at index 15, is not '0'. Example: "0000000000000001" enables it, while
                // a 15-character string or a '0' at index 15 disables it.
                IsTimeSyncEnabled = !string.IsNullOrEmpty(options) && options.Length >= 16 && options[15] != '0';

                return Info;
            }
            catch (DeviceCommunicationException ex)
            {
                throw new DeviceClientException(ex);
            }
            catch (DeviceClientException ex)
            {
                this.Logger.Error("EcographClient.Initialize Key. DeviceClientException: ", DeviceAccessCodes.RecordDataReadFailed, ex);
                throw;
            }
            catch (Exception ex)
            {
                this.Logger.Error("EcographClient.Initialize General Key.", DeviceAccessCodes.RecordDataReadFailed, ex);
                throw new DeviceClientException(DeviceAccessCodes.RecordDataReadFailed, DeviceAccessCatgories.DeviceAccessComponent, ex.Message);
            }
        }

        /// <summary>
        /// Accepts only the three PCW link types and returns false for null. The constructor and
        /// the casts in this class rely on this check.
        /// </summary>
        public bool IsCommunicationSupported(IDeviceCommunication comm)
        {
            return null != comm && (comm is PCWSerialCommunication || comm is PCWModemCommunication || comm is PCWEthernetCommunication);
        }

        /// <summary>
        ///     Check if the time access is allowed from the device.
        /// </summary>
        /// <value>true if the device allows time access; otherwise, false.</value>
        public bool IsDeviceTimeAccessAllowed
        {
            get
            {
                return IsTimeSyncEnabled;
            }
        }

        /// <summary>
        ///     Reads the current device date and time.
        /// </summary>
        /// <returns>The time.</returns>
        public override DateTime ReadDateTime()
        {
            try
            {
                if (IsConnected == false)
                {
                    throw new DeviceClientException(DeviceAccessCodes.DeviceNotConnected
                                                  , DeviceAccessCatgories.DeviceAccessComponent
                                                  , "RecorderClientBase.ReadDateTime Error. !IsConnected.");
                }
                if (IsInitialized == false)
                {
                    throw new DeviceClientException(DeviceAccessCodes.NotInitialized
                                                  , DeviceAccessCatgories.DeviceAccessComponent
                                                  , "RecorderClientBase.ReadDateTime Error. !IsInitialized.");
                }
                if (IsDeviceTimeAccessAllowed == false)
                {
                    throw new DeviceClientException(DeviceAccessCodes.AccessingDenied
                                                  , DeviceAccessCatgories.DeviceAccessComponent
                                                  , "RecorderClientBase.SynchronizeDateTime not enabled from the device!.");
                }

                var atrCmd = new AtrCmd((PCWCommunicationBase)Communication);
                var val = (AtrCmdValue)atrCmd.Execute();
                if (!val.IsValid)
                {
                    throw new DeviceClientException(DeviceAccessCodes.NotInitialized
                                               , DeviceAccessCatgories.DeviceAccessComponent
                                               , "RecorderClientBase.ReadDateTime Error. ATR Cmd.");
                }

                return val.DateTime;

            }
            catch (DeviceClientException ex)
            {
                this.Logger.Error("Memograph.ReadDateTime Key. DeviceClientException: ",
                                  DeviceAccessCodes.RecordDataReadFailed, ex);
                throw;
            }
            catch (DeviceCommunicationException ex)
            {
                this.Logger.Error("Memograph.ReadDateTime Key. DeviceCommunicationException: ",
                                  DeviceAccessCodes.RecordDataReadFailed, ex);
                throw new DeviceClientException(ex);
            }
            catch (Exception ex)
            {
                this.Logger.Error("Memograph.ReadDateTime Key. Exception: ", DeviceAccessCodes.RecordDataReadFailed,
                                  ex);
                throw new DeviceClientException(DeviceAccessCodes.RecordDataReadFailed,
                                                DeviceAccessCatgories.DeviceAccessComponent, ex.Message);
            }
        }

        /// <summary>
        /// Applies the same three checks as ReadDateTime, outside any try block, so failures reach
        /// the caller unlogged. Only then does it delegate to the base synchronization.
        /// </summary>
        public override void SynchronizeDateTime()
        {
            if (IsConnected == false)
            {
                throw new DeviceClientException(DeviceAccessCodes.DeviceNotConnected
                                              , DeviceAccessCatgories.DeviceAccessComponent
                                              , "RecorderClientBase.SynchronizeDateTime Error. !IsConnected.");
            }
            if (IsInitialized == false)
            {
                throw new DeviceClientException(DeviceAccessCodes.NotInitialized
                                              , DeviceAccessCatgories.DeviceAccessComponent
                                              , "RecorderClientBase.SynchronizeDateTime Error. !IsInitialized.");
            }
            if (IsDeviceTimeAccessAllowed == false)
            {
                throw new DeviceClientException(DeviceAccessCodes.AccessingDenied
                                              , DeviceAccessCatgories.DeviceAccessComponent
                                              , "RecorderClientBase.SynchronizeDateTime not enabled from the device!.");
            }

            base.SynchronizeDateTime();
        }
    }
}
