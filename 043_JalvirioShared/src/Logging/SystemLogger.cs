using System;
using System.Collections.Specialized;
using System.Diagnostics;

using Microsoft.Win32;

namespace Jalvirio.Shared.Logging
{
    /// <summary>
    /// Component for writing logs to the EventLog from the System framework 
    /// </summary>
    public class SystemLogger
    {
        #region Private Fields
        private static readonly ListDictionary loggerList = new ListDictionary();
        private static SystemLogger instance;
        private EventLog log;
        private int evtId;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the SystemLogger class.
        /// </summary>
        /// <param name="logName">Name of the log.</param>
        private SystemLogger(string logName)
            : this(logName, Process.GetCurrentProcess().ProcessName, ".")
        {
        }

        /// <summary>
        /// Initializes a new instance of the SystemLogger class.
        /// </summary>
        /// <param name="logName">Name of the log.</param>
        /// <param name="source">The source.</param>
        /// <param name="machineName">Name of the machine.</param>
        private SystemLogger(string logName, String source, String machineName)
        {
        }

        /// <summary>
        /// Check if the log do exist
        /// </summary>
        /// <param name="logName">Log Name</param>
        /// <returns></returns>
        private bool ExistsLog(string logName)
        {
            // Open log node
            return (Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\Eventlog\" + logName) != null);
        }

        // End ExistsLog(...)
        #endregion

        #region Specific Public Methods
        #region Error
        public void Error(string message, int eventId, short categoryId)
        {
            if (this.log == null)
            {
                return;
            }
            this.log.WriteEntry(message, EventLogEntryType.Error, eventId, categoryId);
        }

        public void Error(string message, short catId)
        {
            Error(message, evtId++, catId);
        }

        public void Error(string message, int eventId)
        {
            Error(message, eventId, 0);
        }

        public void Error(string message)
        {
            Error(message, evtId++);
        }

        public Exception Error(Exception ex, short catId)
        {
            Error(ex.Message, catId);
            return ex;
        }

        public Exception Error(Exception ex, string message, short catId)
        {
            evtId++;
            Error(message, evtId, catId);
            return Error(ex, evtId, catId);
        }

        public Exception Error(Exception ex, int eventId)
        {
            Error(ex.Message, eventId);
            return ex;
        }

        public Exception Error(Exception ex, int eventId, short catId)
        {
            Error(ex.Message, eventId, catId);
            return ex;
        }

        public Exception Error(Exception ex, string text)
        {
            Error(ex.Message + "Text: " + text);
            return ex;
        }

        public Exception Error(Exception ex)
        {
            Error(ex.Message);
            return ex;
        }
        #endregion

        #region Warn
        public void Warn(string message, int eventId, short categoryId)
        {
            if (this.log == null)
            {
                return;
            }
            this.log.WriteEntry(message, EventLogEntryType.Warning, eventId, categoryId);
        }

        public void Warn(string message, short catId)
        {
            Warn(message, evtId++, catId);
        }

        public void Warn(string message, int eventId)
        {
            Warn(message, eventId, 0);
        }

        public void Warn(string message)
        {
            Warn(message, evtId++);
        }
        #endregion

        #region Fatal
        public void Fatal(string message, int eventId, short categoryId)
        {
            if (this.log == null)
            {
                return;
            }
            this.log.WriteEntry(message, EventLogEntryType.FailureAudit, eventId, categoryId);
        }

        public void Fatal(string message, short catId)
        {
            Fatal(message, evtId++, catId);
        }

        public void Fatal(string message, int eventId)
        {
            Fatal(message, eventId, 0);
        }

        public void Fatal(string message)
        {
            Fatal(message, evtId++);
        }

        public Exception Fatal(Exception ex, string message, short catId)
        {
            evtId++;
            Fatal(message, evtId, catId);
            return Fatal(ex, evtId, catId);
        }

        public Exception Fatal(Exception ex, int eventId, short catId)
        {
            Fatal(ex.Message, eventId, catId);
            return ex;
        }

        public Exception Fatal(Exception ex, string message)
        {
            Fatal(ex, message, 0);
            return ex;
        }

        public Exception Fatal(Exception ex, int eventId)
        {
            Fatal(ex.Message, eventId);
            return ex;
        }

        public Exception Fatal(Exception ex, short catId)
        {
            Fatal(ex.Message, catId);
            return ex;
        }

        public Exception Fatal(Exception ex)
        {
            Fatal(ex.Message);
            return ex;
        }
        #endregion

        #region Info
        public void Info(string message, int eventId, short categoryId)
        {
            if (this.log == null)
            {
                return;
            }
            this.log.WriteEntry(message, EventLogEntryType.Information, eventId, categoryId);
        }

        public void Info(string message, int eventId)
        {
            Info(message, eventId, 0);
        }

        public void Info(string message, short catId)
        {
            Info(message, evtId++, catId);
        }

        public void Info(string message)
        {
            Info(message, evtId++);
        }
        #endregion

        #region Debug
        public void Debug(string message)
        {
        }
        #endregion
        #endregion

        #region Miscellaneous Methods

        public EventLogEntryCollection GetEntries()
        {
            if (log == null)
            {
                return null;
            }
            // End if
            return log.Entries;
        }

        public void Clear()
        {
            if (log == null)
            {
                return;
            }
            // End if
            log.Clear();
        }

        public void Close()
        {
            if (log == null)
            {
                return;
            }
            // End if
            log.Close();
            log = null;
        }

        public void Delete()
        {
            if (log == null)
            {
                return;
            }
            // End if
            if (EventLog.SourceExists(log.Source, log.MachineName))
            {
                EventLog.DeleteEventSource(log.Source, log.MachineName);
            }
            // End if
            if (log.LogDisplayName != "Application" &&
                log.LogDisplayName != "Security" &&
                log.LogDisplayName != "System" &&
                EventLog.Exists(log.LogDisplayName, log.MachineName))
            {
                EventLog.Delete(log.LogDisplayName, log.MachineName);
            }
            // End if
            if (log != null)
                log.Close();
            log = null;
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Gets the instance of the SystemLogger object associated with the specified ID.
        /// </summary>
        /// <param name="loggerId">The logger id.</param>
        /// <param name="logName">Name of the log.</param>
        /// <returns>An object that has the associated ID.</returns>
        public static SystemLogger GetLogger(string loggerId, string logName)
        {
            return GetLogger(loggerId, logName, Process.GetCurrentProcess().ProcessName, ".");
        }

        // End GetLogger(...)

        /// <summary>
        /// Gets the instance of the SystemLogger object associated with the specified ID.
        /// </summary>
        /// <returns>An object that has the associated ID.</returns>
        public static SystemLogger GetLogger(string loggerId, string logName, string machine, string source)
        {
            // Checking if the client object is in the list
            if (loggerList.Contains(loggerId))
            {
                return (SystemLogger)(loggerList[loggerId]);
            }
            // End if
            // Adding to the list
            loggerList.Add(loggerId, new SystemLogger(logName, machine, source));
            // Returning the client object			
            return (SystemLogger)(loggerList[loggerId]);
        }

        // End GetLogger(...)

        /// <summary>
        /// Gets the instance of the SystemLogger object.
        /// </summary>
        /// <returns>The result of the operation.</returns>
        public static SystemLogger Instance()
        {
            // Checking if the instance already exists
            if (instance == null)
            {
                instance = new SystemLogger("Fabrikam Event Trace");
            }
            // End if
            return instance;
        }

        /// <summary>
        /// Gets the instance of the SystemLogger object.
        /// </summary>
        /// <returns>The result of the operation.</returns>
        public static SystemLogger Instance(string logName)
        {
            // Checking if the instance already exists
            if (instance == null)
            {
                instance = new SystemLogger(logName);
            }
            // End if
            return instance;
        }

        /// <summary>
        /// Gets the instance of the SystemLogger object.
        /// </summary>
        /// <returns>The result of the operation.</returns>
        public static SystemLogger Instance(string logName, String machine, String source)
        {
            // Checking if the instance already exists
            if (instance == null)
            {
                instance = new SystemLogger(logName, machine, source);
            }
            // End if
            return instance;
        }
        #endregion
    }
}
