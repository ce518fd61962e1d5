/*
 * Carries an event's time, additional-hour flag, sequence number, event type and database id, the
 * keys EventTimeStampComparer sorts by.
 */
using System;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    public class EventTimeStamp
    {
        public DateTime TimeStamp
        {
            get; set;
        }

        public bool IsAdditionalHour
        {
            get; set;
        }

        public long SequenceNumber
        {
            get; set;
        }

        public DeviceEventType EventType
        {
            get; set;
        }

        public long DatabaseId
        {
            get; set;
        }
    }
}
