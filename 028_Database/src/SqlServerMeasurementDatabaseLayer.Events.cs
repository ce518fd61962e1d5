/*
 * Stores device events with their optional event and calibration details, stores logbook entries,
 * and forwards event reads to GetDeviceEventsInternal. Both store methods pass their loop to
 * ExecuteInTransaction, which runs it with a single command inside one serializable transaction
 * and commits only when the loop finishes. StoreIfNewDeviceEvents looks each event up first and
 * inserts it only when no id comes back. InsertDeviceEvent then writes the event row and, through
 * the same command, any child rows keyed by the new id. Ids are written back into the caller's
 * event objects, and the returned range covers newly inserted events only.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    /// <summary>
    /// Device events and logbook entries of the MSSQL Server <see cref="IMeasurementDatabaseLayer" />,
    /// written after the PostgreSQL adapter's members of the same names.
    /// </summary>
    internal partial class SqlServerMeasurementDatabaseLayer : IMeasurementDatabaseLayer
    {
        /// <summary>
        /// Wraps the two times in a Period and passes no report id and no result limit.
        /// </summary>
        public DatabaseResultList<IDeviceEvent> GetDeviceEvents(IConfiguration config, DateTime startTime, DateTime stopTime)
        {
            return GetDeviceEventsInternal(config, new Period(startTime, stopTime), null, null);
        }

        /// <summary>
        /// Passes the given time slot and limit through unchanged.
        /// </summary>
        public DatabaseResultList<IDeviceEvent> GetDeviceEvents(IConfiguration config, IPeriod timeslot, int maxResults)
        {
            return GetDeviceEventsInternal(config, timeslot, null, maxResults);
        }

        public DatabaseIdInfo StoreIfNewDeviceEvents(long configurationId, IList<IDeviceEvent> deviceEvents)
        {
            if (deviceEvents == null)
            {
                throw new ArgumentNullException("deviceEvents");
            }

            // An empty list returns null instead of an id range, without opening a connection.
            if (deviceEvents.Count == 0)
            {
                return null;
            }

            // lastId starts below and firstId above any real id, so the first insert sets both. If
            // every event already exists, neither changes and the result is
            // DatabaseIdInfo(Int64.MaxValue - 1, -1).
            long lastId = -1;
            long firstId = Int64.MaxValue;

            ExecuteInTransaction(command =>
            {
                // check for each device event, if it is already present in the database,
                // if yes, just get its id, if no insert it.
                foreach (IDeviceEvent deviceEvent in deviceEvents)
                {
                    command.Parameters.Clear();
                    // User text events are matched with a query that also takes the event text.
                    // Two text events with the same timestamp, sequence number and integrity but
                    // different text therefore count as different events; all other categories are
                    // matched without the text.
                    command.CommandText = deviceEvent.EventCategory == DeviceEventCategoryType.UserTextEvent
                        ? MSResources.Sql_SelectDeviceEventIdWithEventText
                        : MSResources.Sql_SelectDeviceEventId;
                    command.Parameters.AddWithValue("@configurationRef", configurationId);
                    command.Parameters.AddWithValue("@timeStamp", deviceEvent.TimeStamp);
                    command.Parameters.AddWithValue("@seqNumber", deviceEvent.SeqNumber);
                    command.Parameters.AddWithValue("@dataIntegrity", (byte)deviceEvent.DataIntegrity);
                    if (deviceEvent.EventCategory == DeviceEventCategoryType.UserTextEvent)
                    {
                        // @eventText is added only for the text query, so each query receives
                        // exactly the parameters it uses.
                        command.Parameters.AddWithValue("@eventText", SqlServerConverter.ConvertNullString(deviceEvent.EventText));
                    }

                    object existingId = command.ExecuteScalar();
                    // ExecuteScalar returns null when the lookup finds no row and DBNull when the
                    // first column is null; both cases mean the event is not stored yet.
                    if (existingId != null && existingId != DBNull.Value)
                    {
                        // An event that already exists gets its id written back but does not widen
                        // the returned range.
                        deviceEvent.DatabaseId = Convert.ToInt64(existingId, CultureInfo.InvariantCulture);
                        continue;
                    }

                    // InsertDeviceEvent sets deviceEvent.DatabaseId, which the range checks below
                    // read.
                    InsertDeviceEvent(command, configurationId, deviceEvent);

                    if (lastId < deviceEvent.DatabaseId)
                    {
                        lastId = deviceEvent.DatabaseId;
                    }

                    if (deviceEvent.DatabaseId < firstId)
                    {
                        firstId = deviceEvent.DatabaseId;
                    }
                }
            });

            // The lower bound is one below the smallest new id; for example, new ids 7 and 9 give
            // DatabaseIdInfo(6, 9).
            return new DatabaseIdInfo(firstId - 1, lastId);
        }

        private static void InsertDeviceEvent(SqlCommand command, long configurationId, IDeviceEvent deviceEvent)
        {
            // The command can still hold the lookup's parameters, so they are cleared first. The
            // command type is left as the caller set it, which is text on the device-event path.
            command.Parameters.Clear();
            command.CommandText = MSResources.Sql_InsertDeviceEvent;
            command.Parameters.AddWithValue("@configurationRef", configurationId);
            command.Parameters.AddWithValue("@timeStamp", deviceEvent.TimeStamp);
            command.Parameters.AddWithValue("@seqNumber", deviceEvent.SeqNumber);
            command.Parameters.AddWithValue("@dataIntegrity", (byte)deviceEvent.DataIntegrity);
            command.Parameters.AddWithValue("@eventCategory", (byte)deviceEvent.EventCategory);
            // Every optional string passes through ConvertNullString before it is bound.
            command.Parameters.AddWithValue("@eventText", SqlServerConverter.ConvertNullString(deviceEvent.EventText));
            command.Parameters.AddWithValue("@eventFlags", (byte)deviceEvent.Flags);
            command.Parameters.AddWithValue("@userId", SqlServerConverter.ConvertNullString(deviceEvent.UserId));
            command.Parameters.AddWithValue("@userName", SqlServerConverter.ConvertNullString(deviceEvent.UserName));
            command.Parameters.AddWithValue("@crc", Checksum.CalculateChecksum(deviceEvent));
            command.Parameters.AddWithValue("@timeStampOffset", deviceEvent.TimeStampOffset.Ticks);

            // The insert text must return the new id as its first column. That id is stored on the
            // caller's event and used as the reference for the child rows below.
            deviceEvent.DatabaseId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

            IAdditionalEventInfo additionalEventInfo = deviceEvent.AdditionalEventInfo;
            // Each child row is written only when present, through the same command and
            // transaction, so a failure while writing it also rolls back the event row.
            if (additionalEventInfo != null)
            {
                command.CommandText = MSResources.Sql_InsertAdditionalEventInfo;
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@deviceEventRef", deviceEvent.DatabaseId);
                command.Parameters.AddWithValue("@flags", additionalEventInfo.Flags);
                command.Parameters.AddWithValue("@channelNumber", additionalEventInfo.ChannelNumber);
                command.Parameters.AddWithValue("@startTime", additionalEventInfo.StartTime);
                // Duration is bound as decimal. Float and double values are bound in the integer
                // forms DatabaseHelper produces, not as floating-point parameters.
                command.Parameters.AddWithValue("@duration", (decimal)additionalEventInfo.Duration);
                command.Parameters.AddWithValue("@highValue", DatabaseHelper.FloatToInt(additionalEventInfo.HighValue));
                command.Parameters.AddWithValue("@highValueDimension", additionalEventInfo.HighValueDimension);
                command.Parameters.AddWithValue("@amount", DatabaseHelper.DoubleToLong(additionalEventInfo.Amount));
                command.Parameters.AddWithValue("@amountDimension", additionalEventInfo.AmountDimension);
                command.Parameters.AddWithValue("@crc", Checksum.CalculateChecksum(additionalEventInfo));
                command.Parameters.AddWithValue("@startTimeOffset", additionalEventInfo.StartTimeOffset.Ticks);
                command.ExecuteNonQuery();
            }

            IAdditionalCalibrationInfo additionalCalibrationInfo = deviceEvent.AdditionalCalibrationInfo;
            // The calibration details follow the same pattern: every text passes through
            // ConvertNullString, enum values are bound as int, floats go through
            // DatabaseHelper.FloatToInt, and the row carries its own crc.
            if (additionalCalibrationInfo != null)
            {
                command.CommandText = MSResources.SqlInsertAdditionalCalibrationInfo;
                command.Parameters.Clear();
                command.Parameters.AddWithValue("@deviceEventRef", deviceEvent.DatabaseId);
                command.Parameters.AddWithValue("@deviceTag", SqlServerConverter.ConvertNullString(additionalCalibrationInfo.DeviceTag));
                command.Parameters.AddWithValue("@serialNumber", SqlServerConverter.ConvertNullString(additionalCalibrationInfo.SerialNumber));
                command.Parameters.AddWithValue("@deviceName", SqlServerConverter.ConvertNullString(additionalCalibrationInfo.DeviceName));
                command.Parameters.AddWithValue("@orderCode", SqlServerConverter.ConvertNullString(additionalCalibrationInfo.OrderCode));
                command.Parameters.AddWithValue("@temperatureUnit", (int)additionalCalibrationInfo.TemperatureUnit);
                command.Parameters.AddWithValue("@decimal", additionalCalibrationInfo.Decimal);
                command.Parameters.AddWithValue("@operationHours", (decimal)additionalCalibrationInfo.OperationHour);
                command.Parameters.AddWithValue("@referenceTemperature", DatabaseHelper.FloatToInt(additionalCalibrationInfo.ReferenceTemperatur));
                command.Parameters.AddWithValue("@measuredTemperature", DatabaseHelper.FloatToInt(additionalCalibrationInfo.MeasuredTemperatur));
                command.Parameters.AddWithValue("@deviation", DatabaseHelper.FloatToInt(additionalCalibrationInfo.Deviation));
                command.Parameters.AddWithValue("@uncertainty", DatabaseHelper.FloatToInt(additionalCalibrationInfo.Uncertainty));
                command.Parameters.AddWithValue("@adjustment", DatabaseHelper.FloatToInt(additionalCalibrationInfo.Adjustment));
                command.Parameters.AddWithValue("@lowerAlarmLimit", DatabaseHelper.FloatToInt(additionalCalibrationInfo.LowerAllowedDeviationLimit));
                command.Parameters.AddWithValue("@upperAlarmLimit", DatabaseHelper.FloatToInt(additionalCalibrationInfo.UpperAllowedDeviationLimit));
                command.Parameters.AddWithValue("@lowerWarningValue", DatabaseHelper.FloatToInt(additionalCalibrationInfo.LowerWarningValue));
                command.Parameters.AddWithValue("@upperWarningValue", DatabaseHelper.FloatToInt(additionalCalibrationInfo.UpperWarningValue));
                command.Parameters.AddWithValue("@assessment", (int)additionalCalibrationInfo.Assessment);
                // CalibrationId and operating hours are bound as decimal.
                command.Parameters.AddWithValue("@calibrationId", (decimal)additionalCalibrationInfo.CalibrationId);
                command.Parameters.AddWithValue("@status", (int)additionalCalibrationInfo.Status);
                command.Parameters.AddWithValue("@certificateNumber", SqlServerConverter.ConvertNullString(additionalCalibrationInfo.CertificateNumber));
                command.Parameters.AddWithValue("@crc", Checksum.CalculateChecksum(additionalCalibrationInfo));
                command.Parameters.AddWithValue("@extendedOrderCode", SqlServerConverter.ConvertNullString(additionalCalibrationInfo.ExtendedOrderCode));
                command.Parameters.AddWithValue("@ehOrderNumber", SqlServerConverter.ConvertNullString(additionalCalibrationInfo.EhOrderNumber));
                command.Parameters.AddWithValue("@customerOrderNumber", SqlServerConverter.ConvertNullString(additionalCalibrationInfo.CustomerOrderNumber));
                command.Parameters.AddWithValue("@buildInCeramicReference", SqlServerConverter.ConvertNullString(additionalCalibrationInfo.BuildInCeramicReference));
                command.ExecuteNonQuery();
            }
        }

        public void StoreIfNewLogbookEntry(long configurationId, IList<ILogbook> deviceLogFiles)
        {
            if (deviceLogFiles == null)
            {
                throw new ArgumentNullException("deviceLogFiles");
            }

            // Unlike the device-event path, an empty list still opens a connection and commits an
            // empty transaction.
            ExecuteInTransaction(command =>
            {
                // The command type is set once for the whole loop and stays in effect for later
                // commands on this shared command unless something changes it.
                command.CommandType = CommandType.StoredProcedure;

                foreach (ILogbook entry in deviceLogFiles)
                {
                    // The wrapper supplies every column value for the entry, including its
                    // checksum.
                    var wrapper = new LogbookDatabaseWrapper(entry);

                    // The procedure name is set again on each pass because the type-specific
                    // inserts below share this command.
                    command.CommandText = "insertLogbook";
                    command.Parameters.Clear();
                    command.Parameters.Add(new SqlParameter("configurationRef", SqlDbType.BigInt) { Value = configurationId });
                    command.Parameters.Add(new SqlParameter("logbookType", SqlDbType.SmallInt) { Value = wrapper.LogbookType });
                    command.Parameters.Add(new SqlParameter("logbookTimeStamp", SqlDbType.DateTime) { Value = wrapper.Timestamp });
                    command.Parameters.Add(new SqlParameter("logbookFlags", SqlDbType.SmallInt) { Value = wrapper.Flags });
                    command.Parameters.Add(new SqlParameter("logbookCategory", SqlDbType.SmallInt) { Value = wrapper.Category });
                    command.Parameters.Add(new SqlParameter("logbookNumber", SqlDbType.Int) { Value = wrapper.Number });
                    command.Parameters.Add(new SqlParameter("userId", SqlDbType.Int) { Value = wrapper.UserIdentifier });
                    command.Parameters.Add(new SqlParameter("logbookUserName", SqlDbType.NVarChar) { Value = SqlServerConverter.ConvertNullString(wrapper.UserName) });
                    // Missing logbook bytes are stored as NULL.
                    command.Parameters.Add(new SqlParameter("logbookData", SqlDbType.VarBinary) { Value = (object)wrapper.LogbookData ?? DBNull.Value });
                    command.Parameters.Add(new SqlParameter("dataIntegrity", SqlDbType.TinyInt) { Value = wrapper.DataIntegrity });
                    command.Parameters.Add(new SqlParameter("checksum", SqlDbType.Int) { Value = wrapper.Checksum });
                    // The procedure returns the new logbook row id through this output parameter.
                    command.Parameters.Add(new SqlParameter("returnValue", SqlDbType.BigInt) { Direction = ParameterDirection.Output });
                    command.ExecuteNonQuery();

                    // The direct cast expects a bigint output; a null output would throw
                    // InvalidCastException, which is not a SqlException.
                    var logbookRef = (long)command.Parameters["returnValue"].Value;

                    // One entry can implement both interfaces, in which case both detail inserts
                    // run for it.
                    var analyzerCalibrationLogbook = entry as IAnalyzerCalibrationLogbook;
                    if (analyzerCalibrationLogbook != null)
                    {
                        // The detail inserts receive the new row id and the wrapper, and run on
                        // the same command and transaction.
                        InsertAnalyzerCalibrationLogbook(analyzerCalibrationLogbook, command, logbookRef, wrapper);
                    }

                    var calibrationLogbook = entry as ICalibrationLogbook;
                    if (calibrationLogbook != null)
                    {
                        InsertCalibrationLogbook(calibrationLogbook, command, logbookRef, wrapper);
                    }
                }
            });
        }

        /// <summary>
        /// Runs the work with a command in a serializable transaction, committed when the work is done;
        /// a SQL error rolls it back and is reported as a <see cref="DatabaseException" />.
        /// </summary>
        private void ExecuteInTransaction(Action<SqlCommand> work)
        {
            using (var connection = _factory.Create(true))
            {
                try
                {
                    SqlConnection newConnection = connection.Open();
                    using (SqlTransaction transaction = newConnection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        try
                        {
                            using (SqlCommand command = newConnection.CreateCommand())
                            {
                                command.Transaction = transaction;
                                // The work uses this one command. If the work throws anything
                                // other than SqlException, the commit is skipped and disposing the
                                // transaction rolls it back.
                                work(command);
                                transaction.Commit();
                            }
                        }
                        catch (SqlException ex)
                        {
                            // The rollback comes before wrapping; the resulting DatabaseException
                            // passes the outer catches unchanged.
                            transaction.Rollback();
                            throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                        }
                    }
                }
                catch (SqlException ex)
                {
                    // SQL errors from opening the connection or beginning the transaction arrive
                    // here.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException from opening the connection or from the work
                    // itself is reported as the same database error.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, ex);
                }
            }
        }
    }
}
