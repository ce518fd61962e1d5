using System;
using System.Collections.Generic;
using System.Globalization;
using Jalvirio.Fdm.Automatic.WindowsService.Database;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Automatic.Resources;
using System.Threading;

namespace Jalvirio.Fdm.Automatic.WindowsService.Schedule
{
    /// <summary>
    /// This class provides an observer of the database storage. It
    /// observes automatically if the database is full.
    /// </summary>
    public class FdmAutomaticDatabaseStorageObserver : IDisposable
    {
        /// <summary>
        /// The interface to the database service
        /// </summary>
        private readonly FdmDatabaseAdapter _databaseAdapter;

        /// <summary>
        /// The service controller. It means the chance to send info and 
        /// warnings email. 
        /// </summary>
        private readonly FdmAutomaticServiceController _automaticServiceController;

        /// <summary>
        /// The timer. It invokes the check for database full 
        /// in a specified interval.
        /// </summary>
        private readonly Timer _timer;

        /// <summary>
        /// Flag indicates, that this object is disposed.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// The logger. It enables new entries in the log files.
        /// </summary>
        private EventLogger _logger = EventLogger.GetLogger(Settings.Default.Logger);

        /// <summary>
        /// Initializes a new instance of the <see cref="FdmAutomaticDatabaseStorageObserver"/> class.
        /// </summary>
        /// <param name="databaseAdapter">Reference to the database adapter.</param>
        /// <param name="automaticServiceController">Reference to the automatic service controller.</param>
        public FdmAutomaticDatabaseStorageObserver(FdmDatabaseAdapter databaseAdapter,
            FdmAutomaticServiceController automaticServiceController)
        {
            _databaseAdapter = databaseAdapter;
            _automaticServiceController = automaticServiceController;
            _timer = new Timer(o => CheckDatabaseDiskSpace(), null, TimeSpan.FromMinutes(1), TimeSpan.FromDays(1));
        }

        /// <summary>
        /// Called when the object is disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called when the object is disposed.
        /// </summary>
        /// <param name="disposing">Indicates if the function called from <see cref="Dispose"/>.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                _timer.Dispose();
            }

            _isDisposed = true;
        }

        /// <summary>
        /// Checks the database disk space.
        /// </summary>
        private void CheckDatabaseDiskSpace()
        {
            DatabaseInformation databaseInformation = ReadDatabaseInformation();
            if (IsDatabaseLimitReached(databaseInformation))
            {
                LogEntry logEntry = CreateLogEntry(databaseInformation);
                if (IsCheckLimitActivatedInDatabase())
                {
                    SendEmail(logEntry);
                }

                WriteLogEntry(logEntry);
            }
        }

        /// <summary>
        /// Determines whether the database check limit should be used.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the database check limit should be used; otherwise, <c>false</c>.
        /// </returns>
        private bool IsCheckLimitActivatedInDatabase()
        {
            try
            {
                string settingValue;
                if (_databaseAdapter.Service.StructuralDatabaseLayer.TryGetSetting("SHOW_DATABASE_SIZE_WARNING", out settingValue) &&
                    String.Equals(settingValue, Boolean.FalseString, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                return true;
            }
            catch (Exception exception)
            {
                _logger.Error(exception);
                return false;
            }
        }

        /// <summary>
        /// Reads the database information.
        /// </summary>
        /// <returns>
        /// The database information.
        /// </returns>
        private DatabaseInformation ReadDatabaseInformation()
        {
            try
            {
                return _databaseAdapter.Service.StructuralDatabaseLayer.GetDatabaseInformation();
            }
            catch (Exception exception)
            {
                _logger.Error(exception);
                return null;
            }
        }

        /// <summary>
        /// Determines whether the database limit is reached.
        /// </summary>
        /// <param name="databaseInformation">The database information which contains 
        /// the information about the database limit.</param>
        /// <returns>
        /// <c>true</c> if the database limit is reached; otherwise, <c>false</c>.
        /// </returns>
        private bool IsDatabaseLimitReached(DatabaseInformation databaseInformation)
        {
            if (databaseInformation == null)
            {
                return false;
            }

            try
            {
                string settingValue;
                int limitInMegaBytes = 2000;
                int param;
                if (_databaseAdapter.Service.StructuralDatabaseLayer.TryGetSetting("DATABASE_SIZE_WARNING_LIMIT", out settingValue) &&
                    Int32.TryParse(settingValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out param))
                {
                    limitInMegaBytes = param;
                }

                return databaseInformation.FreeSizeInMegaBytes != null && databaseInformation.FreeSizeInMegaBytes.Value <= limitInMegaBytes;
            }
            catch (Exception exception)
            {
                _logger.Error(exception);
                return false;
            }
        }

        /// <summary>
        /// Sends the email.
        /// </summary>
        /// <param name="logEntry">The log entry with information about the database limit.</param>
        private void SendEmail(LogEntry logEntry)
        {
            try
            {
                _automaticServiceController.SendAlarmEmail(
                    new List<LogEntry> { logEntry }, Text.DatabaseLimitReachedEmailSubject);
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Cannot send email that the database limit is reached.");
            }
        }

        /// <summary>
        /// Writes the log entry.
        /// </summary>
        /// <param name="logEntry">The log entry.</param>
        private void WriteLogEntry(LogEntry logEntry)
        {
            _automaticServiceController.WriteLogEntries(new List<LogEntry> { logEntry });
        }

        /// <summary>
        /// Creates the log entry.
        /// </summary>
        /// <param name="databaseInformation">The database information.</param>
        /// <returns>The new created log entry.</returns>
        private LogEntry CreateLogEntry(DatabaseInformation databaseInformation)
        {
            string message = string.Format(CultureInfo.InvariantCulture,
                LogEntries.DatabaseFullError, databaseInformation.FreeSizeInMegaBytes,
                databaseInformation.Location ?? "-");
            LogEntry logEntry = new LogEntry(message, LogEntryType.Error, -1, null, 
                LogEntries.DatabaseFullRemedy);
            return logEntry;
        }
    }
}
