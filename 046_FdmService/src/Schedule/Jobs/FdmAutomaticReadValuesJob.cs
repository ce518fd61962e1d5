/*
 * Runs one scheduled automatic read-out of a device. It reads the values over the online
 * interface, then deletes them from the device, and records the outcome as log entries, an
 * audit-trail entry and executed-job history. Each asynchronous device operation is started under
 * lock(this), and the starting method then blocks in WaitForEvent. Meanwhile the
 * DeviceAccessService handlers, filtered by userId, record errors in IsReadErrorOccurred,
 * IsDeleteErrorOccurred and _readoutError, and set AbortWaiting when a step ends. A separate XML
 * backup file tracks read-out folders for re-import from mass storage, and completed imports prune
 * old temporary folders.
 */
namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using System.Xml.Serialization;
    using Common.AccessControlService;
    using Common.BusinessEntities;
    using Common.BusinessEntities.Automatic;
    using Common.DeviceAccessService;
    using Common.Interfaces.AccessControlService;
    using Common.Interfaces.BusinessEntities;
    using Common.Interfaces.BusinessEntities.Automatic;
    using Common.Interfaces.DatabaseService;
    using Common.Interfaces.DeviceAccessService;
    using Common.Interfaces.Enums;
    using Common.Interfaces.Events;
    using Database;
    using InterProcessCommunication;
    using LogEntryResources = Jalvirio.Fdm.Automatic.Resources.LogEntries;

    /// <summary>
    /// Each instance serves one fire of one read job. _readoutError and both error flags live as
    /// long as the instance, so a cause recorded in the first of the three read attempts is still
    /// the one reported after the third.
    /// </summary>
    public sealed class FdmAutomaticReadValuesJob : FdmAutomaticJobBase
    {
        /// <summary>
        /// File name of the backup list. ReadOutBackupPath combines it with the service log folder.
        /// </summary>
        private const string ReadOutFilesPath = "AutomaticReadOutBackup.xml";
        /// <summary>
        /// Limit shared by two counters. In Execute, device data is deleted once the stored repeat
        /// count reaches 3. In TryImportReadOutBackup, backup folders whose Retry is already 3 or
        /// more are no longer attempted.
        /// </summary>
        private const int MaxReadFileRetryCount = 3;
        /// <summary>
        /// TryDeleteDirsOlderThen keeps this many of the most recently written subfolders of
        /// DeviceMassStorage and only considers the older ones for deletion.
        /// </summary>
        private const int MaxTempSubDirCount = 50;
        private const int MaxSubDirAgeInDays = 30;

        /// <summary>
        /// Edit that SaveReadOutBackup applies to the stored entry list, matched by Path. None
        /// leaves the list as it is, but the file is still rewritten.
        /// </summary>
        private enum BackupAction
        {
            None = -1,
            Add = 0,
            Update = 1,
            Remove = 2
        }

        /// <summary>
        /// Cause reported for a failed run. LogReadoutError maps each value except None to exactly
        /// one log-entry method with its own message and remedy text.
        /// </summary>
        private enum ReadoutError
        {
            None = 0,
            NoConnection = 1,
            ConnectionInterrupt = 2,
            DatabaseUpdateFailed = 3,
            NoDataAvailable = 4,
            ProtocolVersionNotSupported = 5
        }

        /// <summary>
        /// One day. A subfolder beyond the newest 50 is only deleted when its last write time is at
        /// least this far in the past.
        /// </summary>
        private readonly TimeSpan MinTmpFileAlivePeriod = new TimeSpan(1,0,0,0);

        private readonly OnlineCommunicationSetting commSettings;
        private readonly FdmDbAutomaticReadJob readJobSettings;
        private readonly DeviceAccessService deviceAccess;
        private readonly IAccessControlService _accessControlService;
        /// <summary>
        /// Fresh identity for this job instance. It is passed with every device call, and the
        /// handlers compare it with UserIdentifier so that events raised for other callers are
        /// ignored.
        /// </summary>
        private readonly Guid userId = Guid.NewGuid();

        /// <summary>
        /// Filled by DeviceRecordInfoBrowsed after BeginBrowse, and passed to
        /// BeginReadFromMassStorage during backup import.
        /// </summary>
        private IList<IMassStorageEntry> massStorageEntries;

        /// <summary>
        /// Holds the first recorded cause only; see SetReadoutError.
        /// </summary>
        private ReadoutError _readoutError = ReadoutError.None;

        public FdmAutomaticReadValuesJob(FdmDbAutomaticJobBase settings, FdmDatabaseAdapter dbAdapter, DateTime startTime, DateTime fireTime, DateTime nextFireTime, DateTime? previousFireTime) 
            : base(settings, dbAdapter, startTime, fireTime, nextFireTime, previousFireTime)
        {
            // The settings must be a read job. Any other settings type makes construction fail
            // with a logged fatal exception.
            readJobSettings = settings as FdmDbAutomaticReadJob;
            if (readJobSettings == null)
            {
                throw Logger.Fatal(new Exception("FdmAutomaticReadValuesJob Invalid Arguments."));
            }

            // The communication settings are taken from the device as stored in the database. A
            // missing device, communication setting or settings value stops construction.
            var device = dbAdapter.GetDevice(readJobSettings.Device.Id);
            if (device == null || device.CommunicationSetting == null || device.CommunicationSetting.Settings == null)
            {
                throw Logger.Fatal(new Exception("FdmAutomaticReadOutJob. Device settings are not available. Maybe the database connection is closed!"));
            }

            commSettings = new OnlineCommunicationSetting(device.CommunicationSetting.Settings);

            // The access-control service is owned by this job and disposed in Release. The device
            // access service is built on it and on the same database service.
            _accessControlService = new AutomaticAccessControlService(dbAdapter.Service, false);
            deviceAccess = new DeviceAccessService(dbAdapter.Service, _accessControlService, new Common.OptionService.OptionService());

            // These five subscriptions are removed again in Release. The handlers are the only
            // place where the results of the asynchronous operations are evaluated and where the
            // wait in the starting method is ended.
            deviceAccess.DeviceInformationRead += DeviceInformationRead;
            deviceAccess.DataBlockRead += OnDataBlockRead;
            deviceAccess.DeviceDataDeleted += DeviceDataDeleted;
            deviceAccess.ImportProgress += ImportProgress;
            deviceAccess.MassStorageBrowser.DeviceRecordInfoBrowsed += DeviceRecordInfoBrowsed;

            // Failures of this job are reported with the error id for a failed read of device
            // values.
            ErrorId = InterProcessErrorMessage.ErrorIds.ReadValuesFromDeviceFailed;
        }

        /// <summary>
        /// Releases all resources.
        /// </summary>
        public override bool Release()
        {
            // Locks this instance, the same monitor used by the lock(this) blocks and by the
            // Synchronized handlers. Release therefore cannot interleave with starting a device
            // operation or with handling an event.
            lock(this)
            {
                try
                {
                    // The read, delete and import methods check IsReleased inside the same lock
                    // before they start any device call.
                    base.Release();

                    if (deviceAccess != null)
                    {
                        deviceAccess.DeviceInformationRead -= DeviceInformationRead;
                        deviceAccess.DataBlockRead -= OnDataBlockRead;
                        deviceAccess.DeviceDataDeleted -= DeviceDataDeleted;
                        deviceAccess.ImportProgress -= ImportProgress;
                        deviceAccess.MassStorageBrowser.DeviceRecordInfoBrowsed -= DeviceRecordInfoBrowsed;
                        // Cancels a read that may still be running under this job's userId. This
                        // is done after the handlers are detached, so no result of the cancelled
                        // read is evaluated.
                        deviceAccess.CancelReadFromOnlineInterface(userId);
                    }

                    if (_accessControlService != null)
                    {
                        _accessControlService.Dispose();
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, string.Format("FdmAutomaticReadOutJob.Dispose General Error. FireTime: {0}",
                        FireTime.ToFullString()));
                    // false reports a failed release. The lock is still left normally when the
                    // catch block returns.
                    return false;
                }
            }
        }

        /// <summary>
        /// Read out the device.
        /// </summary>
        public override bool Execute()
        {
            // Starts with the default key. Each path below overwrites it with the outcome before
            // the finally block stores it.
            AutomaticExecutedInfoKey infoKey = default(AutomaticExecutedInfoKey);
            // Stays 0 unless all three attempts of this run fail, or it is reset to 0 once the
            // limit is reached. It is stored by UpdateExecutedJobHistory in finally.
            int repeatCount = 0;

            try
            {
                // An inactive job counts as a success and records JobIsInactiv. The finally block
                // still writes the history entry.
                if (readJobSettings.Activ == false)
                {
                    Logger.Info(string.Format("Read Values Job Is Not Activ. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", Id,
                        FireTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")), DeviceTemplateName, commSettings.Settings));

                    infoKey = AutomaticExecutedInfoKey.JobIsInactiv;
                    return true;
                }

                base.Execute();

                // Up to three attempts are made per run, one second apart. infoKey keeps the key
                // set by the last attempt that set one.
                var result = ReadDeviceValues(ref infoKey);
                if (result == false)
                {
                    // Pauses one second before the second attempt.
                    Thread.Sleep(1000);
                    Logger.Error(string.Format("Try to read out the device a second time. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", Id,
                        FireTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")), DeviceTemplateName, commSettings.Settings));

                    result = ReadDeviceValues(ref infoKey);

                    if (result == false)
                    {
                        // Pauses one second before the third attempt.
                        Thread.Sleep(1000);
                        Logger.Error(string.Format("Try to read out the device a third time. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", Id,
                            FireTime.ToString("hh:mm:ss tt", new CultureInfo("en-US")), DeviceTemplateName, commSettings.Settings));

                        result = ReadDeviceValues(ref infoKey);

                        if (result == false)
                        {
                            // The repeat count continues the value stored for this job's previous
                            // run, or starts at 1 when no run is stored. Example: a stored
                            // RepeatCount of 1 gives 2, which is still below 3, so the device data
                            // is kept and the run fails.
                            var job = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.ReadValues);
                            if (job != null)
                            {
                                repeatCount = job.RepeatCount + 1;
                            }
                            else
                            {
                                repeatCount = 1;
                            }

                            Logger.Error(string.Format("Third read out also fails. Increase the repeat count to ({0}). "
                            + "Until the repeat count is less then ({1}) the read out pointer will not be forwarded. ", repeatCount, MaxReadFileRetryCount));
                        }
                    }
                }

                // Device data is deleted after a successful read, or once failed runs reach the
                // limit so that the read-out position moves on. Example: the stored RepeatCount is
                // 2 and this run fails three times; repeatCount becomes 3, so the delete runs and
                // the count is reset to 0.
                bool isDeleteNeeded = result || repeatCount >= MaxReadFileRetryCount;
                if (repeatCount >= MaxReadFileRetryCount)
                {
                    repeatCount = 0;
                    // NoConnection is recorded only if none of the attempts recorded a cause
                    // first.
                    SetReadoutError(ReadoutError.NoConnection);
                    Logger.Error(string.Format("Can't read the device data the last three times. Try to set the last read out position " +
                            "to solve maybe automatically the read out problem. Please check your data within the PlantView " +
                            "and start a manual read out process. Job. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", Id,
                            FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings));

                    // Overrides the key from the failed attempts, so the history shows that the
                    // limit was reached.
                    infoKey = AutomaticExecutedInfoKey.ReadoutLimitExceeded;
                }

                // Stays true when no delete is needed, so the outcome then depends on result
                // alone.
                bool deleteResult = true;
                if (isDeleteNeeded)
                {
                    // The delete may replace infoKey with StopRequest, RuntimeError or
                    // RuntimeException.
                    deleteResult = DeleteDeviceValues(ref infoKey);
                }

                // A failed read returns false even when the delete that followed the limit
                // succeeded.
                if (result == false || deleteResult == false)
                {
                    // Adds the entry for the first recorded cause. The audit trail then reuses the
                    // message of the newest log entry.
                    LogReadoutError();
                    WriteReadoutJobFailedAuditTrailEntry();
                    return false;    
                }

                // Adds a success entry only when no entry was logged before, for example by
                // LogDataConversionFailed.
                LogSuccessful();

                return true;
            }
            catch (Exception ex)
            {
                // Any exception is reported as a connection interrupt, whatever _readoutError
                // holds.
                LogConnectionInterrupt();

                WriteReadoutJobFailedAuditTrailEntry();
                
                Logger.Error(ex, string.Format("Exception error during read out job. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", Id,
                    FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings));

                // No entry is added for _readoutError here. Execution falls through to the final
                // return false after finally has run.
                infoKey = AutomaticExecutedInfoKey.RuntimeException;
            }
            finally
            {
                // Runs on every path, including the inactive case and exceptions, so each fire
                // leaves exactly one history update.
                UpdateExecutedJobHistory(repeatCount, infoKey);
            }

            return false;
        }

        public DeviceCommunicationType GetDeviceType()
        {
            // Returns None when no communication settings are held.
            if (commSettings == null)
            {
                Logger.Error("Read values unknown settings or device");
                return DeviceCommunicationType.None;
            }

            return commSettings.DeviceCommunicationType;
        }

        public override string GetLogEntryIdentity()
        {
            // Identifies the job in log entries by template name, device serial number and raw
            // communication settings.
            return string.Format("Type: Read values, Device: {0}, SerialNumber: {1}, COM Settings: {2}",
                readJobSettings.DeviceTemplateName, commSettings.DeviceSerialNumber, commSettings.Settings);
        }

        public override string ToString()
        {
            return string.Format("{0}, CommSettings: {1}, ReadJobSettings: {2}, DeviceAccess: {3}, UserId: {4}",
                base.ToString(),
                commSettings, 
                readJobSettings,
                deviceAccess,
                userId);
        }

        /// <summary>
        /// Starts deleting the data on the device and blocks until DeviceDataDeleted ends the wait.
        /// Returns false when WaitForEvent returns false, when an exception occurs, or when the
        /// handler saw a Failed result.
        /// </summary>
        private bool DeleteDeviceValues(ref AutomaticExecutedInfoKey infoKey)
        {
            try
            {
                lock (this)
                {
                    // After release nothing is started. StopRequest is recorded and true is
                    // returned, so Execute does not count this as a failure.
                    if (IsReleased)
                    {
                        Logger.Info("FdmAutomaticReadOutJob.Execute Is Released. Stop Executing DeleteData!");

                        infoKey = AutomaticExecutedInfoKey.StopRequest;
                        return true;
                    }

                    // Cleared before the call, so only the handler for this delete, or the failure
                    // paths below, can set it.
                    IsDeleteErrorOccurred = false;
                    deviceAccess.DeleteData(commSettings, userId);
                }

                // The wait runs outside the lock because DeviceDataDeleted is Synchronized on the
                // same instance and could not run while the lock is held.
                if (WaitForEvent() == false)
                {
                    IsDeleteErrorOccurred = true;
                    SetReadoutError(ReadoutError.ConnectionInterrupt);
                    Logger.Error(string.Format("Error with Read Values Job. DeleteData Error. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", Id,
                        FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings));

                    infoKey = AutomaticExecutedInfoKey.RuntimeError;
                }
            }
            catch (Exception e)
            {
                IsDeleteErrorOccurred = true;
                SetReadoutError(ReadoutError.ConnectionInterrupt);
                Logger.Error(e, string.Format("Read Values Job DeleteData Error. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}, Message: {4}", 
                    Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings, e));

                infoKey = AutomaticExecutedInfoKey.RuntimeException;
            }

            // The result is read from the flag, which the handler or one of the failure paths
            // above may have set.
            return !IsDeleteErrorOccurred;
        }

        /// <summary>
        /// Starts the online read and blocks until a handler ends the wait. The read fails when
        /// DeviceInformationRead or OnDataBlockRead sets IsReadErrorOccurred, when the wait fails,
        /// or when an exception is thrown.
        /// </summary>
        private bool ReadDeviceValues(ref AutomaticExecutedInfoKey infoKey)
        {
            try
            {
                lock (this)
                {
                    // A released job records StopRequest and reports success. Execute then calls
                    // DeleteDeviceValues, which also sees IsReleased and returns true.
                    if (IsReleased)
                    {
                        Logger.Info(string.Format("Read Values Job Is Released. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", Id,
                            FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings));

                        infoKey = AutomaticExecutedInfoKey.StopRequest;
                        return true;
                    }

                    // Reset per attempt, so an error from an earlier attempt does not fail this
                    // one. _readoutError, however, keeps the cause from the first failure.
                    IsReadErrorOccurred = false;
                    deviceAccess.BeginReadFromOnlineInterface(commSettings, userId);
                }

                // Waiting outside the lock lets the Synchronized handlers, which lock this
                // instance, run in the meantime.
                if (WaitForEvent() == false)
                {
                    IsReadErrorOccurred = true;
                    SetReadoutError(ReadoutError.ConnectionInterrupt);
                    Logger.Error(string.Format("Error with Read Values Job. BeginReadFromOnlineInterface Error. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", Id,
                        FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings));

                    infoKey = AutomaticExecutedInfoKey.RuntimeError;
                }
            }
            catch (Exception e)
            {
                IsReadErrorOccurred = true;
                SetReadoutError(ReadoutError.ConnectionInterrupt);
                Logger.Error(e, string.Format("Read Values Job BeginReadFromOnlineInterface Error. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}, Message: {4}", 
                    Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings, e));

                infoKey = AutomaticExecutedInfoKey.RuntimeException;
            }

            return !IsReadErrorOccurred;
        }

        /// <summary>
        /// Re-imports the read-out folders recorded in the backup file for this job, one folder at
        /// a time: it browses the folder, waits for the records, reads them from mass storage, and
        /// waits for the import to complete.
        /// </summary>
        private void TryImportReadOutBackup()
        {
            try
            {
                List<FdmReadOutBackup> readOutJob = LoadReadOutBackup();
                if (readOutJob == null || readOutJob.Count <= 0)
                {
                    return;
                }

                // Cleared so that a read error or browse result left from an earlier step cannot
                // decide this import.
                IsReadErrorOccurred = false;
                massStorageEntries = null;

                foreach (FdmReadOutBackup rol in readOutJob)
                {
                    // A folder that is gone or holds no files has nothing to import, so its entry
                    // is dropped from the file.
                    if (Directory.Exists(rol.Path) == false || Directory.GetFiles(rol.Path).Length <= 0)
                    {
                        SaveReadOutBackup(rol, BackupAction.Remove);
                        continue;
                    }

                    // Entries at the retry limit stay in the file but are no longer attempted.
                    if (rol.Retry >= MaxReadFileRetryCount)
                    {
                        continue;
                    }
                    SetInfoString(rol.Path, rol.Retry);
                    
                    // The attempt is counted and saved before the import starts, so an import that
                    // never returns still uses up one of the three attempts.
                    rol.Retry += 1;
                    SaveReadOutBackup(rol, BackupAction.Update);

                    lock (this)
                    {
                        if (IsReleased)
                        {
                            Logger.Info(string.Format("FdmAutomaticReadOutJob.TryImportReadOutBackup Is Released. Stop Executing BeginBrowse! FireTime: {0}",
                                FireTime.ToFullString()));

                            return;
                        }

                        // DeviceRecordInfoBrowsed stores the found records in massStorageEntries
                        // and ends the wait.
                        deviceAccess.MassStorageBrowser.BeginBrowse(rol.Path);
                    }

                    // A failed wait stops the whole import. The remaining entries are left for a
                    // later call.
                    if (WaitForEvent() == false)
                    {
                        Logger.Error(string.Format("Error with Restore Read Values Job. BeginBrowse Error. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}, LogPath: {4}", Id,
                            FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings, rol.Path));

                        return;
                    }

                    lock (this)
                    {
                        if (IsReleased)
                        {
                            Logger.Info(string.Format("FdmAutomaticReadOutJob.TryImportReadOutBackup Is Released. Stop Executing BeginReadFromMassStorage! FireTime: {0}",
                                FireTime.ToFullString()));

                            return;
                        }

                        // Reads all available data of the browsed records. Progress and results
                        // arrive through ImportProgress and OnDataBlockRead.
                        deviceAccess.BeginReadFromMassStorage(massStorageEntries, Period.AllDataAvailable, userId);
                    }

                    if (WaitForEvent() == false)
                    {
                        Logger.Error(string.Format("Error with Restore Read Values Job. BeginReadFromOnlineInterface Error. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", Id,
                            FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings));

                        return;
                    }

                    // Only a folder imported without a read error is removed from the backup.
                    // Otherwise it stays, with its increased retry count.
                    if (IsReadErrorOccurred == false)
                    {
                        SaveReadOutBackup(rol, BackupAction.Remove);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, string.Format("Read Values Job Restore Error. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}, Message: {4}",
                    Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings, e));
            }
        }

        /// <summary>
        /// Writes a framed warning to the info log. A negative retryCount, as passed for damaged
        /// files, leaves out the retry line. Example: retryCount 1 logs that the files are tried at
        /// most 3 times and that the current attempt is 1.
        /// </summary>
        private void SetInfoString(string path, int retryCount)
        {
            var tmp = "\n!! ----------------- Warning Start ----------------- !!\n";
            tmp += "There are device values which aren't imported in the database!\n";
            if (retryCount >= 0)
            {
                tmp += string.Format("The automatic tries to import these files maximal {0} times. " +
                                     "The current retry attempt is {1}.\n", MaxReadFileRetryCount, retryCount);
            }

            tmp += string.Format("You can find these files at {0}.\n", path);
            tmp += "!! ----------------- Warning Stop ----------------- !!\n";
            Logger.Info(tmp);
        }

        /// <summary>
        /// Reads the whole backup file, edits the list and writes it back. A missing or unreadable
        /// file starts from an empty list.
        /// </summary>
        private void SaveReadOutBackup(FdmReadOutBackup readOutJobBackup, BackupAction action)
        {
            if (readOutJobBackup == null)
            {
                return;
            }

            FdmAutomaticReadOutBackup raoBackup = Deserialize() ?? new FdmAutomaticReadOutBackup();

            switch (action)
            {
                case BackupAction.Add:
                    // Add ignores an entry whose Path is already listed, so the stored entry stays
                    // unchanged.
                    if (raoBackup.Jobs.Exists(j => j.Path.Equals(readOutJobBackup.Path)) == false)
                    {
                        raoBackup.Jobs.Add(readOutJobBackup);
                    }

                    break;
                case BackupAction.Update:
                    // Update removes every entry with the same Path and appends the given one,
                    // which moves it to the end of the list.
                    raoBackup.Jobs.RemoveAll(j => j.Path.Equals(readOutJobBackup.Path));
                    raoBackup.Jobs.Add(readOutJobBackup);
                    break;

                case BackupAction.Remove:
                    raoBackup.Jobs.RemoveAll(j => j.Path.Equals(readOutJobBackup.Path));
                    break;
                case BackupAction.None:
                    break;
            }

            // The file is rewritten even for None or when nothing changed.
            Serialize(raoBackup);
        }

        /// <summary>
        /// Builds a backup entry for the folder of the first file only; the other files do not
        /// affect the entry. Example: a first file C:\x\rec.bin gives the Path C:\x\ with a
        /// trailing backslash.
        /// </summary>
        private void SaveReadOutBackup(StringCollection readOutFiles, long jobId, DateTime jobFireTime, BackupAction action)
        {
            if (readOutFiles == null || readOutFiles.Count <= 0)
            {
                return;
            }

            var backup = new FdmReadOutBackup
                         {
                             Path = Path.GetDirectoryName(readOutFiles[0]) + "\\",
                             FireTime = jobFireTime.ToString("yyyy.MM.dd hh:mm:ss.ms"),
                             Id = jobId
                         };

            SaveReadOutBackup(backup, action);
        }

        /// <summary>
        /// Returns this job's entries, matched by Id, in reverse file order, so the most recently
        /// added or updated entries come first. An absent or empty file yields an empty list, never
        /// null.
        /// </summary>
        private List<FdmReadOutBackup> LoadReadOutBackup()
        {
            FdmAutomaticReadOutBackup raoBackup = Deserialize();
            if (raoBackup == null || raoBackup.Jobs.Count <= 0)
            {
                return new List<FdmReadOutBackup>();
            }

            var readOutJobs = new List<FdmReadOutBackup>();
            for (int i = raoBackup.Jobs.Count - 1; i >= 0; --i)
            {
                if (raoBackup.Jobs[i].Id == Id)
                {
                    readOutJobs.Add(raoBackup.Jobs[i]);
                }
            }

            return readOutJobs;
        }

        /// <summary>
        /// The existing file is deleted and the list written anew. Errors are logged and not
        /// rethrown, so callers continue either way.
        /// </summary>
        private void Serialize(FdmAutomaticReadOutBackup backup)
        {
            try
            {
                if (File.Exists(ReadOutBackupPath))
                {
                    File.Delete(ReadOutBackupPath);
                }

                var reader = new XmlSerializer(typeof(FdmAutomaticReadOutBackup));
                using (XmlWriter readOutFile = XmlWriter.Create(ReadOutBackupPath))
                {
                    if (readOutFile == null)
                    {
                        Logger.Error("FdmAutomaticReadValuesJob.Serialize can't serialize the model!");
                        return;
                    }

                    reader.Serialize(readOutFile, backup);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "FdmAutomaticReadValuesJob.Serialize can't serialize the model!");
            }
        }

        /// <summary>
        /// Returns null when the file does not exist, cannot be parsed, or holds another root type.
        /// Callers treat null as having no backup.
        /// </summary>
        private FdmAutomaticReadOutBackup Deserialize()
        {
            try
            {
                // The path is read once, so the existence check and the open use the same value.
                string path = ReadOutBackupPath;
                if (File.Exists(path) == false)
                {
                    return null;
                }

                var reader = new XmlSerializer(typeof(FdmAutomaticReadOutBackup));
                using (var file = new FileStream(path, FileMode.Open))
                {
                    var backup = reader.Deserialize(file) as FdmAutomaticReadOutBackup;
                    if (backup == null)
                    {
                        Logger.Error("FdmAutomaticReadValuesJob.Deserialize Can't deserialize the file.");
                        return null;
                    }

                    return backup;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "FdmAutomaticReadValuesJob.Deserialize can't deserialize the model!");
                return null;
            }
        }

        private string ReadOutBackupPath
        {
            get
            {
                // The backup file lives in the service's log folder, next to the DeviceMassStorage
                // folder that TryDeleteDirsOlderThen prunes.
                return Path.Combine(FdmAutomaticServiceController.Instance.LogPath, ReadOutFilesPath);
            }
        }

        /// <summary>
        /// Set by the read handlers and by the failure paths of the read and import methods, and
        /// read after the wait to get the step's outcome.
        /// </summary>
        private bool IsReadErrorOccurred { get; set; }

        /// <summary>
        /// Set by DeviceDataDeleted and by the failure paths of DeleteDeviceValues.
        /// </summary>
        private bool IsDeleteErrorOccurred { get; set; }

        /// <summary>
        /// Keeps only the first cause; later calls are ignored. Example: NoDataAvailable followed
        /// by ConnectionInterrupt leaves NoDataAvailable, so LogReadoutError writes the no-data
        /// entry.
        /// </summary>
        private void SetReadoutError(ReadoutError error)
        {
            if (_readoutError != ReadoutError.None)
            {
                return;
            }

            _readoutError = error;
        }

        /// <summary>
        /// None and any unlisted value add no entry. After BadQuality alone, for example, only the
        /// per-file conversion entries exist.
        /// </summary>
        private void LogReadoutError()
        {
            switch (_readoutError)
            {
                case ReadoutError.NoConnection:
                    LogNoConnection();
                    return;
                case ReadoutError.ConnectionInterrupt:
                    LogConnectionInterrupt();
                    return;
                case ReadoutError.DatabaseUpdateFailed:
                    LogDatabaseUpdateFailed();
                    return;
                case ReadoutError.NoDataAvailable:
                    LogNoDataAvailable();
                    return;
                case ReadoutError.ProtocolVersionNotSupported:
                    LogProtocolVersionNotSupported();
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Skipped when any entry already exists, so a run that logged a problem never also reports
        /// success.
        /// </summary>
        private void LogSuccessful()
        {
            if (LogEntries.Count > 0)
            {
                return;
            }

            // A missing device gives an empty name, and missing settings give a dash in the
            // message.
            string deviceName = readJobSettings.Device != null ? readJobSettings.Device.DeviceTag : string.Empty;
            string communicationSettings = (commSettings != null) ? commSettings.EnglishHumanReadableSettings : "-";

            string logMessage = string.Format(CultureInfo.InvariantCulture, LogEntryResources.ReadValuesJobSuccessful, deviceName, communicationSettings);
            var logEntry = new LogEntry(logMessage, LogEntryType.Successful, Id, FireTime, null);
            LogEntries.Add(logEntry);
        }
        
        /// <summary>
        /// Like the other device-related Log methods, this one fills a resource template with the
        /// device tag and readable settings, and adds an error entry carrying its matching remedy
        /// text.
        /// </summary>
        private void LogNoConnection()
        {
            string deviceName = readJobSettings.Device != null ? readJobSettings.Device.DeviceTag : string.Empty;
            string communicationSettings = commSettings != null ? commSettings.EnglishHumanReadableSettings : "-";

            string logMessage = string.Format(CultureInfo.InvariantCulture,
                                              LogEntryResources.ReadValuesJobNoConnection,
                                              deviceName,
                                              communicationSettings);

            var logEntry = new LogEntry(logMessage, 
                                        LogEntryType.Error, 
                                        Id, 
                                        FireTime,
                                        LogEntryResources.ReadValuesJobNoConnectionRemedy);

            LogEntries.Add(logEntry);
        }

        private void LogProtocolVersionNotSupported()
        {
            string deviceName = readJobSettings.Device != null ? readJobSettings.Device.DeviceTag : string.Empty;
            string communicationSettings = commSettings != null ? commSettings.EnglishHumanReadableSettings : "-";

            string logMessage = string.Format(CultureInfo.InvariantCulture,
                                              LogEntryResources.ReadValuesJobProtocolVersionNotSupported,
                                              deviceName,
                                              communicationSettings);

            var logEntry = new LogEntry(logMessage,
                                        LogEntryType.Error,
                                        Id,
                                        FireTime,
                                        LogEntryResources.ReadValuesJobProtocolVersionNotSupportedRemedy);

            LogEntries.Add(logEntry);
        }

        private void LogConnectionInterrupt()
        {
            string deviceName = readJobSettings.Device != null ? readJobSettings.Device.DeviceTag : string.Empty;
            string communicationSettings = (commSettings != null) ? commSettings.EnglishHumanReadableSettings : "-";

            string logMessage = string.Format(CultureInfo.InvariantCulture,
                                              LogEntryResources.ReadValuesJobConnectionInterrupt,
                                              deviceName,
                                              communicationSettings);

            var logEntry = new LogEntry(logMessage,
                                        LogEntryType.Error,
                                        Id,
                                        FireTime,
                                        LogEntryResources.ReadValuesJobConnectionInterruptRemedy);

            LogEntries.Add(logEntry);
        }

        /// <summary>
        /// Called once per damaged file, so several damaged files add several entries. The file
        /// name is the third template argument.
        /// </summary>
        private void LogDataConversionFailed(string fileName)
        {
            string deviceName = readJobSettings.Device != null ? readJobSettings.Device.DeviceTag : string.Empty;
            string communicationSettings = commSettings != null ? commSettings.EnglishHumanReadableSettings : "-";

            string logMessage = string.Format(CultureInfo.InvariantCulture,
                                              LogEntryResources.ReadValuesJobDataConversionFailed,
                                              deviceName,
                                              communicationSettings,
                                              fileName);

            var logEntry = new LogEntry(logMessage,
                                        LogEntryType.Error,
                                        Id,
                                        FireTime,
                                        LogEntryResources.ReadValuesJobDataConversionFailedRemedy);

            LogEntries.Add(logEntry);
        }

        /// <summary>
        /// This entry names the database rather than the device. Both values stay a dash when no
        /// service or current connection setting is present.
        /// </summary>
        private void LogDatabaseUpdateFailed()
        {
            string databaseType = "-";
            string databaseConnection = "-";

            if (DbAdapter.Service != null && DbAdapter.Service.CurrentConnectionSetting != null)
            {
                IDatabaseConnectionSetting currentConnection = DbAdapter.Service.CurrentConnectionSetting;
                // The "G" format writes the enum member name of the adapter type.
                databaseType = currentConnection.AdapterType.ToString("G");
                databaseConnection = currentConnection.ShortInfo;
            }

            string logMessage = string.Format(CultureInfo.InvariantCulture,
                                              LogEntryResources.ReadValuesJobDatabaseUpdateFailed,
                                              databaseType,
                                              databaseConnection);

            var logEntry = new LogEntry(logMessage,
                                        LogEntryType.Error,
                                        Id,
                                        FireTime,
                                        LogEntryResources.ReadValuesJobDatabaseUpdateFailedRemedy);

            LogEntries.Add(logEntry);
        }

        private void LogNoDataAvailable()
        {
            string deviceName = readJobSettings.Device != null ? readJobSettings.Device.DeviceTag : string.Empty;
            string communicationSettings = commSettings != null ? commSettings.EnglishHumanReadableSettings : "-";

            string logMessage = string.Format(CultureInfo.InvariantCulture,
                                              LogEntryResources.ReadValuesJobNoDataAvailable,
                                              deviceName,
                                              communicationSettings);

            var logEntry = new LogEntry(logMessage,
                                        LogEntryType.Error,
                                        Id,
                                        FireTime,
                                        LogEntryResources.ReadValuesJobNoDataAvailableRemedy);

            LogEntries.Add(logEntry);
        }

        /// <summary>
        /// Uses the message of the newest log entry as the detail, or a dash when no entry exists.
        /// </summary>
        private void WriteReadoutJobFailedAuditTrailEntry()
        {
            string logMessage = "-";
            if (LogEntries.Count > 0)
            {
                logMessage = LogEntries[LogEntries.Count - 1].Message;
            }

            DbAdapter.WriteAuditTrailEntry(AuditTrailEvents.AutomaticReadoutJobFails, logMessage);
        }

        /// <summary>
        /// Not filtered by userId. It stores the browse result, and the wait always ends, even if
        /// reading the records throws.
        /// </summary>
        private void DeviceRecordInfoBrowsed(object sender, DeviceRecordInfoEventArgs e)
        {
            try
            {
                massStorageEntries = e.DeviceRecords;
            }
            finally
            {
                AbortWaiting = true;
            }
        }

        /// <summary>
        /// Only progress events of this job's own operations call ResetWaitTime; events for other
        /// user identifiers are ignored.
        /// </summary>
        private void ImportProgress(object sender, DeviceDataReadProgressEventArgs e)
        {
            if (userId.Equals(e.UserIdentifier) == false)
            {
                return;
            }

            ResetWaitTime();
        }

        /// <summary>
        /// Synchronized on an instance method locks this instance, so this handler is serialized
        /// with the lock(this) sections and with the other Synchronized handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void DeviceInformationRead(object sender, DeviceInformationEventArgs e)
        {
            if (userId.Equals(e.UserIdentifier) == false)
            {
                return;
            }

            // Ok lets the read go on and leaves the end of the wait to OnDataBlockRead. Every
            // other status records a cause, marks a read error and ends the wait.
            switch (e.Status)
            {
                // Invalid settings and a device that was not found are reported as no connection;
                // cancellation, errors and unknown statuses are reported as connection interrupt.
                case ReadDeviceInfoStatus.InvalidConnectionSettings:
                    SetReadoutError(ReadoutError.NoConnection);
                    Logger.Error(string.Format("Error with Read Values Job. DeviceInformationRead Error. InvalidConnectionSettings. Some values have bad quality. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", 
                        Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings));

                    IsReadErrorOccurred = AbortWaiting = true;
                    break;
                case ReadDeviceInfoStatus.NoDeviceFound:
                    SetReadoutError(ReadoutError.NoConnection);
                    Logger.Error(string.Format("Error with Read Values Job. DeviceInformationRead Error. NoDeviceFound. Some values have bad quality. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", 
                        Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings));

                    IsReadErrorOccurred = AbortWaiting = true;
                    break;
                case ReadDeviceInfoStatus.Canceled:
                    SetReadoutError(ReadoutError.ConnectionInterrupt);
                    Logger.Error(string.Format("Error with Read Values Job. DeviceInformationRead Error. Canceled. Some values have bad quality. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", 
                        Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings));

                    IsReadErrorOccurred = AbortWaiting = true;
                    break;
                case ReadDeviceInfoStatus.Error:
                    IsReadErrorOccurred = true;
                    SetReadoutError(ReadoutError.ConnectionInterrupt);
                    Logger.Error(string.Format("Error with Read Values Job. DeviceInformationRead Error. Error. Some values have bad quality. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", 
                        Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings));

                    IsReadErrorOccurred = AbortWaiting = true;
                    break;
                case ReadDeviceInfoStatus.Ok:
                    break;
                default:
                    SetReadoutError(ReadoutError.ConnectionInterrupt);
                    Logger.Error(string.Format("Error with Read Values Job. DeviceInformationRead Error. Unknown Error. Some values have bad quality. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", 
                        Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings));

                    AbortWaiting = IsReadErrorOccurred = true;
                    break;
            }
        }

        /// <summary>
        /// Serialized with the lock(this) sections. A Failed result marks the delete as failed, and
        /// the wait always ends here, even if an exception is thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void DeviceDataDeleted(object sender, DeviceDataDeletedEventArgs e)
        {
            if (userId.Equals(e.UserIdentifier) == false)
            {
                return;
            }

            try
            {
                // Any result other than Failed counts as success and clears the flag.
                IsDeleteErrorOccurred = e.Result == DeviceDataDeletedErrorCode.Failed;
                if (IsDeleteErrorOccurred == true)
                {
                    SetReadoutError(ReadoutError.ConnectionInterrupt);
                    Logger.Error(string.Format("Error with Read Values Job. DeviceDataDeleted Error. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}", 
                        Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, string.Format("Error with Read Values Job. DeviceDataDeleted Error. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}, Message: {4}", 
                    Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings, ex));
            }
            finally
            {
                AbortWaiting = true;
            }
        }

        /// <summary>
        /// Evaluates each data block of this job's read and decides the outcome from RecordState.
        /// The wait only ends when a block reports ImportCompleted.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnDataBlockRead(object sender, DeviceDataReadStateEventArgs e)
        {
            if (userId.Equals(e.UserIdentifier) == false)
            {
                return;
            }

            try
            {
                // The history is updated for every block, even after an earlier error has stopped
                // further evaluation.
                DeviceDataManager.UpdateDeviceDataHistory(e, FireTime);
                // After the first error, later blocks are not evaluated, but the finally block
                // still ends the wait on completion.
                if (IsReadErrorOccurred == true)
                {
                    return;
                }

                switch (e.RecordState)
                {
                    case RecordStateType.Ok:
                        // Intermediate Ok blocks need no action.
                        if (e.ImportCompleted == false)
                        {
                            return;
                        }

                        var fileNames = new StringBuilder("Ok: Import completed delete temp files: ");
                        e.EmptyMassStorageFiles.ToList().ForEach(f => fileNames.Append(f).Append(Environment.NewLine));
                        Logger.Info(fileNames.ToString());

                        // On a completed import, the folders holding the emptied mass-storage
                        // files are deleted.
                        DeleteReadOutDirectories(e.EmptyMassStorageFiles);

                        return;
                    // No data is not a read error. IsReadErrorOccurred stays unchanged, so the
                    // read can count as successful, but the cause is recorded for the case that
                    // the run fails anyway.
                    case RecordStateType.NoDataAvailable:
                        if (e.ImportCompleted == true)
                        {
                            var noDataFileNames = new StringBuilder("NoDataAvailable: Import completed delete temp files: ");
                            e.EmptyMassStorageFiles.ToList().ForEach(f => noDataFileNames.Append(f).Append(Environment.NewLine));
                            Logger.Info(noDataFileNames.ToString());

                            DeleteReadOutDirectories(e.EmptyMassStorageFiles);
                        }

                        SetReadoutError(ReadoutError.NoDataAvailable);
                        Logger.Error(string.Format("Read values job - no data available. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}, Files: {4} ", 
                            Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings, e.DamagedMassStorageFiles.ToStr()));
                        // Returns before the error messages and damaged-file warnings below are
                        // written.
                        return;
                    case RecordStateType.Canceled:
                        IsReadErrorOccurred = true;
                        SetReadoutError(ReadoutError.ConnectionInterrupt);
                        Logger.Error(string.Format("Read values job was canceled. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}, Files: {4} ", 
                            Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings, e.DamagedMassStorageFiles.ToStr()));
                        return;
                    // Bad quality adds one log entry per damaged file and records no cause, so
                    // LogReadoutError adds nothing more unless another cause was recorded earlier.
                    case RecordStateType.BadQuality:
                        IsReadErrorOccurred = true;
                        e.DamagedMassStorageFiles.ToList().ForEach(LogDataConversionFailed);
                        Logger.Error(string.Format("Error with read values job. Some values have bad quality. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}, Files: {4} ", 
                            Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings, e.DamagedMassStorageFiles.ToStr()));
                        break;
                    case RecordStateType.DatabaseError:
                        IsReadErrorOccurred = true;
                        SetReadoutError(ReadoutError.DatabaseUpdateFailed);
                        Logger.Error(string.Format("Error with read values job. Database error. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}, Files: {4} ", 
                            Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings, e.DamagedMassStorageFiles.ToStr()));
                        break;
                    case RecordStateType.GeneralCommunicationError:
                        IsReadErrorOccurred = true;
                        SetReadoutError(ReadoutError.NoConnection);
                        Logger.Error(string.Format("Error with read values job. General error. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}, Files: {4} ", 
                            Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings, e.DamagedMassStorageFiles.ToStr()));
                        break;
                    case RecordStateType.ProtocolVersionNotSupported:
                        IsReadErrorOccurred = true;
                        SetReadoutError(ReadoutError.ProtocolVersionNotSupported);
                        Logger.Error(string.Format("Error with read values job. Protocol version not supported. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}, Files: {4} ", 
                            Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings, e.DamagedMassStorageFiles.ToStr()));
                        break;
                    default:
                        IsReadErrorOccurred = true;
                        SetReadoutError(ReadoutError.NoConnection);
                        Logger.Error(string.Format("Error with read values job. Unknown error. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}, Files: {4} ", 
                            Id, FireTime.ToFullString(), DeviceTemplateName,  commSettings.Settings, e.DamagedMassStorageFiles.ToStr()));
                        break;
                }
                // Reached only by the error cases that break. It logs the device's error messages
                // and a warning for each damaged file.
                foreach (string message in e.Errors)
                {
                    Logger.Error(string.Format("Error message with read values job. Message: {0}", message));
                }

                foreach (string dmf in e.DamagedMassStorageFiles)
                {
                    SetInfoString(dmf, -1);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, string.Format("Exception error with Read Values Job. Id: {0}, FireTime: {1}, Device: {2}, Communication: {3}, Message: {4}", 
                    Id, FireTime.ToFullString(), DeviceTemplateName, commSettings.Settings, ex));
            }
            finally
            {
                // Also runs after an early return or an exception. Completion ends the wait and
                // prunes old temporary folders.
                if (e.ImportCompleted == true)
                {
                    AbortWaiting = true;

                    TryDeleteDirsOlderThen();
                }
            }
        }

        /// <summary>
        /// Deletes, recursively, the whole folder containing each file. A folder shared by several
        /// files is deleted once and then skipped by the Exists check. A failure on one folder does
        /// not stop the rest.
        /// </summary>
        private void DeleteReadOutDirectories(ICollection files)
        {            
            if (files == null || files.Count <= 0)
            {
                return;
            }

            foreach (string file in files)
            {
                try
                {
                    string dirName = Path.GetDirectoryName(file);
                    if (string.IsNullOrEmpty(dirName))
                    {
                        continue;
                    }

                    if (Directory.Exists(dirName))
                    {
                        Directory.Delete(dirName, true);    
                    }
                }
                catch (Exception)
                {
                }
            }
            
        }

        /// <summary>
        /// Prunes the DeviceMassStorage folder under the log path. It keeps the 50 subfolders with
        /// the newest last write time and deletes the older ones that were last written at least a
        /// day ago.
        /// </summary>
        private void TryDeleteDirsOlderThen()
        {
            string mediaPath = FdmAutomaticServiceController.Instance.LogPath + "\\DeviceMassStorage";
            if (!Directory.Exists(mediaPath))
            {
                return;
            }

            try
            {
                var tmpDir = new DirectoryInfo(mediaPath);
                DirectoryInfo[] subDirs = tmpDir.GetDirectories();
                // With fewer than 50 subfolders there is nothing to prune.
                if (subDirs.Length < MaxTempSubDirCount)
                {
                    return;
                }

                // The folders are listed again for sorting, so the count checked below can differ
                // from the first listing.
                var subDirsSorted = new List<DirectoryInfo>(tmpDir.GetDirectories());
                // Sorts the newest first, so the indices from 50 on hold the oldest folders.
                subDirsSorted.Sort((d1, d2) =>
                {
                    if (d1.LastWriteTime > d2.LastWriteTime)
                    {
                        return -1;
                    }
                    else if (d1.LastWriteTime.CompareTo(d2.LastWriteTime) == 0)
                    {
                        return 0;
                    }
                    return 1;
                }
                );

                // Exactly 50 subfolders also stop here.
                if (subDirsSorted.Count <= MaxTempSubDirCount)
                {
                    return;
                }

                // Example: with 60 subfolders, indices 50 to 59 are the 10 oldest, and each is
                // deleted only if it was last written a day or more ago.
                for (int i = MaxTempSubDirCount; i < subDirsSorted.Count; ++i)
                {
                    if ((DateTime.Now - subDirsSorted[i].LastWriteTime) < MinTmpFileAlivePeriod)
                    {
                        continue;
                    }
                    Logger.Info("Try to delete subdir: " + subDirsSorted[i].FullName);
                    subDirsSorted[i].Delete(true);
                }
            }
            catch (OutOfMemoryException msse)
            {
                // If listing or sorting runs out of memory, the whole DeviceMassStorage folder is
                // deleted instead. Any error during that deletion is ignored.
                try
                {
                    Logger.Error(msse, string.Format("There are too many subdirs within the temp read out path: {0}. All sub dirs will be deleted! ", mediaPath));
                    var tmpDir = new DirectoryInfo(mediaPath);
                    tmpDir.Delete(true);
                }
                catch(Exception)
                {}
            }
            catch (Exception)
            {
            }
        }
    }
}
