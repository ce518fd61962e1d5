/*
 * Filters a list of audit trail events in memory and records which user names and category texts
 * occurred among the accepted events. A new instance starts with one 28-day window ending at
 * construction time, the all-categories marker, the wildcard for text and user name, and empty
 * device and configuration lists. Callers adjust the public properties and then call Execute.
 * Afterwards FoundUserNames and FoundCategories describe that run only, because Execute clears and
 * refills the same lists each time.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Resources.AuditTrail;

namespace Jalvirio.Fdm.Common.AuditTrailService
{
    // ReSharper disable InconsistentNaming
    public class AuditTrailEventFilter : IAuditTrailEventFilter
    {
        /// <summary>
        /// Both lists belong to the instance, and FoundUserNames and FoundCategories return these
        /// same objects, so a caller holding one sees it cleared and refilled by the next Execute.
        /// </summary>
        private readonly List<string> _userList;
        private readonly List<string> _categoryList;

        // This properties are separated to remain more flexible.
        public AuditTrailEventFilter()
        {
            // Both bounds come from a single DateTime.Now reading, so the default window spans
            // exactly 28 days. For a filter built at 10:00, events from 10:00 four weeks earlier
            // up to 10:00 now qualify, with both ends inclusive.
            DateTime now = DateTime.Now;
            this.UseToDateTimes = true;
            DateTime to = now;
            this.UseFromDateTimes = true;
            DateTime from = now.Subtract(new TimeSpan(28, 0, 0, 0)); // four weeks ago
            IList<IPeriod> periodsList = new List<IPeriod> { new Period(from, to) };
            this.Periods = periodsList;

            // With these defaults every event passes the category check, since MatchCategory
            // accepts the marker outright; whether the text and user checks pass depends on how
            // TextFilter.MatchText treats the wildcard.
            CategoryExpression = Resources.AuditTrail.Resources.Str_FilterAllCategories;
            TextExpression = Resources.AuditTrail.Resources.Str_FilterWildcard;
            UserNameExpression = Resources.AuditTrail.Resources.Str_FilterWildcard;

            _userList = new List<string>();
            _categoryList = new List<string>();

            // Empty lists switch the device and configuration checks off, because Execute only
            // runs them when Count is above zero; the setters are private, so callers add ids to
            // these lists instead of replacing them.
            DeviceFilter = new List<long>();
            ConfigurationFilter = new List<long>();
        }

        public bool UseFromDateTimes { get; set; }

        public bool UseToDateTimes { get; set; }

        public IList<IPeriod> Periods { get; private set; }

        public string CategoryExpression { get; set; } 

        public string TextExpression { get; set; }

        public string UserNameExpression { get; set; }

        public IList<long> DeviceFilter { get; private set; }

        public IList<long> ConfigurationFilter { get; private set; }

        /// <summary>
        /// Checks run in a fixed order: from date, to date, category, text, user name, device,
        /// configuration. The first failure skips the event. Only accepted events raise count, so
        /// maxEvents caps the result size, not the number of events scanned. With maxEvents 2 and
        /// the first three events rejected, scanning goes on past them until two events are
        /// accepted.
        /// </summary>
        public IList<IAuditTrailEvent> Execute(IList<IAuditTrailEvent> unfilteredEvents, int maxEvents)
        {
            IList<IAuditTrailEvent> resultList = new List<IAuditTrailEvent>();
            // Each run restarts the found lists with the marker as their first entry, so even a
            // run that accepts nothing leaves one entry in each list.
            _userList.Clear();
            _userList.Add(Resources.AuditTrail.Resources.Str_FilterWildcard);
            _categoryList.Clear();
            _categoryList.Add(Resources.AuditTrail.Resources.Str_FilterAllCategories);

            if (null != unfilteredEvents)
            {
                int count = 0;

                foreach (IAuditTrailEvent auditTrailEvent in unfilteredEvents)
                {
                    // Stop when we reach the limit.
                    // Allow parameter -1 as value of max events to process all unfiltered events.
                    if (maxEvents >= 0 && count == maxEvents)
                    {
                        break;
                    }

                    if (this.UseFromDateTimes)
                    {
                        // The filter uses a time period (from - to). Which might be a multiple interval.
                        // There is an OR relationship if multiple time spans, but within a time across has to match
                        // one interval.
                        bool matchFromDate = false;
                        // Each bound is tested across all periods on its own. The from check
                        // passes if any period starts at or before the timestamp, and the to check
                        // below passes if any period stops at or after it. With the single default
                        // period this amounts to an inclusive range test.
                        foreach (var period in this.Periods)
                        {
                            if (period.StartTime <= auditTrailEvent.TimeStamp)
                            {
                                matchFromDate = true;
                            }
                        }
                        if (false == matchFromDate)
                        {
                            continue;
                        }
                    }

                    if (this.UseToDateTimes)
                    {
                        // The filter uses a time period (from - to). Which might be a multiple interval.
                        // There is an OR relationship if multiple time spans, but within a time across has to match
                        // one interval.
                        bool matchToDate = false;
                        foreach (var period in this.Periods)
                        {
                            if (period.StopTime >= auditTrailEvent.TimeStamp)
                            {
                                matchToDate = true;
                            }
                        }
                        if (false == matchToDate)
                        {
                            continue;
                        }
                    }

                    // A null or empty expression turns that check off entirely, so every event
                    // passes it.
                    if (string.IsNullOrEmpty(CategoryExpression) == false)
                    {
                        if (false == MatchCategory(CategoryExpression, auditTrailEvent))
                        {
                            continue;
                        }
                    }

                    if (string.IsNullOrEmpty(TextExpression) == false)
                    {
                        if (false == TextFilter.MatchText(this.TextExpression, auditTrailEvent.FullEventText))
                        {
                            continue;
                        }
                    }

                    if (string.IsNullOrEmpty(UserNameExpression) == false)
                    {
                        if (false == TextFilter.MatchText(this.UserNameExpression, auditTrailEvent.UserName))
                        {
                            continue;
                        }
                    }

                    // An event is dropped here only when its id is missing from the list and it
                    // carries the device flag, so events without that flag always pass. With
                    // DeviceFilter {5}, a configuration event with id 7 passes this check, while a
                    // device event with id 7 is skipped.
                    if (DeviceFilter.Count > 0)
                    {
                        bool onlyThoseDevices = false;
                        foreach (long id in DeviceFilter)
                        {
                            if (id == auditTrailEvent.DeviceOrConfigurationId)
                            {
                                onlyThoseDevices = true;
                                break;
                            }
                        }

                        if (false == onlyThoseDevices 
                            && (auditTrailEvent.Flags & AuditTrailEventFlags.IsDeviceRelatedEvent) != 0) 
                        {
                            continue;
                        }
                    }

                    if (ConfigurationFilter.Count > 0)
                    {
                        bool onlyThoseConfigs = false;
                        foreach (long id in ConfigurationFilter)
                        {
                            if (id == auditTrailEvent.DeviceOrConfigurationId)
                            {
                                onlyThoseConfigs = true;
                                break;
                            }
                        }

                        if (false == onlyThoseConfigs
                            && (auditTrailEvent.Flags & AuditTrailEventFlags.IsConfigurationRelatedEvent) != 0)
                        {
                            continue;
                        }
                    }

                    resultList.Add(auditTrailEvent);
                    count++;

                    // Contains does a linear search, so each name or category appears once, in the
                    // order it was first accepted.
                    if (false == _userList.Contains(auditTrailEvent.UserName))
                    {
                        _userList.Add(auditTrailEvent.UserName);
                    }

                    if (false == _categoryList.Contains(auditTrailEvent.CategoryText))
                    {
                        _categoryList.Add(auditTrailEvent.CategoryText);
                    }
                }
            }

            return resultList;
        }

        public IList<string> FoundUserNames
        {
            get
            {
                return _userList;
            }
        }

        public IList<string> FoundCategories
        {
            get
            {
                return _categoryList;
            }
        }

        /// <summary>
        /// string.Equals compares ordinally and case-sensitively, so a filter of "service" does not
        /// match a category text of "Service"; the all-categories marker matches any event.
        /// </summary>
        private static bool MatchCategory(string filterExpression, IAuditTrailEvent auditTrailEvent)
        {
            bool matches = true;

            // Always accept wildcard
            if (false == filterExpression.Equals(Resources.AuditTrail.Resources.Str_FilterAllCategories))
            {
                string catName = auditTrailEvent.CategoryText;
                if (false == filterExpression.Equals(catName))
                {
                    matches = false;
                }
            }

            return matches;
        }
    }
}
