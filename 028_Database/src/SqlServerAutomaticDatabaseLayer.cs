/*
 * Persists and reads automatic-job data in SQL Server. Most public methods open their own
 * SqlConnection from the injected settings and run either a SQL statement held in the resources or
 * a named query through the shared GenericAutomaticAdapter. They wrap any SqlException in a
 * DatabaseException. Most public methods are MethodImplOptions.Synchronized, so calls on one
 * instance run one at a time, and a nested call from the same thread re-enters the lock.
 * Automatic-job writes and deletes raise base-class change events from finally blocks, even when
 * the work failed. Composite deletes go through the private DeleteAutomaticJob helper, which calls
 * the public batch-job and executed-job deletes on their own connections.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

using Jalvirio.Shared.File;
using Jalvirio.Shared.Logging;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;
using Jalvirio.Fdm.Database.GenericAdapter;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    internal partial class SqlServerAutomaticDatabaseLayer : AutomaticDatabaseLayerBase
    {
        /// <summary>
        /// Shared logger. Its Error and Fatal methods return an exception, so each argument check
        /// logs and throws in a single statement.
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance;
        /// <summary>
        /// Single shared adapter. GetAutomaticEntities runs a query picked by entity type, database
        /// key and query name, while InsertOrUpdate, InsertOrUpdateRefs and Delete write entities.
        /// Every call here hands it a connection that has already been opened.
        /// </summary>
        private readonly GenericAutomaticAdapter dbAdapter = GenericAutomaticAdapter.Instance;
        /// <summary>
        /// Only its ConnectionString is read. Each call builds a fresh SqlConnection from it, so
        /// this class holds no connection between calls.
        /// </summary>
        private readonly IDatabaseConnectionSetting databaseSettings;

        /// <summary>
        /// The field is assigned before the null check, but a null argument makes the constructor
        /// throw, so no usable instance ever holds null settings.
        /// </summary>
        public SqlServerAutomaticDatabaseLayer(IDatabaseConnectionSetting databaseSettings)
        {
            this.databaseSettings = databaseSettings;
            if (databaseSettings == null)
            {
                throw this.logger.Fatal(new ArgumentException("MSAutomaticDatabaseLayer IDatabaseConnectionSetting is null!"));
            }
        }

        /// <summary>
        /// Synchronized takes the instance lock for the whole call, including the database round
        /// trip, so a slow statement holds up every other synchronized method on the same layer
        /// until it finishes.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateNotConfiguredHostNameJobs(string newHostName)
        {
            // Null and empty names are both rejected before any connection is opened, so the
            // placeholder can never be replaced by an empty host.
            if (String.IsNullOrEmpty(newHostName))
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer UpdateNotConfiguredHostNameJobs Invalid Argument!"));
            }
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    using (SqlCommand command = connection.CreateCommand())
                    {
                        // The statement text comes from the resources. This method supplies only
                        // the two host values it binds.
                        command.CommandText = MSResources.Sql_UpdateNotConfiguredAutomatikHostName;
                        command.Parameters.AddWithValue("@newHost", newHostName);
                        // The literal NOT_CONFIGURED is bound as @unknownHost next to the new
                        // name. The resource statement decides how the two values are used
                        // together.
                        command.Parameters.AddWithValue("@unknownHost", "NOT_CONFIGURED");
                        command.ExecuteNonQuery();
                    }
                }
                catch (SqlException sqlexception)
                {
                    // This is the wrapping used throughout the class: the SqlException is handed
                    // to DatabaseException together with the shared resource error text.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateExecutedJobHostNameById(long jobId, long jobType, string newHost)
        {
            // A jobId or jobType of 0 passes the check. Only negative numbers and a null host are
            // rejected, and unlike UpdateNotConfiguredHostNameJobs an empty host string is
            // accepted.
            if (newHost == null || jobId < 0 || jobType < 0)
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer UpdateExecutedJobHostNameById Invalid Argument!"));
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The command is created on the open connection and run once. The using around
                    // the connection closes it on both the return and the throw path.
                    SqlCommand command = connection.CreateCommand();
                    command.CommandText = MSResources.Sql_UpdateHostnameFromExecutedJob;
                    command.Parameters.AddWithValue("@hostname", newHost );
                    command.Parameters.AddWithValue("@jobid", jobId);
                    command.Parameters.AddWithValue("@jobtype", jobType);
                    command.ExecuteNonQuery();
                    return;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        /// <summary>
        /// Reads the export history of one device through the adapter's SelectByDevice query for
        /// AutomaticCertificationExportHistory.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticCertificationExportHistory GetCalibrationExportHistoryByDevice(long deviceId)
        {
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    SqlParameter[] parameters = {
                        new SqlParameter("@deviceId", deviceId)
                    };

                    // The device id is the only filter bound here. A null list and an empty list
                    // are both treated as not found.
                    List<AutomaticCertificationExportHistory> entities = this.dbAdapter.GetAutomaticEntities<AutomaticCertificationExportHistory>(connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByDevice");
                    if (entities != null && entities.Count > 0)
                    {
                        // When several rows match, the first one in the adapter's order is
                        // returned and the rest are ignored.
                        return entities[0];
                    }
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
                // Reached only when nothing was found. A SqlException never gets here, because the
                // catch above rethrows it wrapped.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticCertificationExportHistory UpdateCalibrationExportHistory(IAutomaticCertificationExportHistory history)
        {
            // A null history is a no-op that returns null, not an error, and no connection is
            // opened.
            if (history == null)
            {
                return null;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    // The adapter decides between insert and update. The argument itself is
                    // returned, not the adapter's result, so the caller sees a generated key only
                    // if the adapter writes it onto this same instance.
                    this.dbAdapter.InsertOrUpdate(history, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);

                    return history;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IEnumerable<SelfCalibrationEvent> GetAllNewCalibrationInfosByDevice(long deviceId, long lastCalibrationId)
        {
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                // Created before the try, so an empty list comes back when the statement returns
                // no table or no rows.
                List<SelfCalibrationEvent> calibrationInfos = new List<SelfCalibrationEvent>();
                try
                {
                    connection.Open();
                    // The ReadCommitted transaction wraps only the read. It is committed right
                    // after Fill and before any row is mapped, so an error while mapping cannot
                    // roll anything back.
                    using (SqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        // Open command and fill the parameters
                        using (SqlCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = MSResources.Sql_SelectLastCalibrationInfoWhichIsNotExportedYet;
                            // lastCalibrationId is bound under the name @lastExportedId. Together
                            // with @deviceId these are the only inputs of the resource statement.
                            command.Parameters.AddWithValue("@lastExportedId", lastCalibrationId);
                            command.Parameters.AddWithValue("@deviceId", deviceId);

                            try
                            {
                                // The invariant locale makes string comparisons inside the DataSet
                                // independent of the thread culture. The Convert calls below pass
                                // InvariantCulture as well.
                                using (DataSet dataSet = new DataSet() { Locale = CultureInfo.InvariantCulture })
                                {
                                    // Run command and save received data into a DataSet
                                    using (SqlDataAdapter dataAdapter = new SqlDataAdapter(command))
                                    {
                                        // Fill reads the whole result into memory and closes its
                                        // reader, so the database work is finished before the
                                        // commit and the mapping loop.
                                        dataAdapter.Fill(dataSet);
                                    }

                                    // Commit is necessary, because otherwise the command will last forever
                                    transaction.Commit();

                                    // Only the first table is mapped. Any further result sets the
                                    // statement returns are ignored.
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        foreach (DataRow row in dataSet.Tables[0].Rows)
                                        {
                                            // Columns are read by position 0 to 26, so the
                                            // statement's column order is a fixed contract. The
                                            // direct casts unbox and need the exact stored type:
                                            // (long) needs bigint, (int) needs int, (byte) needs
                                            // tinyint and (string) needs character data. A DBNull
                                            // in any of them throws InvalidCastException; only
                                            // columns 21 to 24 may be NULL and become null. The
                                            // Convert calls accept any numeric type, so a decimal
                                            // 21.50 in column 8 becomes 21.5f. They still throw on
                                            // DBNull, and ToUInt32 throws OverflowException for
                                            // -1.
                                            AdditionalCalibrationInfo info = new AdditionalCalibrationInfo
                                            {
                                                DatabaseId = (long)row[0],
                                                DeviceTag = (string)row[1],
                                                SerialNumber = (string)row[2],
                                                DeviceName = (string)row[3],
                                                OrderCode = (string)row[4],
                                                TemperatureUnit = (CalibrationInfoUnitKeys)(int)row[5],
                                                Decimal = (byte)row[6],
                                                OperationHour = Convert.ToUInt32(row[7], CultureInfo.InvariantCulture),
                                                ReferenceTemperatur = Convert.ToSingle(row[8], CultureInfo.InvariantCulture),
                                                MeasuredTemperatur = Convert.ToSingle(row[9], CultureInfo.InvariantCulture),
                                                Deviation = Convert.ToSingle(row[10], CultureInfo.InvariantCulture),
                                                Uncertainty = Convert.ToSingle(row[11], CultureInfo.InvariantCulture),
                                                Adjustment = Convert.ToSingle(row[12], CultureInfo.InvariantCulture),
                                                LowerAllowedDeviationLimit = Convert.ToSingle(row[13], CultureInfo.InvariantCulture),
                                                UpperAllowedDeviationLimit = Convert.ToSingle(row[14], CultureInfo.InvariantCulture),
                                                LowerWarningValue = Convert.ToSingle(row[15], CultureInfo.InvariantCulture),
                                                UpperWarningValue = Convert.ToSingle(row[16], CultureInfo.InvariantCulture),
                                                Assessment = (CalibrationInfoAssessmentKeys)(int)row[17],
                                                CalibrationId = Convert.ToUInt32(row[18], CultureInfo.InvariantCulture),
                                                Status = (CalibrationInfoValueStatus)(int)row[19],
                                                CertificateNumber = (string)row[20],
                                                ExtendedOrderCode = row.IsNull(21) ? null : (string)row[21],
                                                EhOrderNumber = row.IsNull(22) ? null : (string)row[22],
                                                CustomerOrderNumber = row.IsNull(23) ? null : (string)row[23],
                                                BuildInCeramicReference = row.IsNull(24) ? null : (string)row[24]
                                            };
                                            // Column 25 is unboxed as long and column 26 as
                                            // DateTime. Neither is part of
                                            // AdditionalCalibrationInfo; both go to the event
                                            // constructor alongside it.
                                            long lastExportedId = (long)row[25];
                                            DateTime createdTimestamp = (DateTime)row[26];

                                            // One SelfCalibrationEvent per row, in the row order
                                            // of the first table.
                                            SelfCalibrationEvent calibrationInfo = new SelfCalibrationEvent(createdTimestamp, info, lastExportedId);
                                            calibrationInfos.Add(calibrationInfo);
                                        }
                                    }
                                }
                            }
                            catch (SqlException sqlexception)
                            {
                                // Runs when Fill or Commit raises a SqlException. The
                                // DatabaseException thrown next is not a SqlException, so the
                                // outer catch lets it pass unchanged.
                                transaction.Rollback();
                                throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                            }
                        }
                    }
                }
                catch (SqlException sqlexception)
                {
                    // Catches failures from Open and BeginTransaction, which run outside the inner
                    // try.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
                return calibrationInfos;
            }
        }

        /// <summary>
        /// Not synchronized, and it swallows every exception, so callers cannot tell whether
        /// clearing worked. ClearAllPools acts on all SqlClient pools in the process, not only on
        /// this layer's connection string.
        /// </summary>
        public override void ClearPoolConnections()
        {
            try
            {
                SqlConnection.ClearAllPools();
            }
            catch (Exception) { }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticDataServerSettings InsertOrUpdateDataServerSettings(IAutomaticDataServerSettings settings)
        {
            // A null argument returns null without touching the database.
            if (settings == null)
            {
                return null;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    // The same argument object is returned after the adapter has written it, as in
                    // UpdateCalibrationExportHistory.
                    this.dbAdapter.InsertOrUpdate(settings, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);

                    return settings;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteDataServerSettings(IAutomaticDataServerSettings settings)
        {
            // Null throws here, while InsertOrUpdateDataServerSettings answers null with null.
            if (settings == null)
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer DeleteDataServerSettings Invalid Argument!"));
            }
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    SqlParameter[] parameters =
                    {
                            new SqlParameter("@id", settings.Id)};

                    // The row is identified only by settings.Id. The adapter picks the delete
                    // statement for the entity type.
                    this.dbAdapter.Delete(settings, connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<T> GetAutomaticJobsWhereLayoutIsInvalid<T>()
        {
            // Only the Excel-export and print job types are accepted. Any other T gets an empty
            // list without a database call.
            if (!(typeof(T) == typeof(AutomaticExcelExportJob) || typeof(T) == typeof(AutomaticPrintJob)))
            {
                //invalid type of bussiness entity;
                return new List<T>();
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The query takes no parameters, so null is passed. The adapter's list is
                    // returned directly, without the null-to-empty conversion other methods apply.
                    return this.dbAdapter.GetAutomaticEntities<T>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectWhereLayoutSettingsNull");
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
                
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticDeviceDataHistory> GetDeviceDataHistory(List<long> dataHistoryIds)
        {
            // Created first, so null or empty input returns an empty list without opening a
            // connection.
            List<IAutomaticDeviceDataHistory> dataHistory = new List<IAutomaticDeviceDataHistory>();
            if (dataHistoryIds == null || dataHistoryIds.Count <= 0)
            {
                return dataHistory;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // One query per id over the same connection. Ids with no row are skipped and
                    // repeated ids are fetched again. Example: ids [5, 7, 5] with no row for 7
                    // give two entries, both for id 5.
                    foreach (long id in dataHistoryIds)
                    {
                        SqlParameter[] parameters ={
                        new SqlParameter("@id", id)};

                        List<AutomaticDeviceDataHistory> dhDatas = this.dbAdapter.GetAutomaticEntities<AutomaticDeviceDataHistory>(connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectById");
                        if (dhDatas != null && dhDatas.Count > 0)
                        {
                            // Only the first row per id is kept if the query returns more than
                            // one.
                            dataHistory.Add(dhDatas[0]);
                        }
                    }

                    return dataHistory;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateCurrentDeviceDataStateHistory(long deviceId, bool state)
        {
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    SqlCommand command = connection.CreateCommand();
                    command.CommandText = MSResources.Sql_UpdateDataHistoryCurrentState;
                    command.Parameters.AddWithValue("@deviceid", deviceId);
                    // Convert.ToInt16 turns true into 1 and false into 0, so the flag is bound as
                    // a small integer, not a bool.
                    command.Parameters.AddWithValue("@hascurrentids", Convert.ToInt16(state));
                    command.ExecuteNonQuery();
                    return;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticDeviceDataHistory> GetCurrentDeviceDataHistory(long deviceId)
        {
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The flag is fixed at 1, the same value UpdateCurrentDeviceDataStateHistory
                    // binds for true.
                    SqlParameter[] parameters ={
                                                   new SqlParameter("@deviceid", deviceId),
                                                   new SqlParameter("@hascurrentids", Convert.ToInt16(true))
                                               };

                    List<AutomaticDeviceDataHistory> deviceDataHistory = this.dbAdapter.GetAutomaticEntities<AutomaticDeviceDataHistory>(connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByDeviceAndCurrent");
                    // A null list becomes an empty one, so callers never receive null from this
                    // method.
                    if (deviceDataHistory == null)
                    {
                        return new List<IAutomaticDeviceDataHistory>();
                    }

                    List<IAutomaticDeviceDataHistory> deviceHistory = new List<IAutomaticDeviceDataHistory>();
                    // Copies into a list of the interface type. List<T> is invariant, so
                    // List<AutomaticDeviceDataHistory> cannot be returned as
                    // List<IAutomaticDeviceDataHistory>.
                    deviceDataHistory.ForEach(deviceHistory.Add);

                    return deviceHistory;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticDeviceDataHistory> GetDeviceDataHistory()
        {
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Reads every stored history row for every device. DeleteAutomaticJobsByDevice
                    // filters this full list in memory by DeviceId.
                    List<AutomaticDeviceDataHistory> deviceDataHistory = this.dbAdapter.GetAutomaticEntities<AutomaticDeviceDataHistory>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "Select");
                    if (deviceDataHistory == null)
                    {
                        return new List<IAutomaticDeviceDataHistory>();
                    }

                    List<IAutomaticDeviceDataHistory> deviceHistory = new List<IAutomaticDeviceDataHistory>();
                    deviceDataHistory.ForEach(deviceHistory.Add);

                    return deviceHistory;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }


        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteDeviceDataHistory(List<IAutomaticDeviceDataHistory> unUsedDataHistory)
        {
            // Null or empty input returns without opening a connection.
            if (unUsedDataHistory == null || unUsedDataHistory.Count <= 0)
            {
                return;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Each row is deleted by its Id in its own call, and no transaction is opened
                    // here. A failure part way leaves the earlier rows deleted and the rest in
                    // place.
                    foreach (IAutomaticDeviceDataHistory dataHistory in unUsedDataHistory)
                    {
                        SqlParameter[] parameters = {
                        new SqlParameter("@id", dataHistory.Id)};

                        this.dbAdapter.Delete(dataHistory, connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                    }
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticDeviceDataHistory InsertOrUpdateDeviceDataHistory(IAutomaticDeviceDataHistory dataHistory)
        {
            // Null input returns null. Otherwise the same instance is written by the adapter and
            // returned.
            if (dataHistory == null)
            {
                return null;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    this.dbAdapter.InsertOrUpdate(dataHistory, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);

                    return dataHistory;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<string> GetAutomaticHostNames()
        {
            // Declared outside the using, so the list can be returned after the connection has
            // been disposed.
            List<string> hostNames = new List<string>();
            using (SqlConnection sqlConnection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    sqlConnection.Open();
                    SqlCommand sqlCommand = sqlConnection.CreateCommand();
                    sqlCommand.CommandText = MSResources.Sql_SelectAutomaticHostNames;
                    sqlCommand.Parameters.Clear();
                    // Every column of every row is scanned. Values that are not strings become
                    // null through as and are skipped together with empty strings, while
                    // duplicates are kept. Example: rows "hostA", NULL, "" and "hostA" give
                    // ["hostA", "hostA"].
                    using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
                    {
                        while (sqlDataReader.Read())
                        {
                            for (int i = 0; i < sqlDataReader.FieldCount; i++)
                            {
                                string hostname = sqlDataReader.GetValue(i) as string;
                                if (!String.IsNullOrEmpty(hostname))
                                {
                                    hostNames.Add(hostname);
                                }
                            }
                        }
                        sqlDataReader.Close();
                    }
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
                catch (InvalidOperationException invalidOperationException)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, invalidOperationException);
                }
            }

            return hostNames;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticExecutedJobs> GetAllExecutedJobs()
        {
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // ConvertAll needs a list. Unlike its siblings this method has no null check,
                    // so it relies on the adapter returning an empty list, not null, when there
                    // are no rows.
                    List<AutomaticExecutedJobs> entities = this.dbAdapter.GetAutomaticEntities<AutomaticExecutedJobs>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "Select");
                    // ConvertAll builds a new interface-typed list holding the same entity
                    // objects.
                    return entities.ConvertAll<IAutomaticExecutedJobs>(e => e);
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void ResetRunningStateOnExecutedJobs(string hostname)
        {
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    SqlCommand command = connection.CreateCommand();
                    command.CommandText = MSResources.Sql_ResetRunningStateOnExecutedJobs;
                    // The host name is the only value bound. The resource statement decides which
                    // executed-job rows it resets.
                    command.Parameters.AddWithValue("@hostname", hostname);
                    command.ExecuteNonQuery();
                    return;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticExecutedJobs> GetAllExecutedJobsFromHost(string hostName)
        {
            // Only null is rejected. An empty string is sent on as a host name.
            if (hostName == null)
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer GetAllExecutedJobsFromHost Invalid Argument!"));
            }

            List<IAutomaticExecutedJobs> jobs = new List<IAutomaticExecutedJobs>();
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    SqlParameter[] parameters = {
                        new SqlParameter("@hostname", hostName)
                    };

                    List<AutomaticExecutedJobs> entities = this.dbAdapter.GetAutomaticEntities<AutomaticExecutedJobs>(connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByHostName");
                    // No rows give a fresh empty list. Otherwise the entities are copied into the
                    // interface-typed list created above.
                    if (entities == null || entities.Count <= 0)
                    {
                        return new List<IAutomaticExecutedJobs>();
                    }
                    
                    entities.ForEach(jobs.Add);

                    return jobs;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void ResetDirtyFlagsForAllExecutedJobs(List<IAutomaticExecutedJobs> executedJobs)
        {
            // Returns early when the list is null or holds no dirty job, so no connection is
            // opened when there is nothing to save.
            if (executedJobs == null || !executedJobs.Exists(j => j.IsDirty))
            {
                return;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    foreach (IAutomaticExecutedJobs job in executedJobs)
                    {
                        if (job.IsDirty)
                        {
                            // The flag is cleared in memory before the write, so the saved row
                            // carries IsDirty false. If a write throws, that job and all earlier
                            // ones already read false in memory, while later dirty jobs keep true.
                            job.IsDirty = false;
                            this.dbAdapter.InsertOrUpdate(job, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                        }
                    }
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticExecutedJobs GetExecutedJobById(long jobId, ExecutedJobTypes type)
        {
            // Only negative ids are rejected.
            if (jobId < 0)
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer GetExecutedJobById Invalid Argument!"));
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The ExecutedJobTypes value is bound as its int value. Id and type together
                    // identify the executed job.
                    SqlParameter[] parameters ={
                        new SqlParameter("@jobid", jobId),
                        new SqlParameter("@jobtype", (int)type)
                    };

                    List<AutomaticExecutedJobs> entities = this.dbAdapter.GetAutomaticEntities<AutomaticExecutedJobs>(connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByJob");
                    // No match gives null. With several matches the first in the adapter's order
                    // wins.
                    if (entities == null || entities.Count <= 0)
                    {
                        return null;
                    }

                    return entities[0];
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteExecutedJobById(long jobId, ExecutedJobTypes type, string hostName)
        {
            // Only jobId is validated. hostName is bound as given, together with jobId and the int
            // value of type.
            if (jobId < 0)
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer DeleteExecutedJobById Invalid Argument!"));
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    SqlCommand command = connection.CreateCommand();
                    command.CommandText = MSResources.Sql_DeleteExecutedJobById;
                    command.Parameters.AddWithValue("@jobid", jobId);
                    command.Parameters.AddWithValue("@jobtype", (int)type);
                    command.Parameters.AddWithValue("@hostname", hostName);

                    command.ExecuteNonQuery();
                    return;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
                catch (InvalidOperationException invalidOperationException)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, invalidOperationException);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticExecutedJobs InsertOrUpdateExecutedJob(IAutomaticExecutedJobs job)
        {
            // Null is an error here, while most other insert-or-update methods in this class
            // answer null with null.
            if (job == null)
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer InsertOrUpdateExecutedJob Invalid Argument!"));
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    this.dbAdapter.InsertOrUpdate(job, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);

                    // Returns the argument after the adapter has written it, not the adapter's
                    // return value.
                    return job;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateUNCPathWithLocalPathSettings()
        {
            // Backfills UNCFilePath for binary, PDF and Excel export jobs. Jobs that already have
            // a non-empty UNC path are skipped.
            List<AutomaticBinaryExportJob> binaryExportJobs = this.GetAutomaticJobs<AutomaticBinaryExportJob>();
            foreach (AutomaticBinaryExportJob job in binaryExportJobs)
            {
                if (String.IsNullOrEmpty(job.UNCFilePath))
                {
                    // Starts from empty, so a job with no local path is saved with String.Empty.
                    // Empty still counts as missing, so such a job is picked up and saved again on
                    // every run.
                    job.UNCFilePath = String.Empty;
                    if (!String.IsNullOrEmpty(job.DirName))
                    {
                        // Binary jobs take their source path from DirName. The PDF and Excel loops
                        // below use FilePath.
                        job.UNCFilePath = ShareCollection.PathToUnc(job.DirName);
                    }
                    // Saving goes through InsertOrUpdateAutomaticJob, which writes references,
                    // saves the job on its own connection and raises an Update event for each
                    // changed job. The nested synchronized call re-enters the lock already held.
                    this.InsertOrUpdateAutomaticJob(job);
                }
            }

            // Same backfill for PDF export jobs, with FilePath as the source path.
            List<AutomaticPdfExportJob> pdfExportJobs = this.GetAutomaticJobs<AutomaticPdfExportJob>();
            foreach (AutomaticPdfExportJob job in pdfExportJobs)
            {
                if (String.IsNullOrEmpty(job.UNCFilePath))
                {
                    job.UNCFilePath = String.Empty;
                    if (!String.IsNullOrEmpty(job.FilePath))
                    {
                        job.UNCFilePath = ShareCollection.PathToUnc(job.FilePath);
                    }
                    this.InsertOrUpdateAutomaticJob(job);
                }
            }

            // Same backfill for Excel export jobs, with FilePath as the source path.
            List<AutomaticExcelExportJob> excelExportJobs = this.GetAutomaticJobs<AutomaticExcelExportJob>();
            foreach (AutomaticExcelExportJob job in excelExportJobs)
            {
                if (String.IsNullOrEmpty(job.UNCFilePath))
                {
                    job.UNCFilePath = String.Empty;
                    if (!String.IsNullOrEmpty(job.FilePath))
                    {
                        job.UNCFilePath = ShareCollection.PathToUnc(job.FilePath);
                    }
                    this.InsertOrUpdateAutomaticJob(job);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticServiceSettings GetAutomaticSettings()
        {
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The Select query takes no parameters.
                    List<AutomaticServiceSettings> entities = this.dbAdapter.GetAutomaticEntities<AutomaticServiceSettings>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "Select");
                    if (entities == null || entities.Count <= 0)
                    {
                        // When no settings row exists, a default AutomaticServiceSettings is
                        // inserted and the adapter's result is returned. The first call therefore
                        // creates the row and later calls read it.
                        AutomaticServiceSettings settings = new AutomaticServiceSettings();
                        return (IAutomaticServiceSettings)this.dbAdapter.InsertOrUpdate(settings, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                    }

                    // If several settings rows exist, only the first is used.
                    return entities[0];
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        /// <summary>
        /// Not synchronized, unlike GetAutomaticSettings, and the argument reaches the adapter
        /// without a null check. The adapter's return value, cast to the interface, is the result.
        /// </summary>
        public override IAutomaticServiceSettings UpdateAutomaticSettings(IAutomaticServiceSettings settings)
        {
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    return (IAutomaticServiceSettings)this.dbAdapter.InsertOrUpdate(settings, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<long> GetAutomaticVisualizationTemplates()
        {
            // Collects the distinct template ids used by print, Excel, PDF, multi-template PDF and
            // web export jobs, in first-seen order. Example: print jobs using 3, 3, 8 and Excel
            // jobs using 8, 2 give [3, 8, 2].
            List<long> templatesIds = new List<long>();
            // Each GetAutomaticJobs call opens its own connection and re-enters the lock this
            // method already holds.
            List<AutomaticPrintJob> prints = this.GetAutomaticJobs<AutomaticPrintJob>();
            if (prints != null)
            {
                prints.ForEach(j =>
                {
                    // Exists is a linear scan of the ids found so far, so the dedup work grows
                    // with the square of the number of jobs.
                    if (!templatesIds.Exists(i => i == j.Template.Id))
                    {
                        templatesIds.Add(j.Template.Id);
                    }
                });
            }


            // Excel export jobs add their single template id with the same first-seen dedup.
            List<AutomaticExcelExportJob> excels = this.GetAutomaticJobs<AutomaticExcelExportJob>();
            if (excels != null)
            {
                excels.ForEach(j =>
                {
                    if (!templatesIds.Exists(i => i == j.Template.Id))
                    {
                        templatesIds.Add(j.Template.Id);
                    }
                });
            }


            // PDF export jobs are merged the same way.
            List<AutomaticPdfExportJob> pdfs = this.GetAutomaticJobs<AutomaticPdfExportJob>();
            if (pdfs != null)
            {
                pdfs.ForEach(j =>
                {
                    if (!templatesIds.Exists(i => i == j.Template.Id))
                    {
                        templatesIds.Add(j.Template.Id);
                    }
                });
            }


            // A multi-template job holds several templates, fetched per job by GetMultiTemplates.
            // Every Template.Id among them is merged in.
            List<AutomaticMultiTemplatePdfExportJob> multiTemplateJobs = this.GetAutomaticJobs<AutomaticMultiTemplatePdfExportJob>();
            if (multiTemplateJobs != null)
            {
                multiTemplateJobs.ForEach(j =>
                {
                    // multi templates are: go through all templates
                    var ids = GetMultiTemplates(j.Id).Select(t => t.Template.Id);
                    foreach (long id in ids)
                    {
                        if (!templatesIds.Contains(id))
                        {
                            templatesIds.Add(id);
                        }
                    }
                });
            }


            // Web export jobs are merged last, so their new ids end up at the tail of the list.
            List<AutomaticWebExportJob> webJobs = this.GetAutomaticJobs<AutomaticWebExportJob>();
            if (webJobs != null)
            {
                webJobs.ForEach(j =>
                {
                    if (!templatesIds.Exists(i => i == j.Template.Id))
                    {
                        templatesIds.Add(j.Template.Id);
                    }
                });
            }

            return templatesIds;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void ReplaceAutomaticTemplateIds(long oldTemplateId, long newTemplateId)
        {
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    // Five updates run in this order: PDF, multi-template, web export, Excel,
                    // print. Each runs in its own Serializable transaction on the shared
                    // connection and is committed before the next begins, so the whole replacement
                    // is not atomic. If a later step throws, earlier ones stay committed and their
                    // events have already fired.
                    connection.Open();

                    using (SqlCommand command = connection.CreateCommand())
                    {
                        // A new transaction can begin only because the previous one was committed.
                        // A SqlConnection supports one open local transaction at a time.
                        command.Transaction = connection.BeginTransaction(IsolationLevel.Serializable);

                        command.CommandText = MSResources.Sql_UpdatePdfAutomaticTemplateIds;
                        command.Parameters.AddWithValue("@newTemplate", newTemplateId);
                        command.Parameters.AddWithValue("@oldTemplate", oldTemplateId);

                        // Both ids go to the resource statement for PDF jobs. The same two
                        // parameters are bound for each of the five statements.
                        command.ExecuteNonQuery();

                        command.Transaction.Commit();
                    }
                    // The event for a job type fires only after its update has committed, and it
                    // carries that entity type so listeners can tell which jobs changed.
                    this.FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticPdfExportJob));

                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.Transaction = connection.BeginTransaction(IsolationLevel.Serializable);

                        command.CommandText = MSResources.Sql_UpdateAutomaticMultiTemplates;
                        command.Parameters.AddWithValue("@newTemplate", newTemplateId);
                        command.Parameters.AddWithValue("@oldTemplate", oldTemplateId);

                        command.ExecuteNonQuery();

                        command.Transaction.Commit();
                    }
                    // Multi-template entries are updated second. Their event names
                    // AutomaticMultiTemplatePdfExportJob.
                    this.FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticMultiTemplatePdfExportJob));

                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.Transaction = connection.BeginTransaction(IsolationLevel.Serializable);

                        command.CommandText = MSResources.Sql_UpdateAutomaticWebExportTemplateIds;
                        command.Parameters.AddWithValue("@newTemplate", newTemplateId);
                        command.Parameters.AddWithValue("@oldTemplate", oldTemplateId);

                        command.ExecuteNonQuery();

                        command.Transaction.Commit();
                    }
                    this.FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticWebExportJob));

                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.Transaction = connection.BeginTransaction(IsolationLevel.Serializable);

                        command.CommandText = MSResources.Sql_UpdateExcelAutomaticTemplateIds;
                        command.Parameters.AddWithValue("@newTemplate", newTemplateId);
                        command.Parameters.AddWithValue("@oldTemplate", oldTemplateId);

                        command.ExecuteNonQuery();

                        command.Transaction.Commit();
                    }
                    // The Excel step runs fourth, after the PDF, multi-template and web export
                    // steps have already committed.
                    this.FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticExcelExportJob));

                    using (SqlCommand command = connection.CreateCommand())
                    {
                        command.Transaction = connection.BeginTransaction(IsolationLevel.Serializable);

                        command.CommandText = MSResources.Sql_UpdatePrintAutomaticTemplateIds;
                        command.Parameters.AddWithValue("@newTemplate", newTemplateId);
                        command.Parameters.AddWithValue("@oldTemplate", oldTemplateId);

                        command.ExecuteNonQuery();

                        command.Transaction.Commit();
                    }
                    // Print jobs are the last step, and their event fires only if all four earlier
                    // updates succeeded.
                    this.FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticPrintJob));
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticExecutedBatchJobsById(long jobId)
        {
            // Only negative ids are rejected.
            if (jobId < 0)
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer DeleteAutomaticExecutedBatchJobsById Invalid Argument!"));
            }

            // Also called by DeleteAutomaticJob and the bulk deletes while their own connection is
            // still open, so it opens a second connection. On the same thread the synchronized
            // lock is re-entered, not waited for.
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    SqlCommand command = connection.CreateCommand();
                    command.CommandText = MSResources.Sql_DeleteExecutedBatchJobById;
                    command.Parameters.AddWithValue("@jobid", jobId);

                    command.ExecuteNonQuery();
                    return;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
                catch (InvalidOperationException invalidOperationException)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, invalidOperationException);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticExecutedBatchJob InsertAutomaticExecutedBatchJob(IAutomaticExecutedBatchJob job)
        {
            // Null returns null without a database call.
            if (job == null)
            {
                return null;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    // The adapter writes the batch job, and the same instance is returned.
                    this.dbAdapter.InsertOrUpdate(job, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);

                    return job;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override string GetDeviceTagById(long deviceId)
        {
            // There are three outcomes. A negative id gives null, no row gives an empty string,
            // and a row whose name column is NULL also gives an empty string.
            if (deviceId < 0)
            {
                return null;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    SqlCommand command = connection.CreateCommand();
                    command.CommandText = MSResources.Sql_SelectNameFromPlantNodeByDeviceId;
                    command.Parameters.Clear();

                    command.Parameters.AddWithValue("@deviceId", deviceId);
                    using (DataSet dataSet = new DataSet() { Locale = CultureInfo.InvariantCulture })
                    {
                        using (SqlDataAdapter dataAdapter = new SqlDataAdapter(command))
                        {
                            dataAdapter.Fill(dataSet);
                        }
                        // Anything other than exactly one result table, or a table with no rows,
                        // counts as not found. With several rows only the first row's name is
                        // used.
                        if (dataSet.Tables.Count != 1 || dataSet.Tables[0].Rows.Count <= 0)
                        {
                            return String.Empty;
                        }

                        DataRow row = dataSet.Tables[0].Rows[0];
                        // The column is read by name, so the statement must return a column called
                        // name.
                        return row.IsNull("name") ? string.Empty : (string)row["name"];
                    }
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
                catch (InvalidOperationException invalidOperationException)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, invalidOperationException);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override T GetAutomaticJobById<T>(long id)
        {
            // Negative ids return default(T) without a query; for a reference type that is null.
            if (id < 0)
            {
                return default(T);
            }

            // Uses a manual try and finally instead of using. Dispose runs on success, after a
            // wrapped SqlException and on any other exception alike.
            SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString);
            try
            {
                connection.Open();
                SqlParameter[] parameters = 
                {
                    new SqlParameter("@id", id) 
                };

                List<T> jobs = this.dbAdapter.GetAutomaticEntities<T>(connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectById");
                // Exactly one row is required. Zero rows and two or more rows both give
                // default(T).
                if (jobs != null && jobs.Count == 1)
                {
                    return jobs[0];
                }
                return default(T);
            }
            catch (SqlException sqlexception)
            {
                throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
            }
            finally
            {
                if (connection != null)
                {
                    connection.Dispose();
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool ExistsAutomaticJob<T>(long id)
        {
            // Negative ids count as not existing, without a query.
            if (id < 0)
            {
                return false;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    SqlParameter[] parameters = { 
                        new SqlParameter("@id", id) 
                    };

                    List<T> jobs = this.dbAdapter.GetAutomaticEntities<T>(connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectById");
                    // Uses the same exactly-one rule as GetAutomaticJobById, so two rows for one
                    // id report false.
                    if (jobs != null && jobs.Count == 1)
                    {
                        return true;
                    }
                    return false;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<T> GetAutomaticJobs<T>()
        {
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // SelectAll takes no parameters, and the statement used depends on T through
                    // the adapter. Many methods in this class reach the database through this
                    // call.
                    return this.dbAdapter.GetAutomaticEntities<T>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectAll");
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<T> GetAutomaticJobsByHost<T>(string host)
        {
            // Null and empty hosts are both rejected before connecting.
            if (String.IsNullOrEmpty(host))
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer GetAutomaticJobsByHost Invalid Argument!"));
            }
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    SqlParameter[] parameters = {
                        new SqlParameter("@host", host)
                    };
                    return this.dbAdapter.GetAutomaticEntities<T>(connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByHost");
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<T> GetAutomaticJobsByHostAndDevice<T>(string host, IDevice device)
        {
            if (String.IsNullOrEmpty(host) || device == null)
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer GetAutomaticJobsByHostAndDevice Invalid Argument!"));
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The device is matched only by its DatabaseId. Other device fields are not
                    // sent.
                    SqlParameter[] parameters = {
                        new SqlParameter("@host", host),
                        new SqlParameter("@deviceId", device.DatabaseId)
                    };
                    return this.dbAdapter.GetAutomaticEntities<T>(connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByHostAndDevice");
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        /// <summary>
        /// Not synchronized, unlike the other job queries. Only the host is checked; templateId is
        /// sent without a range check.
        /// </summary>
        public override List<T> GetAutomaticJobsByHostAndTemplate<T>(string host, long templateId)
        {
            if (String.IsNullOrEmpty(host))
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer GetAutomaticJobsByHostAndTemplate Invalid Argument!"));
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    SqlParameter[] parameters = {
                        new SqlParameter("@host", host),
                        new SqlParameter("@templateId", templateId)
                    };
                    return this.dbAdapter.GetAutomaticEntities<T>(connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByHostAndTemplate");
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticJob InsertOrUpdateAutomaticJob(IAutomaticJob job)
        {
            // Null returns null before the try, so no change event is raised for it.
            if (job == null)
            {
                return null;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    // Referenced entities are written before the job itself, both on this
                    // connection and without a transaction.
                    this.dbAdapter.InsertOrUpdateRefs(job, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                    // Returns the adapter's result cast to IAutomaticJob, not necessarily the
                    // argument.
                    return (IAutomaticJob)this.dbAdapter.InsertOrUpdate(job, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
                finally 
                {
                    // The finally block fires the Update event even when the write failed and a
                    // DatabaseException is on its way out.
                    this.FireAutomaticJobSettingsChanged(AutomaticChangeEvents.Update, job);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticJob> InsertOrUpdateAutomaticJobs(List<IAutomaticJob> jobs)
        {
            // Null or empty input is returned as is, with no connection and no event.
            if (jobs == null || jobs.Count <= 0)
            {
                return jobs;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    // Jobs are written one by one, with no transaction. A failure part way leaves
                    // the earlier jobs saved.
                    foreach (IAutomaticJob job in jobs)
                    {
                        this.dbAdapter.InsertOrUpdateRefs(job, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                        this.dbAdapter.InsertOrUpdate(job, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                    }
                    // Returns the input list, not the adapter's return values.
                    return jobs;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
                finally 
                {
                    // One event covers the whole list, and it is raised even when only part of the
                    // list was saved.
                    this.FireAutomaticJobSettingsChanged(AutomaticChangeEvents.Update, jobs);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticHostState InsertOrUpdateAutomaticHostState(IAutomaticHostState state)
        {
            if (state == null)
            {
                return null;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    // Host state writes its references and itself in the same order as a job, but
                    // raises no change event.
                    this.dbAdapter.InsertOrUpdateRefs(state, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                    return (IAutomaticHostState)this.dbAdapter.InsertOrUpdate(state, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticHostState GetAutomaticHostState(string host)
        {
            if (String.IsNullOrEmpty(host))
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer GetAutomaticHostState Invalid Argument!"));
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    SqlParameter[] parameters = {
                        new SqlParameter("@host", host)
                    };

                    List<AutomaticHostState> states = this.dbAdapter.GetAutomaticEntities<AutomaticHostState>(connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByHost");
                    // On a host's first read a state is created with every job kind switched on
                    // and Name set to the host, then inserted. A read can therefore write a row.
                    // When several rows exist, the first wins.
                    if (states == null || states.Count <= 0)
                    {
                        // if no state exists for the host, create a new AutomaticHostState for it.
                        AutomaticHostState state = new AutomaticHostState
                        {
                            IsServiceActiv = true,
                            BinaryExportJobActiv = true,
                            DeleteValuesJobActiv = true,
                            ExcelExportJobActiv = true,
                            PrintTemplateJobActiv = true,
                            ReadValuesJobActiv = true,
                            PdfExportJobActiv = true,
                            TimeSynchronizeJobActiv = true,
                            IsWebExportActiv = true,
                            IsCertificationExportActiv = true,
                            IsMultiTemplatePdfExportActiv = true,
                            Name = host,
                        };
                        return (IAutomaticHostState)this.dbAdapter.InsertOrUpdate(state, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                    }
                    return states[0];
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJob(IAutomaticJob job)
        {
            // The trigger is checked because the private DeleteAutomaticJob reads job.Trigger.Id
            // first.
            if (job == null || job.Trigger == null)
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer DeleteAutomaticJob Invalid Argument!"));
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The helper's bool result is ignored. With the connection just opened it
                    // reports success unless it throws.
                    this.DeleteAutomaticJob(connection, job);
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
                finally 
                {
                    // The Delete event fires even when the deletion threw.
                    this.FireAutomaticJobSettingsChanged(AutomaticChangeEvents.Delete, job);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJobs(List<IAutomaticJob> jobs)
        {
            // Only the list is checked. Each job must still have a non-null Trigger, because the
            // helper reads job.Trigger.Id.
            if (jobs == null)
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer DeleteAutomaticJobs Invalid Argument!"));
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    // Jobs are deleted in list order with no transaction. A failure stops the
                    // loop, leaving the earlier jobs gone and the rest in place.
                    foreach (IAutomaticJob job in jobs)
                    {
                        this.DeleteAutomaticJob(connection, job);
                    }
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
                finally 
                {
                    // The event lists every job passed in, including any not deleted because of an
                    // earlier failure.
                    this.FireAutomaticJobSettingsChanged(AutomaticChangeEvents.Delete, jobs);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJobsByDevice(long deviceId)
        {
            // Collects the deleted jobs across all types, so the finally block can report them in
            // one Delete event.
            List<IAutomaticJob> jobs = new List<IAutomaticJob>();
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // For each type, the jobs are fetched by device and deleted through the
                    // helper, then their batch jobs are deleted again by id, and only then added
                    // to the event list. If a type's deletion throws, its jobs are missing from
                    // the list the event reports.
                    List<AutomaticBinaryExportJob> binaryExportJobs = this.dbAdapter.GetAutomaticEntities<AutomaticBinaryExportJob>(connection, new[] { new SqlParameter("@deviceId", deviceId) }, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByDevice");
                    binaryExportJobs.ForEach(j => this.DeleteAutomaticJob(connection, j));
                    binaryExportJobs.ForEach(j => this.DeleteAutomaticExecutedBatchJobsById(j.Id));
                    binaryExportJobs.ForEach(jobs.Add);

                    List<AutomaticTimeSynchronizeJob> timeSynchronizeJobs = this.dbAdapter.GetAutomaticEntities<AutomaticTimeSynchronizeJob>(connection, new[] { new SqlParameter("@deviceId", deviceId) }, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByDevice");
                    timeSynchronizeJobs.ForEach(j => this.DeleteAutomaticJob(connection, j));
                    timeSynchronizeJobs.ForEach(j => this.DeleteAutomaticExecutedBatchJobsById(j.Id));
                    timeSynchronizeJobs.ForEach(jobs.Add);

                    List<AutomaticDeleteValuesJob> deleteValuesJobs = this.dbAdapter.GetAutomaticEntities<AutomaticDeleteValuesJob>(connection, new[] { new SqlParameter("@deviceId", deviceId) }, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByDevice");
                    deleteValuesJobs.ForEach(j => this.DeleteAutomaticJob(connection, j));
                    deleteValuesJobs.ForEach(j => this.DeleteAutomaticExecutedBatchJobsById(j.Id));
                    deleteValuesJobs.ForEach(jobs.Add);

                    List<AutomaticReadJob> readJobs = this.dbAdapter.GetAutomaticEntities<AutomaticReadJob>(connection, new[] { new SqlParameter("@deviceId", deviceId) }, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByDevice");
                    readJobs.ForEach(j => this.DeleteAutomaticJob(connection, j));
                    readJobs.ForEach(j => this.DeleteAutomaticExecutedBatchJobsById(j.Id));
                    readJobs.ForEach(jobs.Add);

                    // Certification jobs get no batch-job pass beyond the helper's. After they are
                    // deleted, the export history rows for the same device are deleted by their
                    // Id.
                    List<AutomaticCertificationExportJob> certificationJobs = this.dbAdapter.GetAutomaticEntities<AutomaticCertificationExportJob>(connection, new[] { new SqlParameter("@deviceId", deviceId) }, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByDevice");
                    certificationJobs.ForEach(j => this.DeleteAutomaticJob(connection, j));
                    List<AutomaticCertificationExportHistory> history = this.dbAdapter.GetAutomaticEntities<AutomaticCertificationExportHistory>(connection, new[] { new SqlParameter("@deviceId", deviceId) }, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByDevice");
                    history.ForEach(j => this.dbAdapter.Delete(j, connection, new[] { new SqlParameter("@id", j.Id) }, AutomaticQueryAttribute.DatabaseKeys.SqlServer));
                    certificationJobs.ForEach(jobs.Add);

                    // Device data history is read in full and filtered in memory by DeviceId. Both
                    // calls open their own connections and re-enter the lock.
                    List<IAutomaticDeviceDataHistory> dataHistory = this.GetDeviceDataHistory();
                    if (dataHistory != null)
                    {
                        this.DeleteDeviceDataHistory(dataHistory.FindAll(d => d.DeviceId == deviceId));
                    }
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
                finally
                {
                    this.FireAutomaticJobSettingsChanged(AutomaticChangeEvents.Delete, jobs);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJobByTemplate(long templateId)
        {
            // Follows the pattern of DeleteAutomaticJobsByDevice for print, Excel, PDF and web
            // export jobs that use the template. Multi-template PDF jobs are not queried here.
            List<IAutomaticJob> jobs = new List<IAutomaticJob>();
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Every per-type query binds the template id under @templateId and uses the
                    // SelectByTemplate query name.
                    List<AutomaticPrintJob> printTemplateJobs = this.dbAdapter.GetAutomaticEntities<AutomaticPrintJob>(connection, new[] { new SqlParameter("@templateId", templateId) }, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByTemplate");
                    printTemplateJobs.ForEach(j => this.DeleteAutomaticJob(connection, j));
                    printTemplateJobs.ForEach(j => this.DeleteAutomaticExecutedBatchJobsById(j.Id));
                    printTemplateJobs.ForEach(jobs.Add);

                    List<AutomaticExcelExportJob> excelExportJobs = this.dbAdapter.GetAutomaticEntities<AutomaticExcelExportJob>(connection, new[] { new SqlParameter("@templateId", templateId) }, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByTemplate");
                    excelExportJobs.ForEach(j => this.DeleteAutomaticJob(connection, j));
                    excelExportJobs.ForEach(j => this.DeleteAutomaticExecutedBatchJobsById(j.Id));
                    excelExportJobs.ForEach(jobs.Add);

                    List<AutomaticPdfExportJob> pdfExportJobs = this.dbAdapter.GetAutomaticEntities<AutomaticPdfExportJob>(connection, new[] { new SqlParameter("@templateId", templateId) }, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByTemplate");
                    pdfExportJobs.ForEach(j => this.DeleteAutomaticJob(connection, j));
                    pdfExportJobs.ForEach(j => this.DeleteAutomaticExecutedBatchJobsById(j.Id));
                    pdfExportJobs.ForEach(jobs.Add);

                    List<AutomaticWebExportJob> webExportJobs = this.dbAdapter.GetAutomaticEntities<AutomaticWebExportJob>(connection, new[] { new SqlParameter("@templateId", templateId) }, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByTemplate");
                    webExportJobs.ForEach(j => this.DeleteAutomaticJob(connection, j));
                    webExportJobs.ForEach(j => this.DeleteAutomaticExecutedBatchJobsById(j.Id));
                    webExportJobs.ForEach(jobs.Add);
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
                finally
                {
                    this.FireAutomaticJobSettingsChanged(AutomaticChangeEvents.Delete, jobs);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJobTrigger(IAutomaticJobTrigger trigger)
        {
            if (trigger == null)
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer DeleteAutomaticJobTrigger Invalid Argument!"));
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    SqlParameter[] parameters = {
                        new SqlParameter("@id", trigger.Id)
                    };
                    // The trigger row is deleted by its Id through the adapter, on this connection
                    // only.
                    this.dbAdapter.Delete(trigger, connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticHostState(IAutomaticHostState hostState)
        {
            if (hostState == null)
            {
                throw this.logger.Error(new ArgumentException("MSAutomaticDatabaseLayer DeleteAutomaticHostState Invalid Argument!"));
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    SqlParameter[] parameters = {
                        new SqlParameter("@id", hostState.Id)
                    };
                    // The host state row is deleted by its Id. Null was rejected above, but Id is
                    // not range-checked.
                    this.dbAdapter.Delete(hostState, connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        /// <summary>
        ///For meastype EXTERN_TRIGGERED
        /// </summary>
        public override List<IAutomaticJob> GetAllExternTriggeredAutomaticJobs()
        {
            // Not synchronized. Loads every job of ten types and keeps those whose trigger period
            // is Extern, grouped by type in query order. Every job's Trigger must be non-null,
            // because it is read for the test.
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    List<IAutomaticJob> jobs = new List<IAutomaticJob>();

                    List<AutomaticBinaryExportJob> binaryJobs = this.dbAdapter.GetAutomaticEntities<AutomaticBinaryExportJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectAll");
                    if (binaryJobs != null)
                    {
                        binaryJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.Extern) { jobs.Add(b); } });
                    }
                    List<AutomaticTimeSynchronizeJob> synchJobs = this.dbAdapter.GetAutomaticEntities<AutomaticTimeSynchronizeJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectAll");
                    if (synchJobs != null)
                    {
                        synchJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.Extern) { jobs.Add(b); } });
                    }
                    List<AutomaticDeleteValuesJob> deleteJobs = this.dbAdapter.GetAutomaticEntities<AutomaticDeleteValuesJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectAll");
                    if (deleteJobs != null)
                    {
                        deleteJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.Extern) { jobs.Add(b); } });
                    }
                    List<AutomaticReadJob> readJobs = this.dbAdapter.GetAutomaticEntities<AutomaticReadJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectAll");
                    if (readJobs != null)
                    {
                        // Read jobs are the only type also kept when IsAdditionalExtern is true,
                        // whatever their trigger period.
                        readJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.Extern || b.IsAdditionalExtern) { jobs.Add(b); } });
                    }
                    List<AutomaticPrintJob> printJobs = this.dbAdapter.GetAutomaticEntities<AutomaticPrintJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectAll");
                    if (printJobs != null)
                    {
                        printJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.Extern) { jobs.Add(b); } });
                    }
                    List<AutomaticExcelExportJob> excelJobs = this.dbAdapter.GetAutomaticEntities<AutomaticExcelExportJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectAll");
                    if (excelJobs != null)
                    {
                        excelJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.Extern) { jobs.Add(b); } });
                    }
                    List<AutomaticPdfExportJob> pdfJobs = this.dbAdapter.GetAutomaticEntities<AutomaticPdfExportJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectAll");
                    if (pdfJobs != null)
                    {
                        pdfJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.Extern) { jobs.Add(b); } });
                    }
                    List<AutomaticMultiTemplatePdfExportJob> multiPdfJobs = this.dbAdapter.GetAutomaticEntities<AutomaticMultiTemplatePdfExportJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectAll");
                    if (multiPdfJobs != null)
                    {
                        multiPdfJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.Extern) { jobs.Add(b); } });
                    }
                    List<AutomaticWebExportJob> webExportJobs = this.dbAdapter.GetAutomaticEntities<AutomaticWebExportJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectAll");
                    if (webExportJobs != null)
                    {
                        webExportJobs.ForEach(j => { if (j.Trigger.EventPeriod == AutomaticTriggerTimeEvents.Extern) { jobs.Add(j); } });
                    }
                    List<AutomaticCertificationExportJob> certificationJobs = this.dbAdapter.GetAutomaticEntities<AutomaticCertificationExportJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectAll");
                    if (certificationJobs != null)
                    {
                        certificationJobs.ForEach(c => { if (c.Trigger.EventPeriod == AutomaticTriggerTimeEvents.Extern) { jobs.Add(c); } });
                    }

                    return jobs;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteMultiTemplates(IList<IAutomaticMultiTemplate> multiTemplates)
        {
            // Null or empty input returns without opening a connection.
            if (multiTemplates == null || multiTemplates.Count <= 0)
            {
                return;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Each template is deleted by its own Id with no transaction, so a failure
                    // part way leaves the earlier ones deleted.
                    foreach (IAutomaticMultiTemplate template in multiTemplates)
                    {
                        SqlParameter[] parameters ={
                        new SqlParameter("@id", template.Id)};

                        this.dbAdapter.Delete(template, connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                    }
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticMultiTemplate InsertOrUpdateMultiTemplate(IAutomaticMultiTemplate multiTemplate)
        {
            // Null is returned as is. Otherwise the same instance is written and returned.
            if (multiTemplate == null)
            {
                return multiTemplate;
            }

            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    this.dbAdapter.InsertOrUpdate(multiTemplate, connection, typeof(SqlParameter), AutomaticQueryAttribute.DatabaseKeys.SqlServer);

                    return multiTemplate;
                }
                catch (SqlException sqlexception)
                {
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        #region private
        /// <summary>
        /// Removes one job on the caller's open connection: the trigger first, then the job row,
        /// then its batch jobs and executed jobs through the public methods, which open their own
        /// connections. Returns false and does nothing when the connection is not open. A negative
        /// job.Id makes the last two calls throw ArgumentException after the trigger and job rows
        /// are already deleted.
        /// </summary>
        private bool DeleteAutomaticJob(SqlConnection connection, IAutomaticJob job)
        {
            try
            {
                if (connection.State != ConnectionState.Open)
                {
                    return false;
                }

                // The one-element array is reused. After the trigger delete its slot is replaced
                // with the job's id for the job delete.
                SqlParameter[] parameters = {
                    new SqlParameter("@id", job.Trigger.Id)
                };

                //delete trigger
                this.dbAdapter.Delete(job.Trigger, connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer);
                parameters[0] = new SqlParameter("@id", job.Id);

                //delete job
                this.dbAdapter.Delete(job, connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer);

                //delete batchjob
                this.DeleteAutomaticExecutedBatchJobsById(job.Id);
                //delete executed jobs
                this.DeleteExecutedJobById(job.Id, job.JobType, job.Host);

                // Reached only when all four deletes succeed.
                return true;
            }
            catch (SqlException sqlexception)
            {
                // Only SqlExceptions from the two adapter deletes land here. The public batch-job
                // and executed-job deletes already throw DatabaseException, which passes this
                // catch unchanged.
                throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
            }
        }

        #endregion
    }
}
