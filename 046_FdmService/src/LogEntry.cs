using System;

namespace Jalvirio.Fdm.Automatic.WindowsService
{
    /// <summary>
    /// Log entry class.
    /// </summary>
    public class LogEntry
    {
        #region properties

        /// <summary>
        ///The entry type.
        /// </summary>
        public LogEntryType EntryType { get; private set; }

        /// <summary>
        /// The message, which descirbe the log entry.
        /// </summary>
        public string Message { get; private set; }
        
        /// <summary>
        /// The job id.
        /// </summary>
        public long Id { get; private set; }

        /// <summary>
        /// The datetime where the job should be startet.
        /// </summary>
        public DateTime? FireTime { get; private set; }

        /// <summary>
        /// The remedy for unusual log entries
        /// </summary>
        public string Remedy { get; private set; }
        #endregion
        
        /// <summary>
        /// Cons.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="entryType"></param>
        /// <param name="id"></param>
        /// <param name="fireTime"></param>
        /// <param name="remedy"></param>
        public LogEntry(string message, LogEntryType entryType, long id = 0, DateTime? fireTime = null, string remedy = null)
        {
            Message = message;
            EntryType = entryType;
            Id = id;
            FireTime = fireTime;
            Remedy = remedy;
        }

        /// <summary>
        /// Output as string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Message;
        }
    }
}
