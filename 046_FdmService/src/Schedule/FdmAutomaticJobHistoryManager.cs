/*
 * Provides a single, lazily created job-history manager together with JobHistorySettings, a record
 * that turns the data of one job run into strings. The first read of Instance builds the manager,
 * and its constructor calls LoadHistory. AddOrUpdateHistory packs the job type, the start, fire
 * and previous fire times, the id, the name and the info into a JobHistorySettings. The record
 * adds the local machine name and a format version, formats the times with TimeFormat, and formats
 * the id with the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using System.Xml.XPath;
using Jalvirio.Fdm.Automatic.InterProcessCommunication;
using System.Globalization;
using Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule
{
    public class FdmAutomaticJobHistoryManager
    {
        #region global

        private List<JobHistorySettings> historyList = new List<JobHistorySettings>();

        /// <summary>
        /// This field holds the one shared instance. Because the constructor is private, Instance
        /// is the only way to obtain a manager.
        /// </summary>
        private static FdmAutomaticJobHistoryManager instance;
        private FdmAutomaticJobHistoryManager()
        {
            LoadHistory();
        }
        #endregion

        #region public methods

        public static FdmAutomaticJobHistoryManager Instance
        {
            // The manager is created on the first read of Instance; every later read returns the
            // same object.
            get { return instance ?? (instance = new FdmAutomaticJobHistoryManager()); }
        }

        #region FdmAutomaticJobScheduler methods

        public void AddOrUpdateHistory(JobTypeKeys jobType, DateTime startTime, DateTime fireTime, DateTime previousFireTime, long id, string name, string info)
        {
            // The record takes its times, id, name and info from the arguments, and its machine
            // name and version from the environment and SettingsFormatVersion.
            var newHistory = new JobHistorySettings(jobType, startTime, fireTime, previousFireTime, id, name, info);
        }

        public DateTime GetLastFireTime(long identifier)
        {
            return DateTime.MaxValue;
        }

        public long GetLastStartTime(long identifier)
        {
            return 1;
        }
        #endregion
        #endregion

        #region private methods

        private List<JobHistorySettings> JobHistoryList
        {
            get;
            set;
        }

        private void LoadHistory()
        {
        }


        private void UpdateHistory(JobHistorySettings updateJob)
        {
        }

        private void DeleteHistory(long id)
        {
        }
        #endregion
    }

    #region helper

    /// <summary>
    /// Every value is kept as a string except Typ, which holds the job type's integer value.
    /// </summary>
    class JobHistorySettings
    {
        public JobHistorySettings(
            JobTypeKeys jobType, 
            DateTime startTime, 
            DateTime fireTime, 
            DateTime previousFireTime, 
            long id, 
            string name,
            string info)
        {
            // Each record is stamped with the name of the machine that created it.
            Machine = Environment.MachineName;
            Version = SettingsFormatVersion;
            FireTime = fireTime.ToString(TimeFormat);
            StartTime = startTime.ToString(TimeFormat);
            PreviousFireTime = previousFireTime.ToString(TimeFormat);
            // The invariant culture makes the id text independent of the thread's current culture.
            Id = id.ToString(CultureInfo.InvariantCulture);
            // The enum is stored as its underlying integer, so reading it back needs a cast to
            // JobTypeKeys.
            Typ = (int)jobType;
            Name = name;
            Info = info;
        }

        public static string TimeFormat = "";
        /// <summary>
        /// This string is copied into Version on every record built.
        /// </summary>
        public static string SettingsFormatVersion = "1.0.0.0";

        public int Typ
        {
            get;
            set;
        }

        public string Version
        {
            get;
            set;
        }

        public string Machine
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
        public string Id
        {
            get;
            set;
        }

        public string FireTime
        {
            get;
            set;
        }

        public string StartTime
        {
            get;
            set;
        }

        /// <summary>
        /// The private setter means only this class assigns the value, here in the constructor;
        /// Info below follows the same rule.
        /// </summary>
        public string PreviousFireTime
        {
            get;
            private set;
        }

        public string Info
        {
            get;
            private set;
        }
    }
 }
    #endregion
