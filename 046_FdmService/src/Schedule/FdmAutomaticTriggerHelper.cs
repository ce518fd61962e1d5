/*
 * Works out time windows for an automatic job. GetStartTime and GetStopTime turn a fire time and a
 * TimeSpanType into window bounds: a custom span back from the fire time, the previous calendar
 * month or the previous calendar year. An unknown type throws ArgumentException. The batch members
 * query the database adapter for the current batch of the device named in the job trigger's extern
 * info and return that batch's start or stop.
 */
using System;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule
{
    public class FdmAutomaticTriggerHelper
    {
        #region Fields

        /// <summary>
        /// May be null; IsBatchTriggered handles a null job, so the batch methods return null
        /// instead of throwing.
        /// </summary>
        private readonly FdmDbAutomaticJobBase job;
        private readonly FdmDatabaseAdapter dbAdapter;
        private readonly EventLogger logger = EventLogger.GetLogger(Settings.Default.Logger);

        #endregion Fields

        #region Constructors

        public FdmAutomaticTriggerHelper(FdmDbAutomaticJobBase job, FdmDatabaseAdapter dbAdapter)
        {
            this.job = job;
            this.dbAdapter = dbAdapter;
        }

        #endregion Constructors

        #region Properties

        public bool IsBatchTriggered
        {
            get
            {
                // Short-circuits from job down to Device, so no member access happens on a null
                // link.
                return job != null && job.Trigger != null && job.Trigger.ExternInfo != null && job.Trigger.ExternInfo.Device != null;
            }
        }

        public DateTime? GetBatchStopTime()
        {
            if (!IsBatchTriggered) {
                return null;
            }

            Device device = job.Trigger.ExternInfo.Device;
            if (device == null) {
                return null;
            }

            // The batch is queried on every call, so reading both start and stop costs two
            // lookups.
            IBatch batch = dbAdapter.GetCurrentBatchesFromDevice(device.DatabaseId);
            if (batch == null) {
                logger.Error("FdmAutomaticTriggerHelper.GetBatchStopTime Error. Batch == null! Id: {0}");
                return null;
            }

            return batch.StopTime;
        }


        public DateTime? GetBatchStartTime()
        {
            if (!IsBatchTriggered) {
                return null;
            }

            Device device = job.Trigger.ExternInfo.Device;
            if (device == null) {
                return null;
            }

            IBatch batch = dbAdapter.GetCurrentBatchesFromDevice(device.DatabaseId);
            if (batch == null) {
                logger.Error("FdmAutomaticTriggerHelper.GetBatchStartTime Error. Batch == null! Id: {0}");
                return null;
            }

            return batch.StartTime;
        }


        public DateTime GetStartTime(DateTime fireTime, string timeslot, TimeSpanType timeSpanType)
        {
            // Custom with an empty timeslot returns DateTime.MaxValue; the calendar cases build
            // new values of Kind Unspecified at midnight, dropping fireTime's time of day.
            switch (timeSpanType) {
                case TimeSpanType.Custom:
                    if (string.IsNullOrEmpty(timeslot)) {
                        return DateTime.MaxValue;
                    }
                    // Example: timeslot "01:30:00" with fire time 10:00:20 gives 10:00:00 minus
                    // 1.5 h, that is 08:30:00.
                    return GetStartTime(fireTime, GetTimeSpan(timeslot));
                case TimeSpanType.LastMonth:
                    // Liefere den ersten Tag des letzten Monats.
                    DateTime lastMonth = fireTime.AddMonths(-1);
                    // AddMonths(-1) crosses the year boundary, so a fire time in month 1 gives day
                    // 1 of month 12 of the previous year.
                    return new DateTime(lastMonth.Year, lastMonth.Month, 1);
                case TimeSpanType.LastYear:
                    // Liefere den ersten Tag des letzten Jahres.
                    DateTime lastYear = fireTime.AddYears(-1);
                    return new DateTime(lastYear.Year, 1, 1);
                default:
                    throw new ArgumentException("Unknown time span type.");
            }
        }

        public DateTime GetStopTime(DateTime time, TimeSpanType timeSpanType)
        {
            switch (timeSpanType) {
                // Only seconds are removed, milliseconds stay: 10:00:20.5 becomes 10:00:00.5, the
                // same truncation GetStartTime applies.
                case TimeSpanType.Custom:
                    return time.AddSeconds(-time.Second); // Remove tewnties seconds often used in the trigger expression, because no suppress of times.
                case TimeSpanType.LastMonth:
                    // Liefere den letzten Tag des letzten Monats.
                    DateTime lastMonth = time.AddMonths(-1);
                    // DaysInMonth handles month lengths, so a time in month 3 gives day 28 or 29
                    // of month 2.
                    int days = DateTime.DaysInMonth(lastMonth.Year, lastMonth.Month);
                    // The end is 23:59:59.990 on the last day of the previous month, so the window
                    // misses only the final 10 ms.
                    return new DateTime(lastMonth.Year, lastMonth.Month, days, 23, 59, 59).AddMilliseconds(990);
                case TimeSpanType.LastYear:
                    // Liefere den letzten Tag des letzten Jahres.
                    DateTime lastYear = time.AddYears(-1);
                    // The end is 23:59:59.990 on day 31 of month 12 of the previous year.
                    return new DateTime(lastYear.Year, 12, 31, 23, 59, 59).AddMilliseconds(990);
                default:
                    throw new ArgumentException("Unknown time span type.");
            }
        }

        /// <summary>
        /// Gets the start time.
        /// </summary>
        /// <param name="fireTime">The fire time.</param>
        /// <param name="timeslot">The timeslot.</param>
        /// <returns></returns>
        public DateTime GetStartTime(DateTime fireTime, TimeSpan timeslot)
        {
            // Zeroes the seconds of fireTime, keeping milliseconds, then subtracts the span.
            return fireTime.AddSeconds(-fireTime.Second).Subtract(timeslot);
        }

        public DateTime MinStartTime
        {
            // A new DateTime each read, usable as a fixed lowest start value.
            get { return new DateTime(1900, 1, 1); }
        }

        #endregion Properties

        #region Methods
        #region Private Methods
        private TimeSpan GetTimeSpan(string timeSpan)
        {
            if (string.IsNullOrEmpty(timeSpan)) {
                return new TimeSpan(0, 0, 0);
            }
            // TimeSpan.Parse throws on malformed text; nothing here catches it, so the exception
            // leaves GetStartTime.
            return TimeSpan.Parse(timeSpan);
        }
        #endregion Private Methods
        #endregion Methods
    }
}
