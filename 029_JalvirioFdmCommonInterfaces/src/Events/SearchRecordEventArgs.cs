using System;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// EventArgs class for "search record" event.
    /// </summary>
    public class SearchRecordEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchRecordEventArgs"/> class.
        /// </summary>
        public SearchRecordEventArgs(DateTime dateTime)
        {
            SelectedTime = dateTime;
            BatchName = null;
            BatchNumber = null;
            IsSearchBatch = false;
        }

        public SearchRecordEventArgs(string batchName, string batchNumber)
        {
            SelectedTime = DateTime.MinValue;
            BatchName = batchName;
            BatchNumber = batchNumber;
            IsSearchBatch = true;
        }

        public bool IsSearchBatch { get; private set; }

        public DateTime SelectedTime { get; set; }

        public string BatchName { get; set; }

        public string BatchNumber { get; set; }
    }
}
