/*
 * Drives a recorder device over a PCW serial link: it sets up the connection, identifies the
 * device, and reads, restores or deletes its stored record data. Read and restore follow the same
 * command sequence. A DC is sent first, then a mixed-data pass, another DC, an event-data pass,
 * and a final DC. Each pass writes temporary files, and the collected per-file errors go to
 * mass-storage parsing. Delete runs two DD commands. All three operations report failure through
 * event arguments and a fired event rather than by throwing to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.CompilerServices;

using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Configuration;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Resources;
using Jalvirio.Shared.File;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT
{
    /// <summary>
    /// EcographT - Client
    /// </summary>
    public sealed class EcographTClient : RecorderClientBase
    {
        /// <summary>
        /// Created on first read of StorageInterpreter and reused afterwards; it stays null until
        /// then.
        /// </summary>
        private EcographTStorageInterpreter mStorageInterpreter;

        #region Constructors

        /// <summary>
        /// Wraps an existing communication object; all setup is left to the base class.
        /// </summary>
        public EcographTClient(IDeviceCommunication communication)
            : base(communication)
        {
        }

        public EcographTClient(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Chains to the name constructor with string.Empty.
        /// </summary>
        public EcographTClient()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// The finalizer calls Dispose, so the same cleanup path runs when an undisposed instance
        /// is collected.
        /// </summary>
        ~EcographTClient()
        {
            Dispose();
        }

        #endregion


        #region Properties

        /// <summary>
        /// Device key
        /// </summary>
        public override DeviceTypeKeys DeviceKey
        {
            // Fixed for this class, whatever device is actually connected; Initialize also stamps
            // this value into Info.DeviceType.
            get { return DeviceTypeKeys.EcographT; }
        }

        #endregion


        #region Implement

        /// <summary>
        /// Goes through the overridden Execute&lt;T&gt;, and the returned value is ignored, so a
        /// failed keep-alive is not reported here.
        /// </summary>
        protected override void SendKeepAlive()
        {
            Execute<KeepAliveCmd>();
        }

        /// <summary>
        /// Deletes mixed data first, then event data. If the mixed DD is invalid, the event DD is
        /// never sent. Errors are stored in evt instead of escaping, and the deleted event fires in
        /// every case.
        /// </summary>
        protected override void DoDeleteDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            var evt = new DeviceDeleteDataEventArgs(userEventId);

            try
            {
                // Communication must be a PCWCommunicationBase. Any other type fails the cast, and
                // that failure lands in the general catch below.
                var resultMixed = (DdCmdValue) new DdCmd((PCWCommunicationBase)Communication) {ClientId = clientId, Typ = ReadOutData.Mixed}.Execute();
                if (!resultMixed.IsValid)
                {
                    Logger.Error("EcographT.DoDeleteDeviceRecordData Key. DD command.");
                    throw new DeviceClientException(DeviceAccessCodes.NotSuccessExecuteByNotValidResult, DeviceAccessCatgories.ProtocolSequenceResult, "EcographTClient.DoDeleteDeviceRecordData Error. DD command.");
                }

                var resultEvent = (DdCmdValue) new DdCmd((PCWCommunicationBase)Communication) {ClientId = clientId, Typ = ReadOutData.Event}.Execute();
                if (!resultEvent.IsValid)
                {
                    Logger.Error("EcographT.DoDeleteDeviceRecordData Key. DD command.");
                    throw new DeviceClientException(DeviceAccessCodes.NotSuccessExecuteByNotValidResult, DeviceAccessCatgories.ProtocolSequenceResult, "EcographTClient.DoDeleteDeviceRecordData Error. DD command.");
                }
            }
            catch (DeviceClientException ex)
            {
                // Client exceptions are logged in full, while the general catch logs only the
                // message.
                SetEvtArgsError(evt, ex);
                Logger.Error("EcographT.DoDeleteDeviceRecordData DeviceClientException. Message: " + ex);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(evt, ex);
                Logger.Error("EcographT.DoDeleteDeviceRecordData Exception. Message: " + ex.Message);
            }
            finally
            {
                // Fires on both success and failure, so listeners always get exactly one deleted
                // notification per call, with any error recorded in evt.
                FireOnRecordDataDeleted(evt);
            }
        }

        /// <summary>
        /// Same sequence as DoReadDeviceRecordData but uses DR commands for the two passes. On
        /// success this method fires nothing itself and leaves reporting to
        /// DoParseMassStorageRecordData. Each catch fires the changed event with the error set.
        /// </summary>
        protected override void DoRestoreDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            var evt = new DeviceRecordDataEventArgs(userEventId);
            // Computed before the try so the cancel handler can delete the partly written
            // temporary files.
            var tempPath = GetTempSavePath();

            try
            {
                // The opening DC is checked before any data pass; if it is invalid, no DR is sent
                // and no closing DC is issued.
                var resultDc0 = (DcCmdValue)new DcCmd((PCWCommunicationBase)Communication) {ClientId = clientId}.Execute();
                if (!resultDc0.IsValid)
                {
                    Logger.Error("EcographT.DoRestoreDeviceRecordData Key. DC command.");
                    throw new DeviceClientException(DeviceAccessCodes.NotSuccessExecuteByNotValidResult, DeviceAccessCatgories.ProtocolSequenceResult, "EcographTClient.DoRestoreDeviceRecordData Error. DC command.");
                }                

                // Collects per-file read errors from ReadOutRecordData so that one bad file does
                // not abort the whole read-out; these are handed to the parser afterwards.
                Dictionary<string, DeviceClientException> exceptions;
                
                try
                {
                    var resultDrMixed = (DrCmdValue)new DrCmd((PCWCommunicationBase)Communication) {ClientId = clientId, Typ = ReadOutData.Mixed}.Execute();
                    if (!resultDrMixed.IsValid)
                    {
                        Logger.Error("EcographT.DoRestoreDeviceRecordData Key. DR command.");
                        throw new DeviceClientException(DeviceAccessCodes.NotSuccessExecuteByNotValidResult, DeviceAccessCatgories.ProtocolSequenceResult, "EcographTClient.DoRestoreDeviceRecordData Error. DR command.");
                    }

                    // The mixed pass writes into tempPath under the records and data-block file
                    // names; the event pass later uses the events and event-block names in the
                    // same folder.
                    exceptions = ReadOutRecordData(resultDrMixed, clientId, ReadOutData.Mixed, tempPath, RecordsFileName, DataBlockFileName, userEventId);

                    // A DC must succeed between the two passes, otherwise the event pass is
                    // skipped and the error is reported.
                    var resultDc1 = (DcCmdValue)new DcCmd((PCWCommunicationBase)Communication) {ClientId = clientId}.Execute();
                    if (!resultDc1.IsValid)
                    {
                        Logger.Error("EcographT.DoRestoreDeviceRecordData Key. DC command.");
                        throw new DeviceClientException(DeviceAccessCodes.NotSuccessExecuteByNotValidResult, DeviceAccessCatgories.ProtocolSequenceResult, "EcographTClient.DoRestoreDeviceRecordData Error. DC command.");
                    }

                    var resultDrEvt = (DrCmdValue)new DrCmd((PCWCommunicationBase)Communication) {ClientId = clientId, Typ = ReadOutData.Event}.Execute();
                    if (!resultDrEvt.IsValid)
                    {
                        Logger.Error("EcographT.DoRestoreDeviceRecordData Key. DR command.");
                        throw new DeviceClientException(DeviceAccessCodes.NotSuccessExecuteByNotValidResult, DeviceAccessCatgories.ProtocolSequenceResult, "EcographTClient.DoRestoreDeviceRecordData Error. DR command.");
                    }

                    // Merges the event pass's errors into the mixed pass's dictionary, so the
                    // parser sees both.
                    exceptions.AddRange(ReadOutRecordData(resultDrEvt, clientId, ReadOutData.Event, tempPath, EventsFileName, EventBlockFileName, userEventId));
                }
                finally
                {
                    // Sent even when a pass throws or is cancelled. Its result is not checked, and
                    // if it throws, that exception replaces the one already in flight.
                    new DcCmd((PCWCommunicationBase)Communication) { ClientId = clientId }.Execute(); 
                }

                // Parsing starts only after the closing DC has been sent, and receives the
                // combined error dictionary from both passes.
                DoParseMassStorageRecordData(DateTime.MinValue, DateTime.MinValue, exceptions, string.Empty, userEventId, true);
            }
            catch (CancelException)
            {
                // On cancel the temporary folder is removed and the event carries the cancel code
                // and text instead of logging an error.
                PathHelper.Delete(tempPath, 1);
                SetEvtArgsError(evt, DeviceAccessCodes.Cancel, Strings.Cancel);
                FireOnRecordDataChanged(evt);
            }
            catch (DeviceClientException ex)
            {
                SetEvtArgsError(evt, ex);
                Logger.Error("EcographT.DoRestoreDeviceRecordData DeviceClientException. Message: " + ex);
                FireOnRecordDataChanged(evt);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(evt, ex);
                Logger.Error("EcographT.DoRestoreDeviceRecordData Exception. Message: " + ex.Message);
                FireOnRecordDataChanged(evt);
            }
        }

        /// <summary>
        /// Reads record data with DA commands in the same order as restore: DC, mixed pass, DC,
        /// event pass, then a closing DC in finally, followed by parsing. Failures are caught,
        /// recorded in evt and fired as a changed event.
        /// </summary>
        protected override void DoReadDeviceRecordData(DeviceClientIds clientId, uint userEventId)
        {
            var evt = new DeviceRecordDataEventArgs(userEventId);
            var tempPath = GetTempSavePath();

            try
            {
                // Unlike restore, the DC results are not cast to DcCmdValue, because only IsValid
                // is used.
                var resultDc0 = new DcCmd((PCWCommunicationBase)Communication) {ClientId = clientId}.Execute(); 
                if (!resultDc0.IsValid)
                {
                    Logger.Error("EcographT.DoReadDeviceRecordData Key. DC command.");
                    throw new DeviceClientException(DeviceAccessCodes.NotSuccessExecuteByNotValidResult, DeviceAccessCatgories.ProtocolSequenceResult, "EcographTClient.DoReadDeviceRecordData Error. DC command.");
                }
                
                // Left unassigned until the mixed pass succeeds; any earlier throw skips parsing,
                // so it is never read unassigned.
                Dictionary<string, DeviceClientException> exceptions;
                try
                {
                    var resultDaMixed = (DaCmdValue)new DaCmd((PCWCommunicationBase)Communication) { ClientId = clientId, Typ = ReadOutData.Mixed }.Execute();
                    if (!resultDaMixed.IsValid)
                    {
                        Logger.Error("EcographT.DoReadDeviceRecordData Key. DA command.");
                        throw new DeviceClientException(DeviceAccessCodes.NotSuccessExecuteByNotValidResult, DeviceAccessCatgories.ProtocolSequenceResult, "EcographTClient.DoReadDeviceRecordData Error. DA command.");
                    }

                    exceptions = ReadOutRecordData(resultDaMixed, clientId, ReadOutData.Mixed, tempPath, RecordsFileName, DataBlockFileName, userEventId);

                    var resultDc1 = new DcCmd((PCWCommunicationBase)Communication) { ClientId = clientId }.Execute(); 
                    if (!resultDc1.IsValid)
                    {
                        Logger.Error("EcographT.DoReadDeviceRecordData Key. DC command.");
                        throw new DeviceClientException(DeviceAccessCodes.NotSuccessExecuteByNotValidResult, DeviceAccessCatgories.ProtocolSequenceResult, "EcographTClient.DoReadDeviceRecordData Error. DC command.");
                    }

                    var resultDaEvt = (DaCmdValue)new DaCmd((PCWCommunicationBase)Communication) { ClientId = clientId, Typ = ReadOutData.Event }.Execute();
                    if (!resultDaEvt.IsValid)
                    {
                        Logger.Error("EcographT.DoReadDeviceRecordData Key. DA command.");
                        throw new DeviceClientException(DeviceAccessCodes.NotSuccessExecuteByNotValidResult, DeviceAccessCatgories.ProtocolSequenceResult, "EcographTClient.DoReadDeviceRecordData Error. DA command.");
                    }

                    exceptions.AddRange(ReadOutRecordData(resultDaEvt, clientId, ReadOutData.Event, tempPath, EventsFileName, EventBlockFileName, userEventId));
                }
                finally
                {
                    new DcCmd((PCWCommunicationBase)Communication) { ClientId = clientId }.Execute(); 
                }

                DoParseMassStorageRecordData(DateTime.MinValue, DateTime.MinValue, exceptions, string.Empty, userEventId, true);
            }
            catch (CancelException)
            {
                PathHelper.Delete(tempPath, 1);
                SetEvtArgsError(evt, DeviceAccessCodes.Cancel, Strings.Cancel);
                FireOnRecordDataChanged(evt);
            }
            catch (DeviceClientException ex)
            {
                SetEvtArgsError(evt, ex);
                Logger.Error("EcographT.DoReadDeviceRecordData DeviceClientException. Message: " + ex);
                FireOnRecordDataChanged(evt);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(evt, ex);
                Logger.Error("EcographT.DoReadDeviceRecordData Exception. Message: " + ex.Message);
                FireOnRecordDataChanged(evt);
            }
        }

        protected override bool IsDeviceSupported(string program, Version version)
        {
            // Both a program string and a version are required. The version's value is not
            // compared any further.
            if (string.IsNullOrEmpty(program) || version == null) return false;
            // Only the prefix decides support: for example "ET12" gives true, while "XET" or
            // "et12" give false.
            return program.StartsWith("ET");
        }

        protected override Connection.Shared.Commands.DeviceCmdValue Execute<T>()
        {
            // Requests for VCmdBase are redirected to the concrete VCmd, so base-class code that
            // asks for the abstract type still runs a command; every other T passes straight
            // through.
            return typeof (T) == typeof(VCmdBase) ? base.Execute<VCmd>() : base.Execute<T>();
        }

        protected override IMassStorageInterpreter StorageInterpreter
        {
            get
            {
                // Lazy creation means the same interpreter instance serves every later read-out on
                // this client.
                if(mStorageInterpreter == null)
                    mStorageInterpreter = new EcographTStorageInterpreter();
                return mStorageInterpreter;
            }
        }

        /// <summary>
        /// Builds a new SerialPort on each access, so the caller owns and must dispose each
        /// instance. The defaults are COM1, 115200 baud, 8 data bits, no parity, one stop bit, and
        /// a 500 ms read timeout.
        /// </summary>
        public override SerialPort SerialDefaultPort
        {
            get
            {
                return new SerialPort
                           {
                               PortName = "COM1"
                               , BaudRate = 115200
                               , DataBits = 8
                               , ReadTimeout = 500
                               , Parity = Parity.None
                               , StopBits = StopBits.One
                           };
            }
        }

        #endregion


        #region Serial Initialize

        /// <summary>
        /// Synchronized locks on this instance, so concurrent Initialize calls run one after
        /// another. Once Info is set, later calls return it without talking to the device.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IDeviceInfo Initialize()
        {
            if (Info != null) return Info;

            try
            {
                // The base call is expected to fill Info; the null check right after turns a
                // missing result into a client exception.
                base.Initialize();

                if (Info == null) throw new DeviceClientException(DeviceAccessCodes.NotSuccessExecuteByInternalException, DeviceAccessCatgories.ProtocolSequenceResult, "EcographTClient.Initialize Error. deviceInfoBase == null.");

                // Issued after base initialization, so the device is already known to be
                // reachable. An invalid TAG reply aborts before any Info field is overwritten.
                var result = (TagCmdValue)Execute<TagCmd>();
                if (!result.IsValid) throw new DeviceClientException(DeviceAccessCodes.NotSuccessExecuteByNotValidResult, DeviceAccessCatgories.ProtocolSequenceResult, "EcographTClient.Initialize Error. TAG Cmd Error.");

                Info.Tag = result.Tag;
                Info.DeviceType = DeviceTypeKeys.EcographT;
                // The subtype is derived from the device name reported during base initialization,
                // not from the TAG reply.
                Info.DeviceSubType = EcographTConfiguration.GetSubType(Info.Name);

                return Info;
            }
            catch (DeviceCommunicationException ex)
            {
                // Communication failures are wrapped so callers only have to handle
                // DeviceClientException.
                throw new DeviceClientException(ex);
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("EcographTClient.Initialize Key. DeviceClientException: " + ex);
                // Bare throw keeps the original stack trace of client exceptions that were raised
                // above.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged with its cause and converted into a
                // DeviceClientException with the Internal category, keeping only the message.
                Logger.Error(new ApplicationException("EcographTClient.Initialize General Key.", ex));
                throw new DeviceClientException(DeviceAccessCodes.NotSuccessExecuteByNotValidResult, DeviceAccessCatgories.Internal, ex.Message);
            }
        }

        /// <summary>
        /// Always true for this client, with no check of device state.
        /// </summary>
        public override bool IsOnlineMassStorageReadAllowed => true;

        #endregion
    }
}
