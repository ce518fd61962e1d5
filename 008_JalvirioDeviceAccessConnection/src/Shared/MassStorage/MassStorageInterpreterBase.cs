/*
 * Base for parsers of stored device record files: subclasses supply stream-based parsing,
 * time-span reading, format detection and file locations. The base adds path-based overloads that
 * check the file exists, open it read-only and delegate to the stream overloads, plus a rule for
 * merging two quality values. A missing or empty path returns MassStorageNotFound instead of
 * throwing, while a null recordData is logged as fatal and thrown.
 */
using System.Collections.Generic;
using System;
using System.IO;

using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.DeviceAccess.Connection.Shared.MassStorage;
using Jalvirio.Shared.Logging;

namespace Jalvirio.DeviceAccess.Connection.Shared.MassStorage
{
    public abstract class MassStorageInterpreterBase : IMassStorageInterpreter 
    {
        /// <summary>
        /// Taken from the shared EventLogger instance, so all interpreters log to the same logger.
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance;

        protected MassStorageInterpreterBase()
        {
            // Runs before any subclass parsing so number and date handling uses the library's
            // culture settings.
            DeviceAccessCultureInfo.Initialize();
        }

        protected EventLogger Logger { get { return logger; } }

        /// <summary>
        /// Den hoeheren Hinweis ermitteln.
        /// Wenn einer der Hinweise 'MassStorageNotFound' ist, wird der Wert des anderen Hinweises zurückgegeben.
        /// </summary>
        protected DeviceRecordData.MassStorageQuality GetHigherQuality(DeviceRecordData.MassStorageQuality oldQuality, DeviceRecordData.MassStorageQuality newQuality)
        {
            if (newQuality == DeviceRecordData.MassStorageQuality.MassStorageNotFound)
            {
                return oldQuality;
            }

            if (oldQuality == DeviceRecordData.MassStorageQuality.MassStorageNotFound)
            {
                return newQuality;
            }

            // Returns the smaller enum value, so lower values count as higher quality; example: if
            // either value is MassStorageNotFound the other one wins, and two NotFound values give
            // NotFound.
            return (oldQuality < newQuality) ? oldQuality : newQuality;
        }

        #region IMassStorageInterpreter Members

        public abstract DeviceRecordData.MassStorageQuality CanParse(string file);
        public abstract DeviceRecordData.MassStorageQuality ParseRecordTimSpan(string file, out DateTime? beginTime, out DateTime? endTime);

        public virtual DeviceRecordData.MassStorageQuality ParseRecordData(string file, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData)
        {
            if (recordData == null)
            {
                throw Logger.Fatal(new ArgumentException("MassStorageInterpreterBase.ParseRecordData recordData cannot be null! File: " + file));
            }

            if (String.IsNullOrEmpty(file) || !File.Exists(file))
            {
                Logger.Info("Can't open the file to read stored record's. File: " + file);
                return DeviceRecordData.MassStorageQuality.MassStorageNotFound;
            }

            // Opened with FileShare.Read so other readers can still open the file; this method
            // hands the stream to the abstract overload and does not close it itself.
            return ParseRecordData(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read), startTime, stopTime, recordData);
        }

        public abstract DeviceRecordData.MassStorageQuality ParseRecordData(FileStream stream, DateTime startTime, DateTime stopTime, MassStorageDeviceRecordData recordData);

        public virtual DeviceRecordData.MassStorageQuality ParseRecordData(string file, MassStorageDeviceRecordData recordData)
        {
            // Passes DateTime.MinValue as both bounds; how that is read is left to the stream
            // overload.
            return ParseRecordData(file, DateTime.MinValue, DateTime.MinValue, recordData);
        }

        public virtual DeviceRecordData.MassStorageQuality ParseRecordData(FileStream stream, MassStorageDeviceRecordData recordData)
        {
            return ParseRecordData(stream, DateTime.MinValue, DateTime.MinValue, recordData);
        }

        public virtual DeviceRecordData.MassStorageQuality ParseConfiguration(string file, out IDeviceConfiguration config)
        {
            // Assigned first so the out parameter is set on the not-found path as well.
            config = null;

            if (String.IsNullOrEmpty(file) || !File.Exists(file))
            {
                Logger.Info("Can't open the file to read stored record configuration. File: " + file);
                return DeviceRecordData.MassStorageQuality.MassStorageNotFound;
            }

            return ParseConfiguration(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read), out config);
        }

        public abstract DeviceRecordData.MassStorageQuality ParseConfiguration(FileStream stream, out IDeviceConfiguration config);

        public abstract List<string> DefaultRecordDirectories { get; }
        public abstract List<string> RecordFileExtensions { get; }
        public abstract Type DeviceClient { get; }

        #endregion
    }
}
