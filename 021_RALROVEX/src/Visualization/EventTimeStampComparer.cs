/*
 * Orders event time stamps by time, then by the additional-hour flag, sequence number, numeric
 * event type and database id, moving to the next key only on a tie.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    public class EventTimeStampComparer : IComparer<EventTimeStamp>
    {
        public int Compare(EventTimeStamp x, EventTimeStamp y)
        {
            // Nulls sort before any non-null entry, and two nulls compare equal.
            if (x == null && y == null)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;

            var result = DateTime.Compare(x.TimeStamp, y.TimeStamp);
            if (result != 0)
                return result;

            // At equal times, the entry without the additional-hour flag sorts first, so two 02:30
            // stamps place the unflagged one ahead.
            if (!x.IsAdditionalHour && y.IsAdditionalHour)
                return -1;
            if (x.IsAdditionalHour && !y.IsAdditionalHour)
                return 1;

            result = x.SequenceNumber.CompareTo(y.SequenceNumber);
            if (result != 0)
                return result;

            result = ((int)x.EventType).CompareTo((int)y.EventType);
            if (result != 0)
                return result;
            return x.DatabaseId.CompareTo(y.DatabaseId);
        }
    }
}
