/*
 * Reads recorded data and SD-card files from recorders reached over one of four CDI transports.
 * Each device exchange opens a numbered session, sends parameter reads and writes within it, and
 * closes it in a finally block. Record readout sets a read pointer made of a file number and a
 * file position, streams data packets into temporary .dat files, splits them with the storage
 * interpreter and passes the result to the base parser, which reports through record data events.
 * SD-card listing and file readout run on background threads started by the two public Begin
 * methods, which require a connected, initialized client. Read positions travel between calls as
 * key strings such as fnr_12-fpos_345.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Detection;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Memory;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.DeviceAccess.Connection.Shared.EventArguments;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;
using Jalvirio.Shared.File;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder
{
    /// <summary>
    /// Base class for evvavex recorder device
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public abstract class RecorderClientBase3 : DeviceClientBase, IOnlineMassStorageReader
    {
        #region Members

        protected const int MaxMassStorageFileSize = 5000000;

        /// <summary>
        /// Base name of the temporary dump files. Extension is applied with Path.ChangeExtension,
        /// giving FdmAllRecordValues.dat. SaveCurrentData1 adds _1, _2 and so on for every file
        /// after the first.
        /// </summary>
        protected const string RecordsFileName = "FdmAllRecordValues";

        protected const string Extension = ".dat";

        /// <summary>
        /// Separates the file-number part of a position key from the file-position part:
        /// BuildFileNrAndFilePosKeyStr(12, 345) gives fnr_12-fpos_345, and the parsers split on
        /// this character first.
        /// </summary>
        protected const char FileNrFilePosSeparator = '-';

        /// <summary>
        /// Separates a key name from its number within one part, so "fnr_12" splits into "fnr" and
        /// "12". The parsers read the number at index 1 and do not check the name before it.
        /// </summary>
        protected const char NrPosSeparator = '_';

        protected const string FileNrKey = "fnr";

        protected const string FilePosKey = "fpos";

        /// <summary>
        /// Set on the first Dispose call so that later calls, including the one from the finalizer,
        /// return at once.
        /// </summary>
        private bool isDisposed;

        #endregion

        #region Events

        /// <summary>
        /// Receives the SD-card directory and file listing, or the error that stopped it. A
        /// subscriber must be attached before BeginReadOnlineMassStorageInformation is called. Each
        /// handler is started separately with BeginInvoke, so handlers run on thread-pool threads,
        /// possibly at the same time as each other.
        /// </summary>
        public event EventHandler<RecorderFileInfosEventArgs> OnDeviceFileInfosReceived;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Rejects any communication that IsCommunicationSupported does not accept, so
        /// CDICommunication can cast Communication later. The rejection is logged as fatal and
        /// thrown as an ArgumentException from the constructor.
        /// </summary>
        protected RecorderClientBase3(IDeviceCommunication communication)
            : base(communication)
        {
            if (!IsCommunicationSupported(communication))
            {
                throw Logger.Fatal(new ArgumentException("Communication Type not supported!"));
            }
        }

        /// <summary>
        /// Creates the client with only a name. A communication is assigned later through the
        /// Communication setter, which applies the same type check as the other constructor.
        /// </summary>
        protected RecorderClientBase3(string name)
            : base(name) { }

        protected RecorderClientBase3()
            : this(String.Empty) { }

        /// <summary>
        /// Cleanup runs here only if Dispose has not already run, because Dispose returns at once
        /// once isDisposed is set.
        /// </summary>
        ~RecorderClientBase3()
        {
            Dispose(false);
        }

        #endregion

        #region Abstract

        /// <summary>
        /// Called by Initialize with the module id as a string and a null version. Returning false
        /// makes Initialize throw DeviceNotSupported with a description of the other device.
        /// </summary>
        protected abstract bool IsDeviceSupported(string program, Version version);

        #endregion

        #region Private

        /// <summary>
        /// Accepts only the Ethernet, serial, modem and USB CDI transports. A null argument fails
        /// every 'is' test and is rejected too. Both the constructor and the Communication setter
        /// call this.
        /// </summary>
        private bool IsCommunicationSupported(IDeviceCommunication comm)
        {
            return comm is CDIEthernetCommunication ||
                   comm is CDISerialCommunication ||
                   comm is CDIModemCommunication ||
                   comm is CDIUSBCommunication;
        }

        /// <summary>
        /// Takes at most the first two characters of one dotted version part and parses them as an
        /// integer. For example "03b" becomes "03" and then 3, "7" stays 7, and "123" gives 12.
        /// Null or empty gives 0. Text that does not parse, such as "b1", is logged and also gives
        /// 0, so one bad part never stops GetVersion.
        /// </summary>
        private int ParseSubVersion(string subVersion)
        {
            try
            {
                if (String.IsNullOrEmpty(subVersion))
                {
                    return 0;
                }
                return int.Parse(subVersion.Length > 1 ? subVersion.Substring(0, 2) : subVersion.Substring(0, 1));
            }
            catch (Exception)
            {
                Logger.Error("RecorderClientBase3.ParseSubVersion unknown device version format.");
                return 0;
            }
        }

        /// <param name="fileInfos">in fileInfos[0] file info an in fileInfos[1] ClientId</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.RecorderClientBase2+CancelException")]
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void ReadOutInternalFileData(object fileInfos)
        {
            // The thread argument must be an object[] of exactly three items in this order: the
            // directory-to-files map, a DeviceClientIds value and a uint user event id, as
            // BeginReadOnlineMassStorageData packs them. Any other shape is logged and the method
            // returns without raising an event.
            if (!(fileInfos is object[]) || ((object[])fileInfos).Length != 3 ||
                !(((object[])fileInfos)[0] is Dictionary<string, List<RecorderFileInfo>>) ||
                !(((object[])fileInfos)[1] is DeviceClientIds) ||
                !(((object[])fileInfos)[2] is UInt32))
            {
                Logger.Error("RecorderClientBase3.ReadOutInternalFileData. FileInfo object invalid. ");
                return;
            }
            // The id is taken before the try block so that every error branch below can report on
            // the same event arguments.
            uint userEventId = (uint)((object[])fileInfos)[2];
            DeviceRecordDataEventArgs evtArgs = new DeviceRecordDataEventArgs(userEventId);
            // Collects each per-file temporary directory. They are deleted only on cancel; after a
            // normal run they are left for the parser.
            List<String> tmpDirsToDelete = new List<String>();
            // Passed by ref into SaveCurrentData, which sets it when a packet reports a lost
            // connection. It is then given to the parser so that it can treat the import as
            // partial.
            bool isConnectionBroken = false;
            try
            {
                // The default of IsOnlineMassStorageReadAllowed is false, so a derived client must
                // override it. Otherwise the caller receives a NotSupported error through the
                // record data event.
                if (!IsOnlineMassStorageReadAllowed)
                {
                    throw new DeviceClientException(DeviceAccessCodes.NotSupported,
                        DeviceAccessCatgories.None,
                        "RecorderClientBase3.ReadOutInternalFileData. The device does not provide file system informations.");
                }
                // Every device command below uses this session id. The finally block closes the
                // session whether the reads succeed, fail or are cancelled.
                byte sessionId = OpenSession();
                // Gathers the split results of all files read in this run, keyed as
                // SplitMassStorage returns them, with an error entry per split file.
                Dictionary<string, DeviceClientException> filteredFiles = new Dictionary<string, DeviceClientException>();
                try
                {
                    // A missing card, or no usable answer, ends the whole readout with
                    // MassStorageCardNotAvailable before any directory is selected.
                    SDCardExistsParamValue sdCardExistsParamValue =
                        new SDCardExistsParam(CDICommunication, sessionId).Read() as SDCardExistsParamValue;
                    if (sdCardExistsParamValue == null || !sdCardExistsParamValue.IsAvailable)
                    {
                        Logger.Error("RecorderClientBase3.ReadOutInternalFileData SD card not available.");
                        throw new DeviceClientException(DeviceAccessCodes.MassStorageCardNotAvailable,
                            DeviceAccessCatgories.None,
                            "RecorderClientBase3.ReadOutInternalFileInfo SD card not available.");
                    }
                    // Switches the card to Dat file mode before any directory or file is selected.
                    // ReadOutInternalFileInfo sets the same mode before it lists files.
                    if (
                        !new SDCardSetModeParam(CDICommunication, sessionId, SDCardSetModeParam.SDCardFileMode.Dat).Write())
                    {
                        Logger.Error("RecorderClientBase3.ReadOutInternalFileData can't set the file read out mode.");
                        throw new DeviceClientException(DeviceAccessCodes.MassStorageCardNotAvailable,
                            DeviceAccessCatgories.None,
                            "RecorderClientBase3.ReadOutInternalFileInfo SD card not available.");
                    }
                    Dictionary<string, List<RecorderFileInfo>> dirFiles = (Dictionary<string, List<RecorderFileInfo>>)((object[])fileInfos)[0];
                    // For each directory the device is pointed at the directory first and then at
                    // each file in turn. A directory that cannot be selected aborts the whole
                    // readout, while a file that cannot be selected is only skipped.
                    foreach (KeyValuePair<string, List<RecorderFileInfo>> keyValuePair in dirFiles)
                    {
                        string dirName = keyValuePair.Key;
                        if (!new SDCardSetDirParam(CDICommunication, sessionId, dirName).Write())
                        {
                            Logger.Error("RecorderClientBase3.ReadOutInternalFileInfo first dir parameter error.");
                            throw new DeviceClientException(DeviceAccessCodes.MassStorageCardNotAvailable,
                                DeviceAccessCatgories.None,
                                "RecorderClientBase3.ReadOutInternalFileData. The read out dir can' be set.");
                        }
                        foreach (RecorderFileInfo recInfo in keyValuePair.Value)
                        {
                            // The file is selected by name. On failure the loop moves to the next
                            // file, and no temporary directory is created for the skipped one.
                            if (!new SDCardSetFileParam(CDICommunication, sessionId, recInfo.FileName).Write())
                            {
                                Logger.Error(
                                    "RecorderClientBase3.ReadOutInternalFileData can't set file name: {0}", recInfo.FileName);
                                continue;
                            }
                            // Each file gets its own temporary directory because every dump uses
                            // the same FdmAllRecordValues.dat name. The directory is registered
                            // before reading so that a cancel also removes partial dumps.
                            string tmpSavePath = GetTempSavePath();
                            tmpDirsToDelete.Add(tmpSavePath);
                            string tmpFileName = Path.ChangeExtension(RecordsFileName, Extension);
                            string tmpSaveFile = Path.Combine(tmpSavePath, tmpFileName);
                            #region Read out the file
                            // SaveCurrentData returns false on an invalid packet or a lost
                            // connection. The break then leaves only the current directory's file
                            // list; the next directory is still processed. The file that failed is
                            // not split.
                            if (
                                !this.SaveCurrentData<SDDataParam>(tmpSavePath, tmpFileName, recInfo.FileSize, userEventId,
                                                                   recInfo.FileName, sessionId, ref isConnectionBroken))
                            {
                                break;
                            }
                            #endregion
                            #region Parse the data
                            // The cast requires StorageInterpreter to be a
                            // RecorderStorageInterpreter3. If it is not, the InvalidCastException
                            // is reported through the general catch below.
                            Dictionary<string, DeviceClientException> filteredFile = ((RecorderStorageInterpreter3)StorageInterpreter).SplitMassStorage(tmpSaveFile);
                            filteredFiles.AddRange(filteredFile);
                            #endregion
                        }
                    }
                }
                finally
                {
                    // CloseSession discards its own errors, so an exception already in flight from
                    // the reads reaches the catch blocks unchanged.
                    CloseSession(sessionId);
                }
                // Parsing starts only after the session is closed. Both date bounds are
                // DateTime.MaxValue and no last-position key is passed, because SD-card files are
                // not read through a position key.
                DoParseMassStorageRecordData(DateTime.MaxValue, DateTime.MaxValue, filteredFiles,
                                             String.Empty, userEventId, true, isConnectionBroken);
            }
            catch (CancelException)
            {
                // SaveCurrentData throws CancelException when abortReadOut is set. All temporary
                // directories created so far are deleted, and an Abort error is reported instead
                // of data.
                foreach (string dirToDelete in tmpDirsToDelete)
                {
                    PathHelper.Delete(dirToDelete);
                }
                SetEvtArgsError(evtArgs, DeviceAccessCodes.Abort, Resources.Strings.Cancel);
                FireOnRecordDataChanged(evtArgs);
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("RecorderClientBase3.ReadOutInternalFileData. DeviceClientException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                SetEvtArgsError(evtArgs, ex.ErrorCode, ex.InternalMessage);
                FireOnRecordDataChanged(evtArgs);
            }
            catch (DeviceCommunicationException ex)
            {
                Logger.Error("RecorderClientBase3.ReadOutInternalFileData. DeviceCommunicationException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                // Device error codes for a missing or write-protected card become the matching
                // client codes. Any other communication error keeps its own code.
                if (ex.DeviceError == (ushort)DeviceCommunication.ErrorCodes.SDCardNotAvailable)
                {
                    SetEvtArgsError(evtArgs, DeviceAccessCodes.MassStorageCardNotAvailable, ex.InternalMessage);
                }
                else if (ex.DeviceError == (ushort)DeviceCommunication.ErrorCodes.SDWriteProtected)
                {
                    SetEvtArgsError(evtArgs, DeviceAccessCodes.MassStorageCardReadOnly, ex.InternalMessage);
                }
                else
                {
                    SetEvtArgsError(evtArgs, ex.ErrorCode, ex.InternalMessage);
                }
                FireOnRecordDataChanged(evtArgs);
            }
            catch (Exception ex)
            {
                // Any other exception, including a failed interpreter cast, is reported through
                // the same record data event, so the caller still receives an answer for its user
                // event id.
                Logger.Error("RecorderClientBase3.ReadOutInternalFileData Exception. ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                SetEvtArgsError(evtArgs, ex);
                FireOnRecordDataChanged(evtArgs);
            }
        }

        /// <param name="userEventId"></param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void ReadOutInternalFileInfo(object userEventId)
        {
            // Runs on the thread started by BeginReadOnlineMassStorageInformation with the boxed
            // uint user event id. It lists every directory, then every file in each directory, and
            // raises OnDeviceFileInfosReceived once with either the complete map or the error that
            // ended the listing.
            try
            {
                // The listing is delivered only through OnDeviceFileInfosReceived, so the worker
                // checks again that a subscriber exists.
                if (!CanFireOnRecordFileInformationRead)
                {
                    throw new NotSupportedException(
                        "RecorderClientBase3.ReadOutInternalFileInfo must be initialized!");
                }
                if (!IsOnlineMassStorageReadAllowed)
                {
                    throw new DeviceClientException(DeviceAccessCodes.NotSupported,
                        DeviceAccessCatgories.None, "The device does not provide file system informations.");
                }

                // The map is filled inside the session and is raised only after the session is
                // closed.
                Dictionary<string, List<RecorderFileInfo>> dirFiles =
                    new Dictionary<string, List<RecorderFileInfo>>();
                byte sessionId = OpenSession();
                try
                {
                    // The offset is read once per listing and added to every file time below, so
                    // all entries share the same shift.
                    TimeSpan localTimeOffset = GetLocalTimeOffset(sessionId);
                    SDCardExistsParamValue sdCardExistsParamValue =
                        new SDCardExistsParam(CDICommunication, sessionId).Read() as SDCardExistsParamValue;
                    if (sdCardExistsParamValue == null || !sdCardExistsParamValue.IsAvailable)
                    {
                        Logger.Error("RecorderClientBase3.ReadOutInternalFileInfo SD card not available.");
                        throw new DeviceClientException(DeviceAccessCodes.MassStorageCardNotAvailable,
                            DeviceAccessCatgories.None,
                            "RecorderClientBase3.ReadOutInternalFileInfo SD card not available.");
                    }
                    if (
                        !new SDCardSetModeParam(CDICommunication, sessionId, SDCardSetModeParam.SDCardFileMode.Dat).Write())
                    {
                        Logger.Error("RecorderClientBase3.ReadOutInternalFileInfo can't set the file read out mode.");
                        throw new DeviceClientException(DeviceAccessCodes.MassStorageCardNotAvailable,
                            DeviceAccessCatgories.None,
                            "RecorderClientBase3.ReadOutInternalFileInfo SD card not available.");
                    }
                    // The device keeps a directory cursor within the session. FirstDir returns the
                    // first name and each NextDir read returns the following one, so these reads
                    // must stay in this order within one session.
                    SDCardFirstDirParamValue firstDirParamValue =
                        new SDCardFirstDirParam(CDICommunication, sessionId).Read() as SDCardFirstDirParamValue;
                    if (firstDirParamValue == null || !firstDirParamValue.IsValid)
                    {
                        Logger.Error("RecorderClientBase3.ReadOutInternalFileInfo first dir parameter error.");
                        throw new DeviceClientException(DeviceAccessCodes.MassStorageCardNotAvailable,
                            DeviceAccessCatgories.None,
                            "RecorderClientBase3.ReadOutInternalFileInfo SD card not available.");
                    }
                    // A card with no data is reported as DataPositionNotAvailable rather than as
                    // an empty map.
                    if (!firstDirParamValue.AreDataAvailable)
                    {
                        Logger.Info("RecorderClientBase3.ReadOutInternalFileInfo. Nor data available.");
                        throw new DeviceClientException(DeviceAccessCodes.DataPositionNotAvailable,
                            DeviceAccessCatgories.None,
                            "RecorderClientBase3.ReadOutInternalFileInfo SD card not available.");
                    }

                    List<string> dirNames = new List<string> { firstDirParamValue.DirName };
                    // The last NextDir answer, the one with ExistsMore false, adds no name. For
                    // directories A and B: FirstDir gives A, NextDir gives B with more set and B
                    // is added, the next NextDir has more cleared, and the list is [A, B].
                    bool existDirsAvailabe = true;
                    while (existDirsAvailabe)
                    {
                        SDCardNextDirParamValue nextDirParamValue =
                            new SDCardNextDirParam(CDICommunication, sessionId).Read() as SDCardNextDirParamValue;
                        // An invalid answer in the middle of the enumeration aborts the whole
                        // listing; no partial list is raised.
                        if (nextDirParamValue == null || !nextDirParamValue.IsValid)
                        {
                            throw new DeviceClientException(DeviceAccessCodes.MassStorageCardNotAvailable,
                                DeviceAccessCatgories.None,
                                "RecorderClientBase3.ReadOutInternalFileInfo SD card not available.");
                        }
                        existDirsAvailabe = nextDirParamValue.ExistsMore;
                        if (existDirsAvailabe)
                        {
                            dirNames.Add(nextDirParamValue.DirName);
                        }
                    }

                    SDCardFirstFileParamValue firstFileParamValue;
                    bool existFileParamAvailable;
                    SDCardNextFileParamValue nextFileParamValue;
                    foreach (string dirName in dirNames)
                    {
                        // Every directory gets an entry even if it cannot be selected or holds no
                        // files, so consumers see an empty list for it rather than a missing key.
                        dirFiles.Add(dirName, new List<RecorderFileInfo>());
                        // A directory that cannot be selected is only logged; the listing
                        // continues with the next one.
                        if (new SDCardSetDirParam(CDICommunication, sessionId, dirName).Write())
                        {
                            firstFileParamValue = new SDCardFirstFileParam(CDICommunication, sessionId).Read() as SDCardFirstFileParamValue;
                            // An invalid first-file answer leaves this directory's list empty and
                            // continues. An invalid next-file answer further down aborts the whole
                            // listing.
                            if (firstFileParamValue == null || !firstFileParamValue.IsValid)
                            {
                                Logger.Error("RecorderClientBase3.ReadOutInternalFileInfo error. Can't find first file name");
                            }
                            else
                            {
                                if (firstFileParamValue.ExistFiles)
                                {
                                    // The file time is shifted by the device's local offset. With
                                    // an offset of 1:30, a file stamped 08:00 is listed at 09:30.
                                    dirFiles[dirName].Add(new RecorderFileInfo
                                    {
                                        FileName = firstFileParamValue.FileName,
                                        FileSize = firstFileParamValue.FileSize,
                                        FileTime = firstFileParamValue.FileTime.Add(localTimeOffset),
                                        FileId = firstFileParamValue.FileId
                                    });
                                    // Files use the same cursor pattern as directories: after
                                    // FirstFile, NextFile is read until ExistsMore is false, and
                                    // the final answer adds no entry.
                                    existFileParamAvailable = true;
                                    while (existFileParamAvailable)
                                    {
                                        nextFileParamValue =
                                            new SDCardNextFileParam(CDICommunication, sessionId).Read() as
                                            SDCardNextFileParamValue;
                                        if (nextFileParamValue == null || !nextFileParamValue.IsValid)
                                        {
                                            throw new DeviceClientException(DeviceAccessCodes.MassStorageCardNotAvailable,
                                                DeviceAccessCatgories.None,
                                                "RecorderClientBase3.ReadOutInternalFileInfo read out next file name error.");
                                        }
                                        existFileParamAvailable = nextFileParamValue.ExistsMore;
                                        if (existFileParamAvailable)
                                        {
                                            dirFiles[dirName].Add(new RecorderFileInfo
                                            {
                                                FileName = nextFileParamValue.FileName,
                                                FileSize = nextFileParamValue.FileSize,
                                                FileTime = nextFileParamValue.FileTime.Add(localTimeOffset),
                                                FileId = nextFileParamValue.FileId
                                            });
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            Logger.Error("RecorderClientBase3.ReadOutInternalFileInfo error. Can't set SD card dir: {0}",
                                         dirName);
                        }
                    }
                }
                finally
                {
                    // The session is closed before the event is raised, so handlers can start new
                    // device operations without this session still being open.
                    CloseSession(sessionId);
                }
                // The event is raised asynchronously. The worker thread ends right after starting
                // the handlers and does not wait for them.
                BeginRaiseDeviceFileInfosReceived(new RecorderFileInfosEventArgs(dirFiles, (uint)userEventId));
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("RecorderClientBase3.ReadInternalFileInfo. DeviceClientException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                BeginRaiseDeviceFileInfosReceived(new RecorderFileInfosEventArgs(ex, (uint)userEventId));
            }
            catch (DeviceCommunicationException ex)
            {
                Logger.Error("RecorderClientBase3.ReadInternalFileInfo. DeviceCommunicationException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                // A missing SD card reported by the device becomes MassStorageCardNotAvailable in
                // the Remote category. Any other communication error is wrapped as it is.
                if (ex.DeviceError == (ushort)DeviceCommunication.ErrorCodes.SDCardNotAvailable)
                {
                    BeginRaiseDeviceFileInfosReceived(new RecorderFileInfosEventArgs(new DeviceClientException(DeviceAccessCodes.MassStorageCardNotAvailable, DeviceAccessCatgories.Remote), (uint)userEventId));
                }
                else
                {
                    BeginRaiseDeviceFileInfosReceived(new RecorderFileInfosEventArgs(new DeviceClientException(ex), (uint)userEventId));
                }
            }
            catch (Exception ex)
            {
                // Any other exception, such as a failed cast or a missing subscriber, is reported
                // as MassStorageCardNotAvailable in the Local category, carrying the exception's
                // message.
                Logger.Error("RecorderClientBase3.ReadInternalFileInfo. Exception: ", DeviceAccessCodes.DeviceAccessError,
                             ex);
                BeginRaiseDeviceFileInfosReceived(new RecorderFileInfosEventArgs(new DeviceClientException(DeviceAccessCodes.MassStorageCardNotAvailable, DeviceAccessCatgories.Local, ex.Message),
                                                       (uint)userEventId));
            }
        }

        /// <summary>
        /// Builds the device's offset from UTC out of the hour and minutes of the time zone
        /// parameter. One hour is added when the ET result text contains "SZ". For example, Hour 1
        /// and Minutes 0 with "SZ" in the text give 02:00:00. Any failed read or write throws a
        /// DeviceClientException, which ends the file listing that called this.
        /// </summary>
        private TimeSpan GetLocalTimeOffset(byte sessionId)
        {
            UTCTimeZoneParamValue utcParamVal = (new UTCTimeZoneParam(CDICommunication, sessionId)).Read() as UTCTimeZoneParamValue;
            if (utcParamVal == null)
            {
                throw new DeviceClientException(DeviceAccessCodes.Timeout, DeviceAccessCatgories.None, "Can't read time zone info.");
            }

            int hour = utcParamVal.Hour;
            // The command write must come before the ETResult read, because it selects the result
            // that the read returns. A failure is reported as Timeout.
            if (!new ATCmdParam(CDICommunication, sessionId, ATCmdParam.CmdCode.ReadETResult).Write())
            {
                throw new DeviceClientException(DeviceAccessCodes.Timeout, DeviceAccessCatgories.None, "Can't write command 98-5040 1.");
            }

            ETResultParamValue etRes = (new ETResultParam(CDICommunication, sessionId).Read()) as ETResultParamValue;
            // A null or empty result text is refused, because the offset cannot be checked for the
            // "SZ" marker without it.
            if (etRes == null || string.IsNullOrEmpty(etRes.StringValue))
            {
                throw new DeviceClientException(DeviceAccessCodes.ArgumentInvalid, DeviceAccessCatgories.None, "Can't read param et res..");
            }

            if (etRes.StringValue.Contains("SZ"))
            {
                hour++;
            }

            return new TimeSpan(hour, utcParamVal.Minutes, 0);
        }

        /// <summary>
        /// Maps the module ids of other recorder types to their configured description texts for
        /// the DeviceNotSupported error. RECORDER_ENGY_CAL_LOGGER_1 and every id not listed fall
        /// through to the generic unknown-device message.
        /// </summary>
        private string GetForeignDeviceDescription(CDIModuleIds foreignId)
        {
            switch (foreignId)
            {
                case CDIModuleIds.RECORDER_ENGR_1:
                case CDIModuleIds.RECORDER_ENGR_2:
                case CDIModuleIds.RECORDER_ENGY_CAL_LOGGER_3:
                    return Jalvirio.DeviceAccess.Common.Settings.Default.EngyCalDescription;

                case CDIModuleIds.EcographT_RSG35:
                    return Jalvirio.DeviceAccess.Common.Settings.Default.EcographT_RSG35Description;

                case CDIModuleIds.MemographM_RSG45:
                    return Jalvirio.DeviceAccess.Common.Settings.Default.MemographM_RSG45Description;

                case CDIModuleIds.RECORDER_ENGY_CAL_LOGGER_1:
                default:
                    return DeviceAccessErrorHelper.GetMessage(DeviceAccessCodes.UnknownDevice);
            }
        }

        /// <summary>
        /// Completes one handler's asynchronous call. AsyncState holds the handler itself, set in
        /// BeginRaiseDeviceFileInfosReceived. Exceptions thrown by the handler come out of
        /// EndInvoke here and are discarded, so they do not reach the thread pool.
        /// </summary>
        private void DeviceFileInfoReceivedCallbackMethod(IAsyncResult ar)
        {
            try
            {
                ((EventHandler<RecorderFileInfosEventArgs>)ar.AsyncState).EndInvoke(ar);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A multicast delegate cannot be started with BeginInvoke as a whole, so each subscriber
        /// in the invocation list is started on its own. Each one gets the same args object.
        /// Callers must make sure at least one subscriber exists, because the list is read from the
        /// event field.
        /// </summary>
        private void BeginRaiseDeviceFileInfosReceived(RecorderFileInfosEventArgs args)
        {
            EventHandler<RecorderFileInfosEventArgs> handlers = OnDeviceFileInfosReceived;
            foreach (EventHandler<RecorderFileInfosEventArgs> handler in handlers.GetInvocationList())
            {
                handler.BeginInvoke(this, args, DeviceFileInfoReceivedCallbackMethod, handler);
            }
        }

        #endregion

        #region Protected

        /// <summary>
        /// True while at least one handler is attached to OnDeviceFileInfosReceived. Both SD-card
        /// listing entry points check it.
        /// </summary>
        protected bool CanFireOnRecordFileInformationRead
        {
            get { return OnDeviceFileInfosReceived != null; }
        }

        /// <summary>
        /// Every CDI parameter object is built with this view of Communication. The cast throws
        /// InvalidCastException if the assigned communication is not a CDICommunicationBase.
        /// </summary>
        protected CDICommunicationBase CDICommunication
        {
            get { return (CDICommunicationBase)Communication; }
        }

        /// <summary>
        /// Opens a device session and returns its id, narrowed to a byte. A missing, invalid or
        /// session-less answer throws CommunicationError. Every caller here pairs this with
        /// CloseSession in a finally block so that the device session is released.
        /// </summary>
        protected byte OpenSession()
        {
            OpenParamValue openVal = (new OpenParam(CDICommunication)).Read() as OpenParamValue;
            if (openVal == null || !openVal.IsValid || !openVal.IsSessionValid)                                      
            {
                Logger.Error("RecorderClientBase3.OpenSession Error. Open Command.", DeviceAccessCodes.CommunicationError);
                throw new DeviceClientException(DeviceAccessCodes.CommunicationError, DeviceAccessCatgories.Remote, "RecorderClientBase3.ReadTotalDataAmount Error. Open Command.");
            }

            return (byte)openVal.SessionId;
        }

        /// <summary>
        /// Errors from the close command, including the one thrown inside this block, are caught
        /// and discarded. Callers can therefore put this in finally blocks without replacing an
        /// exception that is already propagating.
        /// </summary>
        protected void CloseSession(byte sessionId)
        {
            try
            {
                CloseParam closeParam = new CloseParam(sessionId, CDICommunication);
                if (!closeParam.Write() || !closeParam.IsValid)
                {
                    Logger.Error("RecorderClientBase3.CloseSession Error. Close Command.", DeviceAccessCodes.DeviceAccessError);
                    throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError, DeviceAccessCatgories.Remote, "RecorderClientBase3.ReadTotalDataAmount Error. CloseCmd Command.");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the data amount the device reports for the current position. The read methods pass
        /// it on as the total in the progress events, and SaveCurrentData1 also uses it to decide
        /// whether bytes are missing.
        /// </summary>
        protected long GetCurrentDataAmount(byte sessionId)
        {
            SizeParam sizeParam = new SizeParam(CDICommunication, sessionId);
            SizeParamValue sizeVal = sizeParam.Read() as SizeParamValue;
            if (sizeVal == null || !sizeVal.IsValid)
            {
                Logger.Error("RecorderClientBase3.ReadTotalDataAmount Error. Size Command.", DeviceAccessCodes.DeviceAccessError);
                throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError, DeviceAccessCatgories.Remote, "RecorderClientBase3.ReadTotalDataAmount Error. Open Command.");
            }

            return sizeVal.Size;
        }

        /// <summary>
        /// Moves the device's read pointer to the position in the key. The file number is written
        /// and read back. If the device kept a different number, the pointer falls back to file 0,
        /// position 0. Otherwise the requested position is written. isCurrentDataPosition becomes
        /// true only when the device answers with FileEndReached, which means there is nothing new
        /// to read. For "fnr_12-fpos_345": 12 is written; if 12 reads back, position 345 is
        /// written, but if 7 reads back, 0 and 0 are written.
        /// </summary>
        protected void SetCurrentDataPosition(string fileNrAndPos, byte sessionId, out bool isCurrentDataPosition)
        {
            isCurrentDataPosition = false;
            // Both values come from the same key. An empty or null key gives 0 and 0, which starts
            // from the beginning.
            uint fileNr = GetFileNrFromKeyStr(fileNrAndPos);
            uint filePos = GetFilePosFromKeyStr(fileNrAndPos);
            // The requested values are kept apart because fileNr may be changed below; the final
            // report compares the device's position with these originals.
            uint tmpFileNr = fileNr;
            uint tmpFilePos = filePos;
            try
            {
                // Errors from this write are ignored; the read-back below decides whether the
                // number was accepted.
                new FileNrParam(CDICommunication, sessionId) { FileNr = fileNr }.Write();
            }
            catch
            {
            }
            Thread.Sleep(100);
            // An invalid read-back aborts with DeviceAccessError. The cast further down expects
            // the valid result to be a FileNrParamValue.
            ParamValueBase lastDataPosResult = new FileNrParam(CDICommunication, sessionId).Read();
            if (!lastDataPosResult.IsValid)
            {
                Logger.Error(
                    "RecorderClientBase3.SetCurrentDataPosition can not read the current device file number.",
                    DeviceAccessCodes.DeviceAccessError);
                throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError, DeviceAccessCatgories.Remote,
                    "RecorderClientBase3.SetCurrentDataPosition can not read the current device file number. ");
            }
            Thread.Sleep(100);
            // The device refused the requested file, so reading restarts from the first file at
            // position 0. Either write failing there throws DeviceAccessError.
            if (((FileNrParamValue)lastDataPosResult).Number != fileNr)
            {
                // After this assignment fileNr is used only in the log message below.
                fileNr = 0;
                bool tmpIsLastPos = false;
                try
                {
                    tmpIsLastPos = new FileNrParam(CDICommunication, sessionId) { FileNr = 0 }.Write();
                }
                catch
                {
                }
                if (!tmpIsLastPos)
                {
                    Logger.Error(
                        "RecorderClientBase3.SetCurrentDataPosition. Can not set file number 0." + fileNr,
                        DeviceAccessCodes.DeviceAccessError);
                    throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError, DeviceAccessCatgories.Remote,
                        "RecorderClientBase3.SetCurrentDataPosition Error. Can not set file number 0.");
                }
                Thread.Sleep(100);
                bool isFirstPos = false;
                try
                {
                    isFirstPos = new FilePosParam(CDICommunication, sessionId) { FilePos = 0 }.Write();
                }
                catch
                {
                }
                if(!isFirstPos)
                {
                    Logger.Error("RecorderClientBase3.SetCurrentDataPosition Error. Can not set file pos 0.",
                                    DeviceAccessCodes.DeviceAccessError);
                    throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError, DeviceAccessCatgories.Remote,
                                                    "RecorderClientBase3.SetCurrentDataPosition Error. Can not set file pos 0.");
                }
            }
            else
            {
                bool isFilePos = false;
                try
                {
                    // A FileEndReached error from either the position write or the following read
                    // ends the method, with the pointer already at the end of the data.
                    isFilePos = new FilePosParam(CDICommunication, sessionId) { FilePos = filePos }.Write();
                    FilePosParamValue lastDataPosResultPos = (FilePosParamValue)new FilePosParam(CDICommunication, sessionId).Read();
                }
                catch (DeviceCommunicationException ex)
                {
                    // Communication errors with any other device code are dropped here, which
                    // leaves isFilePos false and leads to the rewrite below.
                    if (ex.DeviceError == (ushort)DeviceCommunication.ErrorCodes.FileEndReached)
                    {
                        isCurrentDataPosition = true;
                        return;
                    }
                }
                // When the position cannot be set, the file number is written again with position
                // 0, so reading starts at the beginning of the requested file. Errors from these
                // writes are ignored.
                if (!isFilePos)
                {
                    // rewrite the fileNr and and file pos
                    Thread.Sleep(100);
                    try
                    {
                        new FileNrParam(CDICommunication, sessionId) { FileNr = fileNr }.Write();
                    }
                    catch
                    {
                    }
                    Thread.Sleep(100);
                    try
                    {
                        new FilePosParam(CDICommunication, sessionId) { FilePos = 0 }.Write();
                    }
                    catch
                    {

                    }
                }
            }
            Thread.Sleep(150);
            // Logs only; a differing position does not change what is read next.
            ReportDifferentDataPosition(tmpFileNr, tmpFilePos, sessionId);
        }

        /// <summary>
        /// Reads the device's current file number and position and logs an Info entry when either
        /// differs from the requested pair. An invalid read is logged as an error and ends the
        /// check. It never throws over a mismatch.
        /// </summary>
        private void ReportDifferentDataPosition(uint requestedFileNr, uint requestedFilePos, byte sessionId)
        {
            ParamValueBase resFileNr = new FileNrParam(CDICommunication, sessionId).Read();
            if (!resFileNr.IsValid)
            {
                Logger.Error("RecorderClientBase3.ReportDifferentDataPosition Error. Can't read the currently used file number.", DeviceAccessCodes.DeviceAccessError);
                return;
            }
            ParamValueBase resFilePos = new FilePosParam(CDICommunication, sessionId).Read();
            if (!resFilePos.IsValid)
            {
                Logger.Error("RecorderClientBase3.ReportDifferentDataPosition Error. Can't read the currently used file position.", DeviceAccessCodes.DeviceAccessError);
                return;
            }
            if (((FileNrParamValue)resFileNr).Number != requestedFileNr ||
                ((FilePosParamValue)resFilePos).Position != requestedFilePos)
            {
                Logger.Info(String.Format("The used safe data position (fn: {0}, fp: {1}) is different to the requested one (fn: {2}, fp: {3}).",
                                                ((FileNrParamValue)resFileNr).Number, ((FilePosParamValue)resFilePos).Position,
                                              requestedFileNr, requestedFilePos), DeviceAccessCodes.None);
            }
        }

        /// <summary>
        /// Points the device at the start of the given file: writes the number, then position 0,
        /// checking each against a read-back. A write failure throws DeviceAccessError. A read-back
        /// that differs is only logged, because the device substitutes its own position. The 150 ms
        /// pauses separate each command from the next.
        /// </summary>
        protected void SetFileNrDataPosition(uint fileNr, byte sessionId)
        {
            bool isOk = new FileNrParam(CDICommunication, sessionId) { FileNr = fileNr }.Write();
            if (!isOk)
            {
                Logger.Error("RecorderClientBase3.ReadTotalDataAmount Error. File Nr Command.", DeviceAccessCodes.DeviceAccessError);
                throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError, DeviceAccessCatgories.Remote, "RecorderClientBase3.ReadTotalDataAmount Error. Open Command.");
            }
            Thread.Sleep(150);
            ParamValueBase resFileNr = new FileNrParam(CDICommunication, sessionId).Read();
            if (resFileNr.IsValid && ((FileNrParamValue)resFileNr).Number != fileNr)
            {
                Logger.Info(string.Format("The requested data position (fn: {0}) is different to the available device " +
                                   "data position (fn: {1}). The device will automatically use a save data position.",
                                    fileNr, ((FileNrParamValue)resFileNr).Number), DeviceAccessCodes.None);
            }
            Thread.Sleep(150);
            isOk = new FilePosParam(CDICommunication, sessionId) { FilePos = 0 }.Write();
            if (!isOk)
            {
                Logger.Error("RecorderClientBase3.ReadTotalDataAmount Error. File Pos Command.", DeviceAccessCodes.DeviceAccessError);
                throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError, DeviceAccessCatgories.Remote, "RecorderClientBase3.ReadTotalDataAmount Error. Open Command.");
            }
            Thread.Sleep(150);
            var resFileNrPos = new FilePosParam(CDICommunication, sessionId).Read();
            if (resFileNrPos.IsValid && ((FilePosParamValue)resFileNrPos).Position != 0)
            {
                Logger.Info(string.Format("The requested data position (fp: {0}) is different to the available device " +
                                   "data position (fp: {1}). The device will automatically use a save data position.",
                                    0, ((FilePosParamValue)resFileNrPos).Position), DeviceAccessCodes.None);
            }
        }

        /// <summary>
        /// Same as the full overload with no user file name in the progress events.
        /// </summary>
        protected virtual bool SaveCurrentData<T>(string dir, string file, long totalDataAmount,
                                                  uint userEventId, byte sessionId, ref bool isConnectionBroken)
        {
            return SaveCurrentData<T>(dir, file, totalDataAmount, userEventId, null, sessionId, ref isConnectionBroken);
        }

        /// <summary>
        /// Reads the whole data stream into several files in one new temporary directory:
        /// FdmAllRecordValues.dat, then FdmAllRecordValues_1.dat, _2 and so on. A file ends when no
        /// more packets exist, or after a packet shorter than the reference length. SavedDataInfo
        /// reports the directory, the file number taken from the packet data, and whether the read
        /// failed, lost the connection or fell short of totalDataAmount. Only a cancel propagates;
        /// other errors are returned as flags.
        /// </summary>
        protected virtual SavedDataInfo SaveCurrentData1<T>(
            long totalDataAmount, uint userEventId, string userFileName, byte sessionId)
        {
            DeviceDataAmountEventArgs evtArgs = new DeviceDataAmountEventArgs(userFileName, 0, totalDataAmount, userEventId);
            string dataHandlingPath = GetTempSavePath();
            int counter = 0;
            bool hasDataPackNext = true;
            long bytesRead = 0L;
            int readCounter = 0;
            SavedDataInfo dataInfo = new SavedDataInfo { DataPath = dataHandlingPath };
            while (hasDataPackNext)
            {
                // T must be a ParamBase type with a constructor taking the communication and the
                // session id. A fresh parameter object is made for each file.
                ParamBase dataParam = (ParamBase)Activator.CreateInstance(typeof(T), Communication, sessionId);
                // The counter is formatted before it is incremented, so the first file has no
                // suffix and the second file gets _1.
                string tmpFileFormat = (counter == 0) ? "{0}" : "{0}_{1}";
                string tmpFile =
                    Path.ChangeExtension(string.Format(tmpFileFormat, RecordsFileName, counter++), Extension);
                try
                {
                    bool isFirstPackage = true;
                    using (FileStream fs = FileHelper.Create(dataHandlingPath, tmpFile, true))
                    {
                        int defValLength = 0;
                        bool isDefaultValLength = true;
                        while (hasDataPackNext && isDefaultValLength != false)
                        {
                            DataParamValue res = dataParam.Read() as DataParamValue;
                            if (res == null || !res.IsValid)
                            {
                                Logger.Error("RecorderClientBase3.SaveSessionData Key. ReadOut Command Error.",
                                             DeviceAccessCodes.DeviceAccessError);
                                throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError,
                                                                DeviceAccessCatgories.Remote,
                                                                "RecorderClientBase3.ReadOutAndSaveResult Key. ReadOut Command Error.");
                            }
                            // The length check guarantees that bytes 7 to 10 exist. The file
                            // number is taken from the first such packet of each file, so
                            // LastFileNumber ends with the value from the last file written. The
                            // four bytes are assembled in the machine's byte order, as
                            // BitConverter does.
                            if (isFirstPackage && res.Data.Length > 10)
                            {
                                isFirstPackage = false;
                                dataInfo.LastFileNumber = BitConverter.ToUInt32(new[]
                                        {
                                            res.Data[7],
                                            res.Data[8],
                                            res.Data[9],
                                            res.Data[10]
                                        },
                                                                                0);
                            }
                            
                            hasDataPackNext = res.ExistsMore;             // last of chunk.
                            readCounter++;
                            // readCounter counts packets across all files and is never reset,
                            // while defValLength restarts at 0 for each file. In the first file
                            // the reference length is the fourth packet's length; in later files
                            // it is the length of each file's first packet. With packets of 512,
                            // 512, 512, 512 and 200 bytes, all five go into the first file, and
                            // the 200-byte packet closes it.
                            if (readCounter > 3 && defValLength <= 0)
                            {
                                defValLength = defValLength == 0 ? res.Data.Length : defValLength;
                            }
                            isDefaultValLength = res.Data.Length >= defValLength;

                            // Every packet is written and flushed before the length test ends the
                            // loop, so the short packet stays in the file it closed.
                            fs.Write(res.Data, 0, res.Data.Length);
                            fs.Flush();
                            bytesRead += res.Data.Length;
                            evtArgs.Amount = res.Data.Length;
                            FireOnDataAmountReceived(evtArgs);
                            // A cancel is checked after each packet, once that packet has been
                            // saved and reported.
                            if (abortReadOut)
                            {
                                throw new CancelException();
                            }
                        }
                    }
                }
                catch (CancelException)
                {
                    throw;
                }
                catch (DeviceCommunicationException ex)
                {
                    // A lost connection is recognized by the ConnectionDisconnect code.
                    // AreBytesMissing compares the bytes read across all files with the total the
                    // device reported.
                    dataInfo.IsConnectionBroken = (int)ex.ErrorCode == (int)DeviceAccessCodes.ConnectionDisconnect;
                    dataInfo.AreBytesMissing = bytesRead < totalDataAmount;
                    dataInfo.HasSucceeded = false;
                    hasDataPackNext = false;
                }
                catch (Exception)
                {
                    // This catch also receives the DeviceClientException thrown for an invalid
                    // packet, so that case too ends reading with HasSucceeded false.
                    dataInfo.AreBytesMissing = bytesRead < totalDataAmount;
                    dataInfo.HasSucceeded = false;
                    hasDataPackNext = false;
                }
            }
            return dataInfo;
        }

        /// <summary>
        /// Streams every packet from one parameter object into a single file and fires a progress
        /// event per packet. It returns false at the first invalid packet, or when a packet reports
        /// a lost connection, which also sets isConnectionBroken. Data written before that stays in
        /// the file. Because hasSucceeded is reassigned for every packet, a normal finish returns
        /// the last packet's error flag.
        /// </summary>
        protected virtual bool SaveCurrentData<T>(string dir, string file, long totalDataAmount,
                                                  uint userEventId, string userFileName, byte sessionId, ref bool isConnectionBroken)
        {
            bool hasSucceeded = true;
            using (FileStream fs = FileHelper.Create(dir, file, true))
            {
                DeviceDataAmountEventArgs evtArgs = new DeviceDataAmountEventArgs(userFileName, 0, totalDataAmount, userEventId);
                // T must be a ParamBase type with a constructor taking the communication and the
                // session id, for example DataParam or SDDataParam.
                ParamBase dataParam = (ParamBase)Activator.CreateInstance(typeof(T), Communication, sessionId);
                bool hasDataPackNext = true;
                while (hasDataPackNext)
                {
                    DataParamValue res = dataParam.Read() as DataParamValue;
                    if (res == null || !res.IsValid)
                    {
                        Logger.Error("RecorderClientBase3.SaveSessionData Key. ReadOut Command Error.", DeviceAccessCodes.DeviceAccessError);
                        return false;
                    }
                    if (res.IsConnectionBroken)
                    {
                        isConnectionBroken = true;                  // partially data import
                        Logger.Error("RecorderClientBase3.SaveSessionData Key. Connection is closed. Data will be imported partially.", DeviceAccessCodes.ConnectinonlostPartialReading);
                        return false;
                    }
                    hasDataPackNext = res.ExistsMore;             // last of chunk.
                    hasSucceeded = !res.IsErrorOccurred;
                    fs.Write(res.Data, 0, res.Data.Length);
                    fs.Flush();
                    evtArgs.Amount = res.Data.Length;
                    FireOnDataAmountReceived(evtArgs);
                    // The cancel check comes after the packet is written. The CancelException
                    // leaves through the using block, so the file is closed before the caller
                    // deletes its directory.
                    if (abortReadOut)
                    {
                        throw new CancelException();
                    }
                }
            }
            return hasSucceeded;
        }

        /// <summary>
        /// Chooses the key to resume from. After a failed read it is the start (position 0) of the
        /// file number taken from the data. After a successful read, or with no data info, it is
        /// the device's current position. If reading that position throws, the incoming lastDataPos
        /// is returned unchanged.
        /// </summary>
        protected virtual string GetLastDataPosition(SavedDataInfo dataInfo, string lastDataPos, byte sessionId)
        {
            try
            {
                if (dataInfo != null && !dataInfo.HasSucceeded)
                {
                    return BuildFileNrAndFilePosKeyStr(dataInfo.LastFileNumber, 0);
                }
                return GetLastDataPosition(sessionId);
            }
            catch
            {
            }
            return lastDataPos;
        }

        /// <summary>
        /// Builds a resume key from the split files when no device position is available: the
        /// highest file number among the split results, at position 0. Null gives an empty key, and
        /// an empty map gives fnr_0-fpos_0.
        /// </summary>
        protected virtual string GetFailureLastDataPosition(Dictionary<string, DeviceClientException> splittedFiles)
        {
            if (splittedFiles == null)
            {
                return String.Empty;
            }
            uint fileNr = 0;
            foreach (KeyValuePair<string, DeviceClientException> keyValuePair in splittedFiles)
            {
                uint tmpFileNr = ((RecorderStorageInterpreter3)StorageInterpreter).GetFileNumber(keyValuePair.Key);
                if (tmpFileNr > fileNr)
                {
                    fileNr = tmpFileNr;
                }
            }
            return BuildFileNrAndFilePosKeyStr(fileNr, 0);
        }

        /// <summary>
        /// Reads the device's current file number and then its position, 150 ms apart. Both must be
        /// valid or a DeviceAccessError is thrown. For number 12 and position 345 the result is
        /// fnr_12-fpos_345.
        /// </summary>
        protected virtual string GetLastDataPosition(byte sessionId)
        {
            Thread.Sleep(150);
            FileNrParamValue fileNrVal = new FileNrParam(CDICommunication, sessionId).Read() as FileNrParamValue;
            if (fileNrVal == null || !fileNrVal.IsValid)
            {
                Logger.Error("RecorderClientBase3.GetLastSessionPos Key. File Nr Command Error.", DeviceAccessCodes.DeviceAccessError);
                throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError, DeviceAccessCatgories.Remote, "RecorderClientBase3.ReadOutAndSaveResult Key. ReadOut Command Error.");
            }
            Thread.Sleep(150);
            FilePosParamValue filePosVal = new FilePosParam(CDICommunication, sessionId).Read() as FilePosParamValue;
            if (filePosVal == null || !filePosVal.IsValid)
            {
                Logger.Error("RecorderClientBase3.GetLastSessionPos Key. File Pos Command Error.", DeviceAccessCodes.DeviceAccessError);
                throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError, DeviceAccessCatgories.Remote, "RecorderClientBase3.ReadOutAndSaveResult Key. ReadOut Command Error.");
            }
            return BuildFileNrAndFilePosKeyStr(fileNrVal.Number, filePosVal.Position);
        }

        /// <summary>
        /// For "fnr_12-fpos_345", splitting on '-' gives "fnr_12" and "fpos_345", and splitting the
        /// first part on '_' gives "12", so the result is 12. A null or empty key, or one without
        /// '-', gives 0. A number that does not parse throws FormatException.
        /// </summary>
        protected uint GetFileNrFromKeyStr(string keyStr)
        {
            if (string.IsNullOrEmpty(keyStr))
            {
                return 0;
            }
            string[] tmps = keyStr.Split(new[] { FileNrFilePosSeparator });
            if (tmps.Length < 2)
            {
                return 0;
            }
            string[] fileNrVals = tmps[0].Split(new[] { NrPosSeparator });
            if (fileNrVals.Length <= 0)
            {
                return 0;
            }
            return uint.Parse(fileNrVals[1]);
        }

        /// <summary>
        /// Same parsing as GetFileNrFromKeyStr, but on the second part: "fnr_12-fpos_345" gives
        /// 345.
        /// </summary>
        protected uint GetFilePosFromKeyStr(string keyStr)
        {
            if (string.IsNullOrEmpty(keyStr))
            {
                return 0;
            }
            string[] tmps = keyStr.Split(new[] { FileNrFilePosSeparator });
            if (tmps.Length < 2)
            {
                return 0;
            }
            string[] filePosVals = tmps[1].Split(new[] { NrPosSeparator });
            if (filePosVals.Length <= 0)
            {
                return 0;
            }
            return uint.Parse(filePosVals[1]);
        }

        /// <summary>
        /// Produces the key format that both parsers above read back, for example fnr_12-fpos_345
        /// for 12 and 345.
        /// </summary>
        protected string BuildFileNrAndFilePosKeyStr(uint fileNr, uint filePos)
        {
            uint fileNrVal = fileNr < 0 ? 0 : fileNr;
            uint filePosVal = filePos < 0 ? 0 : filePos;
            return new StringBuilder(FileNrKey).Append(NrPosSeparator).Append(fileNrVal).Append(FileNrFilePosSeparator).
                Append(FilePosKey).Append(NrPosSeparator).Append(filePosVal).ToString();
        }

        protected Version GetVersion(string version)
        {
            try
            {
                if (String.IsNullOrEmpty(version))
                {
                    throw new ArgumentException("Version Null Or Empty.");
                }
                string[] vs = version.Split(new[] { '.' });
                int firstNumber = 1;
                int secondNumber = 0;
                int thirdNumber = 0;
                int fourthNumber = 0;
                for (int i = 0; i < vs.Length; i++)
                {
                    if (vs[i].Contains("x") || vs[i].Contains("X"))
                    {
                        continue;
                    }
                    switch (i)
                    {
                        case 0:
                            firstNumber = ParseSubVersion(vs[i]);
                            break;
                        case 1:
                            secondNumber = ParseSubVersion(vs[i]);
                            break;
                        case 2:
                            thirdNumber = ParseSubVersion(vs[i]);
                            break;
                        case 3:
                            fourthNumber = ParseSubVersion(vs[i]);
                            break;
                    }
                }
                return new Version(firstNumber, secondNumber, thirdNumber, fourthNumber);
            }
            catch (Exception ex)
            {
                Logger.Error("RecorderClientBase3.GetVersion Key While Parsing Version. ",
                             DeviceAccessCodes.ArgumentInvalid, ex);
                throw new DeviceClientException(DeviceAccessCodes.ArgumentInvalid,
                                                DeviceAccessCatgories.Remote, ex.Message);
            }
        }

        protected virtual int ReadTimeOut
        {
            get { return 10; }
        }

        /// <summary>
        /// Reads every record after the given position key into one temporary file, then splits and
        /// parses it. When the device is already at the end of the data, DataPositionNotAvailable
        /// is reported instead. After a successful read the device's new position becomes the next
        /// key. Otherwise the key is derived from the split files. Results and errors all arrive
        /// through the record data event.
        /// </summary>
        protected override void DoReadDeviceRecordDataByBlockNr(string lastDataPos, uint userEventId)
        {
            DeviceRecordDataEventArgs evtArgs = new DeviceRecordDataEventArgs(userEventId);
            string tmpSavePath = GetTempSavePath();
            string tmpFileName = Path.ChangeExtension(RecordsFileName, Extension);
            string tmpSaveFile = Path.Combine(tmpSavePath, tmpFileName);
            try
            {
                byte sessionId = OpenSession();
                string lastSessionPos = String.Empty;
                bool isConnectionBroken = false;
                try
                {
                    bool isCurrentDataPosition;
                    SetCurrentDataPosition(lastDataPos, sessionId, out isCurrentDataPosition);
                    if (isCurrentDataPosition)
                    {
                        CloseSession(sessionId);
                        // Nothing new is stored on the device, so the caller gets
                        // DataPositionNotAvailable and no parsing is done.
                        SetEvtArgsError(evtArgs, DeviceAccessCodes.DataPositionNotAvailable,
                                        DeviceAccessErrorHelper.GetMessage(DeviceAccessCodes.DataPositionNotAvailable));
                        FireOnRecordDataChanged(evtArgs);
                        return;
                    }
                    long totalDataAmount = GetCurrentDataAmount(sessionId);
                    // This overload passes no user file name, so progress events for this read
                    // carry a null name.
                    bool hasSucceeded = this.SaveCurrentData<DataParam>(tmpSavePath, tmpFileName, totalDataAmount, userEventId, sessionId, ref isConnectionBroken);
                    // An empty key marks the read as failed, and the fallback after splitting then
                    // derives a key from the data instead of the device position.
                    lastSessionPos = hasSucceeded ? GetLastDataPosition(sessionId) : String.Empty;
                }
                finally
                {
                    CloseSession(sessionId);
                }
                // This catches a cancel requested after the last packet, so nothing is split or
                // parsed once the session is closed.
                if (abortReadOut)
                {
                    throw new CancelException();
                }

                Dictionary<string, DeviceClientException> splittedFiles = ((RecorderStorageInterpreter3)StorageInterpreter).SplitMassStorage(tmpSaveFile);
                // With a failed or partial read, the resume key points to the start of the highest
                // file number found in the split data.
                lastSessionPos = String.IsNullOrEmpty(lastSessionPos)
                                     ? GetFailureLastDataPosition(splittedFiles)
                                     : lastSessionPos;
                DoParseMassStorageRecordData(DateTime.MaxValue, DateTime.MaxValue, splittedFiles,
                                             lastSessionPos, userEventId, true, isConnectionBroken);
            }
            catch (CancelException)
            {
                // The temporary directory is removed, so a cancelled read leaves no dump behind.
                PathHelper.Delete(tmpSavePath);
                SetEvtArgsError(evtArgs, DeviceAccessCodes.Abort, DeviceAccessErrorHelper.GetMessage(DeviceAccessCodes.Abort));
                FireOnRecordDataChanged(evtArgs);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(evtArgs, ex);
                Logger.Error("RecorderClientBase3.DoReadDeviceRecordData Exception. ", DeviceAccessCodes.DeviceAccessError, ex);
                FireOnRecordDataChanged(evtArgs);
            }
        }

        /// <summary>
        /// Same flow as DoReadDeviceRecordDataByBlockNr, but the data is stored by SaveCurrentData1
        /// as several files in one directory and split with SplitMassStorage1. The resume key comes
        /// from GetLastDataPosition with the saved data info, and no connection-lost flag is passed
        /// to the parser.
        /// </summary>
        protected void DoReadDeviceRecordDataByBlockNr_Old(string lastDataPos, uint userEventId)
        {
            DeviceRecordDataEventArgs evtArgs = new DeviceRecordDataEventArgs(userEventId);
            SavedDataInfo dataInfo = null;
            try
            {
                byte sessionId = OpenSession();
                string lastSessionPos = String.Empty;
                string tmpFile = String.Empty;
                try
                {
                    bool isCurrentDataPosition;
                    SetCurrentDataPosition(lastDataPos, sessionId, out isCurrentDataPosition);
                    if (isCurrentDataPosition)
                    {
                        CloseSession(sessionId);
                        SetEvtArgsError(evtArgs, DeviceAccessCodes.DataPositionNotAvailable,
                                        DeviceAccessErrorHelper.GetMessage(DeviceAccessCodes.DataPositionNotAvailable));
                        FireOnRecordDataChanged(evtArgs);
                        return;
                    }
                    long totalDataAmount = GetCurrentDataAmount(sessionId);
                    dataInfo = SaveCurrentData1<DataParam>(totalDataAmount, userEventId, null, sessionId);
                    // DataPath is the temporary directory that holds all the dump files, not a
                    // single file.
                    tmpFile = dataInfo != null ? dataInfo.DataPath : String.Empty;
                    lastSessionPos = GetLastDataPosition(dataInfo, lastDataPos, sessionId);
                }
                finally
                {
                    CloseSession(sessionId);
                }
                if (abortReadOut)
                {
                    throw new CancelException();
                }

                Dictionary<string, DeviceClientException> splittedFiles = ((RecorderStorageInterpreter3)StorageInterpreter).SplitMassStorage1(tmpFile);
                DoParseMassStorageRecordData(DateTime.MaxValue, DateTime.MaxValue, splittedFiles,
                                             lastSessionPos, userEventId, true);
            }
            catch (CancelException)
            {
                if (dataInfo != null)
                {
                    PathHelper.Delete(dataInfo.DataPath);
                }
                SetEvtArgsError(evtArgs, DeviceAccessCodes.Abort, DeviceAccessErrorHelper.GetMessage(DeviceAccessCodes.Abort));
                FireOnRecordDataChanged(evtArgs);
            }
            catch (Exception ex)
            {
                SetEvtArgsError(evtArgs, ex);
                Logger.Error("RecorderClientBase3.DoReadDeviceRecordData Exception. ", DeviceAccessCodes.DeviceAccessError, ex);
                FireOnRecordDataChanged(evtArgs);
            }
        }

        /// <summary>
        /// The key worked out by the read methods is returned unchanged, whatever the file name.
        /// </summary>
        protected override string GetLastDataBlockKey(string fileName, string lastRecordPosition,
                                                      DeviceRecordDataEventArgs eventArgsa)
        {
            return lastRecordPosition;
        }

        #endregion

        #region Public
        #region Device handling

        /// <summary>
        /// Runs once per instance: it detaches every event subscriber and then disposes the base
        /// with true, whichever flag it was called with. Errors during cleanup are discarded. The
        /// Synchronized attribute makes it wait for any other synchronized call on this instance.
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
                EventHelper.RemoveAllEventHandlers(this);
                base.Dispose(true);
            }
            catch (Exception)
            { }
        }

        #endregion
        #region OnlineMassStorageRead

        /// <summary>
        /// Both SD-card worker methods check this. Derived clients must override it to true to
        /// allow online mass storage reads.
        /// </summary>
        public virtual bool IsOnlineMassStorageReadAllowed { get { return false; } }

        /// <summary>
        /// Checks the connection, initialization and an OnDeviceFileInfosReceived subscriber, then
        /// lists the SD card on a background thread and returns at once. The thread copies the
        /// caller's culture and UI culture, so messages are formatted as the caller expects. The
        /// clientId argument is not passed to the thread. A failed check is thrown to the caller,
        /// with anything other than a DeviceClientException wrapped in one.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void BeginReadOnlineMassStorageInformation(DeviceClientIds clientId, uint userEventId)
        {
            try
            {
                if (!IsConnected)
                {
                    throw new DeviceClientException(DeviceAccessCodes.NotConnectedError,
                                                    DeviceAccessCatgories.Remote,
                                                    "RecorderClientBase3.ReadDateTime Error. !IsConnected.");
                }
                if (!IsInitialized)
                {
                    throw new DeviceClientException(DeviceAccessCodes.ArgumentInvalid,
                                                    DeviceAccessCatgories.Remote,
                                                    "RecorderClientBase3.ReadDateTime Error. !IsInitialized.");
                    }
                if (!CanFireOnRecordFileInformationRead)
                {
                    throw Logger.Fatal(new ArgumentException("You must set the RecorderClientBase3.OnDeviceFileInfosReceived event listener before."));
                }
                Thread readThread =
                    new Thread(new ParameterizedThreadStart(ReadOutInternalFileInfo))
                    {
                        IsBackground = true,
                        CurrentCulture = Thread.CurrentThread.CurrentCulture,
                        CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
                    };
                // The user event id is boxed here; the worker unboxes it as a uint.
                readThread.Start(userEventId);
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("RecorderClientBase3.BeginReadOutSDCardFileInformation. DeviceClientException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                throw;
            }
            catch (DeviceCommunicationException ex)
            {
                Logger.Error("RecorderClientBase3.BeginReadOutSDCardFileInformation. DeviceCommunicationException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                throw new DeviceClientException(ex);
            }
            catch (Exception ex)
            {
                Logger.Error("RecorderClientBase3.BeginReadOutSDCardFileInformation. Exception: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError,
                                                DeviceAccessCatgories.Remote, ex.Message);
            }
        }

        /// <summary>
        /// Starts the read out of the given micro SD card files in a background thread.
        /// </summary>
        /// <param name="fileInfos"></param>
        /// <param name="clientId"></param>
        /// <param name="userEventId"></param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void BeginReadOnlineMassStorageData(
            Dictionary<string, List<RecorderFileInfo>> fileInfos, DeviceClientIds clientId, uint userEventId)
        {
            try
            {
                if (!IsConnected)
                {
                    throw new DeviceClientException(DeviceAccessCodes.NotConnectedError,
                                                    DeviceAccessCatgories.Remote,
                                                    "RecorderClientBase3.ReadDateTime Error. !IsConnected.");
                }
                if (!IsInitialized)
                {
                    throw new DeviceClientException(DeviceAccessCodes.ArgumentInvalid,
                                                    DeviceAccessCatgories.Remote,
                                                    "RecorderClientBase3.ReadDateTime Error. !IsInitialized.");
                }
                // The file data is delivered through record data events, so this entry point
                // requires record data subscribers rather than an OnDeviceFileInfosReceived
                // subscriber.
                if (!CanFireOnRecordDataChangedEvents)
                {
                    throw Logger.Fatal(new ArgumentException("You must set the RecorderClientBase3.OnDeviceFileInfosReceived event listener before."));
                }
                Thread readThread =
                    new Thread(new ParameterizedThreadStart(ReadOutInternalFileData))
                    {
                        IsBackground = true,
                        CurrentCulture = Thread.CurrentThread.CurrentCulture,
                        CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
                    };
                // The array order must match the checks at the start of ReadOutInternalFileData:
                // map, client id, then user event id.
                readThread.Start(new object[] {fileInfos, clientId, userEventId});
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("RecorderClientBase3.BeginReadOutSDCardFileData. DeviceClientException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                throw;
            }
            catch (DeviceCommunicationException ex)
            {
                Logger.Error("RecorderClientBase3.BeginReadOutSDCardFileData. DeviceCommunicationException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                throw new DeviceClientException(ex);
            }
            catch (Exception ex)
            {
                Logger.Error("RecorderClientBase3.BeginReadOutSDCardFileData. Exception: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError,
                                                DeviceAccessCatgories.Remote, ex.Message);
            }
        }

        #endregion
        #region ReadDeviceInformation

        /// <summary>
        /// Serial auto-protocol detection is turned off for these recorders.
        /// </summary>
        public override ProtocolTypes SerialAutoProtocol { get { return ProtocolTypes.Off; } }

        /// <summary>
        /// Reads the device clock with a time sync parameter. An invalid or missing answer is
        /// logged and returns TimeSyncParam.MinDateTime instead of throwing. Communication errors
        /// are wrapped in DeviceClientException.
        /// </summary>
        public override DateTime ReadDateTime()
        {
            try
            {
                if (!IsConnected)
                {
                    throw new DeviceClientException(DeviceAccessCodes.NotConnectedError, DeviceAccessCatgories.Remote,
                                                    "RecorderClientBase3.ReadDateTime Error. !IsConnected.");
                }
                if (!IsInitialized)
                {
                    throw new DeviceClientException(DeviceAccessCodes.ArgumentInvalid, DeviceAccessCatgories.Remote,
                                                    "RecorderClientBase3.ReadDateTime Error. !IsInitialized.");
                }
                TimeSyncParamValue result = new TimeSyncParam(CDICommunication).Read() as TimeSyncParamValue;
                if (result == null || !result.IsValid)
                {
                    Logger.Error("RecorderClientBase3.ReadDateTime Key. Wrong device value", DeviceAccessCodes.DeviceAccessError);
                    return TimeSyncParam.MinDateTime;
                }
                return result.Time;
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("RecorderClientBase3.ReadDateTime Key. DeviceClientException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                throw;
            }
            catch (DeviceCommunicationException ex)
            {
                Logger.Error("RecorderClientBase3.ReadDateTime Key. DeviceCommunicationException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                throw new DeviceClientException(ex);
            }
            catch (Exception ex)
            {
                Logger.Error("RecorderClientBase3.ReadDateTime Key. Exception: ", DeviceAccessCodes.DeviceAccessError, ex);
                throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError, DeviceAccessCatgories.Remote, ex.Message);
            }
        }

        #endregion
        #region WriteDeviceInformation

        /// <summary>
        /// Writes the host's current UTC time to the device. A rejected write is only logged. A
        /// device answering OptionNotSupported produces FunctionNotSupported in the Local category,
        /// and other communication errors are wrapped.
        /// </summary>
        public override void SynchronizeDateTime()
        {
            try
            {
                if (!IsConnected)
                {
                    throw new DeviceClientException(DeviceAccessCodes.NotConnectedError, DeviceAccessCatgories.Remote,
                                                    "RecorderClientBase3.SynchronizeDateTime Error. !IsConnected.");
                }
                if (!IsInitialized)
                {
                    throw new DeviceClientException(DeviceAccessCodes.ArgumentInvalid, DeviceAccessCatgories.Remote,
                                                    "RecorderClientBase3.SynchronizeDateTime Error. !IsInitialized.");
                }
                bool isOk = new TimeSyncParam(CDICommunication, DateTime.UtcNow).Write();
                if (!isOk)
                {
                    Logger.Error("RecorderClientBase3.SynchronizeDateTime error.", DeviceAccessCodes.DeviceAccessError);
                }
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("RecorderClientBase3.SynchronizeDateTime Key. DeviceClientException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                throw;
            }
            catch (DeviceCommunicationException ex)
            {
                if (ex.DeviceError == (ushort)DeviceCommunication.ErrorCodes.OptionNotSupported)
                {
                    throw new DeviceClientException(DeviceAccessCodes.FunctionNotSupported, DeviceAccessCatgories.Local);
                }
                Logger.Error("RecorderClientBase3.SynchronizeDateTime Key. DeviceCommunicationException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                throw new DeviceClientException(ex);
            }
            catch (Exception ex)
            {
                Logger.Error("RecorderClientBase3.SynchronizeDateTime Key. Exception: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError, DeviceAccessCatgories.Remote,
                                                ex.Message);
            }
        }

        #endregion

        public override IDeviceCommunication Communication
        {
            set
            {
                // lock(this) takes the same monitor that the Synchronized methods use, so the
                // communication cannot change while one of them is running.
                lock (this)
                {
                    if (!IsCommunicationSupported(value))
                    {
                        throw Logger.Fatal(new Exception("Communication Type not supported!"));
                    }
                    base.Communication = value;
                }
            }
        }

        /// <summary>
        /// Returns the cached Info when the client is already initialized. Otherwise identity, tag,
        /// serial, device name and manufacturer id come from five parameter objects. The module is
        /// checked with IsDeviceSupported and the fields are copied into a new DeviceInfoBase,
        /// which becomes Info. Communication errors are wrapped, and DeviceClientExceptions such as
        /// the not-supported error are rethrown.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IDeviceInfo Initialize()
        {
            try
            {
                if (!IsConnected)
                {
                    throw new DeviceClientException(DeviceAccessCodes.NotConnectedError, DeviceAccessCatgories.Remote,
                                                    "RecorderClientBase3.Initialize Error. !IsConnected.");
                }
                if (IsInitialized)
                {
                    return Info;
                }

                TagParam tagParam = new TagParam(CDICommunication);
                SerialParam serialParam = new SerialParam(CDICommunication);
                ENPParam enpParam = new ENPParam(CDICommunication);
                ENP_MFIDParam enpMfidParam = new ENP_MFIDParam(CDICommunication);
                DeviceIdentParameter identParam = new DeviceIdentParameter(CDICommunication);

                RecorderDeviceInfo devInfo = new RecorderDeviceInfo(identParam.Identity, tagParam.Tag, serialParam.Serial, enpParam.DeviceName);

                // Support is decided by the module id alone; no version is passed.
                if (!IsDeviceSupported(identParam.Identity.ModuleId.ToString(), null))
                {
                    string foreignDeviceDescription = GetForeignDeviceDescription(identParam.Identity.ModuleId);
                    throw new DeviceClientException(DeviceAccessCodes.DeviceNotSupported, DeviceAccessCatgories.Remote, foreignDeviceDescription);
                }
                DeviceInfoBase tmpInfo = new DeviceInfoBase();
                tmpInfo.Tag = devInfo.Tag;
                tmpInfo.ManufacturerId = enpMfidParam.ManufactoryId;
                tmpInfo.Serial = devInfo.Serial;
                tmpInfo.DeviceClient = devInfo.DeviceClient;
                tmpInfo.DeviceType = devInfo.DeviceType;
                tmpInfo.DeviceSubType = devInfo.DeviceSubType;
                tmpInfo.Name = enpParam.DeviceName;
                tmpInfo.Version = devInfo.Version;
                // Info is assigned only after the support check has passed.
                return Info = tmpInfo;
            }
            catch (DeviceCommunicationException ex)
            {
                Logger.Error("RecorderClientBase3.Initialize. DeviceCommunicationException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                throw new DeviceClientException(ex);
            }
            catch (DeviceClientException ex)
            {
                Logger.Error("RecorderClientBase3.Initialize. DeviceClientException: ",
                             DeviceAccessCodes.DeviceAccessError, ex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Error("RecorderClientBase3.Initialize. ", DeviceAccessCodes.DeviceAccessError, ex);
                throw new DeviceClientException(DeviceAccessCodes.DeviceAccessError, DeviceAccessCatgories.Remote, ex.Message);
            }
        }
        #endregion

#pragma warning disable 1591

        /// <summary>
        /// Result of SaveCurrentData1. It starts in the success state, and its flags are set only
        /// by the error branches there. GetLastDataPosition reads HasSucceeded and LastFileNumber
        /// to pick the resume key.
        /// </summary>
        protected class SavedDataInfo
        {
            public SavedDataInfo()
            {
                HasSucceeded = true;
                LastFileNumber = 0;
                AreBytesMissing = false;
                IsConnectionBroken = false;
            }

            public string DataPath { get; set; }

            public bool HasSucceeded { get; set; }

            public uint LastFileNumber { get; set; }

            public bool AreBytesMissing { get; set; }

            public bool IsConnectionBroken { get; set; }
        }
#pragma warning restore 1591
    }
}
