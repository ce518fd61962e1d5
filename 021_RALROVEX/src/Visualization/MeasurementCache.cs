/*
 * Keeps a cache of analog and digital measurements per channel over a list of time slots, plus a
 * table of rows that lines up timestamps across those slots. AddResults finds the slot matching a
 * period and shifts each timestamp by the distance from that slot's start to the first slot's
 * start. It then merges the shifted time into the row table, which has one column per slot, and
 * merges the original time into the channel's measurement list. Both merges walk a cursor through
 * lists that are already sorted, buffering new items and inserting them in front of the cursor.
 * The lists stay sorted only if each call's input arrives in ascending time order.
 * InitOrUpdateTimeSlots must run first, because a period with no matching slot is logged and
 * dropped.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    using System;
    using System.Collections.Generic;

    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Shared.Logging;
    using Jalvirio.Fdm.Common.BusinessEntities.Tables;

    using ExtendedDateTimeComparer = Jalvirio.Fdm.Common.BusinessEntities.ExtendedDateTimeComparer;

    using ExtendedDateTime = Jalvirio.Fdm.Common.BusinessEntities.ExtendedDateTime;

    using Jalvirio.Fdm.Common.Interfaces;

    public class MeasurementCache : ICache
    {
        /// <summary>
        /// Measurements per channel, each list kept in ascending order of the original, unshifted
        /// timestamp and with no repeated timestamp added by the merge.
        /// </summary>
        private readonly Dictionary<CombinedChannelInfo, List<IDigitalMeasurement>> _digitalCache =
            new Dictionary<CombinedChannelInfo, List<IDigitalMeasurement>>();

        private readonly Dictionary<CombinedChannelInfo, List<IAnalogMeasurement>> _analogCache =
            new Dictionary<CombinedChannelInfo, List<IAnalogMeasurement>>();

        /// <summary>
        /// Rows of the aligned table in ascending key order; a row's key is a timestamp shifted
        /// onto the first slot's timeline, and its Timestamps array holds the original time for
        /// each slot column.
        /// </summary>
        private readonly List<TimestampCacheEntry> _timestampCache = new List<TimestampCacheEntry>();

        /// <summary>
        /// Slot order defines the column index, and slot 0 is the reference timeline that every
        /// other slot is shifted onto.
        /// </summary>
        private readonly List<IPeriod> _timeSlots = new List<IPeriod>();

        private readonly EventLogger _logger = EventLogger.Instance;

        /// <summary>
        /// Shared by all merge steps; it orders timestamps and tells apart the two instances of a
        /// repeated hour through IsAdditionalHour.
        /// </summary>
        private static readonly ExtendedDateTimeComparer ExtendedDateTimeComparer = new ExtendedDateTimeComparer();

        /// <summary>
        /// Replaces the slot list and, when slots were set before, drops table rows whose key falls
        /// outside the new first slot. Only the row table is trimmed; the per-channel measurement
        /// lists are kept as they are.
        /// </summary>
        public void InitOrUpdateTimeSlots(IList<IPeriod> timeSlots)
        {
            if (_timeSlots.Count != 0)
            {
                // Removes the rows before the new first slot's start. For example, with row keys
                // 09:00, 10:00 and 11:00 and a start of 10:00, index is 1 and the 09:00 row is
                // removed; if no row is that late, index is -1 and every row goes.
                int index = _timestampCache.FindIndex((TimestampCacheEntry p) =>
                    timeSlots[0].StartTime <= p.Key.TimeStamp);

                if (index == -1)
                {
                    _timestampCache.Clear();
                }
                else if (index > 0)
                {
                    _timestampCache.RemoveRange(0, index);
                }

                // Removes the rows after the new first slot's stop in the same way, keeping
                // everything up to the last row whose key is at or before the stop.
                int index2 = _timestampCache.FindLastIndex((TimestampCacheEntry p) => 
                    p.Key.TimeStamp <= timeSlots[0].StopTime);
                if (index2 == -1)
                {
                    _timestampCache.Clear();
                }
                else if (index2 + 1 < _timestampCache.Count)
                {
                    _timestampCache.RemoveRange(index2 + 1, _timestampCache.Count - index2 - 1);
                }
            }

            // The old slot list is copied over in place rather than replaced, so a list returned
            // earlier by CachedPeriods reflects the change.
            _timeSlots.Clear();
            _timeSlots.AddRange(timeSlots);
        }

        /// <summary>
        /// Builds a new list on every call, analog keys first and then digital keys; a channel
        /// cached in both dictionaries appears twice.
        /// </summary>
        public IList<CombinedChannelInfo> CachedChannels
        {
            get
            {
                List<CombinedChannelInfo> list = new List<CombinedChannelInfo>();
                foreach (CombinedChannelInfo key in _analogCache.Keys)
                {
                    list.Add(key);
                }

                foreach (CombinedChannelInfo key in _digitalCache.Keys)
                {
                    list.Add(key);
                }

                return list;
            }
        }

        /// <summary>
        /// Returns the internal list itself, not a copy.
        /// </summary>
        public IList<IPeriod> CachedPeriods
        {
            get { return _timeSlots; }
        }

        /// <summary>
        /// Set once any merged timestamp has a nonzero millisecond part; it is only ever set to
        /// true, and ClearCache does not reset it.
        /// </summary>
        public bool ContainsTimestampsWith100MillisecondsPrecisision { get; private set; }

        public int RowCount
        {
            get { return _timestampCache.Count; }
        }

        /// <summary>
        /// Merges analog results for one period into the row table, the channel list, or both,
        /// depending on the flags in cacheDestination.
        /// </summary>
        public void AddResults(CombinedChannelInfo channelInfo, IPeriod period,
            IList<IAnalogMeasurement> analogMeasurements, CacheDestination cacheDestination = CacheDestination.Both)
        {
            ShiftInfo shiftInfo = this.CalculateShiftInformation(period);

            if (shiftInfo == null)
            {
                this._logger.Error("Timespan not found");
                return;
            }

            // Both tests can be true at once; the Both default runs the two merges side by side in
            // a single pass over the input.
            bool isInTimestampCacheMode = (cacheDestination & CacheDestination.TimestampCache) == CacheDestination.TimestampCache;
            bool isInMeasurementCacheMode = (cacheDestination & CacheDestination.MeasurementCache) == CacheDestination.MeasurementCache;

            TimeStampCacheState timeStampCacheState = null;
            MeasurementCacheState<IAnalogMeasurement> analogMeasurementCacheState = null;

            if (isInTimestampCacheMode)
            {
                // The slot's index becomes the column that this period's original timestamps are
                // written into on each row.
                timeStampCacheState = this.InitTimeStampCacheState(shiftInfo.CurrentColumn);
            }

            if(isInMeasurementCacheMode)
            {
                analogMeasurementCacheState = this.CreateAnalogMeasurementCacheState(channelInfo);
            }

            // Only consecutive measurements with an equal original timestamp are skipped, so a
            // repeat that is not adjacent to its twin still reaches the merge steps.
            ExtendedDateTime lastTimeStamp = null;
            foreach (IAnalogMeasurement analogMeasurement in analogMeasurements)
            {
                // The row key uses the shifted time so that the same offset into different slots
                // lands on the same row, while the measurement cache keeps the original time.
                ExtendedDateTime timeStampWithShift = new ExtendedDateTime(analogMeasurement.Timestamp + shiftInfo.Shift,
                    analogMeasurement.IsAdditionalHour);

                ExtendedDateTime currentTimeStamp = new ExtendedDateTime(analogMeasurement.Timestamp, analogMeasurement.IsAdditionalHour);

                if (lastTimeStamp == null || ExtendedDateTimeComparer.Compare(lastTimeStamp, currentTimeStamp) != 0)
                {
                    lastTimeStamp = currentTimeStamp;

                    if (isInTimestampCacheMode)
                    {
                        this.UpdateTimestampCacheEntry(timeStampCacheState, timeStampWithShift, currentTimeStamp);
                    }
                    if(isInMeasurementCacheMode)
                    {
                        this.UpdateMeasurementCacheEntry(analogMeasurementCacheState, analogMeasurement, currentTimeStamp);
                    }
                }
            }
             
            // Flushes whatever is still buffered after the last measurement; leaving this out
            // would lose the trailing new rows and measurements.
            if(isInTimestampCacheMode)
            {
                this.EndTimeStampCacheState(timeStampCacheState);
            }
            if(isInMeasurementCacheMode)
            {
                this.EndMeasurementCacheState(analogMeasurementCacheState);
            }
        }

        /// <summary>
        /// Digital counterpart of the analog overload, running the same merge steps against the
        /// digital dictionary.
        /// </summary>
        public void AddResults(CombinedChannelInfo channelInfo, IPeriod period,
            IList<IDigitalMeasurement> digitalMeasurements, CacheDestination cacheDestination = CacheDestination.Both)
        {
            ShiftInfo shiftInfo = this.CalculateShiftInformation(period);

            if (shiftInfo == null)
            {
                this._logger.Error("Timespan not found");
                return;
            }

            bool isInTimestampCacheMode = (cacheDestination & CacheDestination.TimestampCache) == CacheDestination.TimestampCache;
            bool isInMeasurementCacheMode = (cacheDestination & CacheDestination.MeasurementCache) == CacheDestination.MeasurementCache;

            TimeStampCacheState timeStampCacheState = null;
            MeasurementCacheState<IDigitalMeasurement> digitalMeasurementCacheState = null;

            if (isInTimestampCacheMode)
            {
                timeStampCacheState = this.InitTimeStampCacheState(shiftInfo.CurrentColumn);
            }

            if (isInMeasurementCacheMode)
            {
                digitalMeasurementCacheState = this.InitDigitalMeasurementCacheState(channelInfo);
            }

            ExtendedDateTime lastTimeStamp = null;
            foreach (IDigitalMeasurement digitalMeasurement in digitalMeasurements)
            {
                ExtendedDateTime timeStampWithShift = new ExtendedDateTime(digitalMeasurement.Timestamp + shiftInfo.Shift,
                    digitalMeasurement.IsAdditionalHour);

                ExtendedDateTime currentTimeStamp = new ExtendedDateTime(digitalMeasurement.Timestamp, digitalMeasurement.IsAdditionalHour);

                if (lastTimeStamp == null || ExtendedDateTimeComparer.Compare(lastTimeStamp, currentTimeStamp) != 0)
                {
                    lastTimeStamp = currentTimeStamp;

                    if (isInTimestampCacheMode)
                    {
                        this.UpdateTimestampCacheEntry(timeStampCacheState, timeStampWithShift, currentTimeStamp);
                    }
                    if (isInMeasurementCacheMode)
                    {
                        this.UpdateMeasurementCacheEntry(digitalMeasurementCacheState, digitalMeasurement, currentTimeStamp);
                    }
                }
            }

            if (isInTimestampCacheMode)
            {
                this.EndTimeStampCacheState(timeStampCacheState);
            }
            if (isInMeasurementCacheMode)
            {
                this.EndMeasurementCacheState(digitalMeasurementCacheState);
            }
        }

        /// <summary>
        /// Empties the slots, the row table and both measurement dictionaries, then forces a
        /// garbage collection.
        /// </summary>
        public void ClearCache()
        {
            this._timeSlots.Clear();
            this._timestampCache.Clear();
            this._digitalCache.Clear();
            this._analogCache.Clear();
            GC.Collect();
        }
        
        /// <summary>
        /// Returns the row's per-slot array itself, so changes to it alter the cache; an index
        /// outside 0 to RowCount - 1 throws from the list indexer.
        /// </summary>
        public IExtendedDateTime[] GetTimestampsForRow(int rowNumber)
        {
            return _timestampCache[rowNumber].Timestamps;
        }

        public IExtendedDateTime GetMainTimestampForRow(int rowNumber)
        {
            return _timestampCache[rowNumber].Key;
        }

        /// <summary>
        /// Returns a new list holding the cached measurements whose raw Timestamp lies within the
        /// period, inclusive at both ends; any miss gives an empty list.
        /// </summary>
        public IList<IAnalogMeasurement> GetAnalogMeasurements(CombinedChannelInfo combinedChannelInfo, IPeriod period)
        {
            if(period.Duration < TimeSpan.Zero)
                return new List<IAnalogMeasurement>();

            List<IAnalogMeasurement> results;
            if (!_analogCache.TryGetValue(combinedChannelInfo, out results))
                return new List<IAnalogMeasurement>();

            // Both searches rely on the list being sorted. With timestamps 1, 2, 3, 4 and a period
            // from 2 to 3, startIndex is 1 and stopIndex is 2, so two items are returned.
            int startIndex = results.FindIndex(m => m.Timestamp >= period.StartTime);
            if (startIndex == -1)
                return new List<IAnalogMeasurement>();
            // A period that lies between two cached timestamps gives a stopIndex below startIndex,
            // and an empty list comes back.
            int stopIndex = results.FindLastIndex(m => m.Timestamp <= period.StopTime);
            if (stopIndex == -1 || stopIndex < startIndex)
                return new List<IAnalogMeasurement>();
            
            return results.GetRange(startIndex, stopIndex - startIndex + 1);
        }

        /// <summary>
        /// Same inclusive range cut as GetAnalogMeasurements, on the digital list of the channel.
        /// </summary>
        public IList<IDigitalMeasurement> GetDigitalMeasurements(CombinedChannelInfo combinedChannelInfo, IPeriod period)
        {
            if (period.Duration < TimeSpan.Zero)
                return new List<IDigitalMeasurement>();

            List<IDigitalMeasurement> results;
            if (!_digitalCache.TryGetValue(combinedChannelInfo, out results))
                return new List<IDigitalMeasurement>();

            int startIndex = results.FindIndex(m => m.Timestamp >= period.StartTime);
            if (startIndex == -1)
                return new List<IDigitalMeasurement>();
            int stopIndex = results.FindLastIndex(m => m.Timestamp <= period.StopTime);
            if (stopIndex == -1 || stopIndex < startIndex)
                return new List<IDigitalMeasurement>();

            return results.GetRange(startIndex, stopIndex - startIndex + 1);
        }

        /// <summary>
        /// Finds the first slot that PeriodComparer calls equal to the period and returns that
        /// slot's column together with its offset onto slot 0; it returns null when no slot
        /// matches.
        /// </summary>
        private ShiftInfo CalculateShiftInformation(IPeriod period)
        {
            PeriodComparer periodComparer = new PeriodComparer();
            for (int i = 0; i < _timeSlots.Count; ++i)
            {
                IPeriod timeSlot = _timeSlots[i];
                if (periodComparer.Compare(timeSlot, period) == 0)
                {
                    // For example, if slot 0 starts at 10:00 and the matching slot 2 starts at
                    // 12:00, the shift is minus two hours, so a reading at 12:05 is keyed as 10:05
                    // in column 2.
                    TimeSpan shift = _timeSlots[0].StartTime - timeSlot.StartTime;
                    int currentColumn = i;
                    return new ShiftInfo(shift, currentColumn);
                }
            }

            return null;   
        }

        /// <summary>
        /// Places the cursor on the first row if one exists. For an empty table the entry stays
        /// null, so every key is buffered and appended when the state is ended.
        /// </summary>
        private TimeStampCacheState InitTimeStampCacheState(int currentColumn)
        {
            TimeStampCacheState timeStampCacheState = new TimeStampCacheState(currentColumn);
            if (_timestampCache.Count > 0)
            {
                timeStampCacheState.TimestampCacheIndex = 0;
                timeStampCacheState.TimestampCacheEntry = _timestampCache[0];
            }
            return timeStampCacheState;
        }

        /// <summary>
        /// Creates and registers an empty list the first time a channel is seen. The state holds
        /// that same list, so its inserts go straight into the cache.
        /// </summary>
        private MeasurementCacheState<IAnalogMeasurement> CreateAnalogMeasurementCacheState(CombinedChannelInfo combinedChannelInfo)
        {
            List<IAnalogMeasurement> results;
            if (!_analogCache.TryGetValue(combinedChannelInfo, out results))
            {
                results = new List<IAnalogMeasurement>();
                _analogCache.Add(combinedChannelInfo, results);
            }
            MeasurementCacheState<IAnalogMeasurement> measurementCacheState = new MeasurementCacheState<IAnalogMeasurement>(results);
            if (results.Count > 0)
            {
                measurementCacheState.CacheIndex = 0;
                // The cursor entry is the timestamp of the cached measurement at CacheIndex, which
                // is the first one not yet passed by the merge.
                measurementCacheState.CacheEntry = new ExtendedDateTime(results[0].Timestamp, results[0].IsAdditionalHour);
            }
            return measurementCacheState;
        }

        private MeasurementCacheState<IDigitalMeasurement> InitDigitalMeasurementCacheState(CombinedChannelInfo combinedChannelInfo)
        {
            List<IDigitalMeasurement> results;
            if (!_digitalCache.TryGetValue(combinedChannelInfo, out results))
            {
                results = new List<IDigitalMeasurement>();
                _digitalCache.Add(combinedChannelInfo, results);
            }
            MeasurementCacheState<IDigitalMeasurement> measurementCacheState = new MeasurementCacheState<IDigitalMeasurement>(results);
            if (results.Count > 0)
            {
                measurementCacheState.CacheIndex = 0;
                measurementCacheState.CacheEntry = new ExtendedDateTime(results[0].Timestamp, results[0].IsAdditionalHour);
            }
            return measurementCacheState;
        }

        /// <summary>
        /// One merge step: buffered entries always belong just before the cursor row, and the
        /// cursor only moves forward. For example, with rows 1, 3, 5 and keys 2, 3, 4, 6 the table
        /// ends as 1 to 6, with the column set on rows 3, 2, 4 and 6.
        /// </summary>
        private void UpdateTimestampCacheEntry(TimeStampCacheState state, ExtendedDateTime key, ExtendedDateTime currentTimeStamp)
        {
            if(currentTimeStamp.TimeStamp.Millisecond != 0)
            {
                ContainsTimestampsWith100MillisecondsPrecisision = true;
            }
            
            // A null cursor means the merge has passed the last row, so every later key becomes a
            // buffered row for EndTimeStampCacheState to append.
            if (state.TimestampCacheEntry != null)
            {
                int order = ExtendedDateTimeComparer.Compare(key, state.TimestampCacheEntry.Key);
                // A key before the cursor row has no row yet; it is buffered, and it gets inserted
                // once the cursor moves or the state ends.
                if (order < 0)
                {
                    TimestampCacheEntry newEntry = CreateTimestampCacheEntry(key, state.CurrentColumn, currentTimeStamp);
                    state.TimestampsToAdd.Add(newEntry);
                    return;
                }
                // On a matching row the column is filled and the buffer is flushed in front of it.
                // The index is raised by the buffer size so that it still points at this row.
                if (order == 0)
                {
                    TimestampCacheEntry cacheEntry = _timestampCache[state.TimestampCacheIndex];
                    cacheEntry.Timestamps[state.CurrentColumn] = currentTimeStamp;
                    _timestampCache.InsertRange(state.TimestampCacheIndex, state.TimestampsToAdd);
                    state.TimestampCacheIndex += state.TimestampsToAdd.Count;
                    state.TimestampsToAdd.Clear();
                    return;
                }

                // When the key is past the cursor, the buffer is flushed, and the index moves past
                // both the inserted rows and the cursor row before scanning onward.
                _timestampCache.InsertRange(state.TimestampCacheIndex, state.TimestampsToAdd);
                state.TimestampCacheIndex += state.TimestampsToAdd.Count + 1;
                state.TimestampsToAdd.Clear();

                bool addNewEntry = true;
                // Scans for the first row whose key is not below the incoming key. An equal row is
                // filled and becomes the cursor; a later row becomes the cursor and a new row is
                // buffered; reaching the end clears the cursor.
                for (int i = state.TimestampCacheIndex; i <= _timestampCache.Count; i++)
                {
                    if (i == _timestampCache.Count)
                    {
                        state.TimestampCacheEntry = null;
                    }
                    else
                    {
                        TimestampCacheEntry cacheEntry = _timestampCache[i];
                        int order2 = ExtendedDateTimeComparer.Compare(key, cacheEntry.Key);
                        if (order2 < 0)
                        {
                            state.TimestampCacheIndex = i;
                            state.TimestampCacheEntry = cacheEntry;
                            break;
                        }
                        if (order2 == 0)
                        {
                            cacheEntry.Timestamps[state.CurrentColumn] = currentTimeStamp;
                            state.TimestampCacheIndex = i;
                            state.TimestampCacheEntry = cacheEntry;
                            addNewEntry = false;
                            break;
                        }
                    }
                }

                if (addNewEntry)
                {
                    TimestampCacheEntry newEntry = CreateTimestampCacheEntry(key, state.CurrentColumn, currentTimeStamp);
                    state.TimestampsToAdd.Add(newEntry);
                    return;
                }
            } 
            else
            {
                // Empty table or cursor past the end: the key can only follow every existing row.
                TimestampCacheEntry newEntry = CreateTimestampCacheEntry(key, state.CurrentColumn, currentTimeStamp);
                state.TimestampsToAdd.Add(newEntry);
            }
        }

        /// <summary>
        /// Merges one measurement into the channel list, using the same cursor and buffer scheme as
        /// the row table, but comparing original timestamps. A measurement whose timestamp is
        /// already cached is dropped, so the cached one is kept.
        /// </summary>
        private void UpdateMeasurementCacheEntry<T>(MeasurementCacheState<T> state, T measurement, IExtendedDateTime currentTimestamp) where T : IMeasurement
        {
            if (state.CacheEntry != null)
            {
                int order = ExtendedDateTimeComparer.Compare(currentTimestamp, state.CacheEntry); 
                if (order < 0)
                {
                    state.MeasurementsToAdd.Add(measurement);
                    return;
                }
                // On an equal timestamp the buffered measurements are flushed before the cursor,
                // and the incoming one is not added; the cursor stays on the cached measurement.
                if (order == 0)
                {
                    state.CachedMeasurements.InsertRange(state.CacheIndex, state.MeasurementsToAdd);
                    state.CacheIndex += state.MeasurementsToAdd.Count;
                    state.MeasurementsToAdd.Clear();
                    return;
                }

                // When the incoming measurement is past the cursor, the buffer is flushed and the
                // index moves past the cursor measurement.
                state.CachedMeasurements.InsertRange(state.CacheIndex, state.MeasurementsToAdd);
                state.CacheIndex += state.MeasurementsToAdd.Count + 1;
                state.MeasurementsToAdd.Clear();

                bool addNewEntry = true;
                // Moves the cursor to the first cached measurement later than the incoming one, or
                // clears it at the end of the list. An equal timestamp on the way does not stop
                // the scan; it only marks the incoming measurement as already present.
                for (int i = state.CacheIndex; i <= state.CachedMeasurements.Count; ++i)
                {
                    if (i == state.CachedMeasurements.Count)
                    {
                        state.CacheEntry = null;
                    }
                    else
                    {
                        T cachedMeasurement = state.CachedMeasurements[i];
                        ExtendedDateTime extendedDateTime = new ExtendedDateTime(cachedMeasurement.Timestamp,
                            cachedMeasurement.IsAdditionalHour);
                        int order2 = ExtendedDateTimeComparer.Compare(currentTimestamp, extendedDateTime);
                        if (order2 < 0)
                        {
                            state.CacheIndex = i;
                            state.CacheEntry = extendedDateTime;
                            break;
                        }
                        if (order2 == 0)
                        {
                            addNewEntry = false;
                        }
                    }
                }

                if (addNewEntry)
                {
                    state.MeasurementsToAdd.Add(measurement);
                    return; 
                }
            } 
            else
            {
                state.MeasurementsToAdd.Add(measurement);
            }
        }

        /// <summary>
        /// Inserts the remaining buffered rows in front of the cursor row, or appends them when the
        /// cursor has run past the end.
        /// </summary>
        private void EndTimeStampCacheState(TimeStampCacheState state)
        {
            if (state.TimestampCacheEntry == null)
            {
                _timestampCache.AddRange(state.TimestampsToAdd);
                state.TimestampsToAdd.Clear();
            }
            else
            {
                _timestampCache.InsertRange(state.TimestampCacheIndex, state.TimestampsToAdd);
                state.TimestampsToAdd.Clear();
            }
        }

        /// <summary>
        /// Puts the remaining buffered measurements into the channel list, in front of the cursor
        /// or at the end, which keeps the list sorted.
        /// </summary>
        private void EndMeasurementCacheState<T>(MeasurementCacheState<T> state) where T : IMeasurement
        {
            if (state.CacheEntry == null)
            {
                state.CachedMeasurements.AddRange(state.MeasurementsToAdd);
                state.MeasurementsToAdd.Clear();
            }
            else
            {
                state.CachedMeasurements.InsertRange(state.CacheIndex, state.MeasurementsToAdd);
                state.MeasurementsToAdd.Clear();
            }
        }

        /// <summary>
        /// The row gets one slot per current time slot, and only the given column is filled; the
        /// other columns stay null until those slots' results are merged onto the same key.
        /// </summary>
        private TimestampCacheEntry CreateTimestampCacheEntry(ExtendedDateTime key, int currentColumn, IExtendedDateTime value)
        {
            TimestampCacheEntry newEntry = new TimestampCacheEntry(key, _timeSlots.Count);
            newEntry.Timestamps[currentColumn] = value;
            return newEntry;
        }

        /// <summary>
        /// Per-call cursor into the row table: TimestampCacheIndex points at TimestampCacheEntry,
        /// and -1 means the table was empty at the start.
        /// </summary>
        private class TimeStampCacheState
        {
            public TimeStampCacheState(int currentColumn)
            {
                CurrentColumn = currentColumn;
                TimestampCacheIndex = -1;
                TimestampsToAdd = new List<TimestampCacheEntry>();
            }

            public int CurrentColumn { get; private set; }

            public int TimestampCacheIndex { get; set; }

            public TimestampCacheEntry TimestampCacheEntry { get; set; }

            public IList<TimestampCacheEntry> TimestampsToAdd { get; private set; }
        }

        /// <summary>
        /// Column index of a matched slot and the offset that is added to its timestamps to move
        /// them onto slot 0's timeline.
        /// </summary>
        private class ShiftInfo
        {
            public ShiftInfo(TimeSpan shift, int currentColumn)
            {
                Shift = shift;
                CurrentColumn = currentColumn;
            }

            public TimeSpan Shift { get; private set; }

            public int CurrentColumn { get; private set; }
        }

        /// <summary>
        /// One aligned row, keyed by the shifted timestamp, with one original timestamp per slot
        /// column.
        /// </summary>
        private class TimestampCacheEntry : IEquatable<TimestampCacheEntry>
        {
            public TimestampCacheEntry(IExtendedDateTime key, int timestampColumnCount)
            {
                Key = key;
                Timestamps = new IExtendedDateTime[timestampColumnCount];
            }

            public IExtendedDateTime Key { get; private set; }

            public IExtendedDateTime[] Timestamps { get; private set; }
    
            /// <summary>
            /// Two rows are equal when their keys have the same timestamp and the same
            /// additional-hour flag; the per-slot array is not compared.
            /// </summary>
            public bool Equals(TimestampCacheEntry other)
            {
                if (other == null)
                {
                    return false;
                }
                return Key.TimeStamp == other.Key.TimeStamp && Key.IsAdditionalHour == other.Key.IsAdditionalHour;
            }
        }

        /// <summary>
        /// Per-call cursor into one channel's measurement list; CacheEntry is the timestamp at
        /// CacheIndex, and null means the cursor is past the last measurement.
        /// </summary>
        private class MeasurementCacheState<T> where T : IMeasurement
        {
            public MeasurementCacheState(List<T> cachedMeasurements)
            {
                CachedMeasurements = cachedMeasurements;
                MeasurementsToAdd = new List<T>();
            }

            public List<T> CachedMeasurements { get; private set; }

            public IList<T> MeasurementsToAdd { get; private set; }

            public int CacheIndex { get; set; }

            public IExtendedDateTime CacheEntry { get; set; }
        }
    }
}
