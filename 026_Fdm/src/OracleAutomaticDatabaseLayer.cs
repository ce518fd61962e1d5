/*
 * Reads and writes the records behind scheduled "automatic" jobs in an Oracle database. These
 * records cover job definitions and triggers, executed-job and batch records, per-host state,
 * service and data-server settings, device data history and calibration-export data. Each public
 * method opens its own OracleConnection from the stored connection string and works through one of
 * two routes. One is raw OracleCommand statements taken from ORResources. The other is the shared
 * GenericAutomaticAdapter, which is keyed with DatabaseKeys.Oracle and a query name such as
 * "SelectByDevice". Most methods are Synchronized on the instance, several compose other public
 * methods, job-changing methods raise base-class change events in finally blocks, and
 * OracleException is rethrown as DatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Jalvirio.Fdm.Database.GenericAdapter;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Shared.Logging;
using Oracle.DataAccess.Client;
using System.Data;
using Jalvirio.Shared.File;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    internal partial class OracleAutomaticDatabaseLayer : AutomaticDatabaseLayerBase
    {
        /// <summary>
        /// Singleton logger used by the argument checks. Its Error and Fatal calls return an
        /// exception, which the check then throws in one expression, so each invalid argument is
        /// both logged and thrown.
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance;
        /// <summary>
        /// Shared adapter singleton that performs entity reads, inserts, updates and deletes. Every
        /// call passes DatabaseKeys.Oracle, and reads also pass a query name string, which together
        /// select the statement the adapter runs.
        /// </summary>
        private readonly GenericAutomaticAdapter dbAdapter = GenericAutomaticAdapter.Instance;
        /// <summary>
        /// The only per-instance state. No connection is cached: every method builds a new
        /// OracleConnection from its ConnectionString and disposes it before returning.
        /// </summary>
        private readonly IDatabaseConnectionSetting databaseSettings;

        /// <summary>
        /// Needs non-null connection settings, because every other member dereferences
        /// databaseSettings.ConnectionString when it opens a connection.
        /// </summary>
        public OracleAutomaticDatabaseLayer(IDatabaseConnectionSetting databaseSettings)
        {
            this.databaseSettings = databaseSettings;
            // The field is assigned before this check, but a null argument still makes the
            // constructor throw, so no usable instance ever holds null settings.
            if (databaseSettings == null)
                throw logger.Fatal(new ArgumentException("ORAutomaticDatabaseLayer IDatabaseConnectionSetting is null!"));
        }

        /// <summary>
        /// Synchronized on an instance method takes the monitor of this object, so all methods
        /// marked this way run one at a time per instance. The monitor is re-entrant, so the nested
        /// calls made by several methods here do not block themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateNotConfiguredHostNameJobs(string newHostName)
        {
            // Both null and "" are rejected before any connection is opened.
            if (string.IsNullOrEmpty(newHostName))
                throw logger.Error(new ArgumentException("MSAutomaticDatabaseLayer UpdateNotConfiguredHostNameJobs Invalid Argument!"));

            // The using block disposes the connection on every exit path, including the
            // DatabaseException thrown from the catch below.
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        // The ODP.NET OracleCommand binds parameters by position unless BindByName
                        // is set, and it is not set here. The order of Parameters.Add calls must
                        // therefore match the order of the placeholders in the resource statement,
                        // whatever names they carry.
                        command.CommandText = ORResources.Sql_UpdateNotConfiguredAutomatikHostName;
                        command.Parameters.Add(":newHost", newHostName);
                        // The second bound value is the literal host marker that the statement is
                        // given for the rows to change. Changing this literal changes which jobs
                        // receive the new host name.
                        command.Parameters.Add(":unknwoHost", "NOT_CONFIGURED");
                        command.ExecuteNonQuery();
                    }
                }
                catch (OracleException oe)
                {
                    // Only OracleException is translated. Errors of other types, such as
                    // InvalidOperationException, reach the caller unchanged.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateExecutedJobHostNameById(long jobId, long jobType, string newHost)
        {
            // Only null is refused for the host, so an empty string is written as given. Zero is
            // accepted for both ids; only negative values are rejected.
            if (newHost == null || jobId < 0 || jobType < 0)
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer UpdateExecutedJobHostNameById Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    OracleCommand command = connection.CreateCommand();
                    command.CommandText = ORResources.Sql_UpdateHostnameFromExecutedJob;
                    // Bound in the order hostname, jobid, jobtype. Because binding is positional,
                    // this sequence has to follow the placeholder order of
                    // Sql_UpdateHostnameFromExecutedJob.
                    command.Parameters.Add(":hostname", newHost);
                    command.Parameters.Add(":jobid", jobId);
                    command.Parameters.Add(":jobtype", jobType);
                    command.ExecuteNonQuery();
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        /// <summary>
        /// This method is not Synchronized, and it swallows every exception, so a failure to clear
        /// the pools is never reported to the caller.
        /// </summary>
        public override void ClearPoolConnections()
        {
            try
            {
                // ClearAllPools acts on every ODP.NET connection pool in the process, not only the
                // pool for this instance's connection string.
                OracleConnection.ClearAllPools();
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticCertificationExportHistory GetCalibrationExportHistoryByDevice(long deviceId)
        {
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Loads export-history entities for one device through the adapter's
                    // "SelectByDevice" query. Only the first entity is returned, so any further
                    // rows for the same device are ignored.
                    List<AutomaticCertificationExportHistory> historyCollection = dbAdapter.GetAutomaticEntities<AutomaticCertificationExportHistory>(connection, new OracleParameter[] { new OracleParameter(":deviceId", deviceId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByDevice");
                    if (historyCollection != null && historyCollection.Count > 0)
                        return historyCollection[0];
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                // Reached when the adapter returned null or an empty list, so the caller gets null
                // rather than an empty object.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticCertificationExportHistory UpdateCalibrationExportHistory(IAutomaticCertificationExportHistory history)
        {
            // A null history is returned as null without opening a connection.
            if (history == null)
                return null;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The adapter's return value is discarded; the caller receives the same
                    // instance it passed in.
                    this.dbAdapter.InsertOrUpdate(history, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    return history;
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        /// <summary>
        /// Loads calibration records for a device that come after the last exported id, and turns
        /// each result row into a SelfCalibrationEvent. The result is always a list, possibly
        /// empty, and never null.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IEnumerable<SelfCalibrationEvent> GetAllNewCalibrationInfosByDevice(long deviceId, long lastCalibrationId)
        {
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                // The list is created before the try block so that the final return gives an empty
                // list when the query yields no tables or rows.
                var allNewCalibrationInfos = new List<SelfCalibrationEvent>();
                try
                {
                    connection.Open();
                    // The read runs inside an explicit ReadCommitted transaction. The inner catch
                    // rolls it back, but only for Oracle errors raised by the fill or the commit.
                    using (OracleTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Bound as :lastExportedId first and :deviceId second. With positional
                            // binding, the resource query must take these two values in that
                            // order.
                            command.CommandText = ORResources.Sql_SelectLastCalibrationInfoWhichIsNotExportedYet;
                            command.Parameters.Add(":lastExportedId", lastCalibrationId);
                            command.Parameters.Add(":deviceId", deviceId);

                            try
                            {
                                using (DataSet ds = new DataSet())
                                {
                                    // An invariant locale keeps the DataSet's culture-dependent
                                    // handling independent of the machine's regional settings.
                                    ds.Locale = CultureInfo.InvariantCulture;
                                    using (OracleDataAdapter da = new OracleDataAdapter(command))
                                    {
                                        da.Fill(ds);
                                    }
                                    // The commit happens right after Fill, before any row is
                                    // mapped. A conversion failure during mapping therefore leaves
                                    // the transaction already committed.
                                    transaction.Commit();

                                    if (ds.Tables.Count > 0)
                                    {
                                        // Columns are read by position (0 to 26), so the SELECT
                                        // column order of the resource statement is part of this
                                        // contract. Inserting a column there shifts every index
                                        // that follows it.
                                        foreach (DataRow row in ds.Tables[0].Rows)
                                        {
                                            // Nullable text is mapped in two ways. Columns 1 to 4
                                            // and 20 become "", while columns 21 to 24 stay null.
                                            // Numeric columns 5 to 19 are not null-checked:
                                            // Convert on DBNull throws InvalidCastException, and
                                            // out-of-range values overflow. For example, 300 in
                                            // column 6 fails Convert.ToByte, and -1 in column 7
                                            // fails Convert.ToUInt32. Such exceptions are not
                                            // OracleException, so they pass both catches
                                            // unchanged.
                                            var deviceCalibrationInfo = new AdditionalCalibrationInfo
                                            {
                                                DatabaseId = Convert.ToInt64(row[0], CultureInfo.InvariantCulture),
                                                DeviceTag = row.IsNull(1) ? string.Empty : (string)row[1],
                                                SerialNumber = row.IsNull(2) ? string.Empty : (string)row[2],
                                                DeviceName = row.IsNull(3) ? string.Empty : (string)row[3],
                                                OrderCode = row.IsNull(4) ? string.Empty : (string)row[4],
                                                TemperatureUnit = (CalibrationInfoUnitKeys)Convert.ToInt32(row[5], CultureInfo.InvariantCulture),
                                                Decimal = Convert.ToByte(row[6], CultureInfo.InvariantCulture),
                                                OperationHour = Convert.ToUInt32(row[7], CultureInfo.InvariantCulture),
                                                ReferenceTemperatur = DatabaseHelper.IntToFloat(Convert.ToInt32(row[8], CultureInfo.InvariantCulture)),
                                                MeasuredTemperatur = DatabaseHelper.IntToFloat(Convert.ToInt32(row[9], CultureInfo.InvariantCulture)),
                                                Deviation = DatabaseHelper.IntToFloat(Convert.ToInt32(row[10], CultureInfo.InvariantCulture)),
                                                Uncertainty = DatabaseHelper.IntToFloat(Convert.ToInt32(row[11], CultureInfo.InvariantCulture)),
                                                Adjustment = DatabaseHelper.IntToFloat(Convert.ToInt32(row[12], CultureInfo.InvariantCulture)),
                                                LowerAllowedDeviationLimit = DatabaseHelper.IntToFloat(Convert.ToInt32(row[13], CultureInfo.InvariantCulture)),
                                                UpperAllowedDeviationLimit = DatabaseHelper.IntToFloat(Convert.ToInt32(row[14], CultureInfo.InvariantCulture)),
                                                LowerWarningValue = DatabaseHelper.IntToFloat(Convert.ToInt32(row[15], CultureInfo.InvariantCulture)),
                                                UpperWarningValue = DatabaseHelper.IntToFloat(Convert.ToInt32(row[16], CultureInfo.InvariantCulture)),
                                                Assessment = (CalibrationInfoAssessmentKeys)Convert.ToInt32(row[17], CultureInfo.InvariantCulture),
                                                CalibrationId = Convert.ToUInt32(row[18], CultureInfo.InvariantCulture),
                                                Status = (CalibrationInfoValueStatus)Convert.ToInt32(row[19], CultureInfo.InvariantCulture),
                                                CertificateNumber = row.IsNull(20) ? string.Empty : (string)row[20],
                                                ExtendedOrderCode = row.IsNull(21) ? null : (string)row[21],
                                                EhOrderNumber = row.IsNull(22) ? null : (string)row[22],
                                                CustomerOrderNumber = row.IsNull(23) ? null : (string)row[23],
                                                BuildInCeramicReference = row.IsNull(24) ? null : (string)row[24]
                                            };

                                            // Columns 25 and 26 hold the event index and the
                                            // timestamp. The (DateTime) cast unboxes directly, so
                                            // a NULL timestamp throws InvalidCastException.
                                            var index = Convert.ToUInt32(row[25], CultureInfo.InvariantCulture);
                                            var timestamp = (DateTime)row[26];

                                            // The event is built from the timestamp, the mapped
                                            // calibration info and the index, and is appended in
                                            // result-set order.
                                            var exportEvent = new SelfCalibrationEvent(timestamp, deviceCalibrationInfo, index);
                                            allNewCalibrationInfos.Add(exportEvent);
                                        }
                                    }
                                }
                            }
                            catch (OracleException oe)
                            {
                                // The rollback runs only for OracleException raised inside the
                                // inner try. The DatabaseException thrown next is not an
                                // OracleException, so the outer catch lets it pass through.
                                transaction.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                            }
                        }
                    }
                }
                catch (OracleException oe)
                {
                    // Catches Oracle failures from Open or BeginTransaction, which happen before
                    // the inner try begins.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                return allNewCalibrationInfos;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticDataServerSettings InsertOrUpdateDataServerSettings(IAutomaticDataServerSettings settings)
        {
            // A null settings object returns null and skips the database.
            if (settings == null)
                return null;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The adapter's result is ignored, and the caller's own object is returned.
                    dbAdapter.InsertOrUpdate(settings, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    return settings;
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteDataServerSettings(IAutomaticDataServerSettings settings)
        {
            // Unlike the insert path, a null argument here is an error rather than a no-op.
            if (settings == null)
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer DeleteDataServerSettings Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The delete is keyed only on settings.Id, bound as :id.
                    dbAdapter.Delete(settings, connection, new OracleParameter[] { new OracleParameter(":id", settings.Id) }, AutomaticQueryAttribute.DatabaseKeys.Oracle);
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<T> GetAutomaticJobsWhereLayoutIsInvalid<T>()
        {
            // Only Excel export and print jobs have this query. Any other T returns an empty list
            // without opening a connection.
            if (typeof(T) != typeof(AutomaticExcelExportJob) && typeof(T) != typeof(AutomaticPrintJob))
                return new List<T>();

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // No parameters are passed; the named query "SelectWhereLayoutSettingsNull"
                    // alone decides which jobs come back.
                    return dbAdapter.GetAutomaticEntities<T>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectWhereLayoutSettingsNull");
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticDeviceDataHistory> GetDeviceDataHistory(List<long> dataHistoryIds)
        {
            // The result list is created up front, so a null or empty id list returns an empty
            // list rather than null.
            List<IAutomaticDeviceDataHistory> history = new List<IAutomaticDeviceDataHistory>();
            if (dataHistoryIds == null || dataHistoryIds.Count <= 0)
                return history;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Runs one query per id on the same open connection. Ids with no row are
                    // skipped, and duplicate ids repeat their entry. For example, ids [5, 5, 9]
                    // with no row for 9 yield two entries for id 5.
                    foreach (var dataId in dataHistoryIds)
                    {
                        List<AutomaticDeviceDataHistory> historyCollection = dbAdapter.GetAutomaticEntities<AutomaticDeviceDataHistory>(connection, new OracleParameter[] { new OracleParameter(":id", dataId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectById");
                        if (historyCollection != null && historyCollection.Count > 0)
                            history.Add(historyCollection[0]);
                    }
                    return history;
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateCurrentDeviceDataStateHistory(long deviceId, bool state)
        {
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    OracleCommand command = connection.CreateCommand();
                    command.CommandText = ORResources.Sql_UpdateDataHistoryCurrentState;
                    // Convert.ToInt16(bool) stores true as 1 and false as 0.
                    // GetCurrentDeviceDataHistory matches on the same short value 1.
                    command.Parameters.Add(":hascurrentids", Convert.ToInt16(state));
                    command.Parameters.Add(":deviceid", deviceId);
                    command.ExecuteNonQuery();
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticDeviceDataHistory> GetCurrentDeviceDataHistory(long deviceId)
        {
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Filters on device id plus :hascurrentids = (short)1, the value written by
                    // UpdateCurrentDeviceDataStateHistory for state true.
                    List<AutomaticDeviceDataHistory> historyCollection = dbAdapter.GetAutomaticEntities<AutomaticDeviceDataHistory>(connection, new OracleParameter[] { new OracleParameter(":deviceid", deviceId), new OracleParameter(":hascurrentids", (short)1) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByDeviceAndCurrent");
                    if (historyCollection == null)
                        return new List<IAutomaticDeviceDataHistory>();

                    List<IAutomaticDeviceDataHistory> resultCollection = new List<IAutomaticDeviceDataHistory>();
                    // Each entity is copied into an interface-typed list, because
                    // List<AutomaticDeviceDataHistory> cannot be returned as
                    // List<IAutomaticDeviceDataHistory>.
                    historyCollection.ForEach(h => resultCollection.Add(h));

                    return resultCollection;
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticDeviceDataHistory> GetDeviceDataHistory()
        {
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The "Select" query runs with no parameters and returns every device data
                    // history row. DeleteAutomaticJobsByDevice relies on this and filters the
                    // result in memory.
                    List<AutomaticDeviceDataHistory> historyCollection = dbAdapter.GetAutomaticEntities<AutomaticDeviceDataHistory>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "Select");
                    if (historyCollection == null)
                        return new List<IAutomaticDeviceDataHistory>();

                    List<IAutomaticDeviceDataHistory> resultCollection = new List<IAutomaticDeviceDataHistory>();
                    historyCollection.ForEach(h => resultCollection.Add(h));

                    return resultCollection;
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteDeviceDataHistory(List<IAutomaticDeviceDataHistory> unUsedDataHistory)
        {
            // A null or empty list returns at once without opening a connection.
            if (unUsedDataHistory == null || unUsedDataHistory.Count <= 0)
                return;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Each entry is deleted by its Id with a separate call, and no explicit
                    // transaction spans the loop. Deletes completed before a failing entry are
                    // therefore not undone here.
                    foreach (var data in unUsedDataHistory)
                    {
                        dbAdapter.Delete(data, connection, new OracleParameter[] { new OracleParameter(":id", data.Id) }, AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    }
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticDeviceDataHistory InsertOrUpdateDeviceDataHistory(IAutomaticDeviceDataHistory dataHistory)
        {
            // A null argument returns null; otherwise the same instance is written and returned.
            if (dataHistory == null)
                return null;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    dbAdapter.InsertOrUpdate(dataHistory, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    return dataHistory;
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<string> GetAutomaticHostNames()
        {
            // The list is filled from every row the host-name query returns.
            List<string> hostnames = new List<string>();
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    OracleCommand command = connection.CreateCommand();
                    command.CommandText = ORResources.Sql_SelectAutomaticHostNames;
                    command.Parameters.Clear();
                    using (OracleDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Every column of every row is inspected. Values that are not strings,
                            // including DBNull, and empty strings are skipped; duplicates are
                            // kept. For example, rows ("A"), (NULL) and ("A") give ["A", "A"].
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                string item = reader.GetValue(i) as string;
                                if (!string.IsNullOrEmpty(item))
                                    hostnames.Add(item);
                            }

                        }
                        reader.Close();
                    }
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                catch (InvalidOperationException toe)
                {
                    // InvalidOperationException from command or reader use is wrapped as well, so
                    // callers see DatabaseException for both failure kinds.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, toe);
                }
            }
            return hostnames;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticExecutedJobs> GetAllExecutedJobs()
        {
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    List<AutomaticExecutedJobs> executedJobs = dbAdapter.GetAutomaticEntities<AutomaticExecutedJobs>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "Select");
                    // ConvertAll re-types each concrete entity as IAutomaticExecutedJobs for the
                    // interface-typed return.
                    return executedJobs.ConvertAll(e => { return (IAutomaticExecutedJobs)e; });
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void ResetRunningStateOnExecutedJobs(string hostName)
        {
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    OracleCommand command = connection.CreateCommand();
                    command.CommandText = ORResources.Sql_ResetRunningStateOnExecutedJobs;
                    // The host name is not validated, so null or "" is bound as given.
                    command.Parameters.Add(":hostname", hostName);
                    command.ExecuteNonQuery();
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticExecutedJobs GetExecutedJobById(long jobId, ExecutedJobTypes type)
        {
            // Negative ids are rejected; zero is allowed through to the query.
            if (jobId < 0)
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer GetExecutedJobById Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The enum is bound as its int value, and the result is matched on both job id
                    // and job type.
                    List<AutomaticExecutedJobs> execJobs = dbAdapter.GetAutomaticEntities<AutomaticExecutedJobs>(connection, new OracleParameter[] { new OracleParameter(":jobid", jobId), new OracleParameter(":jobtype", (int)type) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByJob");
                    // When no row exists the result is null; when several exist, only the first is
                    // returned.
                    if (execJobs == null || execJobs.Count <= 0)
                        return null;

                    return execJobs[0];
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticExecutedJobs> GetAllExecutedJobsFromHost(string hostName)
        {
            List<IAutomaticExecutedJobs> jobsFromHost = new List<IAutomaticExecutedJobs>();
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    List<AutomaticExecutedJobs> executedJobs;
                    // A null or empty host selects the "SelectByHostNameIsNull" query, which takes
                    // no parameters, instead of binding an empty host name.
                    if (string.IsNullOrEmpty(hostName))
                    {
                        executedJobs = dbAdapter.GetAutomaticEntities<AutomaticExecutedJobs>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByHostNameIsNull");
                    }
                    else
                    {
                        executedJobs = dbAdapter.GetAutomaticEntities<AutomaticExecutedJobs>(connection, new OracleParameter[] { new OracleParameter(":hostname", hostName) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByHostName");
                    }

                    // No matches yields a fresh empty list, not null.
                    if (executedJobs == null || executedJobs.Count <= 0)
                        return new List<IAutomaticExecutedJobs>();

                    // The concrete results are copied into the interface-typed list created at the
                    // top of the method.
                    executedJobs.ForEach(e => jobsFromHost.Add(e));

                    return jobsFromHost;
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void ResetDirtyFlagsForAllExecutedJobs(List<IAutomaticExecutedJobs> executedJobs)
        {
            // When the list is null or no job is dirty, the method returns without opening a
            // connection.
            if (executedJobs == null || !executedJobs.Exists(j => j.IsDirty))
                return;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    foreach (IAutomaticExecutedJobs job in executedJobs)
                    {
                        if (job.IsDirty)
                        {
                            // The flag is cleared in memory before the write so that the persisted
                            // row carries false. If the write throws, this object already reads
                            // false even though its row was not updated.
                            job.IsDirty = false;
                            this.dbAdapter.InsertOrUpdate(job, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                        }
                    }
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteExecutedJobById(long jobId, ExecutedJobTypes type, string hostName)
        {
            // Negative ids are rejected; the host name is passed on unchecked.
            if (jobId < 0)
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer DeleteExecutedJobById Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    OracleCommand command = connection.CreateCommand();
                    command.CommandText = ORResources.Sql_DeleteExecutedJobById;
                    command.Parameters.Add(":jobid", jobId);
                    command.Parameters.Add(":jobtype", (int)type);
                    // Binding order is jobid, jobtype, hostname, which must match
                    // Sql_DeleteExecutedJobById positionally.
                    command.Parameters.Add(":hostname", hostName);
                    command.ExecuteNonQuery();
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                catch (InvalidOperationException toe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, toe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticExecutedJobs InsertOrUpdateExecutedJob(IAutomaticExecutedJobs job)
        {
            // Unlike most insert methods in this class, a null job is treated as an error instead
            // of returning null.
            if (job == null)
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer InsertOrUpdateExecutedJob Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The same job instance is returned, not the adapter's result.
                    this.dbAdapter.InsertOrUpdate(job, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    return job;
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        /// <summary>
        /// Fills in a missing UNC path on binary, PDF and Excel export jobs. GetAutomaticJobs and
        /// InsertOrUpdateAutomaticJob each open their own connection, and the re-entrant lock lets
        /// this method call them while it holds the instance monitor.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateUNCPathWithLocalPathSettings()
        {
            // Update all automatic jobs which has no uncfilepath! 
            var binaryExcelExportJobs = GetAutomaticJobs<AutomaticBinaryExportJob>();
            foreach (AutomaticBinaryExportJob binaryExcelExport in binaryExcelExportJobs)
            {
                // Only jobs whose UNC path is null or empty are touched; jobs that already have a
                // UNC path are not rewritten.
                if (String.IsNullOrEmpty(binaryExcelExport.UNCFilePath))
                {
                    // A null path is first normalised to "", so a job with no local directory is
                    // still saved with an empty UNC path rather than null.
                    binaryExcelExport.UNCFilePath = String.Empty;
                    if (!String.IsNullOrEmpty(binaryExcelExport.DirName))
                    {
                        // Binary export jobs take their UNC path from DirName, while the PDF and
                        // Excel loops below use FilePath.
                        binaryExcelExport.UNCFilePath = ShareCollection.PathToUnc(binaryExcelExport.DirName);
                    }
                    // Each save goes through InsertOrUpdateAutomaticJob, so every changed job also
                    // raises a job-settings-changed event.
                    InsertOrUpdateAutomaticJob(binaryExcelExport);
                }
            }

            // The same rule is applied to PDF export jobs, with FilePath as the local source.
            var autoPdfExportJobs = GetAutomaticJobs<AutomaticPdfExportJob>();
            foreach (AutomaticPdfExportJob pdfExport in autoPdfExportJobs)
            {
                if (String.IsNullOrEmpty(pdfExport.UNCFilePath))
                {
                    pdfExport.UNCFilePath = String.Empty;
                    if (!String.IsNullOrEmpty(pdfExport.FilePath))
                    {
                        pdfExport.UNCFilePath = ShareCollection.PathToUnc(pdfExport.FilePath);
                    }

                    InsertOrUpdateAutomaticJob(pdfExport);
                }
            }

            // The same rule is applied to Excel export jobs, with FilePath as the local source.
            var autoExcelExportJobs = GetAutomaticJobs<AutomaticExcelExportJob>();
            foreach (AutomaticExcelExportJob excelExport in autoExcelExportJobs)
            {
                if (String.IsNullOrEmpty(excelExport.UNCFilePath))
                {
                    excelExport.UNCFilePath = String.Empty;
                    if (!String.IsNullOrEmpty(excelExport.FilePath))
                    {
                        excelExport.UNCFilePath = ShareCollection.PathToUnc(excelExport.FilePath);
                    }
                    InsertOrUpdateAutomaticJob(excelExport);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticServiceSettings GetAutomaticSettings()
        {
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    var settings = dbAdapter.GetAutomaticEntities<AutomaticServiceSettings>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "Select");
                    // When no settings row exists, a default AutomaticServiceSettings is inserted.
                    // The adapter's result is returned, so first use creates the row.
                    if (settings == null || settings.Count <= 0)
                    {
                        AutomaticServiceSettings emptyDbSettings = new AutomaticServiceSettings();
                        return (IAutomaticServiceSettings)dbAdapter.InsertOrUpdate(emptyDbSettings, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    }
                    // When several rows exist, only the first one returned by the "Select" query
                    // is used.
                    return settings[0];
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        /// <summary>
        /// This method is not Synchronized and does not check for null; a null settings object goes
        /// straight to the adapter.
        /// </summary>
        public override IAutomaticServiceSettings UpdateAutomaticSettings(IAutomaticServiceSettings settings)
        {
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The caller receives the adapter's result cast to the interface, not the
                    // instance it passed in.
                    return (IAutomaticServiceSettings)dbAdapter.InsertOrUpdate(settings, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        /// <summary>
        /// Collects the distinct template ids used by print, Excel, PDF, multi-template PDF and web
        /// export jobs. Each job type is loaded through GetAutomaticJobs, which opens its own
        /// connection.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<long> GetAutomaticVisualizationTemplates()
        {
            // Ids appear in order of first use across the job types, in the order they are read
            // below. For example, print templates 3 and 3 followed by Excel templates 7 and 3 give
            // [3, 7].
            List<long> templatesIds = new List<long>();

            var printJob = GetAutomaticJobs<AutomaticPrintJob>();
            if (printJob != null)
                printJob.ForEach(j =>
                {
                    // The linear Exists check keeps the list free of duplicates, at a cost that
                    // grows with the number of distinct ids.
                    if (!templatesIds.Exists(i => i == j.Template.Id))
                        templatesIds.Add(j.Template.Id);
                });
            var excelJobs = GetAutomaticJobs<AutomaticExcelExportJob>();
            if (excelJobs != null)
                excelJobs.ForEach(j =>
                {
                    if (!templatesIds.Exists(i => i == j.Template.Id))
                        templatesIds.Add(j.Template.Id);
                });
            var pdfJobs = GetAutomaticJobs<AutomaticPdfExportJob>();
            if (pdfJobs != null)
                pdfJobs.ForEach(j =>
                {
                    if (!templatesIds.Exists(i => i == j.Template.Id))
                        templatesIds.Add(j.Template.Id);
                });
            var multiTemplateJobs = GetAutomaticJobs<AutomaticMultiTemplatePdfExportJob>();
            if (multiTemplateJobs != null)
                multiTemplateJobs.ForEach(j =>
                {
                    // Multi-template PDF jobs carry several templates. GetMultiTemplates loads
                    // them by job id, the Select call projects each one to its template id, and
                    // each new id is added once.
                    foreach (long m in Enumerable.Select<long, IAutomaticMultiTemplate>(GetMultiTemplates(j.Id), t => t.Template.Id))
                    {
                        if (!templatesIds.Contains(m))
                            templatesIds.Add(m);
                    }
                });
            var webExportJobs = GetAutomaticJobs<AutomaticWebExportJob>();
            if (webExportJobs != null)
                webExportJobs.ForEach(j =>
                {
                    if (!templatesIds.Exists(i => i == j.Template.Id))
                        templatesIds.Add(j.Template.Id);
                });
            // A null list for any job type is skipped, so the result may be empty but is never
            // null.
            return templatesIds;
        }

        /// <summary>
        /// Replaces old template ids with new ones in five job tables: PDF, multi-template, web
        /// export, Excel and print. Each table is handled in its own transaction and announced with
        /// its own event.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void ReplaceAutomaticTemplateIds(long oldTemplateId, long newTemplateId)
        {
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();

                    // Pdf
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        // Each block starts its own ReadCommitted transaction on the shared
                        // connection. The lock statement and the update run in that transaction
                        // and are committed together.
                        command.Transaction = connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
                        // The lock statement runs before the update in the same transaction, so
                        // both take effect within one commit for this table.
                        command.CommandText = ORResources.Sql_LockAutomaticPdfExportTable;
                        command.ExecuteNonQuery();

                        command.CommandText = ORResources.Sql_UpdatePdfAutomaticTemplateIds;
                        // Binding order is new id, then old id, which must match the placeholder
                        // order of each update statement.
                        command.Parameters.Add(":newTemplate", newTemplateId);
                        command.Parameters.Add(":oldTemplate", oldTemplateId);
                        command.ExecuteNonQuery();

                        // Each commit is independent of the others. If a later table fails, the
                        // tables already committed keep their new ids, and their change events
                        // have already been raised.
                        command.Transaction.Commit();
                    }
                    // The event for a job type is raised only after its update is committed, and
                    // it carries that job type so listeners can tell the tables apart.
                    FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticPdfExportJob));

                    // Mutli Template
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        // Multi-template rows follow the same lock, update, commit and event
                        // sequence as the PDF block.
                        command.Transaction = connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
                        command.CommandText = ORResources.Sql_LockAutomaticMultiTemplates;
                        command.ExecuteNonQuery();

                        command.CommandText = ORResources.Sql_UpdateAutomaticMultiTemplateIds;
                        command.Parameters.Add(":newTemplate", newTemplateId);
                        command.Parameters.Add(":oldTemplate", oldTemplateId);
                        command.ExecuteNonQuery();

                        command.Transaction.Commit();
                    }
                    FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticMultiTemplatePdfExportJob));

                    // Web Export
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        command.Transaction = connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
                        command.CommandText = ORResources.Sql_LockAutomaticWebExportTable;
                        command.ExecuteNonQuery();

                        command.CommandText = ORResources.Sql_UpdateAutomaticWebExportTemplateIds;
                        command.Parameters.Add(":newTemplate", newTemplateId);
                        command.Parameters.Add(":oldTemplate", oldTemplateId);
                        command.ExecuteNonQuery();

                        command.Transaction.Commit();
                    }
                    FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticWebExportJob));

                    // Excel
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        command.Transaction = connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
                        command.CommandText = ORResources.Sql_LockAutomaticExcelExportTable;
                        command.ExecuteNonQuery();

                        command.CommandText = ORResources.Sql_UpdateExcelAutomaticTemplateIds;
                        command.Parameters.Add(":newTemplate", newTemplateId);
                        command.Parameters.Add(":oldTemplate", oldTemplateId);
                        command.ExecuteNonQuery();

                        command.Transaction.Commit();
                    }
                    FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticExcelExportJob));

                    // Print
                    using (OracleCommand command = connection.CreateCommand())
                    {
                        command.Transaction = connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
                        command.CommandText = ORResources.Sql_LockAutomaticPrintTable;
                        command.ExecuteNonQuery();

                        command.CommandText = ORResources.Sql_UpdatePrintAutomaticTemplateIds;
                        command.Parameters.Add(":newTemplate", newTemplateId);
                        command.Parameters.Add(":oldTemplate", oldTemplateId);
                        command.ExecuteNonQuery();

                        command.Transaction.Commit();
                    }
                    FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticPrintJob));
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        /// <summary>
        /// Negative ids are rejected. Zero is accepted, and the delete removes every batch record
        /// whose job id matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticExecutedBatchJobsById(long jobId)
        {
            if (jobId < 0)
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer DeleteAutomaticExecutedBatchJobsById Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    OracleCommand command = connection.CreateCommand();
                    // Besides being called directly, this is invoked from the job-deletion
                    // methods. Each of those calls opens its own connection.
                    command.CommandText = ORResources.Sql_DeleteExecutedBatchJobById;
                    command.Parameters.Add(":jobid", jobId);
                    command.ExecuteNonQuery();
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                catch (InvalidOperationException toe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, toe);
                }
            }
        }

        /// <summary>
        /// A null job returns null; otherwise the job is written through the adapter's
        /// InsertOrUpdate and returned as given.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticExecutedBatchJob InsertAutomaticExecutedBatchJob(IAutomaticExecutedBatchJob job)
        {
            if (job == null)
                return null;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    this.dbAdapter.InsertOrUpdate(job, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    return job;
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override string GetDeviceTagById(long deviceId)
        {
            // The return value separates three cases. A negative id gives null without a query,
            // while a missing row or a NULL name gives "".
            if (deviceId < 0)
                return null;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    OracleCommand command = connection.CreateCommand();
                    command.CommandText = ORResources.Sql_SelectNameFromPlantNodeByDeviceId;
                    command.Parameters.Add(":deviceId", deviceId);
                    // The PlantNodeType.Device enum is bound as a short, after the device id, so
                    // both follow positional order.
                    command.Parameters.Add(":nodeType", (short)Jalvirio.Fdm.Common.Interfaces.Enums.PlantNodeType.Device);
                    using (DataSet ds = new DataSet())
                    {
                        ds.Locale = CultureInfo.InvariantCulture;
                        using (OracleDataAdapter da = new OracleDataAdapter(command))
                        {
                            da.Fill(ds);
                        }
                        // Any result other than exactly one table with at least one row is treated
                        // as no match.
                        if (ds.Tables.Count != 1 || ds.Tables[0].Rows.Count <= 0)
                            return string.Empty;

                        DataRow row = ds.Tables[0].Rows[0];
                        // The name column is read by column name, not position, and only the first
                        // row is used.
                        return row.IsNull("name") ? string.Empty : (string)row["name"];
                    }
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                catch (InvalidOperationException toe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, toe);
                }
            }
        }

        /// <summary>
        /// Returns the job of type T with the given id, or default(T) when the id is negative or
        /// the match is not unique. For reference types, default(T) is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override T GetAutomaticJobById<T>(long id)
        {
            if (id < 0)
                return default(T);

            // An explicit finally with Dispose takes the place of a using block, with the same
            // effect of closing the connection on every path.
            OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString);
            try
            {
                connection.Open();
                var jobs = dbAdapter.GetAutomaticEntities<T>(connection, new OracleParameter[] { new OracleParameter(":id", id) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectById");
                // Exactly one row is required; both zero and two or more rows fall through to
                // default(T).
                if (jobs != null && jobs.Count == 1)
                    return jobs[0];
                return default(T);
            }
            catch (OracleException oe)
            {
                throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
            }
            finally
            {
                connection.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool ExistsAutomaticJob<T>(long id)
        {
            if (id < 0)
                return false;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    List<T> jobs = dbAdapter.GetAutomaticEntities<T>(connection, new OracleParameter[] { new OracleParameter(":id", id) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectById");
                    // The job counts as existing only when exactly one row matches, so duplicate
                    // ids report false.
                    if (jobs != null && jobs.Count == 1)
                        return true;
                    return false;
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<T> GetAutomaticJobs<T>()
        {
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The "SelectAll" query is run with no parameters. Several methods here build
                    // on it by calling this method.
                    return dbAdapter.GetAutomaticEntities<T>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectAll");
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        /// <summary>
        /// Requires a non-empty host and returns the adapter's list for the "SelectByHost" query as
        /// is.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<T> GetAutomaticJobsByHost<T>(string host)
        {
            if (string.IsNullOrEmpty(host))
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer GetAutomaticJobsByHost Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    return dbAdapter.GetAutomaticEntities<T>(connection, new OracleParameter[] { new OracleParameter(":host", host) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByHost");
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<T> GetAutomaticJobsByHostAndDevice<T>(string host, IDevice device)
        {
            if (string.IsNullOrEmpty(host) || device == null)
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer GetAutomaticJobsByHostAndDevice Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The device is identified by its DatabaseId, bound after the host.
                    return dbAdapter.GetAutomaticEntities<T>(connection, new OracleParameter[] { new OracleParameter(":host", host), new OracleParameter(":deviceId", device.DatabaseId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByHostAndDevice");
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        /// <summary>
        /// This method is not Synchronized, unlike its sibling queries, so it can run at the same
        /// time as other calls on this instance.
        /// </summary>
        public override List<T> GetAutomaticJobsByHostAndTemplate<T>(string host, long templateId)
        {
            if (string.IsNullOrEmpty(host))
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer GetAutomaticJobsByHostAndTemplate Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    return dbAdapter.GetAutomaticEntities<T>(connection, new OracleParameter[] { new OracleParameter(":host", host), new OracleParameter(":templateId", templateId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByHostAndTemplate");
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticJob InsertOrUpdateAutomaticJob(IAutomaticJob job)
        {
            if (job == null)
                return null;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Referenced entities are written before the job row, and the same connection
                    // is used for both calls.
                    dbAdapter.InsertOrUpdateRefs(job, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    // The adapter's result, cast to IAutomaticJob, is what the caller gets back.
                    return (IAutomaticJob)dbAdapter.InsertOrUpdate(job, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                finally
                {
                    // The event is raised in finally, so listeners are notified even when opening
                    // or writing failed and a DatabaseException is on its way out.
                    FireAutomaticJobSettingsChanged(AutomaticChangeEvents.InsertOrUpdate, job);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticJob> InsertOrUpdateAutomaticJobs(List<IAutomaticJob> jobs)
        {
            if (jobs == null || jobs.Count <= 0)
                return jobs;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Each job is written as refs then job. No transaction spans the loop, so jobs
                    // saved before a failure stay saved.
                    foreach (IAutomaticJob job in jobs)
                    {
                        dbAdapter.InsertOrUpdateRefs(job, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                        dbAdapter.InsertOrUpdate(job, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    }
                    return jobs;
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                finally
                {
                    // A single event carries the whole list and fires even after a partial
                    // failure. The method returns the list it was given.
                    FireAutomaticJobSettingsChanged(AutomaticChangeEvents.InsertOrUpdate, jobs);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticHostState InsertOrUpdateAutomaticHostState(IAutomaticHostState state)
        {
            if (state == null)
                return null;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Writes referenced entities first and then the host state, as
                    // InsertOrUpdateAutomaticJob does.
                    dbAdapter.InsertOrUpdateRefs(state, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    return (IAutomaticHostState)dbAdapter.InsertOrUpdate(state, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticHostState GetAutomaticHostState(string host)
        {
            if (string.IsNullOrEmpty(host))
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer GetAutomaticHostState Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    var states = dbAdapter.GetAutomaticEntities<AutomaticHostState>(connection, new OracleParameter[] { new OracleParameter(":host", host) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByHost");
                    // When no state exists for this host, a default one is created and stored, so
                    // the method never returns null for a valid host.
                    if (states == null || states.Count <= 0)
                    {
                        // The default state enables the service and every job category, and it is
                        // named after the requested host.
                        AutomaticHostState emptyState = new AutomaticHostState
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
                            Name = host
                        };
                        // The adapter's result is cast to the concrete AutomaticHostState before
                        // it is returned as the interface.
                        return (AutomaticHostState)dbAdapter.InsertOrUpdate(emptyState, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    }
                    // When several states share the host name, only the first is returned.
                    return states[0];
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJob(IAutomaticJob job)
        {
            // A job without a trigger is rejected, because the trigger's Id is needed for the
            // first delete.
            if (job == null || job.Trigger == null)
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer DeleteAutomaticJob Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The trigger is deleted first and the job row second, each keyed on its own
                    // Id.
                    dbAdapter.Delete(job.Trigger, connection, new OracleParameter[] { new OracleParameter(":id", job.Trigger.Id) }, AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    dbAdapter.Delete(job, connection, new OracleParameter[] { new OracleParameter(":id", job.Id) }, AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    // Batch records are removed through the public method, on a second connection.
                    // Unlike the private overload, this path does not delete executed-job rows.
                    DeleteAutomaticExecutedBatchJobsById(job.Id);
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                finally
                {
                    // A ROW_DELETED event is raised in finally, including when a delete failed.
                    FireAutomaticJobSettingsChanged(AutomaticChangeEvents.ROW_DELETED, job);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJobs(List<IAutomaticJob> jobs)
        {
            if (jobs == null)
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer DeleteAutomaticJobs Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Each job is deleted through the private overload on this open connection. An
                    // empty list still opens a connection and raises an event with an empty list.
                    foreach (IAutomaticJob job in jobs)
                    {
                        DeleteAutomaticJob(connection, job);
                    }
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                finally
                {
                    // One event is raised for the whole input list, whether or not every delete
                    // succeeded.
                    FireAutomaticJobSettingsChanged(AutomaticChangeEvents.ROW_DELETED, jobs);
                }
            }
        }

        /// <summary>
        /// Removes everything tied to one device: binary export, time-sync, delete-values, read and
        /// certification-export jobs, the device's certification export history, and its device
        /// data history.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJobsByDevice(long deviceId)
        {
            // Collects the jobs actually deleted so that the final event lists only those reached
            // before any failure. For example, two read jobs and one certification job give three
            // entries.
            List<IAutomaticJob> deletedJobs = new List<IAutomaticJob>();
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Each job type is looked up by "SelectByDevice" and deleted through the
                    // private overload, which also removes its batch and executed-job records.
                    List<AutomaticBinaryExportJob> binExcJob = dbAdapter.GetAutomaticEntities<AutomaticBinaryExportJob>(connection, new OracleParameter[] { new OracleParameter(":deviceId", deviceId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByDevice");
                    binExcJob.ForEach(j => DeleteAutomaticJob(connection, j));
                    // Batch records are then deleted by id once more, each through its own
                    // connection.
                    binExcJob.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    binExcJob.ForEach(deletedJobs.Add);

                    List<AutomaticTimeSynchronizeJob> timeSyncJob = dbAdapter.GetAutomaticEntities<AutomaticTimeSynchronizeJob>(connection, new OracleParameter[] { new OracleParameter(":deviceId", deviceId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByDevice");
                    timeSyncJob.ForEach(j => DeleteAutomaticJob(connection, j));
                    timeSyncJob.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    timeSyncJob.ForEach(deletedJobs.Add);

                    List<AutomaticDeleteValuesJob> delValueJob = dbAdapter.GetAutomaticEntities<AutomaticDeleteValuesJob>(connection, new OracleParameter[] { new OracleParameter(":deviceId", deviceId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByDevice");
                    delValueJob.ForEach(j => DeleteAutomaticJob(connection, j));
                    delValueJob.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    delValueJob.ForEach(deletedJobs.Add);

                    List<AutomaticReadJob> readValueJob = dbAdapter.GetAutomaticEntities<AutomaticReadJob>(connection, new OracleParameter[] { new OracleParameter(":deviceId", deviceId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByDevice");
                    readValueJob.ForEach(j => DeleteAutomaticJob(connection, j));
                    readValueJob.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    readValueJob.ForEach(deletedJobs.Add);

                    // Certification jobs are deleted without the extra batch-record call. Their
                    // export-history rows for the device are then deleted one by one through the
                    // adapter.
                    List<AutomaticCertificationExportJob> certificationJob = dbAdapter.GetAutomaticEntities<AutomaticCertificationExportJob>(connection, new OracleParameter[] { new OracleParameter(":deviceId", deviceId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByDevice");
                    certificationJob.ForEach(j => DeleteAutomaticJob(connection, j));
                    List<AutomaticCertificationExportHistory> certificationJobHistory = dbAdapter.GetAutomaticEntities<AutomaticCertificationExportHistory>(connection, new OracleParameter[] { new OracleParameter(":deviceId", deviceId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByDevice");
                    certificationJobHistory.ForEach(j => dbAdapter.Delete(j, connection, new OracleParameter[] { new OracleParameter(":id", j.Id) }, AutomaticQueryAttribute.DatabaseKeys.Oracle));
                    certificationJob.ForEach(deletedJobs.Add);

                    // All device data history is loaded and filtered in memory by DeviceId, and
                    // the matches are deleted. Both calls open their own connections.
                    List<IAutomaticDeviceDataHistory> device2 = GetDeviceDataHistory();
                    if (device2 != null)
                        DeleteDeviceDataHistory(device2.FindAll(d => d.DeviceId == deviceId));
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                finally
                {
                    // The event in finally reports only the jobs already added to deletedJobs when
                    // the method stopped.
                    FireAutomaticJobSettingsChanged(AutomaticChangeEvents.ROW_DELETED, deletedJobs);
                }
            }
        }

        /// <summary>
        /// Deletes print, Excel, PDF and web export jobs that use the template, along with their
        /// batch and executed-job records. One event lists the jobs deleted.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJobByTemplate(long templateId)
        {
            List<IAutomaticJob> deletedJobs = new List<IAutomaticJob>();
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Each type is looked up with "SelectByTemplate" and deleted in the same three
                    // steps as the device-based deletion.
                    List<AutomaticPrintJob> printJob = dbAdapter.GetAutomaticEntities<AutomaticPrintJob>(connection, new OracleParameter[] { new OracleParameter(":templateId", templateId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByTemplate");
                    printJob.ForEach(j => DeleteAutomaticJob(connection, j));
                    printJob.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    printJob.ForEach(deletedJobs.Add);

                    List<AutomaticExcelExportJob> excelJob = dbAdapter.GetAutomaticEntities<AutomaticExcelExportJob>(connection, new OracleParameter[] { new OracleParameter(":templateId", templateId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByTemplate");
                    excelJob.ForEach(j => DeleteAutomaticJob(connection, j));
                    excelJob.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    excelJob.ForEach(deletedJobs.Add);

                    List<AutomaticPdfExportJob> pdfJob = dbAdapter.GetAutomaticEntities<AutomaticPdfExportJob>(connection, new OracleParameter[] { new OracleParameter(":templateId", templateId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByTemplate");
                    pdfJob.ForEach(j => DeleteAutomaticJob(connection, j));
                    pdfJob.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    pdfJob.ForEach(deletedJobs.Add);

                    List<AutomaticWebExportJob> webExportJob = dbAdapter.GetAutomaticEntities<AutomaticWebExportJob>(connection, new OracleParameter[] { new OracleParameter(":templateId", templateId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByTemplate");
                    webExportJob.ForEach(j => DeleteAutomaticJob(connection, j));
                    webExportJob.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    webExportJob.ForEach(deletedJobs.Add);
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                finally
                {
                    // The event is raised in finally with the jobs collected so far, so a failure
                    // partway still reports the earlier deletions.
                    FireAutomaticJobSettingsChanged(AutomaticChangeEvents.ROW_DELETED, deletedJobs);
                }
            }
        }

        /// <summary>
        /// Deletes only the trigger row, keyed on trigger.Id, and raises no change event.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJobTrigger(IAutomaticJobTrigger trigger)
        {
            if (trigger == null)
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer DeleteAutomaticJobTrigger Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    dbAdapter.Delete(trigger, connection, new OracleParameter[] { new OracleParameter(":id", trigger.Id) }, AutomaticQueryAttribute.DatabaseKeys.Oracle);
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        /// <summary>
        /// Deletes the host state by Id. No event is raised, and no related rows are touched here.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticHostState(IAutomaticHostState hostState)
        {
            if (hostState == null)
                throw logger.Error(new ArgumentException("ORAutomaticDatabaseLayer DeleteAutomaticHostState Invalid Argument!"));

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    dbAdapter.Delete(hostState, connection, new OracleParameter[] { new OracleParameter(":id", hostState.Id) }, AutomaticQueryAttribute.DatabaseKeys.Oracle);
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        /// <summary>
        /// Collects every job that runs on external events, across nine job types, all read on one
        /// connection.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticJob> GetAllExternTriggeredAutomaticJobs()
        {
            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                // The list exists before the try block, so job types read before a failure are
                // still there, but a failure throws rather than returning them.
                var jobs = new List<IAutomaticJob>();
                try
                {
                    connection.Open();
                    var binExJobs = dbAdapter.GetAutomaticEntities<AutomaticBinaryExportJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectAll");
                    // A job is included when its trigger's EventPeriod is ONEVENT. A null list for
                    // a type is skipped.
                    if (binExJobs != null)
                        binExJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.ONEVENT) jobs.Add(b); });
                    var timeSynJobs = dbAdapter.GetAutomaticEntities<AutomaticTimeSynchronizeJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectAll");
                    if (timeSynJobs != null)
                        timeSynJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.ONEVENT) jobs.Add(b); });
                    var delValJobs = dbAdapter.GetAutomaticEntities<AutomaticDeleteValuesJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectAll");
                    if (delValJobs != null)
                        delValJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.ONEVENT) jobs.Add(b); });
                    var readJobs = dbAdapter.GetAutomaticEntities<AutomaticReadJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectAll");
                    // Read jobs are also included when IsAdditionalExtern is set, even if their
                    // trigger is periodic. For example, an hourly read job with IsAdditionalExtern
                    // true is returned.
                    if (readJobs != null)
                        readJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.ONEVENT || b.IsAdditionalExtern) jobs.Add(b); });
                    var printJobs = dbAdapter.GetAutomaticEntities<AutomaticPrintJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectAll");
                    if (printJobs != null)
                        printJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.ONEVENT) jobs.Add(b); });
                    var excelJobs = dbAdapter.GetAutomaticEntities<AutomaticExcelExportJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectAll");
                    if (excelJobs != null)
                        excelJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.ONEVENT) jobs.Add(b); });
                    var pdfJobs = dbAdapter.GetAutomaticEntities<AutomaticPdfExportJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectAll");
                    if (pdfJobs != null)
                        pdfJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.ONEVENT) jobs.Add(b); });
                    var multiJobs = dbAdapter.GetAutomaticEntities<AutomaticMultiTemplatePdfExportJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectAll");
                    if (multiJobs != null)
                        multiJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.ONEVENT) jobs.Add(b); });
                    var webExportJobs = dbAdapter.GetAutomaticEntities<AutomaticWebExportJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectAll");
                    if (webExportJobs != null)
                        webExportJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.ONEVENT) jobs.Add(b); });
                    var certificationExportJobs = dbAdapter.GetAutomaticEntities<AutomaticCertificationExportJob>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectAll");
                    if (certificationExportJobs != null)
                        certificationExportJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.ONEVENT) jobs.Add(b); });
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
                // Jobs come back grouped by type, in the order the types are queried above.
                return jobs;
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteMultiTemplates(IList<IAutomaticMultiTemplate> multiTemplates)
        {
            if (multiTemplates == null || multiTemplates.Count <= 0)
                return;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Each multi-template is deleted separately by Id on one connection, without a
                    // transaction spanning them.
                    foreach (IAutomaticMultiTemplate multiTemp in multiTemplates)
                    {
                        dbAdapter.Delete(multiTemp, connection, new OracleParameter[] { new OracleParameter(":id", multiTemp.Id) }, AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    }
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticMultiTemplate InsertOrUpdateMultiTemplate(IAutomaticMultiTemplate multiTemplate)
        {
            // A null argument is handed straight back, which means the caller receives null.
            if (multiTemplate == null)
                return multiTemplate;

            using (OracleConnection connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    dbAdapter.InsertOrUpdate(multiTemplate, connection, typeof(OracleParameter), AutomaticQueryAttribute.DatabaseKeys.Oracle);
                    return multiTemplate;
                }
                catch (OracleException oe)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
                }
            }
        }

        /// <summary>
        /// Deletes a job on a connection the caller has already opened, and returns true after all
        /// four deletions. When the connection is not open it returns false and deletes nothing.
        /// </summary>
        private bool DeleteAutomaticJob(OracleConnection connection, IAutomaticJob job)
        {
            try
            {
                // This check guards against a closed or broken connection handed in by the caller,
                // such as one that failed partway through a loop.
                if (connection.State != ConnectionState.Open)
                    return false;
                // The trigger is deleted before the job, as in the public overload; the order is
                // kept.
                dbAdapter.Delete(job.Trigger, connection, new OracleParameter[] { new OracleParameter(":id", job.Trigger.Id) }, AutomaticQueryAttribute.DatabaseKeys.Oracle);
                dbAdapter.Delete(job, connection, new OracleParameter[] { new OracleParameter(":id", job.Id) }, AutomaticQueryAttribute.DatabaseKeys.Oracle);
                DeleteAutomaticExecutedBatchJobsById(job.Id);
                // Executed-job rows are removed by job id, job type and host. The call goes
                // through the public method, which opens its own connection and rejects a negative
                // id with ArgumentException.
                DeleteExecutedJobById(job.Id, job.JobType, job.Host);
                return true;
            }
            catch (OracleException oe)
            {
                throw new DatabaseException(ORResources.Txt_DatabaseError, oe);
            }
        }
    }
}
