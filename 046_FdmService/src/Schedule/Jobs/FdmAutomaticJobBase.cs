using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Common.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using Jalvirio.Fdm.Automatic.Resources;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.OptionService;
using System.Threading;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Automatic.WindowsService.Shared;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using LogEntry = Jalvirio.Fdm.Automatic.WindowsService.LogEntry;
using System.Text;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs
{
    /// <summary>
    /// Basisklasse für die FDM Automaitc Jobs
    /// </summary>
    public abstract class FdmAutomaticJobBase
    {
        #region Members

        /// <summary>
        /// Logger Object
        /// </summary>
        private EventLogger logger = EventLogger.GetLogger(Settings.Default.Logger);

        /// <summary>
        /// Die Log-Einträge
        /// </summary>
        private IList<LogEntry> _logEntries = new List<LogEntry>();

        /// <summary>
        /// Der Manager für Deschreibung der Device History
        /// </summary>
        private DeviceDataHistoryManager deviceDataHistoryManager;

        #endregion

        #region Constructor
		
		
		protected FdmAutomaticTriggerHelper triggerHelper;

        /// <summary>
        /// Gibt die Identität für die Log-Einträge zurück
        /// </summary>
        public abstract string GetLogEntryIdentity();

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="dbSettings">Einstellungen aus der Datenbank</param>
        /// <param name="dbAdapter">Datenbankadapter</param>
        /// <param name="startTime">Die StartZeit des Jobs</param>
        /// <param name="fireTime">Aktuelle Ausfürungszeit</param>
        /// <param name="nextFireTime">Die kommende Ausführungszeit</param>
        /// <param name="previousFireTime">Vorherige Ausführungszeit</param>
        protected FdmAutomaticJobBase(FdmDbAutomaticJobBase dbSettings, FdmDatabaseAdapter dbAdapter,
            DateTime startTime, DateTime fireTime, DateTime nextFireTime, DateTime? previousFireTime)
        {
            if (dbSettings == null || dbAdapter == null)
                throw logger.Fatal(new ArgumentException("FdmAutomaticJobBase arguments == null"));

            // Helper
            triggerHelper = new FdmAutomaticTriggerHelper(dbSettings, dbAdapter);
            deviceDataHistoryManager = new DeviceDataHistoryManager(dbAdapter.Service);

            // Err
            ErrorId = InterProcessErrorMessage.ErrorIds.None;

            DbSettings = dbSettings;
            DbAdapter = dbAdapter;
            IsActiv = dbSettings.Activ;
            Typ = dbSettings.Typ;
            DeviceTemplateName = dbSettings.DeviceTemplateName;
            DeviceTemplateId = dbSettings.DeviceTemplateId;

            // Infos
            WaitTime = MaxWaitTime = new TimeSpan(0, 0, 20, 0);
            FireTime = new DateTime(fireTime.Year, fireTime.Month, fireTime.Day, fireTime.Hour, fireTime.Minute, fireTime.Second);
            StartTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, startTime.Hour, startTime.Minute, startTime.Second);
            NextFireTime = new DateTime(nextFireTime.Year, nextFireTime.Month, nextFireTime.Day, nextFireTime.Hour, nextFireTime.Minute, nextFireTime.Second);
            if (previousFireTime != null)
            {
                var localTime = previousFireTime.Value.ToLocalTime();
                PreviousFireTime = new DateTime(localTime.Year, localTime.Month, localTime.Day, localTime.Hour, localTime.Minute, localTime.Second);
            }

            MasterJobId = dbSettings.MasterJobId;
            MasterJobTyp = dbSettings.MasterJobType;
        }
        #endregion

        /// <summary>
        /// Der Manager für Deschreibung der Device History
        /// </summary>
        protected DeviceDataHistoryManager DeviceDataManager { get { return deviceDataHistoryManager; } }

        /// <summary>
        /// Event Logger
        /// </summary>
        protected EventLogger Logger { get { return logger; } }

        /// <summary>
        /// Datenbankadapter
        /// </summary>
        protected FdmDatabaseAdapter DbAdapter { get; private set; }

        /// <summary>
        /// Einstellungen des Jobs aus der Datenbank
        /// </summary>
        protected FdmDbAutomaticJobBase DbSettings { get; set; }

        /// <summary>
        /// Auf ein Ereignis warten
        /// </summary>
        /// <returns>True wenn auf das Ereignis gewartet wurde, sonst false</returns>
        protected virtual bool WaitForEvent()
        {
            try
            {
                while (!AbortWaiting)
                {
                    Thread.Sleep(1000);

                    lock (DbAdapter)
                    {
                        WaitTime = WaitTime.Subtract(new TimeSpan(0, 0, 1));

                        if (WaitTime.CompareTo(TimeSpan.Zero) <= 0)
                        {
                            Logger.Info("FdmAutomaticJobBase.WaitForEvent runs out of time. The job could not executed with the WaitTime: 15 minutes.");
                            return false;
                        }
                        if (WaitTime.Seconds == 0)
                            Logger.Info("FdmAutomaticJobBase.WaitForEvent. Left WaitTime: " + WaitTime);
                    }
                }
                return true;
            }
            finally
            {
                ResetWaitTime();
                AbortWaiting = false;
            }
        }

        /// <summary>
        /// Reset the WaitTime
        /// </summary>
        protected void ResetWaitTime()
        {
            lock (DbAdapter)
            {
                WaitTime = MaxWaitTime;
            }
        }

        /// <summary>
        /// Maxmimale Wartezeit (es wird nur auf MessageSent gewartet)
        /// </summary>
        protected TimeSpan MaxWaitTime { get; set; }

        /// <summary>
        /// True wenn das Warten abgebrochen werden soll, sonst false
        /// </summary>
        protected bool AbortWaiting { get; set; }

        /// <summary>
        /// Die Zeitspanne, in der der Job ausgeführt wird
        /// </summary>
        /// <returns>Die Zeitspanne</returns>
        protected TimeSpan GetEventPeriodTime()
        {
            if (PreviousFireTime != null)
                return FireTime.Subtract((DateTime) PreviousFireTime);

            return NextFireTime.Subtract(FireTime);
        }

        /// <summary>
        /// Prüft ob eine Konfigurationsänderung an den Devices vorgenommen wurde
        /// </summary>
        /// <param name="currentConfigList"></param>
        /// <param name="oldConfigList"></param>
        /// <returns>True wenn die Konfiguration geändert wurde, sonst false</returns>
        protected bool HasDeviceConfigurationChanged(IEnumerable<FdmAutomaticConfigurartion> currentConfigList, IEnumerable<FdmAutomaticConfigurartion> oldConfigList)
        {
            if (currentConfigList == null || oldConfigList == null)
            {
                Logger.Error("FdmAutomaticJobBase.ExistsConfigurationChange Configuration List == null!");
                return true; // Ja sicherheitshalber
            }

            var currentConfig = GetCurrentConfiguration(currentConfigList);
            var oldConfig = GetCurrentConfiguration(oldConfigList);

            if (currentConfig == null || oldConfig == null)
                return true; // Ja sicherheitshalber

            return currentConfig.Number != oldConfig.Number;
        }

        /// <summary>
        /// Gibt die aktuell gültige Konfiguration aus einer Konfigurationsliste zurück
        /// </summary>
        /// <param name="configList">Liste mit allen Konfigurationen</param>
        /// <returns>Die gültige Konfiguration</returns>
        protected FdmAutomaticConfigurartion GetCurrentConfiguration(IEnumerable<FdmAutomaticConfigurartion> configList)
        {
            if (configList == null)
                return null;

            FdmAutomaticConfigurartion lastConfig = null;
            FdmAutomaticConfigurartion runningConfig = null;
            List<FdmAutomaticConfigurartion> allConfigs = new List<FdmAutomaticConfigurartion>();

            foreach (var config in configList)
            {
                FdmAutomaticConfigurartion runningConfigWithSameNumber =
                    allConfigs.Find(cn => cn.Number == config.Number);

                if (runningConfigWithSameNumber != null && config.Period != null && runningConfigWithSameNumber.Period != null)
                {
                    // die neuere Konfiguration kann auch älter sein. Daher auf das StopTime prüfen
                    if (config.Period.StopTime.CompareTo(runningConfigWithSameNumber.Period.StopTime) >= 0)
                    {
                        if (runningConfig == null || config.Number > runningConfig.Number)
                            runningConfig = config;

                    }
                    else
                    {
                        if (runningConfig == null || runningConfigWithSameNumber.Number > runningConfig.Number)
                            runningConfig = runningConfigWithSameNumber;
                    }
                }

                allConfigs.Add(config);

                if (lastConfig == null || config.Number > lastConfig.Number)
                    lastConfig = config;
            }

            return runningConfig ?? lastConfig;
        }

        /// <summary>
        /// Update die Informationen für die ausgeführten Jobs
        /// </summary>
        /// <param name="usedDeviceDataHistory">Die diesem Jobe verwendeten DataHistory</param>
        /// <param name="repeatCount">Repeat Count. In diesem Job nur Wiederholungszähler, kann aber auch vom Vatter-Job übergeben werden</param>
        /// <param name="isRunning">Ist der Job noch bzw. gerade aktiv?</param>
        /// <param name="infoKey">BusinessEntities.Automatic.AutomaticExecutedInfoKey</param>
        protected bool UpdateExecutedJobHistory(List<IAutomaticDeviceDataHistory> usedDeviceDataHistory, int repeatCount,
            bool isRunning, AutomaticExecutedInfoKey infoKey)
        {
            string deviceDataHistory = DeviceDataManager.GetDataHistoryString(usedDeviceDataHistory);

            if (this is FdmAutomaticReadValuesJob)
                return UpdateExecutedJobHistory(DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.ReadValues), deviceDataHistory,
                    ExecutedJobTypes.ReadValues, repeatCount, isRunning, infoKey);

            if (this is FdmAutomaticBinaryExportJob)
                return UpdateExecutedJobHistory(DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.BinaryExport), deviceDataHistory,
                    ExecutedJobTypes.BinaryExport, repeatCount, isRunning, infoKey);

            if (this is FdmAutomaticExcelExportJob)
                return UpdateExecutedJobHistory(DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.ExcelExport), deviceDataHistory,
                    ExecutedJobTypes.ExcelExport, repeatCount, isRunning, infoKey);

            if (this is FdmAutomaticPdfExportJob)
                return UpdateExecutedJobHistory(DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.PdfExport), deviceDataHistory,
                    ExecutedJobTypes.PdfExport, repeatCount, isRunning, infoKey);

            if (this is FdmAutomaticDeleteValuesJob)
                return UpdateExecutedJobHistory(DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.DeleteValues), deviceDataHistory,
                    ExecutedJobTypes.DeleteValues, repeatCount, isRunning, infoKey);

            if (this is FdmAutomaticPrintTemplateJob)
                return UpdateExecutedJobHistory(DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.PrintTemplate), deviceDataHistory,
                    ExecutedJobTypes.PrintTemplate, repeatCount, isRunning, infoKey);

            if (this is FdmAutomaticTimeSynchronizeJob)
                return UpdateExecutedJobHistory(DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.TimeSync), deviceDataHistory,
                    ExecutedJobTypes.TimeSync, repeatCount, isRunning, infoKey);

            if (this is FdmAutomaticWebExportJob)
                return UpdateExecutedJobHistory(DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.WebExport), deviceDataHistory,
                    ExecutedJobTypes.WebExport, repeatCount, isRunning, infoKey);

            if (this is FdmAutomaticCertificationExportJob)
                return UpdateExecutedJobHistory(DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.CertificationExport), deviceDataHistory,
                    ExecutedJobTypes.CertificationExport, repeatCount, isRunning, infoKey);

            if (this is FdmAutomaticMultiTemplatePdfExportJob)
                return UpdateExecutedJobHistory(DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.MultiTemplatePdfExport), deviceDataHistory,
                    ExecutedJobTypes.MultiTemplatePdfExport, repeatCount, isRunning, infoKey);

            return false;
        }

        /// <summary>
        /// Update die Information für diesen Job
        /// </summary>
        /// <param name="isRunning">Ist der Job noch bzw. gerade aktiv?</param>
        protected bool UpdateExecutedJobHistory(bool isRunning)
        {
            return UpdateExecutedJobHistory(isRunning, -1);
        }

        /// <summary>
        /// Update die Information für diesen Job
        /// </summary>
        /// <param name="isRunning">Ist der Job noch bzw. gerade aktiv?</param>
        /// <param name="infoKey">Falls -1, wird der Wert von DB gelesen</param>
        protected bool UpdateExecutedJobHistory(bool isRunning, int infoKey)
        {
            IAutomaticExecutedJobs executedJob = null;

            if (this is FdmAutomaticReadValuesJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.ReadValues);

            if (this is FdmAutomaticBinaryExportJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.BinaryExport);

            if (this is FdmAutomaticExcelExportJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.ExcelExport);

            if (this is FdmAutomaticPdfExportJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.PdfExport);

            if (this is FdmAutomaticDeleteValuesJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.DeleteValues);

            if (this is FdmAutomaticPrintTemplateJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.PrintTemplate);

            if (this is FdmAutomaticTimeSynchronizeJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.TimeSync);

            if (this is FdmAutomaticWebExportJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.WebExport);

            if (this is FdmAutomaticCertificationExportJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.CertificationExport);

            if (this is FdmAutomaticMultiTemplatePdfExportJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.MultiTemplatePdfExport);

            if (executedJob == null)
                return false;

            executedJob.IsRunning = isRunning;
            if (infoKey >= 0)
                executedJob.InfoKey = infoKey;
            return DbAdapter.InsertOrUpdateExecutedJob(executedJob);
        }

        protected bool UpdateExecutedJobHistory(AutomaticExecutedInfoKey infoKey)
        {
            return UpdateExecutedJobHistory(null, 0, false, infoKey);
        }

        protected bool UpdateExecutedJobHistory(int repeatCount, AutomaticExecutedInfoKey infoKey)
        {
            return UpdateExecutedJobHistory(null, repeatCount, false, infoKey);
        }

        /// <summary>
        /// Update die Informationen für ausgeführter Jobs
        /// </summary>
        /// <param name="executedJob">Der alter Job aus der Datenbank</param>
        /// <param name="deviceDataHistory">Die diesem Jobe verwendeten DataHistory</param>
        /// <param name="jobType">Der Typ des Jobs</param>
        protected bool UpdateExecutedJobHistory(IAutomaticExecutedJobs executedJob, string deviceDataHistory,
            ExecutedJobTypes jobType)
        {
            return UpdateExecutedJobHistory(executedJob, deviceDataHistory, jobType, 0, false, AutomaticExecutedInfoKey.None);
        }

        /// <summary>
        /// Update die Informationen für ausgeführter Jobs
        /// </summary>
        /// <param name="executedJob">Der alter Job aus der Datenbank</param>
        /// <param name="deviceDataHistory">Die diesem Jobe verwendeten DataHistory</param>
        /// <param name="jobType">Der Typ des Jobs</param>
        /// <param name="repeatCount">Repeat Count. Kann auch vom Vatter-Job übergeben werden</param>
        /// <param name="isRunning">Ist der Job noch bzw. gerade aktiv?</param>
        /// <param name="infoKey">BusinessEntities.Automatic.AutomaticExecutedInfoKey</param>
        protected bool UpdateExecutedJobHistory(IAutomaticExecutedJobs executedJob, string deviceDataHistory,
            ExecutedJobTypes jobType, int repeatCount, bool isRunning, AutomaticExecutedInfoKey infoKey)
        {
            deviceDataHistory = deviceDataHistory ?? string.Empty;

            if (executedJob == null)
                return true;

            return DbAdapter.InsertOrUpdateExecutedJob(new AutomaticExecutedJobs
            {
                First = new DateTime(executedJob.First).Year > 4000 ? FireTime.Ticks : executedJob.First,
                Last = FireTime.Ticks,
                Next = NextFireTime.Ticks,
                DeviceOrTemplateName = DeviceTemplateName ?? string.Empty,
                DeviceOrTemplateId = DeviceTemplateId,
                JobType = executedJob.JobType,
                JobId = Id,
                LastUsedDataHistory = deviceDataHistory,
                IsFindLastMissedActiv = true,
                RepeatCount = repeatCount,
                IsRunning = isRunning,
                IsActiv = IsActiv,
                IsDirty = true,
                InfoKey = executedJob.IsRunning ? executedJob.InfoKey : (int)infoKey,
                HasSucceeded = executedJob.IsRunning ? executedJob.HasSucceeded : (infoKey != AutomaticExecutedInfoKey.Error),
                HostName = executedJob.HostName ?? Environment.MachineName
            });
        }

        /// <summary>
        /// Wandelt das JobType Enum um
        /// </summary>
        /// <param name="j">JobTypeKeys</param>
        /// <returns>ExecutedJobTypeKeys</returns>
        protected ExecutedJobTypeKeys ConvertJobType(JobTypeKeys j)
        {
            switch (j)
            {
                case JobTypeKeys.BinaryExport:
                    return ExecutedJobTypeKeys.BinaryExport;
                case JobTypeKeys.DeleteValues:
                    return ExecutedJobTypeKeys.DeleteValues;
                case JobTypeKeys.ExcelExport:
                    return ExecutedJobTypeKeys.ExcelExport;
                case JobTypeKeys.PrintTemplate:
                    return ExecutedJobTypeKeys.PrintTemplate;
                case JobTypeKeys.ReadValues:
                    return ExecutedJobTypeKeys.ReadValues;
                case JobTypeKeys.TimeSync:
                    return ExecutedJobTypeKeys.TimeSync;
                case JobTypeKeys.PdfExport:
                    return ExecutedJobTypeKeys.PdfExport;
                case JobTypeKeys.WebExport:
                    return ExecutedJobTypeKeys.WebExport;
                case JobTypeKeys.CertificationExport:
                    return ExecutedJobTypeKeys.CertificationExport;
                case JobTypeKeys.MultiTemplatePdfExport:
                    return ExecutedJobTypeKeys.MultiTemplatePdfExport;
                default:
                    return ExecutedJobTypeKeys.None;
            }
        }

        /// <summary>
        /// Wandelt ein Job Typ Enum um
        /// </summary>
        /// <param name="j">JobTypeKeys</param>
        /// <returns>ExecutedJobTypeKeys</returns>
        protected ExecutedJobTypes ConvertJobTypes(JobTypeKeys j)
        {
            switch (j)
            {
                case JobTypeKeys.BinaryExport:
                    return ExecutedJobTypes.BinaryExport;
                case JobTypeKeys.DeleteValues:
                    return ExecutedJobTypes.DeleteValues;
                case JobTypeKeys.ExcelExport:
                    return ExecutedJobTypes.ExcelExport;
                case JobTypeKeys.PrintTemplate:
                    return ExecutedJobTypes.PrintTemplate;
                case JobTypeKeys.ReadValues:
                    return ExecutedJobTypes.ReadValues;
                case JobTypeKeys.TimeSync:
                    return ExecutedJobTypes.TimeSync;
                case JobTypeKeys.PdfExport:
                    return ExecutedJobTypes.PdfExport;
                case JobTypeKeys.WebExport:
                    return ExecutedJobTypes.WebExport;
                case JobTypeKeys.CertificationExport:
                    return ExecutedJobTypes.CertificationExport;
                case JobTypeKeys.MultiTemplatePdfExport:
                    return ExecutedJobTypes.MultiTemplatePdfExport;
                default:
                    return ExecutedJobTypes.None;
            }
        }

        /// <summary>
        /// Wandelt ein Job Typ Enum um
        /// </summary>
        /// <param name="j">Job Typ</param>
        /// <returns>JobTypeKeys</returns>
        protected JobTypeKeys ConvertJobType(ExecutedJobTypes j)
        {
            switch (j)
            {
                case ExecutedJobTypes.BinaryExport:
                    return JobTypeKeys.BinaryExport;
                case ExecutedJobTypes.DeleteValues:
                    return JobTypeKeys.DeleteValues;
                case ExecutedJobTypes.ExcelExport:
                    return JobTypeKeys.ExcelExport;
                case ExecutedJobTypes.PrintTemplate:
                    return JobTypeKeys.PrintTemplate;
                case ExecutedJobTypes.ReadValues:
                    return JobTypeKeys.ReadValues;
                case ExecutedJobTypes.TimeSync:
                    return JobTypeKeys.TimeSync;
                case ExecutedJobTypes.PdfExport:
                    return JobTypeKeys.PdfExport;
                case ExecutedJobTypes.WebExport:
                    return JobTypeKeys.WebExport;
                case ExecutedJobTypes.CertificationExport:
                    return JobTypeKeys.CertificationExport;
                case ExecutedJobTypes.MultiTemplatePdfExport:
                    return JobTypeKeys.MultiTemplatePdfExport;
                default:
                    return (JobTypeKeys)(-1);
            }
        }

        /// <summary>
        /// Gibt die DataHistory vom letzten Lauf diesem Job wieder
        /// </summary>
        /// <returns>Die DataHistory</returns>
        protected List<long> GetLastJobDeviceDataHistory()
        {
            IAutomaticExecutedJobs executedJob = null;

            if (this is FdmAutomaticReadValuesJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.ReadValues);

            if (this is FdmAutomaticBinaryExportJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.BinaryExport);

            if (this is FdmAutomaticExcelExportJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.ExcelExport);

            if (this is FdmAutomaticPdfExportJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.PdfExport);

            if (this is FdmAutomaticDeleteValuesJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.DeleteValues);

            if (this is FdmAutomaticPrintTemplateJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.PrintTemplate);

            if (this is FdmAutomaticTimeSynchronizeJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.TimeSync);

            if (this is FdmAutomaticWebExportJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.WebExport);

            if (this is FdmAutomaticCertificationExportJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.CertificationExport);

            if (this is FdmAutomaticMultiTemplatePdfExportJob)
                executedJob = DbAdapter.GetExecutedJob(Id, ExecutedJobTypeKeys.MultiTemplatePdfExport);

            if (executedJob == null)
                return new List<long>();

            return DeviceDataManager.SplitDataHistoryString(executedJob.LastUsedDataHistory);
        }

        /// <summary>
        /// Gibt die DataHistory Liste für neue Jobs wieder.
        /// Es wird nur der zuletzt geleseneDeviceDataHistory pro Device zurück gegeben.
        /// </summary>
        /// <param name="devices">Die aktuellen Devices (sollte aufgrund der Aktualität vom Aufrufer gelsen sein)</param>
        /// <returns>Die DataHistory</returns>
        protected List<FdmAutomaticDeviceHistoryData> GetNextJobDeviceDataHistory(List<Device> devices)
        {
            var deviceHistory = new List<FdmAutomaticDeviceHistoryData>();
            var lastHistory = GetLastJobDeviceDataHistory();
            var dataHist = DbAdapter.GetDeviceDataHistory(lastHistory);
            // falls das Device auch unter einem anderen Namen existiert kann es mehr geben!
            dataHist.RemoveAll(h => !devices.Exists(d => d.DatabaseId == h.DeviceId));

            foreach (var device in devices)
            {
                deviceHistory.Add(new FdmAutomaticDeviceHistoryData
                {
                    Device = device,
                    DeviceName = DbAdapter.GetDeviceName(device),
                    LastDeviceData = dataHist.FindAll(h => h.DeviceId == device.DatabaseId),
                    NextDeviceData = GetNextDeviceData(device)
                });
            }
            return deviceHistory;
        }

        /// <summary>
        /// Gibt den zucletzt gelesenen DeviceDataHistory wieder
        /// </summary>
        /// <param name="device">Das gewünschte Device</param>
        /// <returns>Der zuletzt gelesene IAutomaticDeviceDataHistory</returns>
        private List<IAutomaticDeviceDataHistory> GetNextDeviceData(Device device)
        {
            if (device == null)
                return new List<IAutomaticDeviceDataHistory>();

            var deviceDataHist = DbAdapter.GetCurrentDeviceDataHistory(device.DatabaseId);
            if (deviceDataHist == null || deviceDataHist.Count <= 0)
            {
                Logger.Info(string.Format("FdmAutomaticJobBase.GetNextDeviceData no current device data available. Device SN: {0}", device.SerialNumber));
                return new List<IAutomaticDeviceDataHistory>();
            }

            if (deviceDataHist.Count == 1)
                return deviceDataHist;

            long maxId = -1;
            IAutomaticDeviceDataHistory hist = null;

            // das wird wohl nicht mehr vorkommen. Aber sicher ist sicher!
            foreach (var dh in deviceDataHist)
            {
                if (dh.Id > maxId)
                {
                    maxId = dh.Id;
                    hist = dh;
                }
            }

            return hist != null ? new List<IAutomaticDeviceDataHistory> { hist } : new List<IAutomaticDeviceDataHistory>();
        }
		
		
        #region Properties

        /// <summary>
        /// Zeitstempel (UTC) des Kommandos an den FdmAutomaticService
        /// </summary>
        public DateTime QueueTimestamp { get; set; }

        /// <summary>
        /// Gibt zurück, ob dieser Job ausführbar ist
        /// Kann durch abgeleitete Klassen überschrieben werden
        /// </summary>
        public virtual bool IsExecutable { get { return true; } }

        /// <summary>
        /// Name des Jobs
        /// </summary>
        public string Name { get { return DbSettings.Name; } }

        /// <summary>
        /// Zeit der nächsten Ausführung
        /// </summary>
        public DateTime NextFireTime { get; private set; }

        /// <summary>
        /// Startzeit des Jobs
        /// </summary>
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// Zeit der vorherigen Ausführung
        /// </summary>
        public DateTime? PreviousFireTime { get; private set; }

        /// <summary>
        /// Zeit der aktuellen Ausführung
        /// </summary>
        public DateTime FireTime { get; private set; }

        /// <summary>
        /// Template Name
        /// </summary>
        public string DeviceTemplateName { get; protected set; }

        /// <summary>
        /// Template Id
        /// </summary>
        public long DeviceTemplateId { get; protected set; }

        /// <summary>
        /// Der Job Typ
        /// </summary>
        public JobTypeKeys Typ { get; private set; }

        /// <summary>
        /// Is Activ?
        /// </summary>
        public bool IsActiv { get; private set; }
        #endregion

        /// <summary>
        /// Monitor um zu prüfen, ob der Job freigegeben ist
        /// </summary>
        protected bool isReleased = false;

        public long Id
        {
            get { return DbSettings.Id; }
        }

        /// <summary>
        /// Führt diesen Job aus
        /// </summary>
        /// <returns>True wenn ein weiterer Job generiert werden soll, sonst false</returns>
        public virtual bool Execute()
        {
            // Job fängt an
            UpdateExecutedJobHistory(true);

            return DbSettings.Activ;
        }

        /// <summary>
        /// Job zur Freigabe markieren
        /// </summary>
        public virtual bool Release()
        {
            try
            {
                isReleased = true;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "FdmAutomaticJobBase.Release General Error.");
                return false;
            }
            finally
            {
                AbortWaiting = true;
            }
        }

        /// <summary>
        /// Prüft, ob der Job freigegeben ist
        /// </summary>
        public bool IsReleased
        {
            get
            {
                bool tmp;
                lock (this)
                {
                    tmp = isReleased;
                }
                return tmp;
            }
        }

        /// <summary>
        /// Bestimmt die Fehlermeldung, der zurück gegeben wird
        /// </summary>
        public InterProcessErrorMessage.ErrorIds ErrorId { get; protected set; }

        /// <summary>
        /// Die Log Einträge
        /// </summary>
        public IList<LogEntry> LogEntries { get { return _logEntries; } }

        /// <summary>
        /// Gibt die Id des "Vater" - Jobs wieder
        /// </summary>
        public long MasterJobId { get; private set; }

        /// <summary>
        /// Gibt den Job-Typ des "Vater" - Jobs wieder
        /// </summary>
        public JobTypeKeys MasterJobTyp { get; private set; }

        // Hilfsfunktionen
        /// <summary>
        /// erstellt ein String für Job Informationen
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (LogEntry entry in _logEntries)
            {
                sb.AppendLine(entry.Message);
            }
            return string.Format(
                "Logger: {0}, Message: {1}, IsReleased: {2}, DbAdapter: {3}, DbSettings: {4}, MaxWaitTime: {5}, AbortWaiting: {6}, WaitTime: {7}, NextFireTime: {8}, StartTime: {9}, PreviousFireTime: {10}, FireTime: {11}, DeviceTemplateName: {12}, Typ: {13}, IsActiv: {14}, ErrorId: {15}",
                logger, sb, isReleased, DbAdapter, DbSettings, MaxWaitTime, AbortWaiting, WaitTime, NextFireTime, StartTime, PreviousFireTime, FireTime, DeviceTemplateName, Typ,
                IsActiv, ErrorId);
        }

        /// <summary>
        /// Verbleibende Wartezeit
        /// </summary>
        protected TimeSpan WaitTime { get; set; }
    }
}
