/*
 * Implements the device client for one recorder type on top of RecorderClientBase: it opens a
 * connection, initializes device info, reads extra configuration, and reads, restores or deletes
 * recorded data by sending PCW commands over the shared Communication object. The restore and read
 * operations follow one pattern: send a DC command, request the record list with DR or DA, stream
 * the records into a temporary folder through ReadOutRecordData, always resend DC in a finally
 * block, then hand the collected files to DoParseMassStorageRecordData. Failures are turned into
 * error event arguments and raised through FireOnRecordDataChanged or FireOnRecordDataDeleted, not
 * thrown to the caller. OpenConnection and Initialize are marked Synchronized, so they lock on the
 * instance, and Initialize returns the cached Info once it is set.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using Jalvirio.DeviceAccess.Common;
    using Jalvirio.DeviceAccess.Communication;
    using Jalvirio.DeviceAccess.Communication.PCW;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared;
    using Jalvirio.DeviceAccess.Connection.Shared.Commands;
    using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
    using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
    using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
    using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
    using Jalvirio.DeviceAccess.Resources;

    using Jalvirio.Shared;
    using Jalvirio.Shared.File;

    /// <summary>
    /// The memo graph m client.
    /// </summary>
    public sealed class MemographMClient : RecorderClientBase
    {
        /// <summary>
        /// The pid.
        /// </summary>
        public const int USBPid = 0x0105;

        /// <summary>
        /// The vid.
        /// </summary>
        public const int USBVid = 0x176A;

        /// <summary>
        /// The hid.
        /// </summary>
        public const string USBHid = "bc5cec40-12ae-4643-aa80-c8fea490018e";

        /// <summary>
        /// The m storage interpreter.
        /// </summary>
        private MemographMStorageInterpreter mStorageInterpreter;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographMClient"/> class.
        /// </summary>
        /// <param name="communication">
        /// The communication.
        /// </param>
        public MemographMClient(IDeviceCommunication communication)
            : base(communication)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographMClient"/> class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        public MemographMClient(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographMClient"/> class.
        /// </summary>
        public MemographMClient()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="MemographMClient"/> class.
        /// </summary>
        ~MemographMClient()
        {
            // The finalizer calls Dispose on this instance.
            this.Dispose();
        }

        /// <summary>
        /// Gets the device key.
        /// </summary>
        public override DeviceTypeKeys DeviceKey
        {
            get
            {
                // Fixed key that base-class code and callers can use to tell this client type
                // apart from other recorder clients.
                return DeviceTypeKeys.MemographM;
            }
        }

        #region RecorderClientBase

        /// <summary>
        /// The do delete device record data.
        /// </summary>
        /// <param name="clientId">
        /// The client id.
        /// </param>
        /// <param name="userEventId">
        /// The user event id.
        /// </param>
        protected override void DoDeleteDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            // The event arguments carry the caller's userEventId, so the listener can match the
            // completion to the request that started it.
            DeviceDeleteDataEventArgs evtArgs = new DeviceDeleteDataEventArgs(userEventId);
            try
            {
                // DD is sent with ReadOutData.Mixed; a result whose IsValid is false counts as a
                // failed delete.
                var cmd = new DdCmd((PCWCommunicationBase)Communication) { ClientId = clientId, Typ = ReadOutData.Mixed };
                // Execute returns the base DeviceCmdValue, so the cast assumes DdCmd always
                // produces a DdCmdValue; any other type throws InvalidCastException, which the
                // general catch handles.
                var cmdValue = (DdCmdValue)cmd.Execute();
                if (!cmdValue.IsValid)
                {
                    Logger.Error("MemographMClient.DoDeleteDeviceRecordData Key. DD command.", DeviceAccessCodes.CmcCouldNotInitiateDevice);
                    throw new DeviceClientException(
                        DeviceAccessCodes.CmcCouldNotInitiateDevice, DeviceAccessCatgories.GeneralCatgory, "MemographMClient.DoDeleteDeviceRecordData Error. DD Cmd.");
                }
            }
            catch (DeviceClientException exc)
            {
                // Errors are recorded in evtArgs and not rethrown, so the caller learns of a
                // failure only from the deleted event.
                this.SetEvtArgsError(evtArgs, exc);
                Logger.Error("MemographMClient.DoDeleteDeviceRecordData DeviceClientException. ", DeviceAccessCodes.CmcCouldNotInitiateDevice, exc);
            }
            catch (Exception exc)
            {
                this.SetEvtArgsError(evtArgs, exc);
                Logger.Error("MemographMClient.DoDeleteDeviceRecordData Exception. ", DeviceAccessCodes.CmcCouldNotInitiateDevice, exc);
            }
            finally
            {
                // Raised from finally, so listeners get exactly one deleted notification per call,
                // whether the DD command succeeded, was invalid or threw.
                this.FireOnRecordDataDeleted(evtArgs);
            }
        }

        /// <summary>
        /// The do restore device record data.
        /// </summary>
        /// <param name="clientId">
        /// The client id.
        /// </param>
        /// <param name="userEventId">
        /// The user event id.
        /// </param>
        protected override void DoRestoreDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            // No event is raised here on success; evtArgs is used only by the three failure
            // handlers below.
            DeviceRecordDataEventArgs evtArgs = new DeviceRecordDataEventArgs(userEventId);
            // The temporary folder is fetched before the try so the cancel handler can delete
            // whatever was already written there.
            var outPath = this.GetTempSavePath();
            try
            {
                // The opening DC must succeed before records are requested; if it is invalid, the
                // method throws before DR is sent, so the closing DC in the inner finally never
                // runs for that case.
                var dcCmd = new DcCmd((PCWCommunicationBase)Communication) { ClientId = clientId };
                var cmdValue1 = (DcCmdValue)dcCmd.Execute();
                if (!cmdValue1.IsValid)
                {
                    Logger.Error("MemographMClient.DoRestoreDeviceRecordData Key. DC command.", DeviceAccessCodes.CmcCouldNotInitiateDevice);
                    throw new DeviceClientException(
                        DeviceAccessCodes.CmcCouldNotInitiateDevice, DeviceAccessCatgories.GeneralCatgory, "MemographMClient.DoRestoreDeviceRecordData Error. DC Cmd.");
                }

                Dictionary<string, DeviceClientException> completeList;
                DrCmdValue cmdRecords;

                // The inner try/finally makes sure a second DC is sent once DR has been attempted,
                // even when DR is invalid, the readout throws or the user cancels. The result of
                // that closing DC is not checked.
                try
                {
                    // This is the only difference from DoReadDeviceRecordData: DR is used where
                    // the read path uses DA, and this method does not call SetReadTimeout first.
                    var drCmd = new DrCmd((PCWCommunicationBase)Communication) { ClientId = clientId, Typ = ReadOutData.Mixed };
                    cmdRecords = (DrCmdValue)drCmd.Execute();
                    if (!cmdRecords.IsValid)
                    {
                        Logger.Error("MemographMClient.DoRestoreDeviceRecordData Key. DR command.", DeviceAccessCodes.CmcCouldNotInitiateDevice);
                        throw new DeviceClientException(
                            DeviceAccessCodes.CmcCouldNotInitiateDevice, DeviceAccessCatgories.GeneralCatgory, "MemographMClient.DoRestoreDeviceRecordData Error. DR Cmd.");
                    }

                    // Writes the records into outPath under the base-class RecordsFileName and
                    // DataBlockFileName. The returned dictionary maps each item to a per-item
                    // DeviceClientException, so partial failures can be passed on instead of
                    // aborting the whole restore.
                    completeList = this.ReadOutRecordData(
                        cmdRecords, clientId, ReadOutData.Mixed, outPath, RecordsFileName, DataBlockFileName, userEventId);
                }
                finally
                {
                    (new DcCmd((PCWCommunicationBase)Communication) { ClientId = clientId }).Execute();
                }

                // Both DateTime.MinValue arguments and the empty string are passed unchanged for
                // every restore; parsing runs only after the closing DC has been sent.
                this.DoParseMassStorageRecordData(DateTime.MinValue, DateTime.MinValue, completeList, string.Empty, userEventId, true);
            }
            catch (CancelException)
            {
                // A cancel leaves an incomplete readout, so the temporary folder is removed before
                // the aborted status is reported with CmcReadOutAborted.
                PathHelper.Delete(outPath, 1);
                this.SetEvtArgsError(evtArgs, DeviceAccessCodes.CmcReadOutAborted, Strings.Cancel);
                this.FireOnRecordDataChanged(evtArgs);
            }
            catch (DeviceClientException exc)
            {
                // Command failures raised above arrive here and carry their own error code into
                // the event, while the log entry always uses CmcCouldNotInitiateDevice.
                this.SetEvtArgsError(evtArgs, exc);
                Logger.Error("MemographMClient.DoRestoreDeviceRecordData DeviceClientException. ", DeviceAccessCodes.CmcCouldNotInitiateDevice, exc);
                this.FireOnRecordDataChanged(evtArgs);
            }
            catch (Exception exc)
            {
                this.SetEvtArgsError(evtArgs, exc);
                Logger.Error("MemographMClient.DoRestoreDeviceRecordData Exception. ", DeviceAccessCodes.CmcCouldNotInitiateDevice, exc);
                this.FireOnRecordDataChanged(evtArgs);
            }
        }

        /// <summary>
        /// The do read device record data.
        /// </summary>
        /// <param name="clientId">
        /// The client number. e.g. AllZones
        /// </param>
        /// <param name="userEventId">
        /// The event id from the device client function. e.g. 1 for start a readout
        /// </param>
        protected override void DoReadDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            // Same structure as DoRestoreDeviceRecordData: opening DC, a list command, readout,
            // closing DC, then parsing. Events are raised only from the catch blocks.
            DeviceRecordDataEventArgs evtArgs = new DeviceRecordDataEventArgs(userEventId);
            // Fetched outside the try so the cancel handler below can delete the partial output.
            string outPath = this.GetTempSavePath();
            try
            {
                // Called before any read command, so on USB the max-speed flag is already updated
                // when the readout starts.
                this.SetReadTimeout();
                // The opening DC result is checked only through the base DeviceCmdValue.IsValid,
                // with no cast, because nothing specific to DC is read from it.
                DeviceCmdValue value = new DcCmd((PCWCommunicationBase)Communication) { ClientId = clientId }.Execute();
                if (!value.IsValid)
                {
                    Logger.Error("MemographMClient.DoReadDeviceRecordData Key. DC command.", DeviceAccessCodes.CmcCouldNotInitiateDevice);
                    throw new DeviceClientException(
                        DeviceAccessCodes.CmcCouldNotInitiateDevice, DeviceAccessCatgories.GeneralCatgory, "MemographMClient.DoReadDeviceRecordData Error. DC Cmd.");
                }

                Dictionary<string, DeviceClientException> completeList;
                DaCmdValue readCmd;

                // The closing DC in the finally block also runs when DA is invalid, so the device
                // is given the closing DC whenever the opening DC succeeded.
                try
                {
                    // DA with ReadOutData.Mixed requests the record list that ReadOutRecordData
                    // then walks.
                    var daCmd = new DaCmd((PCWCommunicationBase)Communication) { ClientId = clientId, Typ = ReadOutData.Mixed };
                    readCmd = (DaCmdValue)daCmd.Execute();
                    if (!readCmd.IsValid)
                    {
                        Logger.Error("MemographMClient.DoReadDeviceRecordData Key. DA command.", DeviceAccessCodes.CmcCouldNotInitiateDevice);
                        throw new DeviceClientException(
                            DeviceAccessCodes.CmcCouldNotInitiateDevice, DeviceAccessCatgories.GeneralCatgory, "MemographMClient.DoReadDeviceRecordData Error. DA Cmd.");
                    }

                    // Every record file lands under outPath; per-item errors are collected in
                    // completeList, not thrown.
                    completeList = this.ReadOutRecordData(
                        readCmd, clientId, ReadOutData.Mixed, outPath, RecordsFileName, DataBlockFileName, userEventId);
                }
                finally
                {
                    (new DcCmd((PCWCommunicationBase)Communication) { ClientId = clientId }).Execute();
                }

                // Hands the collected files and errors to the shared mass-storage parser with no
                // date limits and an empty string argument.
                this.DoParseMassStorageRecordData(DateTime.MinValue, DateTime.MinValue, completeList, string.Empty, userEventId, true);
            }
            catch (CancelException)
            {
                // On cancel, the partially written temporary folder is deleted before the aborted
                // status is raised.
                PathHelper.Delete(outPath, 1);
                this.SetEvtArgsError(evtArgs, DeviceAccessCodes.CmcReadOutAborted, Strings.Cancel);
                this.FireOnRecordDataChanged(evtArgs);
            }
            catch (DeviceClientException exc)
            {
                this.SetEvtArgsError(evtArgs, exc);
                Logger.Error("MemographMClient.DoReadDeviceRecordData DeviceClientException. ", DeviceAccessCodes.CmcCouldNotInitiateDevice, exc);
                this.FireOnRecordDataChanged(evtArgs);
            }
            catch (Exception exc)
            {
                this.SetEvtArgsError(evtArgs, exc);
                Logger.Error("MemographMClient.DoReadDeviceRecordData Exception. ", DeviceAccessCodes.CmcCouldNotInitiateDevice, exc);
                this.FireOnRecordDataChanged(evtArgs);
            }
        }

        /// <summary>
        /// Check if this device is supported
        /// </summary>
        /// <param name="program">
        /// The program.
        /// </param>
        /// <param name="version">
        /// The version.
        /// </param>
        /// <returns>
        /// The is device supported.
        /// </returns>
        protected override bool IsDeviceSupported(string program, Version version)
        {
            // The device is accepted only when the program string is non-empty and starts with
            // "GM" and a version was read. For example, "GM..." with a version gives true, while
            // "XY..." or a null version gives false. Null and empty programs fail the first test,
            // so StartsWith is never called on null.
            return !string.IsNullOrEmpty(program) && version != null && program.StartsWith("GM");
        }

        /// <summary>
        /// The execute.
        /// </summary>
        /// <returns>
        /// The <see cref="DeviceCmdValue"/>.
        /// </returns>
        protected override DeviceCmdValue Execute<T>()
        {
            // Base-class code that asks for the generic VCmdBase gets the concrete VCmd command
            // instead. Every other command type goes to the base unchanged.
            if (typeof(T) == typeof(VCmdBase))
            {
                return base.Execute<VCmd>();
            }

            return base.Execute<T>();
        }

        /// <summary>
        /// Gets the storage interpreter.
        /// </summary>
        protected override IMassStorageInterpreter StorageInterpreter
        {
            get
            {
                // Created on first access and then reused for every later call on this client.
                if (this.mStorageInterpreter == null)
                {
                    this.mStorageInterpreter = new MemographMStorageInterpreter();
                }

                return this.mStorageInterpreter;
            }
        }

        /// <summary>
        /// Read extra info.
        /// </summary>
        /// <param name="configuration">
        /// The configuration.
        /// </param>
        /// <param name="clientId">
        /// The client id.
        /// </param>
        /// <param name="userEventId">
        /// The user event id.
        /// </param>
        protected override void ReadExtraConfigurationInfo(IDeviceConfiguration configuration, DeviceClientIds clientId, uint userEventId)
        {
            // Only a DeviceConfiguration can hold the order code and ENP version; any other
            // configuration type, or null, is left untouched.
            var config = configuration as DeviceConfiguration;

            // Skipped once abortReadOut is set, so an aborted readout sends no further commands.
            if (config != null && !this.abortReadOut)
            {
                OrderCodeCmdValue value = (OrderCodeCmdValue)(new OrderCodeCmd((PCWCommunicationBase)Communication)).Execute();
                if (!value.IsValid)
                {
                    Logger.Error("MemographMClient.ReadExtraConfigurationInfo OrderCode Command Error.", DeviceAccessCodes.CmcCouldNotInitiateDevice);
                }

                // Assigned even when the command was invalid, in which case the value comes from
                // whatever the invalid result holds; an invalid order code is logged but does not
                // stop the ENP version query.
                config.OrderCode = value.OrderCode;

                ENPVersionCmdValue value1 = (ENPVersionCmdValue)(new ENPVersionCmd((PCWCommunicationBase)Communication)).Execute();
                if (!value1.IsValid)
                {
                    Logger.Error("MemographMClient.ReadExtraConfigurationInfo ENPVersion Command Error.", DeviceAccessCodes.CmcCouldNotInitiateDevice);
                }

                // Same rule as the order code: an invalid ENP version result is logged, and its
                // value is still copied into the configuration.
                config.ENPVersion = value1.ENPVersion;
            }
        }

        /// <summary>
        /// Sets the read command timeout for usb communication.
        /// </summary>
        private void SetReadTimeout()
        {
            // Only USB connections have a speed setting to query; on serial and other connections
            // IsMaxSpeedAllowed is left as it is.
            if (!(Communication is PCWUSBCommunication))
            {
                return;
            }

            // The speed query's result decides whether the base class may use its max-speed
            // timeout for the coming readout.
            var value = (SpeedCmdValue)(new SpeedCmd((PCWCommunicationBase)Communication)).Execute();
            if (!value.IsValid)
            {
                Logger.Error("MemographMClient.SetReadTimeout Command Error. Can't set max speed timeout.", DeviceAccessCodes.CmcCouldNotInitiateDevice);
                return;
            }

            // On an invalid speed result, the method returns before this line and the earlier
            // IsMaxSpeedAllowed value stays in effect.
            this.IsMaxSpeedAllowed = value.IsMaxSpeedAllowed;
        }

        /// <summary>
        /// Open the connection.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void OpenConnection()
        {
            // USB connections may find several matching devices, so each browsed setting is tried
            // in turn; every other connection type opens directly through the base.
            if (Communication != null && Communication is PCWUSBCommunication)
            {
                // If browsing returns no settings, the loop does not run and the method returns
                // without opening anything or throwing.
                var browsedSettings = ((PCWUSBCommunication)Communication).BrowseDevices();

                // Example: with three browsed devices, if the first fails and the second opens,
                // the loop breaks and the third is never tried.
                for (var i = 0; i < browsedSettings.Count; i++)
                {
                    // Saved before the retry count is forced to 1 for the probe, so a missing
                    // device fails fast; the finally block restores the saved value even after
                    // break or a rethrow.
                    var origRetryCount = ((PCWUSBCommunication)Communication).SendRetryCount;

                    try
                    {
                        ((PCWUSBCommunication)Communication).SendRetryCount = 1;
                        ((PCWUSBCommunication)Communication).Settings = browsedSettings[i];
                        // Success on the current setting ends the search through the break below.
                        base.OpenConnection();
                        break;
                    }
                    catch (DeviceClientException exc)
                    {
                        // Each failed attempt is closed before the next setting is tried, so no
                        // half-opened connection is left behind.
                        this.CloseConnection();
                        // A DeviceClientException is rethrown only when it comes from the last
                        // candidate and its code is CmcBufferOverflow. Any other failure,
                        // including one on the last device, ends the loop silently.
                        if (i + 1 >= browsedSettings.Count && exc.ErrorCode == DeviceAccessCodes.CmcBufferOverflow)
                        {
                            throw;
                        }
                    }
                    catch (Exception)
                    {
                        // Non-DeviceClientException failures are never rethrown; the connection is
                        // closed and the next setting is tried.
                        this.CloseConnection();
                    }
                    finally
                    {
                        ((PCWUSBCommunication)Communication).SendRetryCount = origRetryCount;
                    }
                }
            }
            else
            {
                base.OpenConnection();
            }
        }

        /// <summary>
        /// Serial port options.
        /// </summary>
        public override SerialPort SerialDefaultPort
        {
            get
            {
                // A new SerialPort object is built on every get: COM1 at 115200 baud, 8 data bits,
                // no parity, one stop bit and a 500 ms read timeout.
                return new SerialPort
                           {
                               PortName = "COM1",
                               BaudRate = 115200,
                               DataBits = 8,
                               ReadTimeout = 500,
                               Parity = Parity.None,
                               StopBits = StopBits.One
                           };
            }
        }

        /// <summary>
        /// Initialize and create Info.
        /// </summary>
        /// <returns> The device info. </returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IDeviceInfo Initialize()
        {
           
            // Once Info is set, repeated calls return it without talking to the device again.
            if (Info != null)
            {
                return Info;
            }

            try
            {
                // A keep-alive is sent between two 150 ms pauses before the base initialization
                // queries the device.
                Thread.Sleep(150);
                Execute<KeepAliveCmd>();
                Thread.Sleep(150);

                // The base initialization is expected to fill Info; if it leaves Info null, the
                // check below turns that into CmcPcConnectionError.
                base.Initialize();

                // This exception is thrown inside the try, so it reaches the DeviceClientException
                // handler below, which logs and rethrows it.
                if (Info == null)
                {
                    throw new DeviceClientException(
                        DeviceAccessCodes.CmcPcConnectionError, DeviceAccessCatgories.GeneralCatgory, "MemographMClient.Initialize Error. deviceInfoBase == null.");
                }

                // Runs through this class's Execute override; a failed tag query aborts
                // initialization even though Info is already set, so the next call returns that
                // Info without the tag.
                var tagValue = (TagCmdValue)Execute<TagCmd>();
                if (!tagValue.IsValid)
                {
                    throw new DeviceClientException(
                        DeviceAccessCodes.CmcCouldNotInitiateDevice, DeviceAccessCatgories.GeneralCatgory, "MemographMClient.Initialize Error. TAG Cmd Error.");
                }

                ((DeviceInfoBase)Info).Tag = tagValue.Tag;
                ((DeviceInfoBase)Info).DeviceType = DeviceTypeKeys.MemographM;
                ((DeviceInfoBase)Info).DeviceSubType =
                    Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Configuration.MemographMConfiguration.GetSubType(
                        Info.Name);

                // By this point Info holds the tag, the fixed device type and a subtype derived
                // from Info.Name by the configuration's GetSubType.
                return Info;
            }
            catch (DeviceCommunicationException exc)
            {
                // Communication failures are wrapped in a DeviceClientException without being
                // logged here.
                throw new DeviceClientException(exc);
            }
            catch (DeviceClientException exc)
            {
                // Client exceptions keep their original error code and stack because they are
                // rethrown with throw.
                Logger.Error("MemographMClient.Initialize Key. DeviceClientException: ", DeviceAccessCodes.CmcCouldNotInitiateDevice, exc);
                throw;
            }
            catch (Exception exc)
            {
                // Any other failure is logged and replaced by a new DeviceClientException with
                // CmcCouldNotInitiateDevice and the original message.
                Logger.Error("MemograhMClient.Initialize General Key.", DeviceAccessCodes.CmcCouldNotInitiateDevice, exc);
                throw new DeviceClientException(
                    DeviceAccessCodes.CmcCouldNotInitiateDevice, DeviceAccessCatgories.GeneralCatgory, exc.Message);
            }
        }

        /// <summary>
        /// Can read online mass storage.
        /// </summary>
        public override bool IsOnlineMassStorageReadAllowed
        {
            get
            {
                // This client always allows the mass storage to be read while the device is
                // online.
                return true;
            }
        }

        /// <summary>
        /// Sends keep alive to device every few seconds
        /// </summary>
        protected override void SendKeepAlive()
        {
           // Calls the base Execute directly, so this class's VCmdBase mapping is not used.
           // KeepAliveCmd is not VCmdBase, so the result is the same either way.
           base.Execute<KeepAliveCmd>();
        }
        #endregion
    }
}
