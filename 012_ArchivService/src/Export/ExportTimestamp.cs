/*
 * Holds an export point in time with an additional-hour flag and two sequence numbers, and orders
 * such values. The comparer checks Timestamp first, then SequenceNumber, then SequenceNumber2, and
 * the flag last.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    public class ExportTimestamp
    {
        public ExportTimestamp(DateTime timestamp, bool isAdditionalHour = false, long sequenceNumber=0)
        {
            Timestamp = timestamp;
            IsAdditionalHour = isAdditionalHour;
            SequenceNumber = sequenceNumber;
        }

        public DateTime Timestamp { get; private set; }

        public bool IsAdditionalHour { get; private set; }

        public long SequenceNumber { get; private set; }

        /// <summary>
        /// Unlike the other properties it stays writable and is not set by the constructor, so it
        /// starts at 0.
        /// </summary>
        public ushort SequenceNumber2 { get; set; }
    }

    public class ExportTimestampComparer : IComparer<ExportTimestamp>
    {
        #region Implementation of IComparer<in ExportTimestamp>

        public int Compare(ExportTimestamp x, ExportTimestamp y)
        {
            if (x.Timestamp < y.Timestamp)
                return -1;
            if (x.Timestamp > y.Timestamp)
                return 1;

            if (x.SequenceNumber < y.SequenceNumber)
                return -1;
            if (x.SequenceNumber > y.SequenceNumber)
                return 1;

            if (x.SequenceNumber2 < y.SequenceNumber2)
                return -1;
            if (x.SequenceNumber2 > y.SequenceNumber2)
                return 1;

            // For example, with equal times and sequence numbers, x without the flag and y with it
            // gives -1, so the entry without the flag sorts first.
            if (!x.IsAdditionalHour && y.IsAdditionalHour)
                return -1;
            if (x.IsAdditionalHour && !y.IsAdditionalHour)
                return 1;

            return 0;
        }

        #endregion
    }
}
