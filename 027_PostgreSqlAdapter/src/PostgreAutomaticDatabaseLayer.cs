/*
 * Stores and loads the data of the automatic job service in PostgreSQL: jobs and their triggers,
 * executed-job and batch records, host states, service and data-server settings, device data
 * histories, multi-templates and calibration export data. Most public members open a new
 * NpgsqlConnection from the stored connection string. They either pass it to the shared
 * GenericAutomaticAdapter with the PostgreSql key and a named query, or run an SQL text from
 * PGResources directly. Npgsql errors are rethrown as DatabaseException, and invalid arguments are
 * logged and thrown through the EventLogger. Most members are marked Synchronized, so calls on one
 * instance run one at a time, and because that lock is reentrant, composite operations can call
 * other members of this class on the same thread. Job saves, job deletions and template
 * replacements report their changes through FireAutomaticJobSettingsChanged and
 * FireAutomaticTemplateIdsChanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.PrintService;
using Jalvirio.Fdm.Database.GenericAdapter;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Jalvirio.Shared.File;
using Jalvirio.Shared.Logging;
using Npgsql;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    /// <summary>
    /// PostgreAutomaticDatabaseLayer.
    /// </summary>
    internal partial class PostgreAutomaticDatabaseLayer : AutomaticDatabaseLayerBase
    {
        #region Attributes

        /// <summary>
        /// Shared logger instance. Its Fatal and Error calls sit inside throw expressions, so the
        /// value they return is what actually gets thrown.
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance;
        /// <summary>
        /// Settings supplied at construction. Every connection this class opens is built from their
        /// ConnectionString, so they are needed by every query method.
        /// </summary>
        private readonly IDatabaseConnectionSetting databaseSettings;
        /// <summary>
        /// Shared generic adapter that turns entity types and query names into database work. Each
        /// call passes it a connection this class has already opened, plus the PostgreSql key.
        /// </summary>
        private readonly GenericAutomaticAdapter dbAdapter = GenericAutomaticAdapter.Instance;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PostgreAutomaticDatabaseLayer"/> class.
        /// </summary>
        /// <param name="databaseSettings">Die Datenbank Einstellungen.</param>
        public PostgreAutomaticDatabaseLayer(IDatabaseConnectionSetting databaseSettings)
        {
            this.databaseSettings = databaseSettings;

            // The field is assigned before this check, but a null argument still aborts
            // construction, so no instance with null settings ever reaches a caller.
            if (databaseSettings == null)
            {
                throw logger.Fatal(new ArgumentException("PGAutomaticDatabaseLayer IDatabaseConnectionSetting is null!"));
            }
        }

        #endregion

        #region Methods

        #region IAutomaticDatabaseLayerBase Members

        /// <summary>
        /// UpdateNotExisitingHostNameJobs the specified host name.
        /// </summary>
        /// <param name="newHostName">The new host name.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateNotConfiguredHostNameJobs(string newHostName)
        {
            // Both null and empty names are refused before any connection is opened.
            if (string.IsNullOrEmpty(newHostName))
            {
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer UpdateNotConfiguredHostNameJobs Invalid Argument!"));
            }

            // The using block closes and disposes the connection on every exit path, including
            // exceptions. The other members follow the same one-connection-per-call pattern.
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    using (var dbNpgCommand = dbNpgConnection.CreateCommand())
                    {
                        // Runs a single resource statement with two named parameters. The row
                        // count from ExecuteNonQuery is discarded, so the caller cannot tell
                        // whether any job was changed.
                        dbNpgCommand.CommandText = PGResources.Sql_UpdateNotConfiguredAutomatikHostName;

                        dbNpgCommand.Parameters.AddWithValue("@newHost", newHostName);
                        dbNpgCommand.Parameters.AddWithValue("@unknownHost", "NOT_CONFIGURED");
                        dbNpgCommand.ExecuteNonQuery();
                    }
                }
                catch (NpgsqlException ex)
                {
                    // Only NpgsqlException is translated into DatabaseException; exceptions of
                    // other types leave the method unchanged.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// UpdateExecutedJobHostNameById the specified item id.
        /// </summary>
        /// <param name="jobId">The job id.</param>
        /// <param name="jobType">The type.</param>
        /// <param name="newHost">The name.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateExecutedJobHostNameById(long jobId, long jobType, string newHost)
        {
            // Unlike the host update above, an empty host string is accepted here. Only a null
            // host and negative id or type values are refused, and zero passes the check.
            if (newHost == null || jobId < 0 || jobType < 0)
            {
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer UpdateExecutedJobHostNameById Invalid Argument!"));
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();

                    var dbNpgCommand = dbNpgConnection.CreateCommand();
                    // The job type is bound as a raw long here, whereas GetExecutedJobById and
                    // DeleteExecutedJobById bind an ExecutedJobTypes value cast to int.
                    dbNpgCommand.CommandText = PGResources.Sql_UpdateHostnameFromExecutedJob;
                    dbNpgCommand.Parameters.AddWithValue("@hostname", newHost);
                    dbNpgCommand.Parameters.AddWithValue("@jobid", jobId);
                    dbNpgCommand.Parameters.AddWithValue("@jobtype", jobType);
                    dbNpgCommand.ExecuteNonQuery();
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Clears the pool connections.
        /// </summary>
        public override void ClearPoolConnections()
        {
            try
            {
                // ClearAllPools empties every Npgsql connection pool in the process, not only the
                // pool for this instance's connection string. Any exception is discarded below, so
                // this method returns normally even when clearing fails.
                NpgsqlConnection.ClearAllPools();
            }
                // ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Die Kalibrierung Datensätze des Gerätes auswählen
        /// </summary>
        /// <param name="deviceId">Die Datenbank-ID des Gerätes.</param>
        /// <returns>Die gefundene Kalibrierung Exportdatensätze des Gerätes.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticCertificationExportHistory GetCalibrationExportHistoryByDevice(long deviceId)
        {
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();

                    // Loads the history entity through its SelectByDevice query, with the device
                    // id as the only parameter.
                    List<AutomaticCertificationExportHistory> dataHistories = 
                        dbAdapter.GetAutomaticEntities<AutomaticCertificationExportHistory>(dbNpgConnection,
                                                                    new NpgsqlParameter[] { new NpgsqlParameter("@deviceId", deviceId) },
                                                                    AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByDevice");
                    
                    // When several rows match, only the first in the order the query returns is
                    // used.
                    if (dataHistories != null && dataHistories.Count > 0)
                    {
                        return dataHistories[0];
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }

                // Reached when the list is null or empty, so a device without export history gives
                // null rather than an exception.
                return null;
            }
        }

        /// <summary>
        /// Den Geräte Kalibrierungs Datensatzes erzeugen oder aktualisieren.
        /// </summary>
        /// <param name="history">Die Kalibrierung Exportdatensätzes, der erzeugt oder aktualisiert werden sollen.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticCertificationExportHistory UpdateCalibrationExportHistory(IAutomaticCertificationExportHistory history)
        {
            // A null history is answered with null and no database access, in contrast to the
            // delete methods, which throw ArgumentException for null input.
            if (history == null)
            {
                return null;
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();

                    // The adapter's return value is ignored and the same object passed in is
                    // returned. Any value the adapter sets, such as a new id, reaches the caller
                    // only if it writes it into that object.
                    dbAdapter.InsertOrUpdate(history, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                    return history;
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Die Kalibrierinformationen des Gerätes auswählen
        /// </summary>
        /// <param name="deviceId">Die Datenbank-ID des Gerätes.</param>
        /// <param name="lastCalibrationId">Calibration id of last export.</param>
        /// <returns>Die gefundene Kalibrierinformationen des Gerätes.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IEnumerable<SelfCalibrationEvent> GetAllNewCalibrationInfosByDevice(long deviceId, long lastCalibrationId)
        {
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                // Created outside the try so that an empty list, not null, comes back when the
                // query yields no rows.
                var output = new List<SelfCalibrationEvent>();
                
                try
                {
                    dbNpgConnection.Open();

                    // A ReadCommitted transaction wraps only this one select. It is committed as
                    // soon as the DataSet is filled, before any row is converted.
                    using (var tx = dbNpgConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (var dbCommand = dbNpgConnection.CreateCommand())
                        {
                            dbCommand.Transaction = tx;
                            dbCommand.CommandText = PGResources.Sql_SelectLastCalibrationInfoWhichIsNotExportedYet;
                            // The last exported calibration id is bound under the name
                            // @lastExportedId and the device under @deviceId, so the resource SQL
                            // must use exactly these names.
                            dbCommand.Parameters.AddWithValue("@lastExportedId", lastCalibrationId);
                            dbCommand.Parameters.AddWithValue("@deviceId", deviceId);

                            try
                            {
                                using (DataSet data = new DataSet())
                                {
                                    // The invariant locale keeps the DataSet's string comparison
                                    // and formatting independent of the culture of the machine
                                    // running the service.
                                    data.Locale = CultureInfo.InvariantCulture;
                                    using (var dataAdapter = new NpgsqlDataAdapter(dbCommand))
                                    {
                                        dataAdapter.Fill(data);
                                    }

                                    // After this commit, a failure while mapping rows, such as an
                                    // InvalidCastException, is not caught by the NpgsqlException
                                    // handlers and leaves nothing to roll back.
                                    tx.Commit();
                                   
                                    // Only the first result table is read, and each value below is
                                    // taken by position, so the statement must return its columns
                                    // in this fixed order.
                                    if (data.Tables.Count > 0)
                                    {
                                        foreach (DataRow row in data.Tables[0].Rows)
                                        {
                                            // Columns 0 to 26 are mapped by position. Direct casts
                                            // unbox, so column 0 must be a 64-bit integer and
                                            // columns 5, 8 to 17 and 19 must be 32-bit integers,
                                            // or an InvalidCastException follows. Enum casts do
                                            // not check that the number is a defined member.
                                            // Columns 6, 7, 18 and 25 go through Convert and
                                            // accept any numeric type in range. Only columns 21 to
                                            // 24 may be DBNull; a DBNull in string columns 1 to 4
                                            // or 20 fails its cast.
                                            var info = new AdditionalCalibrationInfo
                                                           {
                                                               DatabaseId = (long)row[0],
                                                               DeviceTag = (string)row[1],
                                                               SerialNumber = (string)row[2],
                                                               DeviceName = (string)row[3],
                                                               OrderCode = (string)row[4],
                                                               TemperatureUnit = (Jalvirio.Fdm.Common.Interfaces.BusinessEntities.CalibrationInfoUnitKeys)((int)row[5]),
                                                               Decimal = Convert.ToByte(row[6], CultureInfo.InvariantCulture),
                                                               OperationHour = Convert.ToUInt32(row[7], CultureInfo.InvariantCulture),
                                                               ReferenceTemperatur = DatabaseHelper.IntToFloat((int)row[8]),
                                                               MeasuredTemperatur = DatabaseHelper.IntToFloat((int)row[9]),
                                                               Deviation = DatabaseHelper.IntToFloat((int)row[10]),
                                                               Uncertainty = DatabaseHelper.IntToFloat((int)row[11]),
                                                               Adjustment = DatabaseHelper.IntToFloat((int)row[12]),
                                                               LowerAllowedDeviationLimit = DatabaseHelper.IntToFloat((int)row[13]),
                                                               UpperAllowedDeviationLimit = DatabaseHelper.IntToFloat((int)row[14]),
                                                               LowerWarningValue = DatabaseHelper.IntToFloat((int)row[15]),
                                                               UpperWarningValue = DatabaseHelper.IntToFloat((int)row[16]),
                                                               Assessment = (Jalvirio.Fdm.Common.Interfaces.BusinessEntities.CalibrationInfoAssessmentKeys)((int)row[17]),
                                                               CalibrationId = Convert.ToUInt32(row[18], CultureInfo.InvariantCulture),
                                                               Status = (Jalvirio.Fdm.Common.Interfaces.BusinessEntities.CalibrationInfoValueStatus)((int)row[19]),
                                                               CertificateNumber = (string)row[20],
                                                               ExtendedOrderCode = row.IsNull(21) ? null : (string)row[21],
                                                               EhOrderNumber = row.IsNull(22) ? null : (string)row[22],
                                                               CustomerOrderNumber = row.IsNull(23) ? null : (string)row[23],
                                                               BuildInCeramicReference = row.IsNull(24) ? null : (string)row[24],
                                                               // parameters which are no from calibration info table
                                                               // get the current operation hour of device during calibration
                                                               CurrentOperationHour = Convert.ToUInt32(row[25], CultureInfo.InvariantCulture),
                                                               // get createtime id of calibration info to have exact calibration date
                                                               CreateTime = (DateTime)row[26],
                                                           };

                                            // Columns 25 and 26 are read a second time because the
                                            // event constructor takes the operation hour and the
                                            // date as separate arguments, besides the info object
                                            // that already holds them.
                                            uint currentOperationHour = Convert.ToUInt32(row[25], CultureInfo.InvariantCulture);
                                            DateTime date = (DateTime)row[26];

                                            // Each row becomes one event whose timestamp is the
                                            // calibration record's create time. The output keeps
                                            // the row order of the query.
                                            var msg = new SelfCalibrationEvent( date,
                                                                                info,
                                                                                currentOperationHour);

                                            output.Add(msg);
                                        }
                                    }
                                }
                            }
                                
                            catch (NpgsqlException ex)
                            {
                                // Rolls back when filling fails inside the transaction and keeps
                                // the original NpgsqlException as the inner exception.
                                tx.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    // Catches failures from opening the connection or starting the transaction,
                    // which happen outside the inner handler.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }

                return output;
            }
        }

        /// <summary>
        /// Den Datenserver Einstellungen erzeugen oder aktualisieren.
        /// </summary>
        /// <param name="settings">Die Datenserver Einstellungen, der erzeugt oder aktualisiert werden sollen.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticDataServerSettings InsertOrUpdateDataServerSettings(IAutomaticDataServerSettings settings)
        {
            // A null argument returns null without touching the database, the same convention as
            // the other save methods that accept null.
            if (settings == null)
            {
                return null;
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();

                    dbAdapter.InsertOrUpdate(settings, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                    return settings;
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Die Datenserver Einstellungen löschen.
        /// </summary>
        /// <param name="settings">Die Datenserver Einstellungen, die gelöscht werden sollen.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteDataServerSettings(IAutomaticDataServerSettings settings)
        {
            if (settings == null)
            {
                // Deletion, unlike saving, refuses null with a logged ArgumentException.
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer DeleteDataServerSettings Invalid Argument!"));
            }
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();

                    // Only the entity's Id is bound as @id for the adapter's delete, so the other
                    // field values of the passed object play no part in choosing the row.
                    dbAdapter.Delete(settings, dbNpgConnection,
                                     new NpgsqlParameter[] { new NpgsqlParameter("@id", settings.Id) },
                                     AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Get all automatic jobs list where the layout settings is null.
        /// </summary>
        /// <returns>the list of found automatic jobs</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<T> GetAutomaticJobsWhereLayoutIsInvalid<T>()
        {
            // Only Excel export and print jobs are looked up. For any other T an empty list comes
            // back without opening a connection, so only those two types need the
            // SelectWhereLayoutSettingsNull query.
            if (typeof(T) != typeof(AutomaticExcelExportJob) && typeof(T) != typeof(AutomaticPrintJob))
            {
                return new List<T>();
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();

                    // The adapter's list is returned as is, with no null check or copy.
                    return dbAdapter.GetAutomaticEntities<T>(dbNpgConnection, null,
                                                                               AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectWhereLayoutSettingsNull");
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Get a list of automatic device data history by list of device data history ids
        /// </summary>
        /// <param name="dataHistoryIds">list of device data history ids</param>
        /// <returns>list of automatic device data history</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticDeviceDataHistory> GetDeviceDataHistory(List<long> dataHistoryIds)
        {
            var output = new List<IAutomaticDeviceDataHistory>();
            // Null and empty id lists return the new empty list without opening a connection.
            if (dataHistoryIds == null || dataHistoryIds.Count <= 0)
            {
                return output;
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();

                    // Runs one SelectById query per id on the same connection. Ids with no row are
                    // skipped and duplicates are kept, so ids [5, 9, 5] with no row for 9 return
                    // the history of 5 twice, in input order.
                    foreach (var id in dataHistoryIds)
                    {
                        var dataHistories = dbAdapter.GetAutomaticEntities<AutomaticDeviceDataHistory>(dbNpgConnection,
                                                           new NpgsqlParameter[] { new NpgsqlParameter("@id", id) },
                                                           AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectById");
                        if (dataHistories != null && dataHistories.Count > 0)
                        {
                            output.Add(dataHistories[0]);
                        }
                    }


                    return output;
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Updates the state of a current device data history. If no device data history object for
        /// device with given device id exists a new device data history entry will be generated
        /// </summary>
        /// <param name="deviceId">id of current device</param>
        /// <param name="state"></param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateCurrentDeviceDataStateHistory(long deviceId, bool state)
        {
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();

                    // There are no argument checks here: any device id and either flag value go
                    // straight to the resource statement, and the affected row count is discarded.
                    var dbNpgCommand = dbNpgConnection.CreateCommand();
                    dbNpgCommand.CommandText = PGResources.Sql_UpdateDataHistoryCurrentState;
                    dbNpgCommand.Parameters.AddWithValue("@deviceid", deviceId);
                    dbNpgCommand.Parameters.AddWithValue("@hascurrentids", state);

                    dbNpgCommand.ExecuteNonQuery();
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets a list with device data history objects of the current data
        /// </summary>
        /// <param name="deviceId">if of current device</param>
        /// <returns>list of data histories of current device data</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticDeviceDataHistory> GetCurrentDeviceDataHistory(long deviceId)
        {
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // Binds the literal true to @hascurrentids, so only the device's histories
                    // marked as current are requested.
                    var dataHistories = dbAdapter.GetAutomaticEntities<AutomaticDeviceDataHistory>(dbNpgConnection,
                                                                        new NpgsqlParameter[]{new NpgsqlParameter("@deviceid", deviceId), new NpgsqlParameter("@hascurrentids", true)}, 
                                                                        AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByDeviceAndCurrent");
                    // A null result from the adapter is turned into an empty list, so callers
                    // never receive null from this method.
                    if (dataHistories == null)
                    {
                        return new List<IAutomaticDeviceDataHistory>();
                    }

                    var output = new List<IAutomaticDeviceDataHistory>();
                    // The rows are copied into a list of the interface type because a List of the
                    // concrete class cannot be returned as a List of the interface; generic lists
                    // are invariant.
                    dataHistories.ForEach(output.Add);
                    return output;
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets a list with device data history objects
        /// </summary>
        /// <returns>list of data history</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticDeviceDataHistory> GetDeviceDataHistory()
        {
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // The Select query takes no parameters, so nothing here narrows the result to
                    // one device. DeleteAutomaticJobsByDevice filters this list by DeviceId in
                    // memory.
                    var dataHistories = dbAdapter.GetAutomaticEntities<AutomaticDeviceDataHistory>(dbNpgConnection, null,
                                                                                                   AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "Select");
                    if (dataHistories == null)
                    {
                        return new List<IAutomaticDeviceDataHistory>();
                    }

                    var output = new List<IAutomaticDeviceDataHistory>();
                    // Same copy into an interface-typed list as in GetCurrentDeviceDataHistory.
                    dataHistories.ForEach(output.Add);
                    return output;
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }

            }
        }

        /// <summary>
        /// Deletes the device data history.
        /// </summary>
        /// <param name="unUsedDataHistory">List of device data history entries to delete</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteDeviceDataHistory(List<IAutomaticDeviceDataHistory> unUsedDataHistory)
        {
            // if no history entity is given do nothing
            if (unUsedDataHistory == null || unUsedDataHistory.Count <= 0)
            {
                return;
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();

                    // Each entry is deleted by its own adapter call, keyed on its Id. No
                    // transaction spans the loop here, so if one delete throws, the deletes before
                    // it are not undone by this method.
                    foreach (var deviceDataHistory in unUsedDataHistory)
                    {
                        dbAdapter.Delete(deviceDataHistory, dbNpgConnection,
                                         new NpgsqlParameter[] { new NpgsqlParameter("@id", deviceDataHistory.Id)},
                                         AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Inserts or updates a device data history object in database
        /// </summary>
        /// <param name="dataHistory">device data history to save to database</param>
        /// <returns>saved device data history object</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticDeviceDataHistory InsertOrUpdateDeviceDataHistory(IAutomaticDeviceDataHistory dataHistory)
        {
            // Null gives null with no database access, matching the other save methods in this
            // class that accept null.
            if (dataHistory == null)
            {
                return null;
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();

                    // The object passed in is returned, not the adapter's result, so the caller
                    // keeps its own reference.
                    dbAdapter.InsertOrUpdate(dataHistory, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                    return dataHistory;
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Auskunft über die Hostnamen, welche in den Job Datensätzen hinterlegt sind
        /// </summary>
        /// <returns>Alle gefundenen Hostnamen</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<string> GetAutomaticHostNames()
        {
            // The list lives outside the using block, so it is returned after the connection has
            // already been disposed.
            var hostNames = new List<string>();

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    var dbCommand = dbNpgConnection.CreateCommand();
                    dbCommand.CommandText = PGResources.Sql_SelectAutomaticHostNames;
                    dbCommand.Parameters.Clear();

                    using (var reader = dbCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Scans every column of every row. Values that are not strings,
                            // including DBNull, and empty strings are skipped, and repeated names
                            // are kept. For example, rows ("a", NULL) and ("", "a") give ["a",
                            // "a"].
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                var temp = reader.GetValue(i) as string;
                                if (!string.IsNullOrEmpty(temp))
                                {
                                    hostNames.Add(temp);
                                }
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException, which ADO.NET raises for calls made in the wrong
                    // connection or reader state, is wrapped the same way as database errors.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
            return hostNames;
        }
        
        /// <summary>
        /// Auswahl aller ausgeführten Job Datensätze
        /// </summary>
        /// <returns>Alle ausgeführten Job Datensätze</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticExecutedJobs> GetAllExecutedJobs()
        {
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    var results = dbAdapter.GetAutomaticEntities<AutomaticExecutedJobs>(dbNpgConnection, null,
                                                                                        AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "Select");
                    // ConvertAll casts each element to the interface type the override must
                    // return; the job objects themselves are not copied.
                    return results.ConvertAll(a => (IAutomaticExecutedJobs)a);
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Setzt für alle ausgeführten Job Datensätze eines Hostnamens den IsRunning Wert zurück.
        /// </summary>
        /// <param name="hostname">Hostnam</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void ResetRunningStateOnExecutedJobs(string hostname)
        {
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    var dbNpgCommand = dbNpgConnection.CreateCommand();
                    dbNpgCommand.CommandText = PGResources.Sql_ResetRunningStateOnExecutedJobs;
                    // The host name is passed as given, with no null or empty check before
                    // binding.
                    dbNpgCommand.Parameters.AddWithValue("@hostname", hostname);
                    dbNpgCommand.ExecuteNonQuery();
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Auswahl des ausgeführten Jobs auf den der spezifische Job Type und die Job id passen
        /// </summary>
        /// <param name="jobId">Der ausgewählter Job Id</param>
        /// <param name="type">Der Typ des ausgewählten Jobs</param>
        /// <returns>Der bestimmten ausgeführten Job Datensatz</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticExecutedJobs GetExecutedJobById(long jobId, ExecutedJobTypes type)
        {
            // Only negative ids are refused, and zero is allowed.
            if (jobId < 0)
            {
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer GetExecutedJobById Invalid Argument!"));
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // The enum is bound as its int value, so the stored job type must use the same
                    // numbers as ExecutedJobTypes.
                    var results =
                        dbAdapter.GetAutomaticEntities<AutomaticExecutedJobs>(dbNpgConnection,
                                                                              new NpgsqlParameter[]
                                                                                  {
                                                                                      new NpgsqlParameter("@jobid", jobId),
                                                                                      new NpgsqlParameter("@jobtype",
                                                                                                          (int) type)
                                                                                  },
                                                                              AutomaticQueryAttribute.DatabaseKeys
                                                                                                     .PostgreSql,
                                                                              "SelectByJob");
                    // When several executed jobs match, only the first returned by the query is
                    // used; no match gives null.
                    if (results == null || results.Count <= 0)
                    {
                        return null;
                    }
                    return results[0];
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Auswahl aller ausgeführten Job Datensätze, welche auf den bestimmten Hostnamen passen
        /// </summary>
        /// <param name="hostName">Der Hostname, welcher in den Datensätzen gesucht werden soll</param>
        /// <returns>Die gefundenen ausgeführten Job Datensätze</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticExecutedJobs> GetAllExecutedJobsFromHost(string hostName)
        {
            // Only null is refused. An empty host name is queried like any other value, unlike
            // GetAutomaticJobsByHost, which also refuses empty strings.
            if (hostName == null)
            {
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer GetAllExecutedJobsFromHost Invalid Argument!"));
            }
            
            var executedJobs = new List<IAutomaticExecutedJobs>();
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    var results =
                        dbAdapter.GetAutomaticEntities<AutomaticExecutedJobs>(dbNpgConnection,
                                                                                        new NpgsqlParameter[]
                                                                                  {
                                                                                      new NpgsqlParameter("@hostname",
                                                                                                          hostName)
                                                                                  },
                                                                                        AutomaticQueryAttribute
                                                                                            .DatabaseKeys.PostgreSql,
                                                                                        "SelectByHostName");
                    
                    // Both this branch and the normal path return a new interface-typed list, so
                    // the caller never gets the adapter's own list or null.
                    if (results == null || results.Count <= 0)
                    {
                        return new List<IAutomaticExecutedJobs>();
                    }
                    results.ForEach(executedJobs.Add);
                    return executedJobs;
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Alle gefundenen Datensätze zurücksetzen
        /// </summary>
        /// <param name="executedJobs">Die Datensätze, die zurückgesetzt werden sollen</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void ResetDirtyFlagsForAllExecutedJobs(List<IAutomaticExecutedJobs> executedJobs)
        {
            // Returns at once when the list is null or holds no dirty job, so no connection is
            // opened for a clean list.
            if (executedJobs == null || !executedJobs.Exists(j => j.IsDirty))
            {
                return;
            }
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    foreach (var executedJob in executedJobs)
                    {
                        if (executedJob.IsDirty)
                        {
                            // The flag is cleared on the object before the save, so the stored row
                            // carries IsDirty false. If a save throws, that job's in-memory flag
                            // is already false and the jobs saved before it stay saved.
                            executedJob.IsDirty = false;
                            dbAdapter.InsertOrUpdate(executedJob, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }
                
        /// <summary>
        /// Löscht den ausgeführten Job, welcher auf den bestimmten Job type und die Job Id passt
        /// </summary>
        /// <param name="jobId">Der Id des ausgeführten Jobs, der nun gelöscht werden soll.</param>
        /// <param name="type">Den Typ des Jobs</param>
        /// <param name="hostName">Der Name des Rechners, auf dem der Job läuft</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteExecutedJobById(long jobId, ExecutedJobTypes type, string hostName)
        {
            // Only the id is checked; job type and host name are bound without validation.
            if (jobId < 0)
            {
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer DeleteExecutedJobById Invalid Argument!"));
            }
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    var dbNpgCommand = dbNpgConnection.CreateCommand();
                    dbNpgCommand.CommandText = PGResources.Sql_DeleteExecutedJobById;
                    // Job id, job type as int and host name are all bound. The private
                    // DeleteAutomaticJob also calls this method, passing the job's own Id, JobType
                    // and Host.
                    dbNpgCommand.Parameters.AddWithValue("@jobid", jobId);
                    dbNpgCommand.Parameters.AddWithValue("@jobtype", (int)type);
                    dbNpgCommand.Parameters.AddWithValue("@hostname", hostName);
                    dbNpgCommand.ExecuteNonQuery();
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Neuen, oder den gegebenen, ausgeführten Job, in die Datenbank einfügen oder updaten
        /// </summary>
        /// <param name="job">Der Job</param>
        /// <returns>Den Job aus der Datenbank</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticExecutedJobs InsertOrUpdateExecutedJob(IAutomaticExecutedJobs job)
        {
            // Unlike most save methods here, a null executed job is refused with an exception
            // instead of returning null.
            if (job == null)
            {
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer InsertOrUpdateExecutedJob Invalid Argument!"));
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // The passed job is returned after the save, so callers get back the same
                    // instance they handed in.
                    dbAdapter.InsertOrUpdate(job, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                    return job;
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Update UNC path for Jobs with local paths
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void UpdateUNCPathWithLocalPathSettings()
        {
            // Only jobs whose UNCFilePath is null or empty are touched. Binary export jobs derive
            // the UNC form from DirName, PDF and Excel jobs from FilePath.
            var binaryExportJobs = GetAutomaticJobs<AutomaticBinaryExportJob>();
            foreach (var binaryExportJob in binaryExportJobs)
            {
                if (string.IsNullOrEmpty(binaryExportJob.UNCFilePath))
                {
                    // The field is set to an empty string first, so a job without a local path is
                    // saved with an empty string rather than null. Such a job still passes the
                    // empty check on the next run and is saved again.
                    binaryExportJob.UNCFilePath = string.Empty;
                    if (!string.IsNullOrEmpty(binaryExportJob.DirName))
                    {
                        binaryExportJob.UNCFilePath = ShareCollection.PathToUnc(binaryExportJob.DirName);
                    }
                    // Each save goes through InsertOrUpdateAutomaticJob, which opens its own
                    // connection and raises one change event per job. The Synchronized lock held
                    // here is reentrant, so the nested call does not block.
                    InsertOrUpdateAutomaticJob(binaryExportJob);
                }
            }

            // Same repair for PDF export jobs, based on FilePath.
            var pdfExportJobs = GetAutomaticJobs<AutomaticPdfExportJob>();
            foreach (var pdfJob in pdfExportJobs)
            {
                if (string.IsNullOrEmpty(pdfJob.UNCFilePath))
                {
                    pdfJob.UNCFilePath = string.Empty;
                    if (!string.IsNullOrEmpty(pdfJob.FilePath))
                    {
                        pdfJob.UNCFilePath = ShareCollection.PathToUnc(pdfJob.FilePath);
                    }
                    InsertOrUpdateAutomaticJob(pdfJob);
                }
            }

            // Same repair for Excel export jobs, based on FilePath.
            var excelJobs = GetAutomaticJobs<AutomaticExcelExportJob>();
            foreach (var excelJob in excelJobs)
            {
                if (string.IsNullOrEmpty(excelJob.UNCFilePath))
                {
                    excelJob.UNCFilePath = string.Empty;
                    if (!string.IsNullOrEmpty(excelJob.FilePath))
                    {
                        excelJob.UNCFilePath = ShareCollection.PathToUnc(excelJob.FilePath);
                    }
                    InsertOrUpdateAutomaticJob(excelJob);
                }
            }
        }

        /// <summary>
        /// Auswahl der Settings aus der Datenbank
        /// </summary>
        /// <returns>Die Settings</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticServiceSettings GetAutomaticSettings()
        {
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    var settingsList = dbAdapter.GetAutomaticEntities<AutomaticServiceSettings>(dbNpgConnection, null,
                                                                                                AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "Select");
                    // With no stored row, default AutomaticServiceSettings are inserted on the
                    // same connection and the adapter's result is returned, so the first read
                    // writes to the database. With several rows, only the first returned is used.
                    if (settingsList == null || settingsList.Count <= 0)
                    {
                        AutomaticServiceSettings newSettings = new AutomaticServiceSettings();
                        return (IAutomaticServiceSettings)dbAdapter.InsertOrUpdate(newSettings, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                    }
                    return settingsList[0];
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Updates the automatic settings.
        /// </summary>
        /// <param name="settings">The settings to update.</param>
        /// <returns>the updated settings</returns>
        public override IAutomaticServiceSettings UpdateAutomaticSettings(IAutomaticServiceSettings settings)
        {
            // This method carries no Synchronized attribute, so it is not serialized with the
            // other members of this instance.
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // Unlike most save methods here, the adapter's return value itself is cast to
                    // the interface and returned.
                    return (IAutomaticServiceSettings)dbAdapter.InsertOrUpdate(settings, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Get a list of template ids contained in automatic jobs.
        /// </summary>
        /// <returns>list of template ids</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<long> GetAutomaticVisualizationTemplates()
        {
            // Collects distinct template ids in the order first seen: print jobs, then Excel, PDF,
            // multi-template PDF and web export jobs. For example, a print job on template 3 and
            // one on 7, an Excel job on 7 and a PDF job on 2 give [3, 7, 2].
            var templatesIds = new List<long>();

            var automaticPrintJobs = GetAutomaticJobs<AutomaticPrintJob>();
            if (automaticPrintJobs != null)
            {
                automaticPrintJobs.ForEach(j =>
                                           {
                                               // Exists with a lambda here and Contains further
                                               // down make the same equality test. Both scan the
                                               // list, so the work grows with the number of jobs
                                               // times the number of distinct ids.
                                               if (!templatesIds.Exists(i => i == j.Template.Id))
                                               {
                                                   templatesIds.Add(j.Template.Id);
                                               }
                                           });
            }

            var automaticExcelExportJobs = GetAutomaticJobs<AutomaticExcelExportJob>();
            if (automaticExcelExportJobs != null)
            {
                automaticExcelExportJobs.ForEach(j =>
                {
                    if (!templatesIds.Exists(i => i == j.Template.Id))
                    {
                        templatesIds.Add(j.Template.Id);
                    }
                });
            }

            var automaticPdfExportJobs = GetAutomaticJobs<AutomaticPdfExportJob>();
            if (automaticPdfExportJobs != null)
            {
                automaticPdfExportJobs.ForEach(j =>
                {
                    if (!templatesIds.Exists(i => i == j.Template.Id))
                    {
                        templatesIds.Add(j.Template.Id);
                    }
                });
            }

            var automaticMultiTemplatePdfExportJobs = GetAutomaticJobs<AutomaticMultiTemplatePdfExportJob>();
            if (automaticMultiTemplatePdfExportJobs != null)
            {
                automaticMultiTemplatePdfExportJobs.ForEach(j =>
                {
                    // These jobs are not read through a Template property. Their templates come
                    // from GetMultiTemplates with the job id, one lookup per job, and each
                    // referenced template id is added once.
                    foreach (var multiTemplate in GetMultiTemplates(j.Id))
                    {
                        var templateId = multiTemplate.Template.Id;
                        if (!templatesIds.Contains(templateId))
                        {
                            templatesIds.Add(templateId);
                        }
                    }
                });
            }

            // Web export jobs contribute their single template id like the print, Excel and PDF
            // jobs.
            var automaticWebExportJobs = GetAutomaticJobs<AutomaticWebExportJob>();
            if (automaticWebExportJobs != null)
            {
                automaticWebExportJobs.ForEach(j =>
                {
                    if (!templatesIds.Exists(i => i == j.Template.Id))
                    {
                        templatesIds.Add(j.Template.Id);
                    }
                });
            }

            // Each job kind adds to the list only when its job list is not null, so missing lists
            // just contribute nothing.
            return templatesIds;
        }

        /// <summary>
        /// Ersetzt die Templateids der Jobs einer alten Vorlage mit einer neuen.
        /// </summary>
        /// <param name="oldTemplateId">Templateid die Ersetzt werden soll.</param>
        /// <param name="newTemplateId">Templateid zum ersetzen.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void ReplaceAutomaticTemplateIds(long oldTemplateId, long newTemplateId)
        {
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    using (var dbNpgCommand = dbNpgConnection.CreateCommand())
                    {
                        // Five separate serializable transactions run one after another on the
                        // same connection, for PDF, multi-template, web export, Excel and print
                        // jobs. Each step runs a lock statement, then the id update, and commits
                        // before the next step begins. Npgsql allows only one open transaction per
                        // connection, so that order is required.
                        dbNpgCommand.Transaction = dbNpgConnection.BeginTransaction(IsolationLevel.Serializable);
                        dbNpgCommand.CommandText = PGResources.Sql_LockPdfAutomaticExportJob;
                        // The lock statement runs before the template parameters are added, so its
                        // SQL cannot refer to @newTemplate or @oldTemplate.
                        dbNpgCommand.ExecuteNonQuery();

                        dbNpgCommand.CommandText = PGResources.Sql_UpdatePdfAutomaticTemplateIds;
                        dbNpgCommand.Parameters.AddWithValue("@newTemplate", newTemplateId);
                        dbNpgCommand.Parameters.AddWithValue("@oldTemplate", oldTemplateId);
                        dbNpgCommand.ExecuteNonQuery();
                        // Committing through the command's Transaction property ends this step; no
                        // later step can undo it.
                        dbNpgCommand.Transaction.Commit();
                    }

                    // A job type's change event is raised only after its update is committed. If a
                    // later step throws, the earlier types stay updated and their events have
                    // already fired, while the remaining types keep the old id.
                    FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticPdfExportJob));


                    using (var dbNpgCommand = dbNpgConnection.CreateCommand())
                    {
                        // A fresh command per step starts with an empty parameter list, so the two
                        // template parameters are never added twice to the same command.
                        dbNpgCommand.Transaction = dbNpgConnection.BeginTransaction(IsolationLevel.Serializable);
                        dbNpgCommand.CommandText = PGResources.Sql_LockAutomaticMultiTemplates;
                        dbNpgCommand.ExecuteNonQuery();

                        dbNpgCommand.CommandText = PGResources.Sql_UpdateAutomaticMultiTemplates;
                        dbNpgCommand.Parameters.AddWithValue("@newTemplate", newTemplateId);
                        dbNpgCommand.Parameters.AddWithValue("@oldTemplate", oldTemplateId);
                        dbNpgCommand.ExecuteNonQuery();
                        dbNpgCommand.Transaction.Commit();
                    }

                    FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticMultiTemplatePdfExportJob));
                   
                    
                   
                    using (var dbNpgCommand = dbNpgConnection.CreateCommand())
                    {
                        // Web export jobs get the same lock, update and commit sequence under
                        // their own transaction.
                        dbNpgCommand.Transaction = dbNpgConnection.BeginTransaction(IsolationLevel.Serializable);

                        dbNpgCommand.CommandText = PGResources.Sql_LockAutomaticWebExportJob;
                        dbNpgCommand.ExecuteNonQuery();

                        dbNpgCommand.CommandText = PGResources.Sql_UpdateAutomaticWebExportTemplateIds;
                        dbNpgCommand.Parameters.AddWithValue("@newTemplate", newTemplateId);
                        dbNpgCommand.Parameters.AddWithValue("@oldTemplate", oldTemplateId);
                        dbNpgCommand.ExecuteNonQuery();
                        dbNpgCommand.Transaction.Commit();
                    }

                    FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticWebExportJob));




                    using (var dbNpgCommand = dbNpgConnection.CreateCommand())
                    {
                        // Excel export jobs follow the same sequence; their event fires only after
                        // this commit.
                        dbNpgCommand.Transaction = dbNpgConnection.BeginTransaction(IsolationLevel.Serializable);
                        dbNpgCommand.CommandText = PGResources.Sql_LockExcelAutomaticExportJob;
                        dbNpgCommand.ExecuteNonQuery();

                        dbNpgCommand.CommandText = PGResources.Sql_UpdateExcelAutomaticTemplateIds;
                        dbNpgCommand.Parameters.AddWithValue("@newTemplate", newTemplateId);
                        dbNpgCommand.Parameters.AddWithValue("@oldTemplate", oldTemplateId);
                        dbNpgCommand.ExecuteNonQuery();
                        dbNpgCommand.Transaction.Commit();
                    }
                    FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticExcelExportJob));




                    using (var dbNpgCommand = dbNpgConnection.CreateCommand())
                    {
                        // Print jobs are the last step, so their event is the final one raised on
                        // success.
                        dbNpgCommand.Transaction = dbNpgConnection.BeginTransaction(IsolationLevel.Serializable);
                        dbNpgCommand.CommandText = PGResources.Sql_LockPrintAutomaticJob;
                        dbNpgCommand.ExecuteNonQuery();

                        dbNpgCommand.CommandText = PGResources.Sql_UpdatePrintAutomaticTemplateIds;
                        dbNpgCommand.Parameters.AddWithValue("@newTemplate", newTemplateId);
                        dbNpgCommand.Parameters.AddWithValue("@oldTemplate", oldTemplateId);
                        dbNpgCommand.ExecuteNonQuery();
                        dbNpgCommand.Transaction.Commit();
                    }

                    FireAutomaticTemplateIdsChanged(oldTemplateId, newTemplateId, typeof(AutomaticPrintJob));
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }
        
        /// <summary>
        /// Löscht anhand des Job-Ids die Batch-Datensätze des ausgeführten Jobs.
        /// </summary>
        /// <param name="jobId">Der Job-Id des gesucht Batch-Datensatz.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticExecutedBatchJobsById(long jobId)
        {
            // A negative id throws before any connection is opened. The job-deletion paths below
            // also reach this check, through the private DeleteAutomaticJob and their own batch
            // pass.
            if (jobId < 0)
            {
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer DeleteAutomaticExecutedBatchJobsById Invalid Argument!"));
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    var dbNpgCommand = dbNpgConnection.CreateCommand();
                    // One statement keyed only on the job id; the job type is not part of this
                    // delete.
                    dbNpgCommand.CommandText = PGResources.Sql_DeleteExecutedBatchJobById;
                    dbNpgCommand.Parameters.AddWithValue("@jobid", jobId);
                    dbNpgCommand.ExecuteNonQuery();
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Fügt einen neuen Batch-Datensatz in der Datenbank ein.
        /// </summary>
        /// <param name="job">Der neue Batch-Datensatz.</param>
        /// <returns>Der Batch-Datensatz auf den Datenbank zugeschnitten.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticExecutedBatchJob InsertAutomaticExecutedBatchJob(IAutomaticExecutedBatchJob job)
        {
            // Null gives null with no database access.
            if (job == null)
            {
                return null;
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // Despite the method name, the save goes through the adapter's InsertOrUpdate
                    // like the other save methods, and the passed object is returned.
                    dbAdapter.InsertOrUpdate(job, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                    return job;
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }


        /// <summary>
        /// Auswahl des Gerätenamens aus der Datenbank
        /// </summary>
        /// <returns>Der Gerätenamen bzw. eine leere Zeichenkette wenn kein Gerät vorhanden ist</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override string GetDeviceTagById(long deviceId)
        {
            // Negative ids return null, while a valid id with no row or a NULL name returns an
            // empty string, so callers can receive two different "no tag" values.
            if (deviceId < 0)
            {
                return null;
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    var dbCommand = dbNpgConnection.CreateCommand();
                    dbCommand.CommandText = PGResources.Sql_SelectNameFromPlantNodeByDeviceId;
                    dbCommand.Parameters.AddWithValue("@deviceId", deviceId);

                    using (var data = new DataSet())
                    {
                        data.Locale = CultureInfo.InvariantCulture;
                        using (var dataAdapter = new NpgsqlDataAdapter(dbCommand))
                        {
                            dataAdapter.Fill(data);
                        }

                        // Requires exactly one result table with at least one row, and only the
                        // first row's name column is read.
                        if (data.Tables.Count != 1 || data.Tables[0].Rows.Count <= 0)
                        {
                            return string.Empty;
                        }

                        var dr = data.Tables[0].Rows[0];
                        return dr.IsNull("name") ? string.Empty : (string)dr["name"];
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException from the data adapter or command state is wrapped
                    // like a database error.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Gets the automatic job by specific id.
        /// </summary>
        /// <typeparam name="T">Specifiy auto job.</typeparam>
        /// <param name="id">Id of the job.</param>
        /// <returns>Automatic job by id.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override T GetAutomaticJobById<T>(long id)
        {
            // A negative id gives default(T) without a query.
            if (id < 0)
            {
                return default(T);
            }

            // The connection is disposed in finally instead of a using block, with the same
            // effect. The null check covers the case where the constructor itself throws.
            NpgsqlConnection dbNpgConnection = null;
            try
            {
                dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString);
                dbNpgConnection.Open();

                List<T> results = dbAdapter.GetAutomaticEntities<T>(dbNpgConnection,
                    new[] { new NpgsqlParameter("@id", id) },
                    AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectById");

                // Exactly one match is required: zero rows or several rows both give default(T),
                // so duplicate ids look like a missing job.
                return results != null && results.Count == 1 ? results[0] : default(T);
            }
            catch (NpgsqlException ex)
            {
                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
            }
            finally
            {
                if (dbNpgConnection != null)
                {
                    dbNpgConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Proves if automatic job with given id exists within the database.
        /// </summary>
        /// <typeparam name="T">Specifiy auto job.</typeparam>
        /// <param name="id">Id of automatic job.</param>
        /// <returns>True if job exists, otherwise false.</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override bool ExistsAutomaticJob<T>(long id)
        {
            // A negative id is reported as not existing, without a query.
            if (id < 0)
            {
                return false;
            }
            
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    var results = dbAdapter.GetAutomaticEntities<T>(dbNpgConnection,
                                                                                 new NpgsqlParameter[] { new NpgsqlParameter("@id", id) },
                                                                                 AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectById");
                    
                    // Uses the same SelectById query and the same exactly-one rule as
                    // GetAutomaticJobById, so true here means that method returns a job for this
                    // id.
                    return results != null && results.Count == 1;
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Auswahl aller Job Datensätze
        /// </summary>
        /// <returns>Alle gefundenen Job Datensätze</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<T> GetAutomaticJobs<T>()
        {
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // Runs the SelectAll query defined for T. UNC path repair and template id
                    // collection in this class both build on this method.
                    return dbAdapter.GetAutomaticEntities<T>(dbNpgConnection, null, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectAll");
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Auswahl aller Job Datensätze, welche auf den spezifischen Hostname zutreffen
        /// </summary>
        /// <param name="host">Der Hostname, auf welchem die automatischen Job Datensätze liegen</param>
        /// <returns>Die gefundenen automatischen Job Datensätze auf den spezifischen Hostname</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<T> GetAutomaticJobsByHost<T>(string host)
        {
            // Both null and empty host names are refused.
            if (string.IsNullOrEmpty(host))
            {
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer GetAutomaticJobsByHost Invalid Argument!"));
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    return dbAdapter.GetAutomaticEntities<T>(dbNpgConnection,
                                                             new NpgsqlParameter[] { new NpgsqlParameter("@host", host) },
                                                             AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByHost");
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }
        
        /// <summary>
        /// Auswahl aller Job Datensätze, welche auf den spezifischen Hostname und die Anlage zutreffen
        /// </summary>
        /// <param name="host">Der Hostname, auf welchem sich die automatischen Job Datensätze befinden</param>
        /// <param name="device">Die Anlage der Templates</param>
        /// <returns>Die gefundenen automatischen Job Datensätze auf den spezifischen Hostname und die Anlage</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<T> GetAutomaticJobsByHostAndDevice<T>(string host, IDevice device)
        {
            if (string.IsNullOrEmpty(host) || device == null)
            {
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer GetAutomaticJobsByHostAndDevice Invalid Argument!"));
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // The device's DatabaseId is the only device value used by the query.
                    return dbAdapter.GetAutomaticEntities<T>(dbNpgConnection,
                                                             new NpgsqlParameter[] { new NpgsqlParameter("@host", host), 
                                                                                     new NpgsqlParameter("@deviceId", device.DatabaseId)},
                                                             AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByHostAndDevice");
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Get a list of automatic jobs selected by host and template id.
        /// </summary>
        /// <typeparam name="T">Specifiy the job.</typeparam>
        /// <param name="host">Host of the job.</param>
        /// <param name="templateId">Id of the template.</param>
        /// <returns>list of automatic jobs with specific host and template id.</returns>
        public override List<T> GetAutomaticJobsByHostAndTemplate<T>(string host, long templateId)
        {
            // Not marked Synchronized, unlike the neighbouring lookups. Only the host is checked;
            // templateId is bound as given, negative values included.
            if (string.IsNullOrEmpty(host))
            {
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer GetAutomaticJobsByHostAndTemplate Invalid Argument!"));
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    return dbAdapter.GetAutomaticEntities<T>(dbNpgConnection,
                                                             new NpgsqlParameter[] { new NpgsqlParameter("@host", host),
                                                                                     new NpgsqlParameter("@templateId", templateId)},
                                                             AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByHostAndTemplate");
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Einfügen oder Updaten eines automatischer Jobs. (ohne MultiTemplatePdfJobs, die müssen extra behandelt werden!)
        /// </summary>
        /// <param name="job">Der Job, welcher eingefügt oder upgedated werden soll</param>
        /// <returns>Der Job mit neuer Id, falls eingefügt wurde</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticJob InsertOrUpdateAutomaticJob(IAutomaticJob job)
        {
            // Null gives null with no database access and no change event, because the return
            // happens before the try whose finally fires it.
            if (job == null)
            {
                return null;
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // InsertOrUpdateRefs runs before InsertOrUpdate on the same connection. The
                    // returned job comes from the second call, cast to IAutomaticJob.
                    dbAdapter.InsertOrUpdateRefs(job, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                    return (IAutomaticJob)dbAdapter.InsertOrUpdate(job, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                finally
                {
                    // Raises the change event with both Insert and Update flags, since this method
                    // does not tell the two apart. The finally block fires it even when opening
                    // the connection or the save throws.
                    FireAutomaticJobSettingsChanged(AutomaticChangeEvents.Insert | AutomaticChangeEvents.Update, job);
                }
            }
        }

        /// <summary>
        /// Einfügen oder updaten aller Automatik Jobs (ohne MultiTemplatePdfJobs, die müssen extra behandelt werden!)
        /// </summary>
        /// <param name="jobs">Liste der Jobs, welche einegfügt oder upgedateden werden sollen</param>
        /// <returns>Die eingefügten oder upgedateden Jobs</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticJob> InsertOrUpdateAutomaticJobs(List<IAutomaticJob> jobs)
        {
            // A null or empty list is returned as is, without opening a connection or raising an
            // event.
            if (jobs == null || jobs.Count <= 0)
            {
                return jobs;
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    foreach (IAutomaticJob job in jobs)
                    {
                        // Each job gets the same references-then-job save as the single-job
                        // method, one after another on one connection, with no transaction around
                        // the loop here.
                        dbAdapter.InsertOrUpdateRefs(job, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                        dbAdapter.InsertOrUpdate(job, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                    }
                    // The list passed in is returned, and the adapter's per-job return values are
                    // not collected.
                    return jobs;
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                finally
                {
                    // One event covers the whole list and is raised in finally, so listeners are
                    // told about every job in the list even if the loop stopped part-way.
                    FireAutomaticJobSettingsChanged(AutomaticChangeEvents.Insert | AutomaticChangeEvents.Update, jobs);
                }
            }
        }

        /// <summary>
        /// Einfügen oder Updaten eines Hostzustandes
        /// </summary>
        /// <param name="state">Der Hostzustand</param>
        /// <returns>Der Hostzustand</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticHostState InsertOrUpdateAutomaticHostState(IAutomaticHostState state)
        {
            // Null gives null with no database access.
            if (state == null)
            {
                return null;
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // References are saved before the state itself, as for jobs, and the adapter's
                    // result is returned.
                    dbAdapter.InsertOrUpdateRefs(state, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                    return (IAutomaticHostState)dbAdapter.InsertOrUpdate(state, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Auswahl der Zustandsinformationen für einen gegebenen Hostnamen
        /// </summary>
        /// <param name="host">Der Hostname, für welchen die Informationen ausgewählt werden sollen</param>
        /// <returns>Die gefundenen Zustandsinformationen</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticHostState GetAutomaticHostState(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer GetAutomaticHostState Invalid Argument!"));
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    var hostStateList = dbAdapter.GetAutomaticEntities<AutomaticHostState>(dbNpgConnection,
                                                               new NpgsqlParameter[] { new NpgsqlParameter("@host", host) },
                                                               AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
                                                               "SelectByHost");

                    // When no state exists for the host, a new one with the service and every job
                    // kind enabled is inserted and returned, so the first lookup for a host
                    // creates its row. If several states match, the first is returned.
                    if (hostStateList == null || hostStateList.Count <= 0)
                    {
                        var hostState = new AutomaticHostState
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
                        return (IAutomaticHostState)dbAdapter.InsertOrUpdate(hostState, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                    }
                    // The stored state is returned without any change to its flags.
                    return hostStateList[0];
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }
        
        /// <summary>
        /// Löscht einen gegebenen automatischen Job
        /// </summary>
        /// <param name="job">Der zu löschende Job</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJob(IAutomaticJob job)
        {
            // A missing Trigger is refused here because the private helper deletes the trigger by
            // its id before it deletes the job.
            if (job == null || job.Trigger == null)
            {
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer DeleteAutomaticJob Invalid Argument!"));
            }
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // The helper's bool result is ignored; it returns false only for a connection
                    // that is not fully open, and Open was just called.
                    DeleteAutomaticJob(dbNpgConnection, job);
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                finally
                {
                    // The delete event fires in finally, so it is raised even when the delete
                    // threw.
                    FireAutomaticJobSettingsChanged(AutomaticChangeEvents.Delete, job);
                }
            }
        }


        /// <summary>
        /// Löscht ein Liste von automatischen Jobs
        /// </summary>
        /// <param name="jobs">Die zu löschende Liste an Jobs</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJobs(List<IAutomaticJob> jobs)
        {
            // Only a null list is refused. An empty list still opens a connection, deletes nothing
            // and raises a delete event for the empty list.
            if (jobs == null)
            {
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer DeleteAutomaticJobs Invalid Argument!"));
            }
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    foreach (var job in jobs)
                    {
                        DeleteAutomaticJob(dbNpgConnection, job);
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                finally
                {
                    FireAutomaticJobSettingsChanged(AutomaticChangeEvents.Delete, jobs);
                }
            }
        }

        /// <summary>
        /// Löscht alle Automatische Jobs, welche den gegebenen Geräteidentifier besitzen
        /// </summary>
        /// <param name="deviceId">Der Geräteidentifier, welcher zum löschen genutzt wird</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJobsByDevice(long deviceId)
        {
            // Jobs are added to this list as each kind is deleted, so the event raised in finally
            // names only the jobs reached before any failure.
            var jobs = new List<IAutomaticJob>();
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();

                    var binaryExportJobs = dbAdapter.GetAutomaticEntities<AutomaticBinaryExportJob>(dbNpgConnection,
                                                                    new NpgsqlParameter[] { new NpgsqlParameter("@deviceId", deviceId) },
                                                                    AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByDevice");
                    // Each job is removed through the helper, which deletes its trigger, the job
                    // row, its batch records and its executed-job record.
                    binaryExportJobs.ForEach(j => DeleteAutomaticJob(dbNpgConnection, j));
                    // This call is a Synchronized public method with its own connection. The lock
                    // on this instance is already held by the current thread and is reentrant, so
                    // the call proceeds.
                    binaryExportJobs.ForEach(j =>  DeleteAutomaticExecutedBatchJobsById(j.Id));
                    // Jobs are recorded for the final delete event only after their deletes have
                    // run.
                    binaryExportJobs.ForEach(jobs.Add);

                    var timeSyncJobs = dbAdapter.GetAutomaticEntities<AutomaticTimeSynchronizeJob>(dbNpgConnection,
                                                                    new NpgsqlParameter[] { new NpgsqlParameter("@deviceId", deviceId) },
                                                                    AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByDevice");
                    // Time synchronisation jobs get the same three passes: helper delete, batch
                    // delete by id, then recording for the event.
                    timeSyncJobs.ForEach(j => DeleteAutomaticJob(dbNpgConnection, j));
                    timeSyncJobs.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    timeSyncJobs.ForEach(jobs.Add);

                    var deleteValuesJobs = dbAdapter.GetAutomaticEntities<AutomaticDeleteValuesJob>(dbNpgConnection,
                                                                    new NpgsqlParameter[] { new NpgsqlParameter("@deviceId", deviceId) },
                                                                    AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByDevice");
                    // Delete-values jobs follow the same three passes.
                    deleteValuesJobs.ForEach(j => DeleteAutomaticJob(dbNpgConnection, j));
                    deleteValuesJobs.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    deleteValuesJobs.ForEach(jobs.Add);

                    var readValuesJobs = dbAdapter.GetAutomaticEntities<AutomaticReadJob>(dbNpgConnection,
                                                                    new NpgsqlParameter[] { new NpgsqlParameter("@deviceId", deviceId) },
                                                                    AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByDevice");
                    // Read jobs follow the same three passes.
                    readValuesJobs.ForEach(j => DeleteAutomaticJob(dbNpgConnection, j));
                    readValuesJobs.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    readValuesJobs.ForEach(jobs.Add);

                    var certificationExportJobs = dbAdapter.GetAutomaticEntities<AutomaticCertificationExportJob>(dbNpgConnection,
                                                                    new NpgsqlParameter[] { new NpgsqlParameter("@deviceId", deviceId) },
                                                                    AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByDevice");
                    // Certification export jobs are deleted through the helper but get no separate
                    // batch pass. The device's certification export histories are removed next,
                    // each by its Id.
                    certificationExportJobs.ForEach(j => DeleteAutomaticJob(dbNpgConnection, j));

                    var certificationExportHistories = dbAdapter.GetAutomaticEntities<AutomaticCertificationExportHistory>(dbNpgConnection,
                                                                    new NpgsqlParameter[] { new NpgsqlParameter("@deviceId", deviceId) },
                                                                    AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByDevice");
                    certificationExportHistories.ForEach(j => dbAdapter.Delete(j, dbNpgConnection,
                                                                        new NpgsqlParameter[] { new NpgsqlParameter("@id", j.Id) },
                                                                        AutomaticQueryAttribute.DatabaseKeys.PostgreSql));
                    // Certification export jobs join the event list only after their histories
                    // have been deleted.
                    certificationExportJobs.ForEach(jobs.Add);

                    // as we delete all automatic read and write jobs for the given device delete all current
                    // data histories of the device
                    List<IAutomaticDeviceDataHistory> deviceDataHistory = GetDeviceDataHistory();
                    // All histories are loaded over a separate connection and filtered in memory
                    // by DeviceId. DeleteDeviceDataHistory returns without work when no entry
                    // belongs to the device.
                    if (deviceDataHistory != null)
                    {
                        DeleteDeviceDataHistory(deviceDataHistory.FindAll(d => d.DeviceId == deviceId));
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                finally
                {
                    // The delete event lists the jobs gathered so far and fires in finally,
                    // including after a failure.
                    FireAutomaticJobSettingsChanged(AutomaticChangeEvents.Delete, jobs);
                }
            }
        }

        /// <summary>
        /// Löscht alle Automatische Jobs, welche die gegebene Templateid besitzen
        /// </summary>
        /// <param name="templateId">Die Templateid, welche zum löschen genutzt wird</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJobByTemplate(long templateId)
        {
            // Covers print, Excel, PDF and web export jobs that reference the template, found
            // through their SelectByTemplate queries; multi-template PDF jobs are not looked up
            // here.
            var jobs = new List<IAutomaticJob>();
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();

                    var printJobs = dbAdapter.GetAutomaticEntities<AutomaticPrintJob>(dbNpgConnection,
                                                                    new NpgsqlParameter[] { new NpgsqlParameter("@templateId", templateId) },
                                                                    AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByTemplate");
                    // Each print job is deleted through the helper, then its batch records are
                    // deleted by id, and it is recorded for the event, the same passes as in
                    // DeleteAutomaticJobsByDevice.
                    printJobs.ForEach(j => DeleteAutomaticJob(dbNpgConnection, j));
                    printJobs.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    printJobs.ForEach(jobs.Add);

                    var excelJobs = dbAdapter.GetAutomaticEntities<AutomaticExcelExportJob>(dbNpgConnection,
                                                                    new NpgsqlParameter[] { new NpgsqlParameter("@templateId", templateId) },
                                                                    AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByTemplate");
                    // Excel export jobs follow the same three passes.
                    excelJobs.ForEach(j => DeleteAutomaticJob(dbNpgConnection, j));
                    excelJobs.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    excelJobs.ForEach(jobs.Add);

                    var pdfJobs = dbAdapter.GetAutomaticEntities<AutomaticPdfExportJob>(dbNpgConnection,
                                                                    new NpgsqlParameter[] { new NpgsqlParameter("@templateId", templateId) },
                                                                    AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByTemplate");
                    // PDF export jobs follow the same three passes.
                    pdfJobs.ForEach(j => DeleteAutomaticJob(dbNpgConnection, j));
                    pdfJobs.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    pdfJobs.ForEach(jobs.Add);

                    var webExportJobs = dbAdapter.GetAutomaticEntities<AutomaticWebExportJob>(dbNpgConnection,
                                                                    new NpgsqlParameter[] { new NpgsqlParameter("@templateId", templateId) },
                                                                    AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByTemplate");
                    // Web export jobs follow the same three passes.
                    webExportJobs.ForEach(j => DeleteAutomaticJob(dbNpgConnection, j));
                    webExportJobs.ForEach(j => DeleteAutomaticExecutedBatchJobsById(j.Id));
                    webExportJobs.ForEach(jobs.Add);
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                finally
                {
                    // One delete event for every job collected, raised in finally even when a step
                    // failed.
                    FireAutomaticJobSettingsChanged(AutomaticChangeEvents.Delete, jobs);
                }
            }
        }

        /// <summary>
        /// Löscht einen gegebenen Job Trigger
        /// </summary>
        /// <param name="trigger">Der zu löschende Job Trigger</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticJobTrigger(IAutomaticJobTrigger trigger)
        {
            if (trigger == null)
            {
                // Null is refused; only the trigger's Id is used for the delete.
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer DeleteAutomaticJobTrigger Invalid Argument!"));
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    dbAdapter.Delete(trigger, dbNpgConnection,
                                     new NpgsqlParameter[] { new NpgsqlParameter("@id", trigger.Id) },
                                     AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }
        
        /// <summary>
        /// Löscht einen gegebenen HostStatus
        /// </summary>
        /// <param name="hostState">Der zu löschende HostStatus</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteAutomaticHostState(IAutomaticHostState hostState)
        {
            if (hostState == null)
            {
                // Null is refused; only the host state's Id is used for the delete.
                throw logger.Error(new ArgumentException("PGAutomaticDatabaseLayer DeleteAutomaticHostState Invalid Argument!"));
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    dbAdapter.Delete(hostState, dbNpgConnection,
                                     new NpgsqlParameter[] { new NpgsqlParameter("@id", hostState.Id) },
                                     AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }
        
        /// <summary>
        /// Auswahl aller externgetriggerter Job Datensätze
        /// </summary>
        /// <returns>Die Datensätze der Jobs, welche extern getriggert werden können</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticJob> GetAllExternTriggeredAutomaticJobs()
        {
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                // Nine job kinds are read in full with SelectAll and filtered in memory. The
                // result lists matching jobs grouped by kind, in the order of the queries below.
                var jobs = new List<IAutomaticJob>();
                try
                {
                    dbNpgConnection.Open();
                    var binaryExportJobs = dbAdapter.GetAutomaticEntities<AutomaticBinaryExportJob>(dbNpgConnection, null, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectAll");
                    if (binaryExportJobs != null)
                    {
                        // Relies on every loaded job carrying a Trigger, because its EventPeriod
                        // is read without a null check.
                        binaryExportJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.WaitForExtern) { jobs.Add(b); } });
                    }

                    var timeSyncJobs = dbAdapter.GetAutomaticEntities<AutomaticTimeSynchronizeJob>(dbNpgConnection, null, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectAll");
                    if (timeSyncJobs != null)
                    {
                        timeSyncJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.WaitForExtern) { jobs.Add(b); } });
                    }

                    var deleteValuesJobs = dbAdapter.GetAutomaticEntities<AutomaticDeleteValuesJob>(dbNpgConnection, null, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectAll");
                    if (deleteValuesJobs != null)
                    {
                        deleteValuesJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.WaitForExtern) { jobs.Add(b); } });
                    }

                    var readValuesJobs = dbAdapter.GetAutomaticEntities<AutomaticReadJob>(dbNpgConnection, null, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectAll");
                    if (readValuesJobs != null)
                    {
                        // Read jobs are the only kind also included when IsAdditionalExtern is
                        // set, so a read job whose trigger is not WaitForExtern can still be
                        // returned.
                        readValuesJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.WaitForExtern || b.IsAdditionalExtern) { jobs.Add(b); } });
                    }

                    var printJobs = dbAdapter.GetAutomaticEntities<AutomaticPrintJob>(dbNpgConnection, null, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectAll");
                    if (printJobs != null)
                    {
                        printJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.WaitForExtern) { jobs.Add(b); } });
                    }

                    var excelJobs = dbAdapter.GetAutomaticEntities<AutomaticExcelExportJob>(dbNpgConnection, null, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectAll");
                    if (excelJobs != null)
                    {
                        excelJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.WaitForExtern) { jobs.Add(b); } });
                    }

                    var pdfExportJobs = dbAdapter.GetAutomaticEntities<AutomaticPdfExportJob>(dbNpgConnection, null, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectAll");
                    if (pdfExportJobs != null)
                    {
                        pdfExportJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.WaitForExtern) { jobs.Add(b); } });
                    }

                    var multiTemplatePdfExportJobs = dbAdapter.GetAutomaticEntities<AutomaticMultiTemplatePdfExportJob>(dbNpgConnection, null, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectAll");
                    if (multiTemplatePdfExportJobs != null)
                    {
                        // Multi-template PDF jobs are included here, although the template-based
                        // delete above does not cover them.
                        multiTemplatePdfExportJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.WaitForExtern) { jobs.Add(b); } });
                    }

                    var webExportJobs = dbAdapter.GetAutomaticEntities<AutomaticWebExportJob>(dbNpgConnection, null, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectAll");
                    if (webExportJobs != null)
                    {
                        webExportJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.WaitForExtern) { jobs.Add(b); } });
                    }

                    var certificationExportJobs = dbAdapter.GetAutomaticEntities<AutomaticCertificationExportJob>(dbNpgConnection, null, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectAll");
                    if (certificationExportJobs != null)
                    {
                        certificationExportJobs.ForEach(b => { if (b.Trigger.EventPeriod == AutomaticTriggerTimeEvents.WaitForExtern) { jobs.Add(b); } });
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                // Returned after the connection is disposed. A null list from the adapter for any
                // kind just adds nothing.
                return jobs;
            }
        }

        /// <summary>
        /// Deletes an automatic multi template
        /// </summary>
        /// <param name="multiTemplates">The multi template to delete.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override void DeleteMultiTemplates(IList<IAutomaticMultiTemplate> multiTemplates)
        {
            // A null or empty list returns without opening a connection.
            if (multiTemplates == null || multiTemplates.Count <= 0)
            {
                return;
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();

                    foreach (var multiTemplateObject in multiTemplates)
                    {
                        // Each multi-template is deleted by its Id through the adapter, with no
                        // transaction spanning the loop here.
                        dbAdapter.Delete(multiTemplateObject, dbNpgConnection,
                                        new NpgsqlParameter[] { new NpgsqlParameter("@id", multiTemplateObject.Id) },
                                        AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Inserts or updates an automatic multi template
        /// </summary>
        /// <param name="multiTemplate">The multi template to insert or update.</param>
        /// <returns>multi template</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IAutomaticMultiTemplate InsertOrUpdateMultiTemplate(IAutomaticMultiTemplate multiTemplate)
        {
            // Null gives null with no database access.
            if (multiTemplate == null)
            {
                return null;
            }

            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // The object passed in is returned after the save.
                    dbAdapter.InsertOrUpdate(multiTemplate, dbNpgConnection, typeof(NpgsqlParameter), AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                    return multiTemplate;
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Deletes one job on a connection the caller opened and still owns; this helper does not
        /// close it.
        /// </summary>
        private bool DeleteAutomaticJob(NpgsqlConnection connection, IAutomaticJob job)
        {
            try
            {
                // FullState is compared rather than State, so a connection that is busy, for
                // example fetching or executing, also counts as not open. In that case the helper
                // returns false without deleting anything.
                if (connection.FullState != ConnectionState.Open)
                {
                    return false; // connection closed ! - somit keine funktion hier 
                }
                // The trigger row is deleted before the job row, both by id, so job.Trigger must
                // be non-null. DeleteAutomaticJob checks this for a single job.
                dbAdapter.Delete(job.Trigger, connection,
                                              new NpgsqlParameter[] { new NpgsqlParameter("@id", job.Trigger.Id) },
                                              AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                dbAdapter.Delete(job, connection,
                                 new NpgsqlParameter[] { new NpgsqlParameter("@id", job.Id)},
                                 AutomaticQueryAttribute.DatabaseKeys.PostgreSql);
                
                // These two calls go through the public Synchronized methods, which open their own
                // connections and rely on the reentrant lock. A negative job id makes them throw
                // ArgumentException after the trigger and job rows are already gone.
                DeleteAutomaticExecutedBatchJobsById(job.Id);
                DeleteExecutedJobById(job.Id, job.JobType, job.Host);

                return true;
            }
            catch (NpgsqlException ex)
            {
                // Only NpgsqlException from the adapter's deletes is wrapped here; the nested
                // public calls already wrap their own database errors.
                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
            }
        }
        
        #endregion

        #endregion
    }
}
