/*
 * Loads device events and logbook entries for a set of device configurations and time slots from
 * the measurement database into one list sorted by timestamp, and reports what kinds of data and
 * extra columns the result holds. Callers first call one of the InitOrUpdate overloads, which fill
 * _timeSlots and _deviceConfigurations; the selection overload also sets IsLoadingNecessary by
 * comparing against the previous state. LoadEvents then resets the result flags and rebuilds
 * _allEvents by querying the whole time span in week-sized chunks, raising Progress along the way.
 * ApplyFilter reads from AllEvents, and AddUserComment stores a new comment in the database and
 * inserts it into the same sorted list, raising EventBindingAdded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    public class EventDataManager2
    {
        /// <summary>
        /// Used both as the per-query limit passed to GetDeviceEvents and as the running total at
        /// which loading stops and the data volume is marked as reduced.
        /// </summary>
        private const int MAX_EVENTS = 200000;
        /// <summary>
        /// Length of one loading chunk; 168 hours is one week, so a 400-hour span is read in three
        /// chunks.
        /// </summary>
        private const int MAX_LOAD_VALUES_CHUNK_TIME_IN_HOURS = 168;
        private readonly EventLogger _logger = EventLogger.Instance;
        private readonly Interfaces.DatabaseService.IDatabaseService _databaseService;
        private readonly IMessageService _messageService;
        private readonly IList<IPeriod> _timeSlots = new List<IPeriod>();
        private readonly IList<DeviceConfiguration> _deviceConfigurations = new List<DeviceConfiguration>();
        /// <summary>
        /// Keyed by timestamp, so each EventTimeStamp key holds at most one entry; LoadEvents
        /// replaces this instance with one built on EventTimeStampComparer.
        /// </summary>
        private SortedList<EventTimeStamp, EventBinding2> _allEvents = new SortedList<EventTimeStamp, EventBinding2>();

        public EventDataManager2(Interfaces.DatabaseService.IDatabaseService databaseService, IMessageService messageService)
        {
            _messageService = messageService;
            _databaseService = databaseService;
        }

        /// <summary>
        /// Rebuilds the slot and configuration lists from the selection and sets IsLoadingNecessary
        /// to whether they differ from the previous ones; _allEvents is left untouched, so a false
        /// result means the loaded events can be reused.
        /// </summary>
        public void InitOrUpdate(ICollection<ConfigurationSelection> selectedConfigurations, IList<IPeriod> selectedTimeSlots)
        {
            // Copies are taken before clearing because the comparisons below need the previous
            // state.
            var oldTimeSlots = new List<IPeriod>(_timeSlots);
            var oldConfigurationIds = new List<DeviceConfiguration>(_deviceConfigurations);
            _timeSlots.Clear();
            _deviceConfigurations.Clear();
            InitializeFromConfigurationSelection(selectedTimeSlots, selectedConfigurations);
            if (_timeSlots.Count != oldTimeSlots.Count)
            {
                // anzahl ist unterschiedlich --> definitiv neu laden
                IsLoadingNecessary = true;
                return;
            }
            var comparer = new PeriodComparer();
            foreach (var timeSlot in _timeSlots)
            {
                // BinarySearch returns a negative value when PeriodComparer finds no matching slot
                // among the previous ones.
                if (oldTimeSlots.BinarySearch(timeSlot, comparer) < 0)
                {
                    // Zeitraum ist nicht mehr vorhanden -> neu laden nötig
                    IsLoadingNecessary = true;
                    return;
                }
            }

            // Configurations are compared by count first and then by DatabaseId only, so the same
            // ids in a different order do not trigger a reload.
            IsLoadingNecessary = (_deviceConfigurations.Count != oldConfigurationIds.Count);
            if (IsLoadingNecessary)
                return;

            foreach (var currentDeviceConfiguration in _deviceConfigurations)
            {
                if (!oldConfigurationIds.Exists(c => c.Configuration.DatabaseId == currentDeviceConfiguration.Configuration.DatabaseId))
                {
                    // Konfiguration ist nicht mehr vorhanden -> neu laden nötig
                    IsLoadingNecessary = true;
                    return;
                }
            }

            IsLoadingNecessary = false;
        }

        /// <summary>
        /// Unlike the selection overload, this one clears the loaded events and always requests a
        /// reload.
        /// </summary>
        public void InitOrUpdate(IEnumerable<IConfiguration> configurations, IEnumerable<IPeriod> selectedTimeSlots)
        {
            IsLoadingNecessary = true;
            _timeSlots.Clear();
            _deviceConfigurations.Clear();
            _allEvents.Clear();
            InitializeFromConfiguration(selectedTimeSlots, configurations);
        }

        public event EventHandler<DeviceEventBindingEventArgs> EventBindingAdded;

        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// The flags are reset here because LoadEventsFromDatabase only ever sets them to true or
        /// ORs column bits in; without the reset, values from an earlier load would persist.
        /// </summary>
        public void LoadEvents()
        {
            DataIntegrity = VisualizationDataIntegrityType.Ok;
            AdditionalColumns = AdditionalEventColumns.None;
            ReducedDataVolume = false;
            ContainsLogbook = false;
            ContainsDeviceEvents = false;
            ContainsProgramLogbook = false;
            ContainsSelfCalibrationEvents = false;
            _allEvents = LoadEventsFromDatabase();
        }

        public bool IsLoadingNecessary
        {
            get;
            private set;
        }
        public VisualizationDataIntegrityType DataIntegrity
        {
            get;
            private set;
        }
        public bool ReducedDataVolume
        {
            get;
            private set;
        }
        public AdditionalEventColumns AdditionalColumns
        {
            get;
            private set;
        }
        public bool ContainsDeviceEvents
        {
            get;
            private set;
        }
        public bool ContainsSelfCalibrationEvents
        {
            get;
            private set;
        }
        public bool ContainsLogbook
        {
            get;
            private set;
        }
        public bool ContainsProgramLogbook
        {
            get;
            private set;
        }
        /// <summary>
        /// Returns the sorted list's Values view, so the order is timestamp order and later
        /// additions from AddUserComment appear in it.
        /// </summary>
        public IList<EventBinding2> AllEvents
        {
            get { return _allEvents.Values; }
        }

        /// <summary>
        /// Keeps entries whose device name matches ordinally, when the filter names a device, and
        /// whose category is in filter.Categories, unless IgnoreCategories is set; the result keeps
        /// timestamp order.
        /// </summary>
        public IList<EventBinding2> ApplyFilter(EventFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            var result = new List<EventBinding2>();
            var categories = filter.Categories;
            bool filterByDeviceName = !string.IsNullOrEmpty(filter.DeviceName);
            var sourceEventBindings = AllEvents;
            foreach (var eventBinding in sourceEventBindings)
            {
                if (filterByDeviceName && string.Compare(filter.DeviceName, eventBinding.DeviceName, StringComparison.Ordinal) != 0)
                    continue;

                if (!filter.IgnoreCategories && !categories.Contains(eventBinding.Category))
                    continue;

                result.Add(eventBinding);
            }
            return result;
        }

        /// <summary>
        /// Returns false when there is no measurement layer, the store call throws
        /// DatabaseException, or an entry with the same timestamp key is already loaded; in the
        /// last case the database call has already been made.
        /// </summary>
        public bool AddUserComment(DateTime timeStamp, string comment, string userName, string userId, long configurationDatabaseId, string deviceName)
        {
            // flankengetrigert
            var eventType = DeviceEventTypes.EventFlankBased;
            // The user-name flag is set only when both name and id are present, so a name without
            // an id gives a plain flank-based event.
            if (!string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(userId))
                eventType |= DeviceEventTypes.UserNamePresent;

            var deviceEvent = new DeviceEvent
            {
                TimeStamp = timeStamp,
                EventText = comment,
                EventCategory = DeviceEventCategoryType.UserComment,
                Flags = eventType,
                UserId = userId,
                UserName = userName,
                SeqNumber = 0,
                AdditionalEventInfo = null,
                DataIntegrity = DataIntegrityType.ChecksumInvalid
            };

            IMeasurementDatabaseLayer measurementDatabaseLayer;
            try
            {
                measurementDatabaseLayer = _databaseService.MeasurementDatabaseLayer;
                if (measurementDatabaseLayer == null)
                    return false;
                measurementDatabaseLayer.StoreIfNewDeviceEvents(configurationDatabaseId, new List<IDeviceEvent> { deviceEvent });
            }
            catch (DatabaseException ex)
            {
                _logger.Error(ex);
                return false;
            }

            // The binding is built from the stored event so its timestamp key matches the one used
            // for loaded events.
            var item = new EventBinding2(deviceEvent, configurationDatabaseId, deviceName);
            var timeStampKey = item.TimeStamp;
            if (_allEvents.ContainsKey(timeStampKey))
                return false;

            _allEvents.Add(timeStampKey, item);
            ContainsDeviceEvents = true;
            if (!string.IsNullOrEmpty(item.UserName))
            {
                AdditionalColumns |= AdditionalEventColumns.UserInformation;
            }
            // The handler is copied to a local first so an unsubscription between the null check
            // and the call cannot make it null.
            var eventHandler = EventBindingAdded;
            if (eventHandler != null)
            {
                eventHandler(this, new DeviceEventBindingEventArgs { EventBinding = item });
            }
            return true;
        }

        /// <summary>
        /// Resolves each configuration's device through the structural layer; configurations whose
        /// device cannot be found (null result or database error) are skipped and will not be
        /// loaded.
        /// </summary>
        private void InitializeFromConfiguration(IEnumerable<IPeriod> selectedTimeSlots, IEnumerable<IConfiguration> configurations)
        {
            foreach (var timeSlot in selectedTimeSlots)
            {
                _timeSlots.Add(timeSlot);
            }

            foreach (var configuration in configurations)
            {
                var device = GetDeviceFromDatabase(_databaseService.StructuralDatabaseLayer, configuration.DatabaseId);
                if (device == null)
                    continue;

                var deviceConfiguration = new DeviceConfiguration
                {
                    Device = device,
                    Configuration = configuration,
                    DeviceName = configuration.Tag
                };
                _deviceConfigurations.Add(deviceConfiguration);
            }
        }

        /// <summary>
        /// Time slots are the given slots plus one period per selected batch; only batch periods
        /// are checked against the list, so duplicates in selectedTimeSlots are kept.
        /// </summary>
        private void InitializeFromConfigurationSelection(IEnumerable<IPeriod> selectedTimeSlots, ICollection<ConfigurationSelection> selectedConfigurations)
        {
            foreach (var timeSlot in selectedTimeSlots)
            {
                _timeSlots.Add(timeSlot);
            }

            foreach (var selectedConfiguration in selectedConfigurations)
            {
                foreach (var selectedBatch in selectedConfiguration.SelectedBatches)
                {
                    var batch = selectedBatch.Batch;
                    var period = new Period(batch.StartTime, batch.StopTime);
                    if (!_timeSlots.Contains(period))
                    {
                        _timeSlots.Add(period);
                    }
                }
            }

            foreach (var selectedConfiguration in selectedConfigurations)
            {
                var deviceConfiguration = new DeviceConfiguration
                {
                    Device = selectedConfiguration.ParentDevice,
                    Configuration = selectedConfiguration.Configuration,
                    DeviceName = selectedConfiguration.Name
                };
                _deviceConfigurations.Add(deviceConfiguration);
            }
        }

        /// <summary>
        /// Loads the whole envelope from the earliest slot start to the latest slot stop, including
        /// any gaps between slots, in chunks of MAX_LOAD_VALUES_CHUNK_TIME_IN_HOURS; returns an
        /// empty list when the database layer is unavailable or there are no slots.
        /// </summary>
        private SortedList<EventTimeStamp, EventBinding2> LoadEventsFromDatabase()
        {
            var comparer = new EventTimeStampComparer();
            var eventBindings = new SortedList<EventTimeStamp, EventBinding2>(comparer);

            if (!_databaseService.IsDatabaseLayerAvailable)
                return eventBindings;

            if (_timeSlots == null || _timeSlots.Count == 0)
                return eventBindings;

            var measurementDatabaseLayer = _databaseService.MeasurementDatabaseLayer;
            var progressSender = Guid.NewGuid();
            var loadDataStartTime = DateTime.Now;
            double oldProgress = 0;
            try
            {
                int eventCount = 0;
                bool maxEventCountReached = false;
                // Finds the envelope: for slots 10–20 h and 0–5 h the range loaded is 0–20 h.
                var smallestStartTime = _timeSlots[0].StartTime;
                var biggestStopTime = _timeSlots[0].StopTime;
                for (int index = 1; index < _timeSlots.Count; index++)
                {
                    var timeSlot = _timeSlots[index];
                    if (timeSlot.StartTime < smallestStartTime)
                    {
                        smallestStartTime = timeSlot.StartTime;
                    }
                    if (biggestStopTime < timeSlot.StopTime)
                    {
                        biggestStopTime = timeSlot.StopTime;
                    }
                }
                // Known stored ranges per configuration id let chunks outside a configuration's
                // data be skipped without a query.
                var configurationsByDeviceId = GetTimeRangeFromDatabaseByDeviceConfigurationId();

                var startTimeSlot = smallestStartTime;
                // Example with a 400-hour envelope: chunks are 0–168 h, 168 h plus 1 ms to 336 h,
                // and 336 h plus 1 ms to 400 h after clipping.
                var stopTimeSlot = smallestStartTime.AddHours(MAX_LOAD_VALUES_CHUNK_TIME_IN_HOURS);

                do
                {
                    // Clipping the last chunk to the envelope end is what lets the equality test
                    // after the configuration loop end the do-while.
                    if (biggestStopTime < stopTimeSlot)
                    {
                        stopTimeSlot = biggestStopTime;
                    }

                    foreach (var deviceConfiguration in _deviceConfigurations)
                    {
                        var configuration = deviceConfiguration.Configuration;
                        IPeriod configurationRange;
                        // Configurations without a known range are queried for every chunk.
                        if (configurationsByDeviceId.TryGetValue(configuration.DatabaseId, out configurationRange))
                        {
                            if (stopTimeSlot < configurationRange.StartTime)
                                continue;
                            if (configurationRange.StopTime < startTimeSlot)
                                continue;
                        }
                        var eventList = measurementDatabaseLayer.GetDeviceEvents(configuration, new Period(startTimeSlot, stopTimeSlot), MAX_EVENTS);
                        // A single invalid checksum marks the whole load; nothing in this method
                        // sets it back to Ok.
                        if (!eventList.IsChecksumValid)
                        {
                            DataIntegrity = VisualizationDataIntegrityType.ChecksumError;
                        }
                        foreach (var currentEvent in eventList.Results)
                        {
                            var eventBinding = new EventBinding2(currentEvent, configuration.DatabaseId, deviceConfiguration.DeviceName);
                            var timeStampKey = eventBinding.TimeStamp;
                            // Entries whose timestamp key is already present, from any device, are
                            // dropped and the first one kept; only added entries count toward
                            // MAX_EVENTS.
                            if (!eventBindings.ContainsKey(timeStampKey))
                            {
                                eventCount++;
                                eventBindings.Add(timeStampKey, eventBinding);
                                ContainsDeviceEvents = true;
                                if (currentEvent.EventCategory == DeviceEventCategoryType.SelfCalibration
                                    && currentEvent.AdditionalCalibrationInfo != null)
                                {
                                    ContainsSelfCalibrationEvents = true;
                                }
                            }
                            // Column flags are set from every returned entry, including ones
                            // dropped as duplicates.
                            if (!string.IsNullOrEmpty(eventBinding.UserName))
                            {
                                AdditionalColumns |= AdditionalEventColumns.UserInformation;
                            }

                            if (eventBinding.RainWaterInformation != null)
                            {
                                AdditionalColumns |= AdditionalEventColumns.RainWaterStartTime;
                                AdditionalColumns |= AdditionalEventColumns.RainWaterMaxValue;
                                AdditionalColumns |= AdditionalEventColumns.RainWaterQuantity;
                                var deviceType = deviceConfiguration.Device.DeviceType;
                                // The duration column is added for rain-water data from any device
                                // type except this one, so it still appears if another device in
                                // the load supplies such data.
                                if (deviceType != DeviceType.Welnevan_FLV_BlueBox)
                                {
                                    AdditionalColumns |= AdditionalEventColumns.RainWaterDuration;
                                }
                            }

                            // Reaching the cap breaks only this entry loop; the flag then skips
                            // this configuration's logbook and ends the do-while after the current
                            // chunk.
                            if (eventCount == MAX_EVENTS)
                            {
                                ReducedDataVolume = true;
                                ReportEventBufferFull();
                                maxEventCountReached = true;
                                break;
                            }
                        }

                        // Logbook entries share the timestamp key space and the event count with
                        // device events.
                        if (!maxEventCountReached && DeviceInformation.SupportsLogbook(deviceConfiguration.Device))
                        {
                            var logbookEntryList = measurementDatabaseLayer.GetLogbookEntries(configuration, new Period(startTimeSlot, stopTimeSlot));
                            if (!logbookEntryList.IsChecksumValid)
                            {
                                DataIntegrity = VisualizationDataIntegrityType.ChecksumError;
                            }
                            foreach (var logbookEntry in logbookEntryList.Results)
                            {
                                var eventBinding = new EventBinding2(logbookEntry, configuration.DatabaseId, deviceConfiguration.DeviceName);
                                var timeStampKey = eventBinding.TimeStamp;
                                if (!eventBindings.ContainsKey(timeStampKey))
                                {
                                    eventCount++;
                                    eventBindings.Add(timeStampKey, eventBinding);
                                    ContainsLogbook = true;
                                    // Every logbook entry that is added sets ContainsLogbook,
                                    // while program logbook entries additionally set
                                    // ContainsProgramLogbook.
                                    if (logbookEntry.LogbookType == LogbookType.ProgramLogbook)
                                        ContainsProgramLogbook = true;
                                }
                                if (!string.IsNullOrEmpty(eventBinding.UserName))
                                {
                                    AdditionalColumns |= AdditionalEventColumns.UserInformation;
                                }

                                if (eventCount == MAX_EVENTS)
                                {
                                    ReducedDataVolume = true;
                                    ReportEventBufferFull();
                                    maxEventCountReached = true;
                                    break;
                                }
                            }
                        }
                    }

                    // The same flag doubles as the loop-end condition once the last, clipped chunk
                    // has been processed.
                    if (biggestStopTime == stopTimeSlot)
                        maxEventCountReached = true;

                    // progress
                    var measurementRange = biggestStopTime.ToOADate() - smallestStartTime.ToOADate();
                    // OADate values are in days; a zero-length envelope skips progress reporting.
                    // For 400 hours, the first chunk gives 168/400 = 42 percent.
                    if (measurementRange > 0)
                    {
                        var currentRange = stopTimeSlot.ToOADate() - smallestStartTime.ToOADate();
                        double progress = (currentRange / measurementRange) * 100;
                        // Progress is sent only when its integer percentage changes, to limit
                        // event traffic.
                        if ((int)progress != (int)oldProgress)
                        {
                            CalculateAndSendProgress(loadDataStartTime, progress, progressSender);
                            oldProgress = progress;
                        }
                    }

                    // next step
                    startTimeSlot = stopTimeSlot.AddMilliseconds(1);
                    stopTimeSlot = stopTimeSlot.AddHours(MAX_LOAD_VALUES_CHUNK_TIME_IN_HOURS);

                } while (!maxEventCountReached);
            }
            catch (DatabaseException)
            {
                // On a database or memory error, loading stops and the entries gathered so far are
                // still returned.
                ReportDatabaseError();
            }
            catch (OutOfMemoryException)
            {
                ReportOutOfMemoryError();
            }

            // A final 100 percent is always sent so listeners see completion, even after an error.
            CalculateAndSendProgress(loadDataStartTime, 100, progressSender);
            return eventBindings;
        }

        /// <summary>
        /// Estimates remaining time linearly: 10 seconds elapsed at 25 percent gives 0.4 seconds
        /// per percent, so 30 seconds left; at 100 percent the estimate is 0.
        /// </summary>
        private void CalculateAndSendProgress(DateTime loadDataStartTime, double progress, Guid progressSender)
        {
            var localProgress = Progress;
            if (localProgress == null)
                return;

            double duration = (DateTime.Now - loadDataStartTime).TotalSeconds;
            double secondsPerProgress = duration / progress;
            double calculatedSecondsLeft = secondsPerProgress * (100 - progress);
            // Invariant culture keeps the seconds number formatted the same regardless of the
            // user's locale.
            string informationText = string.Format(CultureInfo.InvariantCulture, Resources.SharedUserInterface.Resources.Str_InitEventTable, (int)calculatedSecondsLeft);

            var args = new ProgressEventArgs((int)progress, progressSender) { InformationText = informationText };
            localProgress(this, args);
        }

        /// <summary>
        /// The three Report methods do nothing when no message service was supplied.
        /// </summary>
        private void ReportOutOfMemoryError()
        {
            if (_messageService == null)
                return;
            _messageService.ReportOutOfMemoryError();
        }

        private void ReportDatabaseError()
        {
            if (_messageService == null)
                return;
            _messageService.ReportDatabaseError();
        }

        private void ReportEventBufferFull()
        {
            if (_messageService == null)
                return;
            _messageService.ReportEventBufferFull();
        }

        /// <summary>
        /// Returns null when the structural layer is missing or the lookup throws
        /// DatabaseException, which is logged; callers treat null as "skip this configuration".
        /// </summary>
        protected IDevice GetDeviceFromDatabase(IStructuralDatabaseLayer structuralDatabaseLayer, long configurationDatabaseId)
        {
            if (structuralDatabaseLayer == null)
                return null;
            try
            {
                var entity = new BusinessEntity { DatabaseId = configurationDatabaseId };
                var databaseResult = structuralDatabaseLayer.GetDevice(entity);
                return databaseResult.Result;
            }
            catch (DatabaseException ex)
            {
                _logger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Pairs a configuration with its device and the name shown for its events.
        /// </summary>
        private class DeviceConfiguration
        {
            public IDevice Device
            {
                get;
                set;
            }

            public IConfiguration Configuration
            {
                get;
                set;
            }

            public string DeviceName
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Maps configuration DatabaseId to its stored time range; only the first range per id is
        /// kept, null ranges are left out, and the map is empty when the database layer is
        /// unavailable.
        /// </summary>
        private IDictionary<long, IPeriod> GetTimeRangeFromDatabaseByDeviceConfigurationId()
        {
            var result = new Dictionary<long, IPeriod>();
            if (!_databaseService.IsDatabaseLayerAvailable)
                return result;

            foreach (var deviceConfiguration in _deviceConfigurations)
            {
                var timeRange = _databaseService.StructuralDatabaseLayer.GetConfigurationRange(deviceConfiguration.Configuration);
                if (timeRange != null && !result.ContainsKey(deviceConfiguration.Configuration.DatabaseId))
                {
                    result.Add(deviceConfiguration.Configuration.DatabaseId, timeRange);
                }
            }
            return result;
        }
    }
}
