/*
 * Extension lookups over lists of config storage entries, device messages and device reports. The
 * config helpers scan for the first entry whose Id equals the requested id. The message and report
 * helpers make one linear pass, keeping a running candidate and replacing it only on a strictly
 * greater or strictly smaller time value, so on ties the earlier list entry wins. Every method
 * returns null for a null list, an empty list or no qualifying entry, so callers must check the
 * result. None of them changes the list.
 */
using System;
using System.Collections.Generic;

using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.Shared.Messages;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared
{
    public static class DataManagerSharedExtensions
    {
        /// <summary>
        /// Returns the Stream of the first entry with a matching Id, so later duplicates are never
        /// reached.
        /// </summary>
        internal static List<Byte> GetStreamById(this List<ConfigMassStorageInfo> configInfos, UInt32 configId)
        {
            if (configInfos == null)
                return null;

            for (int i = 0; i < configInfos.Count; i++)
            {
                if (configInfos[i].Id == configId)
                    return configInfos[i].Stream;
            }
            return null;
        }

        /// <summary>
        /// Same scan as GetStreamById, but returns the whole entry so the caller can read more than
        /// its Stream.
        /// </summary>
        internal static ConfigMassStorageInfo GetByConfigId(this List<ConfigMassStorageInfo> configInfos, UInt32 configId)
        {
            if (configInfos == null)
                return null;

            for (int i = 0; i < configInfos.Count; i++)
            {
                if (configInfos[i].Id == configId)
                    return configInfos[i];
            }
            return null;
        }

        #region IDeviceMessageCollection

        /// <summary>
        /// Keeps the message whose TimeStamp compares greatest. For timestamps 3, 7, 7, 5 the first
        /// 7 is returned.
        /// </summary>
        internal static IDeviceMessage GetOldestMessage(this List<IDeviceMessage> messages)
        {
            IDeviceMessage oldestMessage = null;

            if (messages == null)
                return null;

            for (int i = 0; i < messages.Count; i++)
            {
                // The null check seeds the candidate with the first element. After that only a
                // strictly greater TimeStamp replaces it.
                if (oldestMessage == null || (messages[i].TimeStamp.CompareTo(oldestMessage.TimeStamp) > 0))
                    oldestMessage = messages[i];
            }
            return oldestMessage;
        }

        /// <summary>
        /// Mirror of GetOldestMessage with the comparison reversed: keeps the message whose
        /// TimeStamp compares smallest.
        /// </summary>
        internal static IDeviceMessage GetLatestMessage(this List<IDeviceMessage> messages)
        {
            IDeviceMessage latestMessage = null;

            if (messages == null)
                return null;

            for (int i = 0; i < messages.Count; i++)
            {
                if (latestMessage == null || (messages[i].TimeStamp.CompareTo(latestMessage.TimeStamp) < 0))
                    latestMessage = messages[i];
            }
            return latestMessage;
        }

        #endregion

        #region IDeviceReportCollection

        /// <summary>
        /// Keeps the report whose End compares greatest, taking the first one on ties.
        /// </summary>
        internal static IDeviceReport GetOldestReport(this List<IDeviceReport> messages)
        {
            IDeviceReport oldestMessage = null;

            if (messages == null)
                return null;

            for (int i = 0; i < messages.Count; i++)
            {
                if (oldestMessage == null || (messages[i].End.CompareTo(oldestMessage.End) > 0))
                    oldestMessage = messages[i];
            }
            return oldestMessage;
        }

        /// <summary>
        /// Returns the report with the greatest End, but only if that End is later than time;
        /// otherwise null. With time 10 and Ends 5, 12, 11, 20: 5 is skipped, 12 is taken, 11 is
        /// not greater, and 20 replaces it, giving 20.
        /// </summary>
        internal static IDeviceReport GetOldestReport(this List<IDeviceReport> messages, DateTime time)
        {
            IDeviceReport oldestMessage = null;

            if (messages == null)
                return null;

            for (int i = 0; i < messages.Count; i++)
            {
                // The first clause only lets a report in once its End passes time. Every later
                // replacement must exceed the current End, which is already past time, so the
                // result stays after time.
                if ((oldestMessage == null && messages[i].End.CompareTo(time) > 0) ||
                    (oldestMessage != null && messages[i].End.CompareTo(oldestMessage.End) > 0))
                    oldestMessage = messages[i];
            }
            return oldestMessage;
        }

        /// <summary>
        /// Keeps the report whose Begin compares smallest, taking the first one on ties.
        /// </summary>
        internal static IDeviceReport GetLatestReport(this List<IDeviceReport> messages)
        {
            IDeviceReport latestMessage = null;

            if (messages == null)
                return null;

            for (int i = 0; i < messages.Count; i++)
            {
                if (latestMessage == null || (messages[i].Begin.CompareTo(latestMessage.Begin) < 0))
                    latestMessage = messages[i];
            }
            return latestMessage;
        }

        /// <summary>
        /// Returns the report with the smallest Begin, but only if it lies before time; otherwise
        /// null. With time 10 and Begins 15, 8, 9, 2 the result is the report beginning at 2.
        /// </summary>
        internal static IDeviceReport GetLatestReport(this List<IDeviceReport> messages, DateTime time)
        {
            IDeviceReport latestMessage = null;

            if (messages == null)
                return null;

            for (int i = 0; i < messages.Count; i++)
            {
                // Once a candidate before time is held, a smaller Begin is also before time, so
                // the second clause needs no separate check against time.
                if ((latestMessage == null && messages[i].Begin.CompareTo(time) < 0) ||
                    (latestMessage != null && messages[i].Begin.CompareTo(latestMessage.Begin) < 0))
                    latestMessage = messages[i];
            }
            return latestMessage;
        }

        #endregion
    }
}
