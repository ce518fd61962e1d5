/*
 * Downloads logbook files from a device over a CDI Ethernet or serial link and hands them to
 * mass-storage parsing. DoReadDeviceRecordDataByBlockNr parses the last-update marker and sends it
 * with StartExport. It then calls ExportLogbook repeatedly: each call streams chunks into a
 * temporary file until the device reports one file done (0x200) or all done (0x201), then renames
 * the file from the logbook id and sequence number the device reports. The marker advances after
 * each file, FinishExport or AbortExport closes the session, and ProcessUpdatedFiles parses the
 * collected files. GetLastDataBlockKey uses an untouched copy of the marker to roll a failed
 * logbook back to its original sequence number.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Jalvirio.Shared;
using Jalvirio.Shared.File;
using Jalvirio.Shared.Logging;

using Jalvirio.DeviceAccess.Common;

using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Detection;

using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter;



namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer
{
    public class LiquilineClient : DeviceClientBase
    {
        protected const int MaxFileSize = 10000000; //10MB
        /// <summary>
        /// Wait between StartExport attempts; it is spent in 1000 ms sleeps so a cancel is noticed
        /// within about a second, and 5000 gives five sleeps per attempt.
        /// </summary>
        protected const uint StartExportTry_SleepTimeMS = 5000;
        /// <summary>
        /// StartExport throws on the tenth failed write without sleeping after it, so it waits
        /// after failures one to nine only: up to 9 × 5 s = 45 s in total.
        /// </summary>
        protected const byte NumberOfStartExportTrials = 10;
        /// <summary>
        /// Final files are named LB_&lt;lbId&gt;_E&lt;seqnr&gt;.dat; ParseLbIDFromFilename relies
        /// on the id being the second underscore-separated field of that name.
        /// </summary>
        protected const string LogFilePrefix = "LB_";
        protected const string Extension = ".dat";
        /// <summary>
        /// Name of an empty file added to the list after a failed readout; GetLastDataBlockKey
        /// recognises it by this text and skips the marker rollback for it.
        /// </summary>
        protected const string DummyLogFile = "LBTMP_DUMMY";
        /// <summary>
        /// Progress is queried once per 20 valid chunks rather than after every chunk, which limits
        /// the extra requests during a long upload.
        /// </summary>
        protected const byte GetProgressAfterThisManyReads = 20;

        /// <summary>
        /// Created on first use by the StorageInterpreter property.
        /// </summary>
        private LiquilineStorageInterpreter m_storageInterpreter;
        /// <summary>
        /// Reset by StartExport and summed over every file of one export session; it is only used
        /// for logging.
        /// </summary>
        private int m_uploadedBytes;
        /// <summary>
        /// Last percentage already reported; EmitProgress fires only the difference, and
        /// DoReadDeviceRecordDataByBlockNr resets it to 0 for each readout.
        /// </summary>
        private byte m_progress;
        /// <summary>
        /// Marker as it was before this export; it is never updated, so GetLastDataBlockKey can
        /// read each logbook's original sequence number from it.
        /// </summary>
        private LastUpdateMarkerHelper origLastUpdateMarker;
        /// <summary>
        /// Marker advanced after each downloaded file; its string form is what ProcessUpdatedFiles
        /// and GetLastDataBlockKey pass on as the new position.
        /// </summary>
        private LastUpdateMarkerHelper lastUpdateMarker;

        //---------------------------------------------------------------------
        public LiquilineClient(IDeviceCommunication communication)
            : base(communication)
        {
            // Only the communication constructor checks the type; the CDICommunication property
            // casts Communication to CDICommunicationBase, so any other type would fail at the
            // first device access.
            if (!IsCommunicationSupported(communication))
                throw Logger.Fatal(new ArgumentException("Communication Type not supported!"));
        }

        public LiquilineClient(string name)
            : base(name)
        {
        }

        public LiquilineClient()
            : this(string.Empty)
        {
        }

        ~LiquilineClient()
        {
            Dispose();
        }

        //---------------------------------------------------------------------
        private bool IsCommunicationSupported(IDeviceCommunication comm)
        {
            return comm is CDIEthernetCommunication || comm is CDISerialCommunication;
        }

        //---------------------------------------------------------------------
        private void StartExport(byte[] markerBinArray)
        {
            // The binary marker is sent with the start request so the device knows which logbook
            // data was already fetched.
            LiquiSeries_StartExportParam param = new LiquiSeries_StartExportParam(CDICommunication);
            param.lastUpdateMarker = markerBinArray;

            byte counter = 0;
            // Cleared here so the byte count covers only the session being started.
            m_uploadedBytes = 0;
            Logger.Info(string.Format("{0}.StartExport , triggering start export", GetType().Name));
           
            // Write returns false when the device rejects the start request, for example while
            // another process runs; each rejection counts as one trial.
            while (false == param.Write())
            {
                Logger.Info(string.Format("{0}.StartExport Error: retCode: 0x{1:X}", GetType().Name, param.RetCode));

                counter++;
                // Example: counter reaches 10 on the tenth rejection, so 10 <= 10 throws
                // DeviceHasRunningProcess; after rejections one to nine the loop waits and
                // retries.
                if (NumberOfStartExportTrials <= counter)
                {
                    Logger.Error(string.Format("{0}.StartExport Error: retCode: 0x{1:X}", GetType().Name, param.RetCode), 
                                 DeviceAccessCodes.DeviceHasRunningProcess); 
                    throw new DeviceClientException(DeviceAccessCodes.DeviceHasRunningProcess,
                                                    DeviceAccessCatgories.Read,
                                                    string.Format("{0}.StartExport Error: retCode: 0x{1:X}", GetType().Name, param.RetCode));
                }

                // i takes the values 0, 1000, 2000, 3000 and 4000, giving five one-second sleeps;
                // abortReadOut is checked after each, and the CancelException is handled in
                // DoReadDeviceRecordDataByBlockNr, where no abort command is sent because the
                // export never started.
                for (uint i = 0; i < StartExportTry_SleepTimeMS; i += 1000)
                {
                    Thread.Sleep(1000);

                    if (abortReadOut)
                        throw new CancelException();
                }
            }
        }

        //---------------------------------------------------------------------
        private string GetFullFilename(string saveDir, byte lbId, uint seqnr)
        {
            // Example: saveDir "C:\t", lbId 3 and seqnr 42 give C:\t\LB_3_E42.dat.
            return Path.Combine(saveDir, LogFilePrefix + lbId + "_E" + seqnr + Extension);
        }

        private string ParseLbIDFromFilename(string fullFileName)
        {
            // Splits on both '/' and '\' so the last segment is the bare file name whatever
            // separator the path uses.
            string[] pathDepts = fullFileName.Split('/', '\\');
            string filename = pathDepts[pathDepts.Length-1];

            // format LB_255_E123456789.dat
            return filename.Split('_')[1];
        }

        /// <summary>
        /// Asks the device which logbook and sequence number were just completed and renames the
        /// temporary LBTMP.dat to the final name; id, number and new path go back through the ref
        /// parameters. The caller closes the write stream before calling, and File.Move throws if
        /// the target file already exists.
        /// </summary>
        private void FileUploadFinished(string saveDir, ref byte lbId, ref uint seqnr, ref string lbFileFullPath)
        {
            // Placeholders only; GetLbIdSeqNr either overwrites both or throws.
            byte deviceLbId = 0xFF;
            uint deviceSeqnr = 0;

            GetLbIdSeqNr(ref deviceLbId, ref deviceSeqnr);
            lbId = deviceLbId;
            seqnr = deviceSeqnr;

            // Must be the same temporary name ExportLogbook writes to.
            string sourceFile = Path.Combine(saveDir, "LBTMP" + Extension);
            string targetFile = GetFullFilename(saveDir, lbId, seqnr);

            lbFileFullPath = targetFile;

            File.Move(sourceFile, targetFile);
        }

        private void EmitProgress(uint userEventId)
        {
            byte progress = 0;

            // GetProgress throws a DeviceClientException when the device reply is invalid.
            GetProgress(ref progress);

            Logger.Info("Completed "+progress+"% of upload");

            // The bytes are subtracted as ints, so a lower reading gives a negative result and
            // fires nothing. Example: m_progress 40 and device 55 fires an event for 15 of 100 and
            // stores 55; the increments therefore add up to the latest percentage.
            if ((progress - m_progress) > 0)
            {
                DeviceDataAmountEventArgs evtArgs = new DeviceDataAmountEventArgs("Logbooks", (progress - m_progress), 100, userEventId);
                m_progress = progress;

                evtArgs.IsPercentValue = true;

                FireOnDataAmountReceived(evtArgs);
            }
        }

        /// <summary>
        /// Thrown when the device reports 0xA0; DoReadDeviceRecordDataByBlockNr catches it
        /// separately so that no abort command is sent for a session the device already ended.
        /// </summary>
        protected class DeviceAbortedExportException : System.Exception
        {
            public DeviceAbortedExportException()
            {
            }
        }

        /// <summary>
        /// Downloads one logbook file in chunks into a temporary file and renames it once complete.
        /// It returns false when the device reports more files to follow (0x200) and true when this
        /// was the last one (0x201); any other failure code throws, and the partial file is then
        /// neither renamed nor returned.
        /// </summary>
        private bool ExportLogbook(string saveDir, ref byte lbId, ref uint seqnr, ref string lbFilePath, uint userEventId)
        {
            using (FileStream stream = FileHelper.Create(saveDir, "LBTMP" + Extension, true))
            {
                bool fileUploadDone = false;
                bool readingFinished = false;
                byte readingAttempts = 0;
               
                // Reset so that a stale id and number from the previous file are not passed back;
                // they are set again by FileUploadFinished.
                lbId = 0xFF;
                seqnr = 0;

                while (!fileUploadDone)
                {
                    // Cancel is checked before every chunk request, so a user abort stops the
                    // download between chunks.
                    if (abortReadOut)
                        throw new CancelException();

                    LiquiSeries_ReadLBDataParam read = new LiquiSeries_ReadLBDataParam(CDICommunication);

                    ReadLBDataValue val = read.Read() as ReadLBDataValue;

                    if (read.IsValid)
                    {
                        // Each valid chunk is appended and flushed at once, so the temporary file
                        // on disk always holds everything received so far.
                        stream.Write(val.data, 0, val.data.Length);
                        stream.Flush();
                        m_uploadedBytes += val.data.Length;
                        Logger.Info("Uploaded " + m_uploadedBytes + " bytes ");

                        // Counts valid chunks since the last progress query; the 20th triggers
                        // EmitProgress and starts the count again from 0.
                        readingAttempts++;

                        if (GetProgressAfterThisManyReads <= readingAttempts)
                        {
                            EmitProgress(userEventId);
                            readingAttempts = 0;
                        }

                    }
                    else
                    {
                        // The stream must be closed before FileUploadFinished moves the file.
                        if (read.RetCode == 0x200) // finished file completely 
                        {
                            stream.Close();

                            EmitProgress(userEventId);
                            FileUploadFinished(saveDir, ref lbId, ref seqnr, ref lbFilePath);

                            Logger.Info("Uploaded file : " + lbFilePath);
                            fileUploadDone = true;
                        }
                        else if(read.RetCode == 0x201) // finished all files completely 
                        {
                            stream.Close();

                            Logger.Info("Completed full upload");
                            FileUploadFinished(saveDir, ref lbId, ref seqnr, ref lbFilePath);

                            Logger.Info("Uploaded file : " + lbFilePath);
                            fileUploadDone = true;
                            readingFinished = true;
                        }
                        else if (read.RetCode == 0xA0)
                        {
                            Logger.Error(GetType().Name + ".ExportLogbook device aborted the session because of an error...");
                            throw new DeviceAbortedExportException();
                        }
                        else
                        {
                            // Any other return code ends the readout with a communication error;
                            // the using block still disposes the stream.
                            Logger.Error(string.Format("{0}.ExportLogbook Error: retCode: 0x{1:X}", GetType().Name, read.RetCode), 
                                         DeviceAccessCodes.DeviceHasRunningProcess);
                            throw new DeviceClientException(DeviceAccessCodes.DeviceCommunicationError,
                                                            DeviceAccessCatgories.Write,
                                                            GetType().Name + ".ExportLogbook readLBData got unexpected retCode: " + read.RetCode);
                        }
                    }
                }

                // Reached only after one of the two completion codes, that is after a successful
                // rename.
                return readingFinished;
            }
        }

        /// <summary>
        /// Closes the export session after the last file. The caller clears its abort flag
        /// beforehand, so a failing finish command does not also send AbortExport.
        /// </summary>
        private void FinishExport()
        {
            Logger.Info(string.Format("{0}.FinishExport : sending finish command", GetType().Name));

            LiquiSeries_FinishExportParam param = new LiquiSeries_FinishExportParam(CDICommunication);

            if (!param.Write())
            {
                Logger.Error(string.Format("{0}.FinishExport Error: retCode: 0x{1:X}", GetType().Name, param.RetCode),
                             DeviceAccessCodes.DeviceCommunicationError);
                throw new DeviceClientException(DeviceAccessCodes.DeviceCommunicationError,
                                                DeviceAccessCatgories.Write,
                                                 GetType().Name + ".FinishExport got unexpected retCode: " + param.RetCode);
            }
        }

        private void GetProgress(ref byte progress)
        {
            LiquiSeries_GetProgressParam param = new LiquiSeries_GetProgressParam(CDICommunication);

            GetProgressParamValue val = param.Read() as GetProgressParamValue;
            if (false == val.IsValid)
            {
                Logger.Error(GetType().Name + ".GetProgress LiquiSeries_GetProgressParam Error: retCode: " + param.RetCode,
                             DeviceAccessCodes.DeviceCommunicationError);
                throw new DeviceClientException(DeviceAccessCodes.DeviceCommunicationError,
                                                DeviceAccessCatgories.Write,
                                                GetType().Name + ".GetProgress got unexpected retCode: " + param.RetCode);
            }

            // Percentage of the whole upload as reported by the device; EmitProgress compares it
            // with m_progress.
            progress = val.progress;
        }

        private void GetLbIdSeqNr(ref byte lbId, ref uint seqNr)
        {
            LiquiSeries_GetLbIdSeqNrParam param = new LiquiSeries_GetLbIdSeqNrParam(CDICommunication);

            LbIdSeqNrParamValue val = param.Read() as LbIdSeqNrParamValue;
            if (false == val.IsValid)
            {
                Logger.Error(GetType().Name + ".GetLbIdSeqNr LiquiSeries_GetProgressParam Error: retCode: " + param.RetCode,
                             DeviceAccessCodes.DeviceCommunicationError);
                throw new DeviceClientException(DeviceAccessCodes.DeviceCommunicationError,
                                                DeviceAccessCatgories.Write,
                                                GetType().Name + ".GetLbIdSeqNr got unexpected retCode: " + param.RetCode);
            }

            // Identify the file just completed; FileUploadFinished builds the final file name from
            // them.
            lbId = val.lbId;
            seqNr = val.seqNr;
        }

        /// <summary>
        /// Best-effort abort sent from the finally block of DoReadDeviceRecordDataByBlockNr; every
        /// exception, including the one thrown here, is swallowed so it cannot replace the error
        /// already being handled.
        /// </summary>
        private void AbortExport()
        {
            try
            {
                Logger.Info(string.Format("{0}.AbortExport : sending abort command", GetType().Name));
                LiquiSeries_AbortExportParam param = new LiquiSeries_AbortExportParam(CDICommunication);

                if (false == param.Write())
                {
                    Logger.Error(GetType().Name + ".AbortExport LiquiSeries_AbortExportParam Error: retCode: " + param.RetCode,
                                 DeviceAccessCodes.DeviceHasRunningProcess);
                    throw new DeviceClientException(DeviceAccessCodes.DeviceCommunicationError,
                                                    DeviceAccessCatgories.Write,
                                                    GetType().Name + ".abortExport got unexpected retCode: " + param.RetCode);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns the file list into a dictionary of file to no error and parses them together with
        /// the marker string. Clearing the list makes a second call from the finally block a no-op;
        /// each path must be unique because Dictionary.Add throws on a repeated key, and an empty
        /// list does nothing.
        /// </summary>
        private void ProcessUpdatedFiles(List<string> fileList, string lastUpdateMarker, uint userEventId)
        {
            if(fileList.Count > 0)
            {
                Dictionary<string, DeviceClientException> fileInfos = new Dictionary<string,DeviceClientException>();
            
                foreach(string file in fileList)
                    fileInfos.Add(file, null);

                fileList.Clear();

                Logger.Info(GetType().Name + ".ProcessUpdatedFiles: Last update marker: " + lastUpdateMarker);

                DoParseMassStorageRecordData(DateTime.MaxValue, DateTime.MaxValue, fileInfos, lastUpdateMarker, userEventId, true);
            }
        }

        //---------------------------------------------------------------------
        #region DeviceClientBase implementation

        //Key Methods
        public override DeviceTypeKeys DeviceKey
        {
            get { return DeviceTypeKeys.WelnevanLiquilineDevice; }
        }

        /// <summary>
        /// Returns LiquiSeries_DeviceTimeParam.MinDateTime, not an exception, when the device
        /// answers with an invalid or missing value; connection and initialization failures and
        /// communication errors are all raised as DeviceClientException.
        /// </summary>
        public override DateTime ReadDateTime()
        {
            DateTime devTime;

            try
            {
                if (false == IsConnected)
                {
                    throw new DeviceClientException(DeviceAccessCodes.DeviceNotConnected,
                                                    DeviceAccessCatgories.Read,
                                                    GetType().Name + ".ReadDateTime Error. !IsConnected.");
                }

                if (false == IsInitialized)
                {
                    throw new DeviceClientException(DeviceAccessCodes.NotInitialized,
                                                    DeviceAccessCatgories.Read,
                                                    GetType().Name + ".ReadDateTime Error. !IsInitialized.");
                }

                //----------------------------------------------------------------
                devTime = LiquiSeries_DeviceTimeParam.MinDateTime;

                LiquiSeries_DeviceTimeParam devTimeParam = new LiquiSeries_DeviceTimeParam(CDICommunication);
                DeviceTimeParamValue val = devTimeParam.Read() as DeviceTimeParamValue;
                if (null != val && val.IsValid)
                    devTime = val.DeviceTime;
                else
                    Logger.Error(GetType().Name + ".ReadDateTime Key. Wrong device value", DeviceAccessCodes.DeviceCommunicationCouldNotReadParameter);


                return devTime;
            }
            catch (DeviceClientException dcEx)
            {
                Logger.Error(GetType().Name + ".ReadDateTime Key. DeviceClientException: ", DeviceAccessCodes.DeviceCommunicationCouldNotReadParameter, dcEx);

                throw;
            }
            catch (DeviceCommunicationException cEx)
            {
                Logger.Error(GetType().Name + ".ReadDateTime Key. DeviceCommunicationException: ", DeviceAccessCodes.DeviceCommunicationCouldNotReadParameter, cEx);

                throw new DeviceClientException(cEx);
            }
            catch (Exception ex)
            {
                Logger.Error(GetType().Name + ".ReadDateTime Key. Exception: ", DeviceAccessCodes.DeviceCommunicationCouldNotReadParameter, ex);

                throw new DeviceClientException(DeviceAccessCodes.DeviceCommunicationCouldNotReadParameter,
                                                DeviceAccessCatgories.Read,
                                                ex.Message);
            }
        }

        /// <summary>
        /// Does nothing for these devices; the device clock is left unchanged.
        /// </summary>
        public override void SynchronizeDateTime()
        {
        }

        /// <summary>
        /// Range check on the enum order: every module id from LiquilineCM44x to LiquilineCA80
        /// inclusive is accepted here, while the sealed subclasses narrow it to one id each.
        /// </summary>
        protected virtual bool IsDeviceSupported(CDIModuleIds modId)
        {
            return (CDIModuleIds.LiquilineCM44x <= modId && modId <= CDIModuleIds.LiquilineCA80);
        }

        /// <summary>
        /// Synchronized locks the instance for the whole method, so two threads cannot run the
        /// identification reads at the same time.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public override IDeviceInfo Initialize()
        {
            IDeviceInfo deviceInfo;

            try
            {
                if (false == IsConnected)
                {
                    throw new DeviceClientException(DeviceAccessCodes.DeviceNotConnected,
                                                    DeviceAccessCatgories.Read,
                                                    GetType().Name + ".Initialize Error. !IsConnected.");
                }

                // An already initialized client returns the stored Info without talking to the
                // device again.
                if (IsInitialized)
                    return Info;

                LiquiSeries_DeviceTagParam DeviceTagParam = new LiquiSeries_DeviceTagParam(CDICommunication);
                LiquiSeries_SerialNumberParam DeviceSerialNumberParam = new LiquiSeries_SerialNumberParam(CDICommunication);
                LiquiSeries_DeviceNameParam DeviceNameParam = new LiquiSeries_DeviceNameParam(CDICommunication);
                LiquiSeries_ManufactorIdParam ManufactorIdParam = new LiquiSeries_ManufactorIdParam(CDICommunication);
                DeviceIdentParameter devideIdentParam = new DeviceIdentParameter(CDICommunication);

                WelnevanLoggerDeviceInfo temp = new WelnevanLoggerDeviceInfo(devideIdentParam.Identity,
                                                                             DeviceTagParam.Tag,
                                                                             DeviceSerialNumberParam.Serial,
                                                                             DeviceNameParam.DeviceName);

                CDICommunication.LogEvents = true;

                // An unsupported module raises ClientDoesNotSupportDevice, which the
                // DeviceClientException handler below logs and rethrows; Info is then not
                // assigned.
                if (false == IsDeviceSupported(devideIdentParam.Identity.ModuleId))
                {
                    string errorMsg = DeviceAccessErrorHelper.GetMessage(DeviceAccessCodes.UnknownDeviceType);

                    throw new DeviceClientException(DeviceAccessCodes.ClientDoesNotSupportDevice, DeviceAccessCatgories.Read, errorMsg);
                }

                DeviceSubKey = temp.DeviceSubType;

                DeviceInfoBase info = new DeviceInfoBase();
                info.Tag = temp.Tag;
                info.ManufacturerId = ManufactorIdParam.ManufactoryId;

                info.Serial = temp.Serial;
                info.DeviceClient = temp.DeviceClient;
                info.DeviceType = temp.DeviceType;
                info.DeviceSubType = temp.DeviceSubType;
                info.Name = DeviceNameParam.DeviceName;
                info.Version = temp.Version;

                // Stores the device info in Info and returns the same object.
                return Info = info;
            }
            catch (DeviceCommunicationException cEx)
            {
                Logger.Error(GetType().Name + ".Initialize. DeviceCommunicationException: ", DeviceAccessCodes.DeviceCommunicationCouldNotReadParameter, cEx);

                throw new DeviceClientException(cEx);
            }
            catch (DeviceClientException dcEx)
            {
                Logger.Error(GetType().Name + ".Initialize. DeviceClientException: ", DeviceAccessCodes.DeviceCommunicationCouldNotReadParameter, dcEx);

                throw;
            }
            catch (Exception ex)
            {
                Logger.Error(GetType().Name + ".Initialize. ", DeviceAccessCodes.DeviceCommunicationCouldNotReadParameter, ex);

                throw new DeviceClientException(DeviceAccessCodes.DeviceCommunicationCouldNotReadParameter,
                                                DeviceAccessCatgories.Read,
                                                ex.Message);
            }

        }

        protected override Jalvirio.DeviceAccess.Connection.Shared.MassStorage.IMassStorageInterpreter StorageInterpreter
        {
            get
            {
                // Created once on first access and reused afterwards.
                return m_storageInterpreter ?? (m_storageInterpreter = new LiquilineStorageInterpreter());
            }
        }

        protected CDICommunicationBase CDICommunication
        {
            get { return (CDICommunicationBase)Communication; }
        }

        
        /// <summary>
        /// Runs one complete logbook readout: start the export from the given marker, download
        /// files until the device reports the last one, finish the session and parse the files. A
        /// cancel fires its error event inside its own catch handler; other errors set
        /// processError, process any files already downloaded plus a dummy file in finally, and
        /// fire the error event after that.
        /// </summary>
        protected override void DoReadDeviceRecordDataByBlockNr(string lastDataPos,
                                                                uint userEventId)
        {
            m_progress = 0;
            DeviceRecordDataEventArgs evtArgs = new DeviceRecordDataEventArgs(userEventId);

            //---------------------------------------------------------    
            bool processError = false;
            string saveDir = GetTempSavePath();
            // True only between a successful StartExport and the FinishExport attempt; while it is
            // set, the finally block sends AbortExport.
            bool needToAbortOnError = false;
            List<string> fileList = new List<string>();

            lastUpdateMarker = new LastUpdateMarkerHelper(Logger);
            // Parsed from the normalized string of the first marker, so both start equal but
            // change independently.
            origLastUpdateMarker = new LastUpdateMarkerHelper(Logger);

            try
            {
                lastUpdateMarker.parseLastMarker(lastDataPos);
                origLastUpdateMarker.parseLastMarker(lastUpdateMarker.ToString());

                // starting export
                StartExport(lastUpdateMarker.ToBinArray());
                // Set only after StartExport succeeded: a failed or cancelled start leaves no
                // session to abort.
                needToAbortOnError = true;

                byte lbId = 0xFF;
                uint seqnr = 0;
                string filename = "";
                bool exportCompleted = false;

                // One file per iteration; the marker is advanced and the file listed after each
                // one, including the last.
                while (!exportCompleted)
                {
                    if (ExportLogbook(saveDir, ref lbId, ref seqnr, ref filename, userEventId))
                    {
                        exportCompleted = true;
                    }

                    lastUpdateMarker.update(lbId, seqnr);

                    fileList.Add(filename); 
                }

                // Cleared before FinishExport so that a failing finish command does not also
                // trigger AbortExport.
                needToAbortOnError = false;
                FinishExport();

                // finishing and processing uploaded files
                ProcessUpdatedFiles(fileList, lastUpdateMarker.ToString(), userEventId);

                Logger.Info("All files uploaded");
            }
            catch (CancelException)
            {
                // A cancel discards all downloaded files; needToAbortOnError stays as it was, so a
                // running session is still aborted in finally, and processError stays false so the
                // error event is not fired twice.
                fileList.Clear();
                SetEvtArgsError(evtArgs, DeviceAccessCodes.UserCanceled, DeviceAccessErrorHelper.GetMessage(DeviceAccessCodes.UserCanceled));

                FireOnRecordDataChanged(evtArgs);
            }
            catch(DeviceAbortedExportException)
            {
                // The device already closed the session, so no abort command is sent.
                needToAbortOnError = false;
                Logger.Error("LiquilineClient.DeviceAbortedExportException: device has aborted the session!!!");
                processError = true;

                SetEvtArgsError(evtArgs, 
                                DeviceAccessCodes.NotInitialized, 
                                DeviceAccessErrorHelper.GetMessage(DeviceAccessCodes.NotInitialized));
            }
            catch (DeviceCommunicationException commEx)
            {
                Logger.Error(string.Format("{0}.DoReadDeviceRecordDataByBlockNr. DeviceCommunicationException: ", GetType().Name), 
                             DeviceAccessCodes.DeviceCommunicationCouldNotReadParameter, commEx);
                Logger.Error("LiquilineClient.DeviceCommunicationException: device has communication problems!!!");
                processError = true;

                SetEvtArgsError(evtArgs, commEx);

                needToAbortOnError = false;
            }
            catch (Exception ex)
            {
                processError = true;
                Logger.Error("LiquilineClient.DoReadDeviceRecordData Exception. ", 
                             DeviceAccessCodes.DeviceCommunicationCouldNotReadParameter, ex);

                SetEvtArgsError(evtArgs, ex);

                needToAbortOnError = false;
            }
            finally 
            {
                if (needToAbortOnError)
                {
                    AbortExport();
                    needToAbortOnError = false;
                }

                // create a dummy logbook if there was an error for the cases where already uploaded logbooks exist
                // the error event must have LbId & SeqNr counter saved
                if(processError && fileList.Count > 0)
                {
                    // Created empty and listed after the real files, only when at least one real
                    // file was downloaded before the error.
                    using(FileStream stream = FileHelper.Create(saveDir, DummyLogFile + ".dat", true))
                    {
                        stream.Close();
                    }

                    fileList.Add(Path.Combine(saveDir, DummyLogFile + ".dat"));
                }

                // On success or cancel the list is already empty; after an error it holds the
                // downloaded files and the dummy, processed with the marker as far as it advanced.
                ProcessUpdatedFiles(fileList, lastUpdateMarker.ToString(), userEventId);

                // Fired after processing so the error event follows any record events of the files
                // that were downloaded.
                if (processError)
                    FireOnRecordDataChanged(evtArgs);
            }
        }

        /// <summary>
        /// When parsing a real logbook file failed, resets that logbook in lastUpdateMarker to its
        /// sequence number from before the export, so the data is fetched again next time, and
        /// returns the changed marker. Example: original marker holds lb 3 at 10, export advanced
        /// it to 15, LB_3_E15.dat fails: lb 3 goes back to 10. Otherwise lastRecordPosition is
        /// returned unchanged.
        /// </summary>
        protected override string GetLastDataBlockKey(string fileName, 
                                                      string lastRecordPosition, 
                                                      DeviceRecordDataEventArgs eventArgs)
        {
            if (!fileName.Contains(DummyLogFile) && (eventArgs.ErrorKey != DeviceAccessCodes.Ok))
            {
                byte lbId = Convert.ToByte(ParseLbIDFromFilename(fileName));

                // Stays 0 unless GetSeqNr assigns a value for this logbook.
                uint lastSeqNr = 0;

                // restore last marker
                origLastUpdateMarker.GetSeqNr(lbId, ref lastSeqNr);
                
                Logger.Error(string.Format("LiquilineClient.GetLastDataBlockKey: error {0} by {1} returning back to original seqid for this logbook", eventArgs.ErrorKey, fileName));

                lastUpdateMarker.update(lbId, lastSeqNr);

                return lastUpdateMarker.ToString();
            }
            else
                return lastRecordPosition;
        }

        #endregion
    }


    /// <summary>
    /// Accepts only the CA80 module id; everything else is inherited from LiquilineClient.
    /// </summary>
    public sealed class LiquilineCA80Client : LiquilineClient
    {
        public LiquilineCA80Client(IDeviceCommunication communication) : base(communication) { }
        public LiquilineCA80Client(string name) : base(name) { }
        public LiquilineCA80Client() : this("") { }
        ~LiquilineCA80Client() 
        {
            Dispose();
        }

        protected override bool IsDeviceSupported(CDIModuleIds modId)
        {
            return (CDIModuleIds.LiquilineCA80 == modId);
        }
    }

    /// <summary>
    /// Accepts only the CM44x module id; everything else is inherited from LiquilineClient.
    /// </summary>
    public sealed class LiquilineCM44xClient : LiquilineClient
    {
        public LiquilineCM44xClient(IDeviceCommunication communication) : base(communication) { }
        public LiquilineCM44xClient(string name) : base(name) { }
        public LiquilineCM44xClient() : this("") { }
        ~LiquilineCM44xClient() 
        {
            Dispose();
        }

        protected override bool IsDeviceSupported(CDIModuleIds modId)
        {
            return (CDIModuleIds.LiquilineCM44x == modId);
        }
    }
}
