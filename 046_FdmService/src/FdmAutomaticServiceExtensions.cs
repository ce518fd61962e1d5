/*
 * Static extension helpers for the service. They flatten StringCollections into a list or a single
 * concatenated string. They find and remove automatic jobs in queues and lists, matching by exact
 * runtime type plus Id or by name, and filter stored job records by kind through boolean flags.
 * They also read or clear the settings object that a Quartz job keeps under the
 * "AutomaticJobSettingsKey" entry of its data map. Most helpers return an empty result, false or
 * null on null input instead of throwing.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Fdm.Automatic.WindowsService.Schedule.Jobs;
using Quartz;
using Quartz.Util;

namespace Jalvirio.Fdm.Automatic.WindowsService
{
    public static class FdmAutomaticServiceExtensions
    {
        /// <summary>
        /// Copies each string in collection order, and a null collection yields a new empty list
        /// rather than null, so callers can iterate without a check.
        /// </summary>
        public static List<string> ToList(this StringCollection collection)
        {
            if (collection == null)
            {
                return new List<string>();
            }
            List<string> theList = new List<string>();
            foreach (string it in collection)
            {
                theList.Add(it);
            }
            return theList;
        }

        /// <summary>
        /// Strings are joined with no separator, so "a" and "b" give "ab", and a null collection
        /// gives an empty string.
        /// </summary>
        public static string ToStr(this StringCollection collection)
        {
            if (collection == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            foreach (string it in collection)
            {
                sb.Append(it);
            }
            return sb.ToString();
        }

        /// <summary>
        /// A match needs exact runtime type equality, not assignability, so a subclass of t does
        /// not match. Enumerating the queue does not dequeue anything.
        /// </summary>
        public static bool Exists(this Queue<FdmAutomaticJobBase> automaticJobs, System.Type t, long id)
        {
            if (automaticJobs == null)
            {
                return false;
            }
            foreach (FdmAutomaticJobBase fdmAutomaticJob in automaticJobs)
            {
                if (fdmAutomaticJob.GetType() == t && fdmAutomaticJob.Id == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses case-sensitive ordinal equality. Items with a null or empty name never match, and
        /// an empty search name returns false at once.
        /// </summary>
        public static bool Exists(this List<FdmAutomaticJobBase> automaticJobs, string name)
        {
            if (automaticJobs == null || string.IsNullOrEmpty(name))
            {
                return false;
            }
            foreach (FdmAutomaticJobBase item in automaticJobs)
            {
                if (!string.IsNullOrEmpty(item.Name) && item.Name.Equals(name))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Uses the same exact-type-plus-Id identity as GetById, and returns false if either
        /// argument is null.
        /// </summary>
        public static bool Exist(this List<FdmDbAutomaticJobBase> deviceList, FdmDbAutomaticJobBase dbAutomaticJob)
        {
            if (deviceList == null || dbAutomaticJob == null)
            {
                return false;
            }
            foreach (FdmDbAutomaticJobBase job in deviceList)
            {
                if (job.GetType() == dbAutomaticJob.GetType() && job.Id == dbAutomaticJob.Id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first list element whose runtime type and Id equal the probe's, which can be
        /// a different instance from the one passed in. Returns null when nothing matches or either
        /// argument is null.
        /// </summary>
        public static FdmDbAutomaticJobBase GetById(this List<FdmDbAutomaticJobBase> deviceList, FdmDbAutomaticJobBase dbAutomaticJob)
        {
            if (deviceList == null || dbAutomaticJob == null)
            {
                return null;
            }
            foreach (FdmDbAutomaticJobBase job in deviceList)
            {
                if (job.GetType() == dbAutomaticJob.GetType() && job.Id == dbAutomaticJob.Id)
                {
                    return job;
                }
            }
            return null;
        }

        /// <summary>
        /// Each flag enables one job kind, and a job is kept if any enabled flag matches it through
        /// `is`, so subclasses of a kind also pass. With only isReadValues and isPdfExport true, a
        /// list of read, print and PDF jobs yields the read and PDF jobs in their original order.
        /// All flags false gives an empty list.
        /// </summary>
        public static List<FdmDbAutomaticJobBase> GetByState(this List<FdmDbAutomaticJobBase> deviceList
            , bool isBinaryExport, bool isExcelExport, bool isReadValues, bool isDeleteValues, bool isTimeSynchronize, bool isPrintTemplate, bool isPdfExport, bool isWebExport, bool isCertificationExport, bool isMultiTemplatePdfExport)
        {
            if (deviceList == null)
            {
                return new List<FdmDbAutomaticJobBase>();
            }
            List<FdmDbAutomaticJobBase> filteredList = new List<FdmDbAutomaticJobBase>();
            foreach (FdmDbAutomaticJobBase job in deviceList)
            {
                // The last clause has no parentheses, but && binds tighter than ||, so it groups
                // the same way as the others.
                if ((isReadValues && job is FdmDbAutomaticReadJob)
                    || (isPrintTemplate && job is FdmDbAutomaticPrintJob )
                    || (isPdfExport && job is FdmDbAutomaticPdfExportJob)
                    || (isBinaryExport && job is FdmDbAutomaticBinaryExportJob)
                    || (isExcelExport && job is FdmDbAutomaticExcelExportJob)
                    || (isDeleteValues && job is FdmDbAutomaticDeleteValuesJob)
                    || (isTimeSynchronize && job is FdmDbAutomaticTimeSynchronizeJob)
                    || (isWebExport && job is FdmDbAutomaticWebExportJob)
                    || (isCertificationExport && job is FdmDbAutomaticCertificationExportJob)
                    || isMultiTemplatePdfExport && job is FdmDbAutomaticMultiTemplatePdfExportJob)
                {
                    filteredList.Add(job);
                }
            }
            return filteredList;
        }

        /// <summary>
        /// Determines whether the array contains an item or not.
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool Exists(this string[] arr, string item)
        {
            // Comparison is case-sensitive, and a null array or null item returns false.
            if (arr == null || item == null)
            {
                return false;
            }

            foreach (string url in arr)
            {
                if (url.Equals(item))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes an jobs from an IList
        /// </summary>
        /// <param name="jobs"></param>
        /// <param name="t"></param>
        /// <param name="jobIdentifier"></param>
        public static void Remove(this IList<FdmDbAutomaticJobBase> jobs, System.Type t, long jobIdentifier)
        {
            // Walks backwards so a removal does not shift indexes that are still to be visited.
            // Every matching job is removed, not just the first.
            for (int i = jobs.Count - 1; i >= 0; i--)
            {
                if (jobs[i].GetType() == t && jobs[i].Id == jobIdentifier)
                {
                    jobs.Remove(jobs[i]);
                }
            }
        }

        /// <summary>
        /// Gets an executing job or null
        /// </summary>
        /// <param name="s"></param>
        /// <param name="name"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        public static FdmAutomaticJobBase GetExecutingJob(this IScheduler s, string name, string group)
        {
            if (s == null || string.IsNullOrEmpty(name) || string.IsNullOrEmpty(group))
            {
                return null;
            }

            // Only jobs running at the moment of the call are searched, so a job that is scheduled
            // but not currently running gives null.
            IList<JobExecutionContext> executingJobs = s.GetCurrentlyExecutingJobs();
            
            foreach (JobExecutionContext execJob in executingJobs)
            {
                // Name and group must both match exactly and the data map must hold the settings
                // key. The value is cast with `as`, so a stored object of another type also gives
                // null.
                if (execJob.JobDetail != null && execJob.JobDetail.Name != null 
                    && execJob.JobDetail.Name.Equals(name) && execJob.JobDetail.Group != null
                    && execJob.JobDetail.Group.Equals(group) && execJob.JobDetail.JobDataMap.Contains("AutomaticJobSettingsKey"))
                {
                    return execJob.JobDetail.JobDataMap["AutomaticJobSettingsKey"] as FdmAutomaticJobBase;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears a jobs data.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="name"></param>
        /// <param name="group"></param>
        public static void ClearDataMap(this IScheduler s, string name, string group)
        {
            if (s == null || string.IsNullOrEmpty(name) || string.IsNullOrEmpty(group))
            {
                return;
            }

            // The key is kept with a null value rather than removed, so a later GetExecutingJob
            // for this job finds the key and returns null.
            JobDetail jobDetail = s.GetJobDetail(name, group);            
            if (jobDetail != null && jobDetail.JobDataMap != null && jobDetail.JobDataMap.Contains("AutomaticJobSettingsKey"))
            {
                jobDetail.JobDataMap["AutomaticJobSettingsKey"] = null;
            }
        }

        /// <summary>
        /// Checks equal counts and that each element of l occurs in others, ignoring order.
        /// Duplicates are not counted, so [1,1,2] against [1,2,2] returns true.
        /// </summary>
        public static bool ContainsAll(this List<int> l, List<int> others)
        {
            if (l == null || others == null || l.Count != others.Count)
            {
                return false;
            }
            foreach (int num in l)
            {
                if (!others.Contains(num))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
