/*
 * Drives a recorder over PCW serial, modem or Ethernet links. It identifies the device, reads and
 * restores record data, deletes records, reads the configuration and reads or sets the device
 * clock. The initialize, record, delete and configuration paths each start by sending a DcCmd, and
 * later commands follow with fixed 500 ms pauses. Multi-frame read-outs go through
 * ReadOutAndSaveResult, which writes the first command response and then pulls numbered frames
 * with AckCmd and NackCmd into one file; ReadOutRecordData chains two such read-outs and splits
 * the result for the storage interpreter. Errors inside the Do* operations' main work are reported
 * through event arguments, while Initialize and the clock methods throw DeviceClientException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using DaCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands.DaCmd;
using DcCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands.DcCmd;
using DdCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands.DdCmd;
using DiCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands.DiCmd;
using DiCmdValue = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands.DiCmdValue;
using DkCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands.DkCmd;
using DrCmd = Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Commands.DrCmd;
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
using DeviceAccessCodes = Jalvirio.DeviceAccess.Common.DeviceAccessCodes;
using DeviceAccessCatgories = Jalvirio.DeviceAccess.Common.DeviceAccessCatgories;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC
{
    /// <summary>
    /// Client for the Ecograph-C device
    /// </summary>
    public sealed class EcographCClient : RecorderClientBase2
    {
        /// <summary>
        /// Pause in milliseconds between consecutive device commands. It is also the ReadTimeout of
        /// the default serial port, so one value sets both the gap before the next command and how
        /// long a serial read may block.
        /// </summary>
        private const int WaitBeforeNextCmd = 500;

        /// <summary>
        /// Backing field for the lazily created StorageInterpreter; null until that property is
        /// first read.
        /// </summary>
        private EcographCStorageInterpreter storageInterpreter;

        /// <summary>
        /// Suffix of the file that receives the DkCmd read-out, both for record data and for
        /// configuration reads; the record data itself uses the base Extension.
        /// </summary>
        private readonly string ConfigExtension = ".set";

        #region Constructors
        /// <summary>
        /// Accepts only the PCW serial, modem and Ethernet layers and sets SendRetryCount to 1 on
        /// the layer; the setter of Communication applies the same value whenever the layer is
        /// replaced.
        /// </summary>
        public EcographCClient(IDeviceCommunication communication)
            : base(communication)
        {
            // IsCommunicationSupported returns false for null, so a null layer that reaches this
            // check throws NotSupportedException.
            if (!IsCommunicationSupported(communication))
                throw new NotSupportedException("EcographCClient Need PCWSerialCommunication Layer");
            ((PCWCommunicationBase)communication).SendRetryCount = 1;
        }

        /// <summary>
        /// Builds a client with only a name and no communication layer, so SendRetryCount is
        /// adjusted only when Communication is later assigned through the setter.
        /// </summary>
        public EcographCClient(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Delegates to the name constructor with an empty name.
        /// </summary>
        public EcographCClient()
            : this("")
        {
        }
        #endregion

        #region Cleanup Code
        /// <summary>
        /// Destructor
        /// </summary>
        ~EcographCClient()
        {
            Dispose();
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// Set only by Initialize, from the device option string, and false before that, so
        /// ReadDateTime and SynchronizeDateTime refuse to run on a client that was never
        /// initialized.
        /// </summary>
        private bool IsTimeSyncEnabled { get; set; }
        public override DeviceTypeKeys DeviceKey
        {
            get { return DeviceTypeKeys.EcographC; }
        }

        /// <summary>
        /// Replacing the layer reapplies SendRetryCount = 1, and the getter is inherited unchanged;
        /// the cast throws InvalidCastException if the new layer does not derive from
        /// PCWCommunicationBase.
        /// </summary>
        public override IDeviceCommunication Communication
        {
            set
            {
                base.Communication = value;
                ((PCWCommunicationBase)communication).SendRetryCount = 1;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Reads one full recording. The DkCmd result goes to fileName plus ".set", then the DaCmd
        /// result goes to fileName plus Extension, and the data file is split into pieces no larger
        /// than MaxMassStorageFileSize. On success the returned dictionary maps each piece to a
        /// null error; a DeviceClientException instead yields a single entry keyed by the unsplit
        /// data path and holding that exception. Exceptions of other types propagate to the caller.
        /// </summary>
        private Dictionary<string, DeviceClientException> ReadOutRecordData(
            DeviceClientIds clientId, string dir, string fileName, uint userEventId)
        {
            try
            {
                // The ".set" file is written first, so a failure there prevents the data read-out
                // and is reported as an error against the data file path.
                ReadOutAndSaveResult<DkCmd>(clientId, dir, (fileName + ConfigExtension), false, userEventId);

                // ReadOutAndSaveResult has already sent an unchecked DcCmd in its finally block.
                // This second DcCmd is checked, and an invalid response ends the read-out before
                // DaCmd, returning the single error entry built in the catch below.
                var cmdValue = new DcCmd((PCWCommunicationBase)Communication).Execute();
                if (!cmdValue.IsValid)
                {
                    Logger.Error("EcographCClient.ReadOutRecordData Key. DC Command Error.",
                        DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError);
                    throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError,
                        DeviceAccessCatgories.Connection,
                        "RecorderClientBase.ReadOutConfiguration Key. DC Command Error.");
                }

                Thread.Sleep(WaitBeforeNextCmd);

                // Passing false for append gives the data its own file, separate from the ".set"
                // file written just before.
                ReadOutAndSaveResult<DaCmd>(clientId, dir, (fileName + Extension), false, userEventId);
                var recordFileDict = new Dictionary<string, DeviceClientException>();
                // Each name returned by the split becomes a key with a null error, so the parser
                // treats every piece as read successfully.
                var fileNames = MStorageInterpreter.SplitRecordDataFiles(dir, fileName, MaxMassStorageFileSize);
                fileNames.ForEach(r => recordFileDict.Add(r, null));
                return recordFileDict;

            }
            catch (DeviceClientException dce)
            {
                // The key is built by plain concatenation of dir, fileName and Extension, so dir
                // must end with a path separator to form a valid path; DoReadDeviceConfiguration
                // builds its file path the same way.
                return new Dictionary<string, DeviceClientException>
                    {
                        { dir + fileName + Extension, dce }
                    };
            }
        }

        /// <summary>
        /// Runs read-out command T and writes its first response to dir/file. It then keeps
        /// requesting numbered follow-up frames with AckCmd until one reports no more data,
        /// appending each frame to the same stream and raising a data-amount event per write. T
        /// must have a constructor taking the communication layer, implement IReadOutCmd and derive
        /// from DeviceCmdBase; otherwise Activator or the casts throw. Whatever happens inside the
        /// try, a DcCmd is sent at the end.
        /// </summary>
        private void ReadOutAndSaveResult<T>(DeviceClientIds clientId, string dir, string file, bool append, uint userEventId)
        {
            // This check sits outside the try, so invalid arguments throw a plain Exception and
            // the closing DcCmd is not sent.
            if (String.IsNullOrEmpty(dir) || String.IsNullOrEmpty(file))
            {
                Logger.Error("RecorderClientBase.ReadOutAndSaveResult Invalid Arguments.",
                    DeviceAccessCodes.MemographAlarmsConfigureReadDataGeneralError);
                throw new Exception("RecorderClientBase.ReadOutAndSaveResult Invalid Arguments.");
            }

            try
            {
                using (FileStream outputStream = FileHelper.Create(dir, file, append))
                {
                    // Get new initialized command
                    var cmd = (IReadOutCmd)Activator.CreateInstance(typeof(T), new object[] { Communication });
                    cmd.ClientId = clientId;
                    // Execute read out command
                    var cmdValue = ((DeviceCmdBase)cmd).Execute();

                    // Validate result
                    if (!cmdValue.IsValid)
                    {
                        Logger.Error("RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error.",
                            DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError);
                        throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError,
                            DeviceAccessCatgories.Connection,
                            "RecorderClientBase.ReadOutAndSaveResult Key. ReadOut Command Error.");
                    }
                    // Only valid responses reach this cast, and the value type returned for T must
                    // implement IReadOutCmdValue for it to succeed.
                    var result = (IReadOutCmdValue) cmdValue;

                    // Save result
                    outputStream.Write(result.Data, 0, result.Data.Length);
                    // Flushing after the first response puts it on disk before any follow-up frame
                    // is requested.
                    outputStream.Flush();

                    // Notify data received
                    FireOnDataAmountReceived(
                        new DeviceDataAmountEventArgs(result.Data.Length, userEventId));

                    // Do we have more records?
                    var readMore = result.ExistMore;
                    // Frame counter that cycles 1, 2, …, 9, 0, 1, …; after it is advanced at the
                    // top of each loop pass, it holds the number of the frame expected next.
                    var lastReceived = 0;

                    // Read next record until server indicates that no more data exist
                    while (readMore)
                    {
                        // Waits ReadTimeOut, 100 ms in this class, before each acknowledgment.
                        Thread.Sleep(ReadTimeOut);
                        // Each AckCmd is built with typeof(T), which ties it to the running
                        // read-out command. Its response carries the next frame's data, its number
                        // and the more-data flag.
                        var ack = (AckCmdValue)new AckCmd((PCWCommunicationBase)Communication, typeof(T)).Execute();

                        // Get data extracting control bytes at the begin and before checksum
                        var ackData = ack.Data;

                        // When the device reports no more data, the sequence check below is
                        // skipped and this last frame's data is written as it stands.
                        readMore = ack.ExistMore;
                        // Advances the expected number modulo 10: from 4 it becomes 5, and from 9
                        // it becomes 0. A lastReceived-- on a repeated frame makes the same number
                        // expected again; for example, 0 minus 1 gives -1, which advances back to
                        // 0.
                        lastReceived = (lastReceived < 9) ? ++lastReceived : 0;

                        // We have a frame to save
                        if (readMore)
                        {
                            // Check if something is wrong or we have a repeated frame
                            if (!ack.IsValid || ack.Number != lastReceived)
                            {
                                // Discards the frame. It is kept again only if a NACK reply
                                // carries the expected number; otherwise the loop either asks
                                // again via continue or reaches the null check and throws.
                                ackData = null;
                                // Numbers above 9 are folded to 0 so they compare inside the 0–9
                                // cycle; a negative number leads to a NACK instead of a sequence
                                // comparison.
                                int number = ack.Number > 9 ? 0 : ack.Number;
                                if (number < 0)
                                {
                                    // Send NACK
                                    var nackValue = (NackCmdValue)new NackCmd((PCWCommunicationBase)Communication, typeof(T)).Execute();

                                    // Try again in case of communication problem
                                    if (!nackValue.IsValid && nackValue.Number < 0)
                                    {
                                        // Sends up to five more NACKs, one second apart, and stops
                                        // early once a valid response carries a number above 0.
                                        // After five failed attempts the last response is used as
                                        // it is.
                                        for (int i = 0; i < 5; i++)
                                        {
                                            Thread.Sleep(1000);
                                            // Send NACK
                                            nackValue = (NackCmdValue)new NackCmd((PCWCommunicationBase)Communication, typeof(T)).Execute();
                                            if (nackValue.IsValid && nackValue.Number > 0) break;
                                        }
                                    }

                                    // An invalid response to NACK leaves no data to save
                                    if (nackValue.IsValid)
                                    {
                                        // Example: expecting 3, a NACK reply numbered 3 is saved.
                                        // A reply numbered 2, or 9 while 0 is expected, is a
                                        // repeat, so lastReceived is stepped back and the loop
                                        // asks again. A reply numbered 4 leaves ackData null and
                                        // ends the read-out with an exception.
                                        if (nackValue.Number == lastReceived)           // Save
                                            ackData = nackValue.Data;
                                        else if (nackValue.Number < lastReceived || (nackValue.Number == 9 && lastReceived == 0))
                                        {
                                            // Repeat
                                            lastReceived--;
                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    // Same repeat rule without a NACK: a number behind the
                                    // expected one, or 9 when 0 is expected, is skipped and the
                                    // loop acknowledges again. A number ahead of the expected one,
                                    // or a matching number from an invalid ack, leaves ackData
                                    // null.
                                    if (number < lastReceived || (number == 9 && lastReceived == 0))
                                    {
                                        // NACK not send or not required
                                        lastReceived--;
                                        continue;
                                    }
                                }
                            }
                        }
                        // Save data
                        if (ackData == null)
                        {
                            // Reached for a frame that could not be recovered and for a final
                            // frame without data. The read-out stops with a DeviceClientException
                            // coded as a communication timeout, and the finally block still sends
                            // DcCmd.
                            Logger.Error("EcographCClient.ReadOutAndSaveResult. ReadOut Command Error.",
                                DeviceAccessCodes.MemographAlarmsCommunicationTimeout);
                            throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsCommunicationTimeout,
                                DeviceAccessCatgories.Connection);
                        }

                        // Save result
                        outputStream.Write(ackData, 0, ackData.Length);
                        // Flushing after each frame keeps every frame already received on disk if
                        // a later one fails. abortReadOut is checked only after a frame is
                        // written, so a cancel takes effect between frames and never before the
                        // first response is saved.
                        outputStream.Flush();

                        // Notify data received
                        FireOnDataAmountReceived(
                            new DeviceDataAmountEventArgs(ackData.Length, userEventId));

                        // Stop if the read out was aborted
                        if (abortReadOut) throw new CancelException();
                    }
                }
            }
            finally
            {
                // Sent on every exit from the try, on success or failure, and its result is not
                // checked. Under C# rules, an exception thrown here replaces any exception already
                // propagating.
                new DcCmd((PCWCommunicationBase)Communication).Execute();
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Typed view of StorageInterpreter; the cast holds because the getter below only ever
        /// creates an EcographCStorageInterpreter.
        /// </summary>
        private EcographCStorageInterpreter MStorageInterpreter { get { return (EcographCStorageInterpreter) StorageInterpreter; } }

        /// <summary>
        /// In this class, the pause in milliseconds before each AckCmd in ReadOutAndSaveResult.
        /// </summary>
        protected override int ReadTimeOut { get { return 100; } }

        /// <summary>
        /// Sends DcCmd, waits, then sends DdCmd for the given client. Neither response is checked
        /// for validity, so only thrown exceptions count as failure. Either exception type is
        /// logged and stored in the event arguments, and the deleted event is raised in every case.
        /// </summary>
        protected override void DoDeleteDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            var commandEventArgs = new DeviceDeleteDataEventArgs(userEventId);
            try
            {
                new DcCmd((PCWCommunicationBase)Communication).Execute();
                Thread.Sleep(WaitBeforeNextCmd);
                new DdCmd((PCWCommunicationBase)Communication) { ClientId = clientId }.Execute();
            }
            catch (DeviceClientException e)
            {
                SetEvtArgsError(commandEventArgs, e);
                Logger.Error("EcographCClient.DoDeleteDeviceRecordData DeviceClientException. ", DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, e);
            }
            catch (Exception e)
            {
                SetEvtArgsError(commandEventArgs, e);
                Logger.Error("EcographCClient.DoDeleteDeviceRecordData Exception. ", DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, e);
            }
            finally
            {
                FireOnRecordDataDeleted(commandEventArgs);
            }
        }

        /// <summary>
        /// Sends DcCmd, DrCmd and DcCmd again with 500 ms pauses, then reads the record data into a
        /// temporary directory and hands the files to the mass storage parser. None of the three
        /// command responses is validated. In this method the record-data-changed event is raised
        /// only from the catch blocks.
        /// </summary>
        protected override void DoRestoreDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            var commandEventArgs = new DeviceRecordDataEventArgs(userEventId);

            var saveDir = GetTempSavePath();
            try
            {
                // DeviceConnection must be connected prior
                new DcCmd((PCWCommunicationBase)Communication).Execute();
                Thread.Sleep(WaitBeforeNextCmd);
                new DrCmd((PCWCommunicationBase)Communication) { ClientId = clientId }.Execute();
                Thread.Sleep(WaitBeforeNextCmd);
                new DcCmd((PCWCommunicationBase)Communication).Execute();
                Thread.Sleep(WaitBeforeNextCmd);
                // Errors of type DeviceClientException inside the read-out come back as dictionary
                // entries, not exceptions, so the parser is reached even when the download failed.
                var recordFileDict = ReadOutRecordData(clientId, saveDir, RecordsFileName, userEventId);
                DoParseMassStorageRecordData(DateTime.MinValue, DateTime.MinValue,
                    recordFileDict, String.Empty, userEventId, true);
            }
            catch (CancelException)
            {
                // Removes the partly written temporary directory before the cancel is reported.
                PathHelper.Delete(saveDir, 1);

                // A cancel is reported through the event with the Cancel code and is not rethrown.
                SetEvtArgsError(commandEventArgs, DeviceAccessCodes.Cancel, Strings.Cancel);
                FireOnRecordDataChanged(commandEventArgs);
            }
            catch (DeviceClientException e)
            {
                SetEvtArgsError(commandEventArgs, e);
                Logger.Error("EcographCClient.DoRestoreDeviceRecordData DeviceClientException. ", DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, e);
                FireOnRecordDataChanged(commandEventArgs);
            }
            catch (Exception e)
            {
                SetEvtArgsError(commandEventArgs, e);
                Logger.Error("EcographCClient.DoRestoreDeviceRecordData Exception. ", DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, e);
                FireOnRecordDataChanged(commandEventArgs);
            }
        }

        /// <summary>
        /// Reads the stored recording after checking that DcCmd succeeds and that DiCmd reports
        /// existing values; an empty recording stops with the patient-data-empty code before any
        /// download starts. Failures after the temporary path is obtained are logged, stored in the
        /// event arguments and reported through the record-data-changed event.
        /// </summary>
        protected override void DoReadDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            var commandEventArgs = new DeviceRecordDataEventArgs(userEventId);

            var saveDir = GetTempSavePath();
            // This check is outside the try, so a missing temporary path throws to the caller and
            // no event is raised.
            if (String.IsNullOrEmpty(saveDir))
            {
                Logger.Error("EcographCClient.DoReadDeviceRecordData. Can't create the temp save path.",
                    DeviceAccessCodes.MemographAlarmsConfigureReadDataPathError);
                throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, DeviceAccessCatgories.Connection,
                    "EcographCClient.DoReadDeviceRecordData Error. Can't create the temp save path.");
            }
            try
            {
                // DeviceConnection must be connected prior
                var dcResponse = Execute<DcCmd>();
                // Execute<DcCmd> goes through the override below, which passes DcCmd straight to
                // the base.
                if (!dcResponse.IsValid)
                {
                    throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsCommunicationGeneralError,
                        DeviceAccessCatgories.Connection);
                }

                Thread.Sleep(WaitBeforeNextCmd);

                var diCmdValue = (DiCmdValue)new DiCmd((PCWCommunicationBase)Communication) { ClientId = clientId }.Execute();
                if (!diCmdValue.IsValid)
                {
                    Logger.Error("EcographCClient.DoReadDeviceRecordData Key. DI command.",
                        DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError);
                    throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError,
                        DeviceAccessCatgories.Connection,
                        "EcographCClient.DoReadDeviceRecordData Error. DI Cmd.");
                }
                // A valid DiCmd response with ExistValues false means there is nothing to
                // download.
                if (!diCmdValue.ExistValues)
                {
                    throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataPatientDataEmpty,
                        DeviceAccessCatgories.Connection);
                }

                Thread.Sleep(WaitBeforeNextCmd);

                // As in the restore path, read-out errors arrive as dictionary entries and are
                // handled by the parser.
                var recordFileDict = ReadOutRecordData(clientId, saveDir, RecordsFileName, userEventId);
                DoParseMassStorageRecordData(DateTime.MinValue, DateTime.MinValue,
                    recordFileDict, String.Empty, userEventId, true);
            }
            catch (CancelException)
            {
                PathHelper.Delete(saveDir, 1);

                SetEvtArgsError(commandEventArgs, DeviceAccessCodes.Cancel, Strings.Cancel);
                FireOnRecordDataChanged(commandEventArgs);
            }
            catch (DeviceClientException e)
            {
                SetEvtArgsError(commandEventArgs, e);
                Logger.Error("EcographCClient.DoReadDeviceRecordData DeviceClientException. ", DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, e);
                FireOnRecordDataChanged(commandEventArgs);
            }
            catch (Exception e)
            {
                SetEvtArgsError(commandEventArgs, e);
                Logger.Error("EcographCClient.DoReadDeviceRecordData Exception. ", DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, e);
                FireOnRecordDataChanged(commandEventArgs);
            }
        }

        /// <summary>
        /// Returns the parsed configuration on success and null otherwise. The configuration event
        /// fires from the finally block on every path, including success, and carries the parsed
        /// configuration or the error.
        /// </summary>
        protected override IDeviceConfiguration DoReadDeviceConfiguration(DeviceClientIds clientId, uint userEventId)
        {
            var commandEventArgs = new DeviceConfigDataEventArgs(userEventId);

            var saveDir = GetTempSavePath();
            try
            {
                // DeviceConnection must be connected prior
                var dcResponse = new DcCmd((PCWCommunicationBase)Communication).Execute();
                if (!dcResponse.IsValid)
                {
                    Logger.Error("EcographCClient.DoReadDeviceConfiguration DC Command Error.",
                        DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError);
                    throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError,
                        DeviceAccessCatgories.Connection,
                        "RecorderClientBase.DoReadDeviceConfiguration DC Command Error.");
                }

                // The file is downloaded as ConfigFileName plus ".set" in saveDir and parsed from
                // the same concatenated parts, so both calls must use identical pieces.
                ReadOutCurrentConfiguration(clientId, saveDir, (ConfigFileName + ConfigExtension), userEventId);

                IDeviceConfiguration outputConfig;
                var result = StorageInterpreter.ParseConfiguration(saveDir + ConfigFileName + ConfigExtension, out outputConfig);
                commandEventArgs.Configuration = outputConfig;

                // Checked after parsing. A cancel here deletes the temporary directory and returns
                // null, while the event arguments still hold the parsed configuration.
                if (abortReadOut)
                    throw new CancelException();

                // Any parse quality other than Ok is recorded as the event error, and null is
                // returned.
                if (result != MassStorageQuality.Ok)
                {
                    SetEvtArgsError(commandEventArgs, result);
                    Logger.Error("EcographCClient.DoReadDeviceConfiguration ReadOutCurrentConfiguration Key. ", DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError);
                    return null;
                }

                // Temporary files are removed only on success and on cancel; the other error paths
                // leave them in place.
                PathHelper.Delete(saveDir, 1);
                return outputConfig;
            }
            catch (CancelException)
            {
                PathHelper.Delete(saveDir, 1);

                SetEvtArgsError(commandEventArgs, DeviceAccessCodes.Cancel, Strings.Cancel);
            }
            catch (DeviceClientException e)
            {
                SetEvtArgsError(commandEventArgs, e);
                Logger.Error("EcographCClient.DoReadDeviceConfiguration DeviceClientException. ", DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, e);
            }
            catch (Exception e)
            {
                SetEvtArgsError(commandEventArgs, e);
                Logger.Error("EcographCClient.DoReadDeviceConfiguration Exception. ", DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, e);
            }
            finally
            {
                FireOnReadConfiguration(commandEventArgs);
            }

            // Reached only after one of the catch blocks, since the try returns on every normal
            // path.
            return null;
        }

        /// <summary>
        /// Overrides the base configuration read-out with a validated DcCmd followed by a DkCmd
        /// read-out into dir/fileName, written with append false.
        /// </summary>
        protected override void ReadOutConfiguration(DeviceClientIds clientId, string dir, string fileName, ushort configId, uint userEventId)
        {
            var cmdValue = new DcCmd((PCWCommunicationBase)Communication).Execute();
            if (!cmdValue.IsValid)
            {
                Logger.Error("EcographCClient.ReadOutConfiguration Key. DC Command Error.",
                    DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError);
                throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError,
                    DeviceAccessCatgories.Connection,
                    "RecorderClientBase.ReadOutConfiguration Key. DC Command Error.");
            }

            ReadOutAndSaveResult<DkCmd>(clientId, dir, fileName, false, userEventId);
        }

        /// <summary>
        /// Only the program string decides support; the version merely has to be non-null, and an
        /// empty program or missing version counts as unsupported.
        /// </summary>
        protected override bool IsDeviceSupported(string program, Version version)
        {
            // If there is not version information or the connection is not functional exit
            if (string.IsNullOrEmpty(program) || version == null)
            {
                return false;
            }

            return JalvirioDeviceIdentifier.IsEcographC(program);
        }

        /// <summary>
        /// Command ReadOut from a RecorderBase device
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected override DeviceCmdValue Execute<T>()
        {
            // Requests for the VCmdBase type are redirected to VCmd, so the base executes that
            // concrete class; every other type passes through unchanged.
            if (typeof(T) == typeof (VCmdBase))
            {
                return base.Execute<VCmd>();
            }
            return base.Execute<T>();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Read a MassStorage Interpreter instance
        /// </summary>
        protected override IMassStorageInterpreter StorageInterpreter
        {
            get
            {
                // Created on first access and reused afterwards, so every parse in this client
                // shares one interpreter.
                return storageInterpreter ?? (storageInterpreter = new EcographCStorageInterpreter());
            }
        }

        /// <summary>
        /// Read out the default serial port configuration
        /// </summary>
        public override SerialPort SerialDefaultPort
        {
            get
            {
                // A new SerialPort is returned on each read, so changes to one instance do not
                // affect later reads; its read timeout equals WaitBeforeNextCmd, 500 ms.
                return new SerialPort()
                           {
                               PortName = "COM1",
                               BaudRate = 19200, // Ecograph-C speed fixed at 19200
                               DataBits = 8,
                               ReadTimeout = WaitBeforeNextCmd, //5000 ms is too long in USB filter mode
                               Parity = Parity.None,
                               StopBits = StopBits.One
                           };
            }
        }

        /// <summary>
        /// Initialize the client and read the device information.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IDeviceInfo Initialize()
        {
            // With Info already present, the cached object is returned without contacting the
            // device. The Synchronized attribute locks the instance, so concurrent calls run one
            // after another.
            if (Info != null) return Info;

            try
            {
                // Identify as user and set default mode and options
                var cmdValue = Execute<DcCmd>();
                // Initialization requires three steps in order: DcCmd must succeed,
                // base.Initialize must leave Info set, and TagCmd must supply the tag. Any failure
                // ends initialization with an exception.
                if (!cmdValue.IsValid)
                {
                    throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsCommunicationGeneralError,
                        DeviceAccessCatgories.Connection);
                }

                base.Initialize();

                // Turns a missing Info after base.Initialize into a DeviceClientException, so
                // later lines can use Info without null checks.
                if (Info == null)
                {
                    throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataGeneralError,
                        DeviceAccessCatgories.Connection,
                        "EcographCClient.Initialize Error. deviceInfoBase == null.");
                }

                // Read device TAG (this is more reliable than the response fo the PC Command)
                var tagResponse = (TagCmdValue)Execute<TagCmd>();
                if (!tagResponse.IsValid)
                {
                    throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError,
                        DeviceAccessCatgories.Connection,
                        "EcographCClient.Initialize Error. TAG Cmd Error.");
                }
                // The tag from TagCmd overwrites whatever Info.Tag held after base.Initialize.
                Info.Tag = tagResponse.Tag;

                Info.DeviceType = DeviceTypeKeys.EcographC;
                Info.DeviceSubType = DeviceSubTypeKeys.None;

                // The clock synchronisation is enabled or disabled by the device, not by clients
                string options = Info.Options;
                // Example: an options string of 16 or more characters with '1' at index 15 enables
                // clock access. A '0' at that index, a shorter string or null disables it.
                IsTimeSyncEnabled = !string.IsNullOrEmpty(options) &&
                                    options.Length >= 16 &&
                                    options[15] != '0';
                return Info;
            }
            catch (DeviceCommunicationException e)
            {
                // Communication-layer errors are wrapped without logging. DeviceClientException
                // below is logged and rethrown unchanged, and any other exception becomes a
                // DeviceClientException that carries only its message.
                throw new DeviceClientException(e);
            }
            catch (DeviceClientException e)
            {
                Logger.Error("EcographCClient.Initialize Key. DeviceClientException: ",
                    DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, e);
                throw;
            }
            catch (Exception e)
            {
                Logger.Error("EcographCClient.Initialize General Key.",
                    DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, e);
                throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, DeviceAccessCatgories.Connection, e.Message);
            }
        }
        #endregion

        #region Internal Public Methods

        /// <summary>
        /// Check if communication layer is compatible with Ecograph-C
        /// </summary>
        /// <param name="comm">communication layer to check</param>
        /// <returns>
        /// True - if it is supported,
        /// False - otherwise
        /// </returns>
        public bool IsCommunicationSupported(IDeviceCommunication comm)
        {
            // Null or any other layer type gives false; the constructor uses this to reject
            // unsupported layers.
            return (comm != null &&
                    (comm is PCWSerialCommunication
                        || comm is PCWModemCommunication
                        || comm is PCWEthernetCommunication));
        }
        #endregion

        #region Synchronize Date and Time

        /// <summary>
        /// Reflects the flag set by Initialize; ReadDateTime and SynchronizeDateTime refuse to run
        /// while it is false.
        /// </summary>
        public bool IsDeviceTimeAccessAllowed
        {
            get { return IsTimeSyncEnabled; }
        }

        /// <summary>
        /// Read the date and time of the device.
        /// </summary>
        /// <returns>
        /// The date and time reported by the device
        /// </returns>
        public override DateTime ReadDateTime()
        {
            try
            {
                // The guards run in the order connected, initialized, time access allowed, and the
                // first that fails decides the error code.
                if (!IsConnected)
                {
                    throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsCommunicationDisconnected,
                        DeviceAccessCatgories.Connection,
                        "RecorderClientBase.ReadDateTime Error. !IsConnected.");
                }

                if (!IsInitialized)
                {
                    throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataGeneralError,
                        DeviceAccessCatgories.Connection,
                        "RecorderClientBase.ReadDateTime Error. !IsInitialized.");
                }

                if (!IsDeviceTimeAccessAllowed)
                {
                    throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureSetDateTimeNotEnabled,
                        DeviceAccessCatgories.Connection,
                        "RecorderClientBase.SynchronizeDateTime not enabled from the device!.");
                }
                // Send Atr command
                var cmd = new AtrCmd((PCWCommunicationBase)Communication);
                // The device time comes from the AtrCmd response; an invalid response throws and
                // no default DateTime is returned.
                var cmdValue = (AtrCmdValue) cmd.Execute();

                if (!cmdValue.IsValid)
                {
                    throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataGeneralError,
                        DeviceAccessCatgories.Connection,
                        "RecorderClientBase.ReadDateTime Error. ATR Cmd.");
                }
                return cmdValue.DateTime;
            }
            catch (DeviceClientException e)
            {
                // The guard exceptions thrown above land here, so they are logged once and
                // rethrown unchanged rather than wrapped again by the general handler below.
                Logger.Error("Memograph.ReadDateTime Key. DeviceClientException: ",
                    DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, e);
                throw;
            }
            catch (DeviceCommunicationException e)
            {
                Logger.Error("Memograph.ReadDateTime Key. DeviceCommunicationException: ",
                    DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, e);
                throw new DeviceClientException(e);
            }
            catch (Exception e)
            {
                Logger.Error("Memograph.ReadDateTime Key. Exception: ",
                    DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError, e);
                throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataKeyError,
                    DeviceAccessCatgories.Connection, e.Message);
            }
        }

        /// <summary>
        /// Synchronize Date and Time through AT (with Acknowledge) Command. Only works if the Client is Initialized.
        /// </summary>
        public override void SynchronizeDateTime()
        {
            // Uses the same three guards as ReadDateTime, but outside any try, so they throw
            // straight to the caller without logging. The synchronisation itself is done by the
            // base implementation.
            if (!IsConnected)
            {
                throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsCommunicationDisconnected,
                    DeviceAccessCatgories.Connection,
                    "RecorderClientBase.SynchronizeDateTime Error. !IsConnected.");
            }

            if (!IsInitialized)
            {
                throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureReadDataGeneralError,
                    DeviceAccessCatgories.Connection,
                    "RecorderClientBase.SynchronizeDateTime Error. !IsInitialized.");
            }

            if (!IsDeviceTimeAccessAllowed)
            {
                throw new DeviceClientException(DeviceAccessCodes.MemographAlarmsConfigureSetDateTimeNotEnabled,
                    DeviceAccessCatgories.Connection,
                    "RecorderClientBase.SynchronizeDateTime not enabled from the device!.");
            }

            base.SynchronizeDateTime();
        }

        #endregion
    }
}
