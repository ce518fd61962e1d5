/*
 * Schedules, queries, replaces and removes jobs across two back ends: a Quartz scheduler and an
 * FdmAutomaticCustomScheduler that handles external jobs. The constructor builds both and starts
 * Quartz. StartJob turns a TriggerSettings period into a Quartz simple or cron trigger. Extern
 * jobs go only to the custom scheduler, and "additional extern" jobs are registered with both. The
 * query methods ask the custom scheduler first and fall back to Quartz unless the job is
 * additional extern. Every public method except Dispose is synchronized on the instance, so calls
 * run one at a time and may call one another.
 */
using System;
using System.Collections.Generic;
using Quartz;
using Quartz.Impl;
using Quartz.Impl.Triggers;
using System.Globalization;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule
{
    public sealed class FdmAutomaticJobScheduler : IDisposable
    {
        private readonly EventLogger logger = EventLogger.GetLogger(Settings.Default.Logger);

        #region global

        /// <summary>
        /// This scheduler holds the external jobs. StartJob, StopJob and the query methods consult
        /// it before Quartz.
        /// </summary>
        private FdmAutomaticCustomScheduler customScheduler;
        private ISchedulerFactory scheduleFactory;
        private IScheduler scheduler;
        #endregion

        public FdmAutomaticJobScheduler(FdmDatabaseAdapter dbAdapter)
        {
            Initialize(dbAdapter);
        }

        /// <summary>
        /// If the object is collected without Dispose, the finalizer still releases the Quartz
        /// scheduler.
        /// </summary>
        ~FdmAutomaticJobScheduler()
        {
            Dispose();
        }

        private void Initialize(FdmDatabaseAdapter dbAdapter)
        {
            // Once the factory is set, calling this again does not create a second scheduler.
            if (scheduleFactory != null) 
                return;

            try
            {
                customScheduler = new FdmAutomaticCustomScheduler(dbAdapter);
                scheduleFactory = new StdSchedulerFactory();
                scheduler = scheduleFactory.GetScheduler();
                // Quartz is started before any job is scheduled. If setup throws, the error is
                // only logged, and StartJob later throws when the factory is still null.
                scheduler.Start();
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmAutomaticJobScheduler Initialize fails! ");
            }
        }

        private void Release()
        {
            // Release returns without doing anything when the factory is null. After one
            // successful release, a second Dispose, explicit or from the finalizer, therefore does
            // nothing.
            if (scheduleFactory == null) 
                return;

            try
            {
                // Passing false means Quartz does not wait for running jobs to complete.
                scheduler.Shutdown(false);
                scheduler = null;
                scheduleFactory = null;
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmAutomaticJobScheduler Release fails!");
            }
        }
        #region private methods
        /// <summary>
        /// The trigger repeats every Interval minutes, and its start is aligned to the next minute
        /// that is a multiple of Interval. For example, Interval 15 at 10:07 UTC starts at 10:15.
        /// </summary>
        private Trigger GetMinutlyTrigger(TriggerSettings settings)
        {
            var trigger = TriggerUtils.MakeMinutelyTrigger(settings.Interval);
            trigger.StartTimeUtc = TriggerUtils.GetNextGivenMinuteDate(DateTime.UtcNow, settings.Interval);
            return trigger;
        }

        private Trigger GetHourlyTrigger(TriggerSettings settings)
        {
            var trigger = TriggerUtils.MakeHourlyTrigger(settings.Interval);
            // The start is today's Hour:Min in local time, converted to UTC, and the trigger then
            // repeats every Interval hours. For example, Hour 6 and Min 30 give today at 06:30
            // local time.
            trigger.StartTimeUtc = DateTime.Now.Date.Add(new TimeSpan(settings.Hour, settings.Min, 0)).ToUniversalTime();//HourOfDayTime
            return trigger;
        }

        private Trigger GetDailyTrigger(TriggerSettings settings)
        {
            // The trigger fires every day at Hour:Min, with its start set to today at that same
            // time.
            var trigger = TriggerUtils.MakeDailyTrigger(settings.Hour, settings.Min);
            trigger.StartTimeUtc = DateTime.Now.Date.Add(new TimeSpan(settings.Hour, settings.Min, 0)).ToUniversalTime();//DayAndTimeOfDay
            return trigger;
        }

        private Trigger GetWeeklyTrigger(TriggerSettings settings)
        {
            // This maps a zero-based, Monday-first Day to DayOfWeek. Day 0 becomes 1 (Monday), Day
            // 5 becomes 6 (Saturday), and any Day of 6 or more becomes 0 (Sunday).
            var day = settings.Day >= 6 ? 0 : settings.Day + 1;
            // Parsing a numeric string gives the DayOfWeek with that value.
            var weekday = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), day.ToString());
            var trigger = TriggerUtils.MakeWeeklyTrigger(weekday, settings.Hour, settings.Min);
            return trigger;
        }

        /// <summary>
        /// The cron fields are seconds, minutes, hours, day of month, month and day of week. "?"
        /// leaves one of the two day fields unset, "L" means the last day of the month, and "n#1"
        /// means the first weekday n, where 1 is Sunday and 2 is Monday through 7 for Saturday. For
        /// example, FirstFridayOfMonth at 8:00 gives "0 0 8 ? * 6#1".
        /// </summary>
        private Trigger GetMonthlyTrigger(TriggerSettings settings)
        {
            try
            {
                string cron;

                switch (settings.Day)
                {
                    case (short)MonthDayKeys.LastDayOfMonth:                        
                        cron = string.Format("0 {0} {1} L * ?", settings.Min, settings.Hour); //Monthly    
                        break;
                    case (short)MonthDayKeys.FirstMondayOfMonth:
                        cron = string.Format("0 {0} {1} ? * 2#1", settings.Min, settings.Hour); //Monthly
                        break;
                    case (short)MonthDayKeys.FirstThuesdayOfMonth:
                        cron = string.Format("0 {0} {1} ? * 3#1", settings.Min, settings.Hour); //Monthly
                        break;
                    case (short)MonthDayKeys.FirstWednesdayOfMonth:
                        cron = string.Format("0 {0} {1} ? * 4#1", settings.Min, settings.Hour); //Monthly   
                        break;
                    case (short)MonthDayKeys.FirstThursdayOfMonth:
                        cron = string.Format("0 {0} {1} ? * 5#1", settings.Min, settings.Hour); //Monthly
                        break;
                    case (short)MonthDayKeys.FirstFridayOfMonth:
                        cron = string.Format("0 {0} {1} ? * 6#1", settings.Min, settings.Hour); //Monthly
                        break;
                    case (short)MonthDayKeys.FirstSaterdayOfMonth:
                        cron = string.Format("0 {0} {1} ? * 7#1", settings.Min, settings.Hour); //Monthly   
                        break;
                    case (short)MonthDayKeys.FirstSundayOfMonth:
                        cron = string.Format("0 {0} {1} ? * 1#1", settings.Min, settings.Hour); //Monthly
                        break;
                    default:
                        // Any Day that is not one of the named keys is treated as a day of the
                        // month by subtracting (number of MonthDayKeys names − 1). With eight
                        // names, Day 10 gives the 3rd. This case returns a simple monthly trigger,
                        // not a cron trigger.
                        return TriggerUtils.MakeMonthlyTrigger(settings.Day - (Enum.GetNames(typeof(MonthDayKeys)).Length - 1), settings.Hour, settings.Min);
                }

                // Assigning CronExpressionString parses the expression. An invalid expression
                // throws, and the catch below logs it and returns null.
                return new CronTrigger { CronExpressionString = cron };
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmAutomaticJobScheduler.GetMonthlyTrigger Can't initialze the Month trigger!");
            }

            return null;
        }

        private Trigger GetYearlyTrigger(TriggerSettings settings)
        {
            try
            {
                // The trigger fires on day 1 of Month at Hour:Min, in any year. For example, Month
                // 4, Hour 9 and Min 15 give "0 15 9 1 4 ? *", which fires at 9:15 on 1 April.
                var year = new CronTrigger
                {
                    CronExpressionString = string.Format(CultureInfo.InvariantCulture, "0 {0} {1} 1 {2} ? *", //Yearly
                            settings.Min, settings.Hour, settings.Month)
                };

                return year;
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmAutomaticJobScheduler.GetYearlyTrigger Can't initialize the Year trigger!");
            }

            return null;
        }

        private Trigger GetQuarterlyTrigger(TriggerSettings settings)
        {
            try
            {
                string cron;

                switch (settings.Day)
                {
                    case (short)MonthDayKeys.LastDayOfMonth:
                        cron = string.Format("0 {0} {1} L */3 ?", settings.Min, settings.Hour); //Quarterly
                        break;
                    case (short)MonthDayKeys.FirstMondayOfMonth:
                        cron = string.Format("0 {0} {1} ? */3 2#1", settings.Min, settings.Hour); //Quarterly
                        break;
                    case (short)MonthDayKeys.FirstThuesdayOfMonth:
                        cron = string.Format("0 {0} {1} ? */3 3#1", settings.Min, settings.Hour); //Quarterly
                        break;
                    case (short)MonthDayKeys.FirstWednesdayOfMonth:
                        cron = string.Format("0 {0} {1} ? */3 4#1", settings.Min, settings.Hour); //Quarterly    
                        break;
                    case (short)MonthDayKeys.FirstThursdayOfMonth:
                        cron = string.Format("0 {0} {1} ? */3 5#1", settings.Min, settings.Hour); //Quarterly
                        break;
                    case (short)MonthDayKeys.FirstFridayOfMonth:
                        cron = string.Format("0 {0} {1} ? */3 6#1", settings.Min, settings.Hour); //Quarterly
                        break;
                    case (short)MonthDayKeys.FirstSaterdayOfMonth:
                        cron = string.Format("0 {0} {1} ? */3 7#1", settings.Min, settings.Hour); //Quarterly     
                        break;
                    case (short)MonthDayKeys.FirstSundayOfMonth:
                        cron = string.Format("0 {0} {1} ? */3 1#1", settings.Min, settings.Hour); //Quarterly    
                        break;
                    default:
                        // A numeric day uses the same offset as the monthly trigger, but here it
                        // stays inside the cron expression as the day-of-month field.
                        cron = string.Format("0 {0} {1} {2} */3 ?", settings.Min, settings.Hour, settings.Day - (Enum.GetNames(typeof(MonthDayKeys)).Length - 1)); //Quarterly
                        break;
                }

                return new CronTrigger { CronExpressionString = cron };
            }
            catch (Exception e)
            {
                logger.Error(e, "FdmAutomaticJobScheduler.GetMonthlyTrigger Can't initialze the Quarterly trigger!");
            }

            return null;
        }
        #endregion

        #region public methods
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public DateTime? StartJob(JobSettings jobSettings, TriggerSettings triggerSettings)
        {
            // These checks run before the try block, so their exceptions reach the caller.
            // Exceptions thrown inside the try are logged, and the method returns null.
            if (jobSettings == null || triggerSettings == null || jobSettings.Typ == null)
                throw logger.Fatal(new ArgumentException("FdmAutomaticJobScheduler ScheduleJob InvalidArgument!"));

            if (scheduleFactory == null)
                throw logger.Fatal(new Exception("FdmAutomaticJobScheduler ScheduleJob Factory Not Valid!"));

            try
            {
                // A job whose name and group already exist is left as it is, and the method
                // returns null. UpdateJob stops the job first to get around this.
                if (ExistsJob(jobSettings.Name, jobSettings.Group))
                    return null;

                // In Quartz 1.x the flags are volatile, durable and requests-recovery, so the job
                // is volatile and durable and does not request recovery. Its data map is copied
                // from jobSettings.DataMap.
                var job = new JobDetail(jobSettings.Name, jobSettings.Group, jobSettings.Typ, true, true, false)
                {
                    JobDataMap = new JobDataMap(jobSettings.DataMap)
                };

                Trigger trigger;
                switch (triggerSettings.EventPeriod)
                {
                    case EventPeriod.Minutely:
                        trigger = GetMinutlyTrigger(triggerSettings);
                        break;
                    case EventPeriod.Hourly:
                        trigger = GetHourlyTrigger(triggerSettings);
                        break;
                    case EventPeriod.Daily:
                        trigger = GetDailyTrigger(triggerSettings);
                        break;
                    case EventPeriod.Weekly:
                        trigger = GetWeeklyTrigger(triggerSettings);
                        break;
                    case EventPeriod.Monthly:
                        trigger = GetMonthlyTrigger(triggerSettings);
                        break;
                    case EventPeriod.Quarterly:
                        trigger = GetQuarterlyTrigger(triggerSettings);
                        break;
                    case EventPeriod.Yearly:
                        trigger = GetYearlyTrigger(triggerSettings);
                        break;
                    case EventPeriod.Extern:
                        // An extern job gets no Quartz trigger; the custom scheduler's result is
                        // returned directly.
                        return customScheduler.ScheduleJob(job);
                    default:
                        // This throw is inside the try, so the catch below logs it and the method
                        // returns null instead of propagating it.
                        throw logger.Fatal(new Exception("FdmAutomaticJobScheduler ScheduleJob fails with unknown TimeBase!"));
                }

                // An additional extern job is handed to the custom scheduler and is also scheduled
                // in Quartz below.
                if (customScheduler.IsAdditionalExtern(job))
                    customScheduler.ScheduleJob(job);

                // A fresh GUID gives every scheduling a distinct trigger name. If a trigger
                // builder returned null, this line throws, and the catch turns that into a null
                // result.
                trigger.Name = Guid.NewGuid().ToString();
                trigger.Priority = triggerSettings.Priority;
                // Quartz returns the first fire time in UTC; it is converted to local time for the
                // caller.
                return scheduler.ScheduleJob(job, trigger).ToLocalTime();
            }
            catch(Exception ex)
            {
                logger.Error(ex,"FdmAutomaticJobScheduler ScheduleJob General Error.");
            }
            return null;
        }

        /// <summary>
        /// MethodImplOptions.Synchronized locks on this instance, so all the synchronized methods
        /// exclude one another. Because the lock is re-entrant, one synchronized method can call
        /// another, as UpdateJob does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public bool StopJob(string jobName, string jobGroup)
        {
            // The custom registration is removed first, whether or not the job also exists in
            // Quartz.
            if (customScheduler.ExistsJob(jobName, jobGroup))
                customScheduler.UnScheduleJob(jobName, jobGroup);

            // If no job remains under this name and group, stopping counts as successful.
            if (!ExistsJob(jobName, jobGroup)) 
                return true;

            // If an instance of the job is running and is an FdmAutomaticJobBase, it is released
            // before its data map is cleared and the job is deleted.
            var job = scheduler.GetExecutingJob(jobName, jobGroup) as FdmAutomaticJobBase;

            if (job != null)
                job.Release();

            scheduler.ClearDataMap(jobName, jobGroup);
            // The result is whether Quartz reports the job as deleted.
            return scheduler.DeleteJob(jobName, jobGroup);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public List<JobTriggerSettings> GetAllJobTriggerSettings()
        {
            // External entries come first, followed by the Quartz jobs in group order.
            var result = new List<JobTriggerSettings>();

            // get extern jobs
            result.AddRange(customScheduler.GetTriggerSettings());

            // get quartz jobs
            foreach (var group in scheduler.JobGroupNames)
            {
                foreach (var name in scheduler.GetJobNames(group))
                {
                    var tmp = GetTriggerSettingsByJob(name, group);

                    // Quartz jobs that have no triggers are left out.
                    if (tmp != null)
                        result.Add(tmp);
                }
            }

            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public JobTriggerSettings GetTriggerSettingsByJob(string jobName, string groupName)
        {
            // A custom entry wins unless the job is additional extern; in that case the Quartz
            // trigger describes it.
            var tmp = customScheduler.GetTriggerSetting(jobName, groupName);
            if (tmp != null && !customScheduler.IsAdditionalExtern(jobName, groupName))
                return tmp;

            var triggerArray = scheduler.GetTriggersOfJob(jobName, groupName);

            if (triggerArray == null || triggerArray.Length <= 0)
                return null;

            // Only the first trigger is reported, and its times stay in UTC, unlike the local time
            // that StartJob returns.
            return new JobTriggerSettings
            {
                NextFireTime = triggerArray[0].GetNextFireTimeUtc(),
                PreviousFireTime = triggerArray[0].GetPreviousFireTimeUtc(),
                StartTime = triggerArray[0].StartTimeUtc,
                JobName = jobName,
                GroupName = groupName
            };
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public DateTime? UpdateJob(JobSettings settings, TriggerSettings triggerSettings)
        {
            if (settings == null || triggerSettings == null)
                return null;

            // The result of stopping is ignored. The caller gets the new first fire time, or null.
            StopJob(settings.Name, settings.Group);
            return StartJob(settings, triggerSettings);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public bool ExistsJob(string jobName, string jobGroup)
        {
            // A pure extern job exists only in the custom scheduler. An additional extern job must
            // also be found in Quartz.
            if (customScheduler.ExistsJob(jobName, jobGroup) && !customScheduler.IsAdditionalExtern(jobName, jobGroup))
                return true;

            // An empty name or group never matches a Quartz job.
            if (string.IsNullOrEmpty(jobName) || string.IsNullOrEmpty(jobGroup))
                return false;

            var result = scheduler.GetJobNames(jobGroup);

            if (result == null)
                return false;

            return result.Exists(jobName);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public object GetJobData(object key, string jobName, string jobGroup)
        {
            // Data for pure extern jobs comes from the custom scheduler; all other jobs read the
            // Quartz data map.
            if (customScheduler.ExistsJob(jobName, jobGroup) && !customScheduler.IsAdditionalExtern(jobName, jobGroup))
                return customScheduler.GetJobData(key, jobName, jobGroup);

            if (string.IsNullOrEmpty(jobName) || string.IsNullOrEmpty(jobGroup) || key == null)
                return null;
            
            var list = scheduler.GetJobDetail(jobName, jobGroup).JobDataMap;
            // A missing key gives null rather than an exception.
            return !list.Contains(key) ? null : list[key];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void Shutdown()
        {
            // The custom scheduler is always shut down; Quartz is skipped when it is already shut
            // down.
            customScheduler.Shutdown();

            if (scheduler.IsShutdown)
                return;

            scheduler.Shutdown(false);
        }
        #endregion

        /// <summary>
        /// Dispose releases only Quartz; the custom scheduler is shut down only through Shutdown.
        /// </summary>
        public void Dispose()
        {
            Release();
        }
    }
}
