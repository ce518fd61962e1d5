/*
 * Reads and writes rows of a PostgreSQL store for the structural layer: devices with their
 * configurations, single configurations, plant tree nodes, audit trail events and visualization
 * templates. Each public member takes a connection from `_factory`, usually opens a transaction on
 * it, and runs SQL from `PGResources` resources, stored procedures, or calls into
 * `PostgreStructuralDatabaseLayerHelper` with the prepared command. Read methods copy the rows
 * into a `DataSet` and then map each row into a business entity. For devices and audit events they
 * compare the stored crc column with `Checksum.CalculateChecksum`, and a mismatch clears the
 * validity flag of the result without failing the call. Npgsql errors are wrapped in
 * `DatabaseException` with the same `PGResources.Txt_DatabaseError` text, and inner failures roll
 * back first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Npgsql;
using AuditTrailEvent = Jalvirio.Fdm.Common.BusinessEntities.AuditTrailEvent;
using Device = Jalvirio.Fdm.Common.BusinessEntities.Device;
using OnlineCommunicationSetting = Jalvirio.Fdm.Common.BusinessEntities.OnlineCommunicationSetting;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    /// <summary>
    ///   PostgreSQL Structural Database Layer
    /// </summary>
    internal partial class PostgreStructuralDatabaseLayer : IStructuralDatabaseLayer
    {
        #region Interface IStructuralDatabaseLayer

        /// <summary>
        ///   Returns all devices
        /// </summary>
        /// <returns>All devices</returns>
        /// <exception cref="DatabaseException">When there is an error in the connection to the database.</exception>
        public DatabaseResultList<IDevice> GetAllDevices()
        {
            // One connection per call, disposed by the using block when the method returns or
            // throws, so no connection is held between calls.
            using (var databaseConnection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = databaseConnection.Open();
                    // ReadCommitted keeps the device select and the configuration selects made
                    // later through the same command inside one transaction.
                    using (NpgsqlTransaction tx = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = connection.CreateCommand())
                        {
                            // The device query is run as plain SQL text from the resources, unlike
                            // the stored procedures used further down.
                            command.CommandText = PGResources.Sql_SelectAllDevices;
                            command.Transaction = tx;

                            // This inner try catches Npgsql failures while the transaction is
                            // open, so it can roll back before wrapping the exception; the outer
                            // try covers failures in opening the connection or starting the
                            // transaction.
                            try
                            {
                                using (var dataSet = new DataSet())
                                {
                                    // Invariant locale on the DataSet keeps culture-dependent
                                    // conversions in the table independent of the machine's
                                    // regional settings.
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (var adapter = new NpgsqlDataAdapter(command))
                                    {
                                        // Fill reads every device row into memory before mapping
                                        // starts, which is what lets the same command be reused
                                        // below for the configuration queries.
                                        adapter.Fill(dataSet);
                                    }
                                    {
                                        // The flag starts valid and is only ever set to false: one
                                        // bad device checksum or one bad configuration checksum
                                        // marks the whole result invalid.
                                        bool checksumValidation = true;
                                        {
                                            var devices = new List<IDevice>();

                                            // With zero tables or zero rows the loop and the
                                            // commit are skipped, and an empty list flagged valid
                                            // is returned.
                                            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                                            {
                                                for (int i = 0; i < dataSet.Tables[0].Rows.Count; ++i)
                                                {
                                                    DataRow row = dataSet.Tables[0].Rows[i];

                                                    // Direct casts require the columns to come back with
                                                    // exactly these CLR types (bigint to long, smallint
                                                    // to short, integer to int). deviceType and
                                                    // dataIntegrity go through byte, and status goes
                                                    // through int, before Enum.ToObject turns them into
                                                    // the enum values.
                                                    var device = new Device
                                                                     {
                                                                         DatabaseId = (long) row["id"],
                                                                         Name = (string) row["name"],
                                                                         HumanReadableDeviceName =
                                                                             (string) row["humanReadableName"],
                                                                         DeviceType =
                                                                             (DeviceType)
                                                                             Enum.ToObject(typeof (DeviceType),
                                                                                           Convert.ToByte(row["deviceType"],
                                                                                                          CultureInfo
                                                                                                              .
                                                                                                              InvariantCulture)),
                                                                         Subtype = (short) row["subType"],
                                                                         SerialNumber = (string) row["serialNumber"],
                                                                         VersionNumber = (string) row["versionNumber"],
                                                                         CommunicationSetting =
                                                                             new OnlineCommunicationSetting(
                                                                             (string) row["onlineSetting"]),
                                                                         OrderCode = (string) row["orderCode"],
                                                                         OrderIdent = (string) row["orderIdent"],
                                                                         ProgramInformation = (string) row["programInfo"],
                                                                         EnpVersion = (string) row["enpVersion"],
                                                                         ManufacturerIdent = (int) row["manufacturerId"],
                                                                         Status =
                                                                             (DeviceStatus)
                                                                             Enum.ToObject(typeof (DeviceStatus),
                                                                                           Convert.ToInt32(
                                                                                               row["status"],
                                                                                               CultureInfo.
                                                                                                   InvariantCulture)),
                                                                         DataIntegrity =
                                                                             (DataIntegrityType)
                                                                             Enum.ToObject(typeof (DataIntegrityType),
                                                                                           Convert.ToByte(
                                                                                               row["dataIntegrity"],
                                                                                               CultureInfo.
                                                                                                   InvariantCulture))
                                                                     };

                                                    // The device is added before its checksum is
                                                    // checked, so devices that fail the check are still
                                                    // returned; only the flag reports the failure.
                                                    devices.Add(device);

                                                    // The checksum is calculated from the freshly mapped
                                                    // device before Configurations is assigned. For
                                                    // example, a stored crc of 100 against a calculated
                                                    // 101 sets the flag false and the loop goes on.
                                                    if ((int) row["crc"] != Checksum.CalculateChecksum(device))
                                                    {
                                                        checksumValidation = false;
                                                    }

                                                    // The helper receives the same command, which is
                                                    // still bound to tx, so the configuration reads run
                                                    // in the same transaction. Its CommandText may be
                                                    // replaced safely because the device rows are
                                                    // already buffered in dataSet.
                                                    DatabaseResultList<IConfiguration> configurationsForDevice =
                                                        PostgreStructuralDatabaseLayerHelper.
                                                            GetConfigurationsForDevice(device.DatabaseId, command);

                                                    // Configurations is taken from the helper's result
                                                    // list, even when that list's own checksums failed.
                                                    device.Configurations = configurationsForDevice.Results;

                                                    /* if any of these checksums do not calculate, 
                                                     * the GetAllDevices should return invalid. */
                                                    if (!configurationsForDevice.IsChecksumValid)
                                                    {
                                                        checksumValidation = false;
                                                    }
                                                }

                                                // The commit is reached only after every device and
                                                // its configurations have been read without an
                                                // Npgsql error.
                                                tx.Commit();
                                            }

                                            // For three devices where only the second has a
                                            // configuration with a wrong checksum, the result
                                            // holds all three devices with checksumValidation
                                            // false.
                                            DatabaseResultList<IDevice> result = new DatabaseResultList<IDevice>(devices,
                                                                                                                checksumValidation
                                                );
                                            {
                                                return result;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (NpgsqlException ex)
                            {
                                // Rolls back the open transaction before wrapping, so a failed
                                // configuration read leaves no open transaction on the connection.
                                tx.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    // Catches Npgsql errors raised while opening the connection or beginning the
                    // transaction, and also exceptions rethrown from inside, since
                    // DatabaseException is not an NpgsqlException and passes through.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    // InvalidOperationException is wrapped the same way, so callers only need to
                    // handle DatabaseException for these failures.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        ///   Returns a configuration, from the given database id.
        /// </summary>
        /// <returns>
        ///   This operation returns null if no configuration was found.
        /// </returns>
        /// <param name="configurationDatabaseId">Id of the configuration</param>
        /// <exception cref="DatabaseException">When there is an error in the connection to the database.</exception>
        public DatabaseResult<IConfiguration> GetConfiguration(long configurationDatabaseId)
        {
            // Follows the same connection, transaction and two-level catch pattern as
            // GetAllDevices.
            using (var databaseConnection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = databaseConnection.Open();
                    using (NpgsqlTransaction tx = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = connection.CreateCommand())
                        {
                            // No CommandText is set here; the helper fills in the query and
                            // parameters on the command it receives.
                            command.Transaction = tx;
                            try
                            {
                                DatabaseResultList<IConfiguration> configurations =
                                    PostgreStructuralDatabaseLayerHelper.GetConfiguration(configurationDatabaseId,
                                                                                          command);

                                // The commit comes before the result is inspected, so the
                                // transaction is closed whatever the count turns out to be.
                                tx.Commit();

                                // Exactly one row counts as found. Zero rows, or for example two
                                // rows for the same id, both give a null configuration.
                                if (configurations.Results.Count != 1)
                                {
                                    // The not-found result is flagged checksum-valid, because
                                    // there is no row whose checksum could fail.
                                    return new DatabaseResult<IConfiguration>(null, true);
                                }

                                // A single match carries over the checksum flag computed by the
                                // helper.
                                return new DatabaseResult<IConfiguration>(configurations.Results[0],
                                                                          configurations.IsChecksumValid);
                            }
                            catch (NpgsqlException ex)
                            {
                                tx.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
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
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        ///   Updates an IPlantNode.
        /// </summary>
        /// <param name="node">PlantNode to update in the database.</param>
        /// <exception cref="DatabaseException">When there is an error in the connection to the database.</exception>
        public void UpdatePlantNode(IPlantNode node)
        {
            // The null check runs before any connection is created, so a null argument never
            // touches the database.
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            using (var databaseConnection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = databaseConnection.Open();
                    using (NpgsqlTransaction tx = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = connection.CreateCommand())
                        {
                            command.Transaction = tx;
                            try
                            {
                                /* This is if the node has been moved: */
                                if (node.Parent != null)
                                {
                                    // With a parent present, the statement writes both the name
                                    // and the parent reference, which is how a moved node gets its
                                    // new position.
                                    command.CommandText = PGResources.Sql_UpdatePlantNodeAndParentRef;
                                    command.Parameters.AddWithValue("@name", node.Name);
                                    command.Parameters.AddWithValue("@parentRef", node.Parent.DatabaseId);
                                    command.Parameters.AddWithValue("@id", node.DatabaseId);
                                } 
                                /* This simply renames the PlantNode without reorganizing anything */
                                else
                                {
                                    // With a null Parent only the name and id are bound, so the
                                    // stored parent reference is not passed to the update at all.
                                    command.CommandText = PGResources.Sql_UpdatePlantNode;
                                    command.Parameters.AddWithValue("@name", node.Name);
                                    command.Parameters.AddWithValue("@id", node.DatabaseId);
                                }

                                // The update runs as a single statement; it is committed only if
                                // it did not throw.
                                command.ExecuteNonQuery();
                                tx.Commit();
                            }
                            catch (NpgsqlException ex)
                            {
                                // Rolls back before wrapping; unlike the read methods, an
                                // InvalidOperationException here is not caught and reaches the
                                // caller unwrapped.
                                tx.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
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
        /// Creates a new (child) plant node
        /// </summary>
        /// <param name="parentId">the parent database id</param>
        /// <param name="name">name of the node</param>
        /// <param name="type">type of the node</param>
        /// <param name="deviceOrConfigurationId">Id of the device, configuration or null</param>
        /// <returns>
        ///     IPlantNode that has been inserted in database
        /// </returns>
        public IPlantNode CreatePlantNode(long parentId, string name, PlantNodeType type, long deviceOrConfigurationId)
        {
            // No transaction is opened here, and the command is handed to the helper without one,
            // so the helper's statements run under whatever the connection does by default.
            using (var databaseConnection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = databaseConnection.Open();
                    using (NpgsqlCommand command = connection.CreateCommand())
                    {
                        // The helper does the insert and builds the returned node; this method
                        // only supplies the open command and wraps Npgsql errors.
                        return PostgreStructuralDatabaseLayerHelper.CreatePlantNodeAddTo(parentId, name, type, deviceOrConfigurationId, command);

                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// Removes a plant node and all of it's children
        /// </summary>
        /// <param name="node">The root node of the subtree to remove.</param>
        public void RemoveSubtree(IPlantNode node)
        {
            // Serializable isolation keeps the whole subtree delete, which may issue several
            // statements through the helper, isolated from concurrent changes to the same rows.
            using (var databaseConnection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = databaseConnection.Open();
                    using (NpgsqlTransaction tx = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand command = connection.CreateCommand())
                        {
                            command.Transaction = tx;
                            try
                            {
                                // node is passed on without a null check here; any validation is
                                // up to the helper.
                                PostgreStructuralDatabaseLayerHelper.RemoveRootFirst(node, command);
                                // The commit happens only after the helper returns, so a failure
                                // part-way through rolls back every delete made so far.
                                tx.Commit();
                            }
                            catch (NpgsqlException ex)
                            {
                                tx.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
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
        ///   Create audit trail event.
        /// </summary>
        /// <param name="auditTrailEvent">Event that should be added.</param>
        ///  <exception cref="DatabaseException">When there is an error in the connection to the database.</exception>
        public void CreateAuditTrailEvent(IAuditTrailEvent auditTrailEvent)
        {
            // A null event is rejected before a connection is opened.
            if (auditTrailEvent == null)
            {
                throw new ArgumentNullException("auditTrailEvent");
            }

            using (var databaseConnection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = databaseConnection.Open();

                    // The insert is a single stored procedure call with no explicit transaction.
                    using (NpgsqlCommand command = connection.CreateCommand())
                    {
                        // CommandType.StoredProcedure makes Npgsql call the routine by name with
                        // the parameters below.
                        command.CommandText = "insertFdmEvent";
                        command.CommandType = CommandType.StoredProcedure;

                        // Parameters are set by index right after each Add, so the order of the
                        // Add calls must match the indexes 0 to 8 used for the values.
                        command.Parameters.Add(new NpgsqlParameter("timestmp", NpgsqlTypes.NpgsqlDbType.Timestamp));
                        command.Parameters[0].Value = auditTrailEvent.TimeStamp;

                        command.Parameters.Add(new NpgsqlParameter("eventCategory", NpgsqlTypes.NpgsqlDbType.Smallint));
                        // The category enum is narrowed to byte and stored as smallint; the flags
                        // at index 6 are handled the same way.
                        command.Parameters[1].Value = (byte)auditTrailEvent.Category;

                        command.Parameters.Add(new NpgsqlParameter("eventId", NpgsqlTypes.NpgsqlDbType.Smallint));
                        command.Parameters[2].Value = auditTrailEvent.EventId;

                        command.Parameters.Add(new NpgsqlParameter("eventText", NpgsqlTypes.NpgsqlDbType.Varchar));
                        command.Parameters[3].Value = auditTrailEvent.Text;

                        command.Parameters.Add(new NpgsqlParameter("userId", NpgsqlTypes.NpgsqlDbType.Varchar));
                        command.Parameters[4].Value = auditTrailEvent.UserId;

                        command.Parameters.Add(new NpgsqlParameter("userName", NpgsqlTypes.NpgsqlDbType.Varchar));
                        command.Parameters[5].Value = auditTrailEvent.UserName;

                        command.Parameters.Add(new NpgsqlParameter("eventFlags", NpgsqlTypes.NpgsqlDbType.Smallint));
                        command.Parameters[6].Value = (byte) auditTrailEvent.Flags;

                        command.Parameters.Add(new NpgsqlParameter("deviceOrConfigurationRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                        command.Parameters[7].Value = auditTrailEvent.DeviceOrConfigurationId;

                        command.Parameters.Add(new NpgsqlParameter("checksum", NpgsqlTypes.NpgsqlDbType.Integer));
                        // The checksum is calculated on the client from the event as passed in and
                        // stored with the row, so GetAuditTrailEvents can later compare it with
                        // the stored crc.
                        command.Parameters[8].Value = Checksum.CalculateChecksum(auditTrailEvent);

                        command.ExecuteNonQuery();
                    }
                }
                catch (NpgsqlException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        ///   Returns all audit trail events.
        /// </summary>
        /// <returns>All audit trail events.</returns>
        public DatabaseResultList<IAuditTrailEvent> GetAuditTrailEvents()
        {
            // The flag and the list are created before the connection so they can be returned
            // after the data has been read.
            bool checksumValidation = true;
            IList<IAuditTrailEvent> eventList = new List<IAuditTrailEvent>();

            using (var databaseConnection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = databaseConnection.Open();
                    using (NpgsqlTransaction tx = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (NpgsqlCommand command = connection.CreateCommand())
                        {
                            command.Transaction = tx;
                            try
                            {
                                // The events come from a stored procedure, read through a data
                                // adapter rather than a reader.
                                command.CommandText = "selectFdmEvents";
                                command.CommandType = CommandType.StoredProcedure;

                                using (var dataSet = new DataSet())
                                {
                                    dataSet.Locale = CultureInfo.InvariantCulture;

                                    using (var adapter = new NpgsqlDataAdapter(command))
                                    {
                                        adapter.Fill(dataSet);
                                    }

                                    // The commit follows right after Fill, since all rows are
                                    // already in memory and mapping needs no database access.
                                    tx.Commit();

                                    // With no table returned, the empty list is returned flagged
                                    // valid.
                                    if (dataSet.Tables.Count > 0)
                                    {
                                        foreach (DataRow row in dataSet.Tables[0].Rows)
                                        {
                                            // Direct casts expect bigint id, timestamp, smallint
                                            // eventId and string text columns. Category goes
                                            // through byte, while eventFlags is passed boxed
                                            // straight to Enum.ToObject.
                                            var auditTrailEvent = new AuditTrailEvent
                                                                      {
                                                                          DatabaseId = (long) row["id"],
                                                                          TimeStamp = (DateTime) row["timestamp"],
                                                                          Category =
                                                                              (AuditTrailCategoryType)
                                                                              Enum.ToObject(
                                                                                  typeof (AuditTrailCategoryType),
                                                                                  Convert.ToByte(row["eventCategory"],
                                                                                                 CultureInfo.
                                                                                                     InvariantCulture)),
                                                                          EventId = (short) row["eventId"],
                                                                          Text = (string) row["eventText"],
                                                                          UserId = (string) row["userId"],
                                                                          UserName = (string) row["userName"],
                                                                          Flags =
                                                                              (AuditTrailEventFlags)
                                                                              Enum.ToObject(
                                                                                  typeof (AuditTrailEventFlags),
                                                                                  row["eventFlags"])
                                                                      };


                                            // The reference column may be null. The id is only
                                            // assigned when a value is present, which avoids
                                            // converting DBNull.
                                            if (!row.IsNull("deviceOrConfigurationRef"))
                                            {
                                                auditTrailEvent.DeviceOrConfigurationId = Convert.ToInt64(
                                                    row["deviceOrConfigurationRef"],
                                                    CultureInfo.
                                                        InvariantCulture);
                                            }

                                            // The stored crc is cast to int, so the column must
                                            // come back as integer.
                                            int dataBaseChecksum = (int) row["crc"];

                                            // The checksum is calculated after the optional
                                            // reference has been assigned, so the fully populated
                                            // event is what gets compared.
                                            int calculatedChecksum = Checksum.CalculateChecksum(auditTrailEvent);

                                            // A mismatch on any row flips the flag for the whole
                                            // list. For example, 50 events with one bad crc return
                                            // all 50 with the flag false.
                                            if (dataBaseChecksum != calculatedChecksum)
                                            {
                                                checksumValidation = false;
                                            }

                                            // Events are kept whatever their checksum result, so
                                            // callers must check the flag rather than rely on the
                                            // list being filtered.
                                            eventList.Add(auditTrailEvent);
                                        }
                                    }
                                }

                                // The return sits inside the inner try, but it happens after the
                                // commit, so an Npgsql error here cannot occur during mapping.
                                return new DatabaseResultList<IAuditTrailEvent>(eventList, checksumValidation);
                            }
                            catch (NpgsqlException ex)
                            {
                                tx.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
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
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }
        #endregion

        #region Templates

        /// <summary>
        ///   Return all templates without font-object or layout (or any other large objects).
        /// </summary>
        /// <returns>View containing templates without large objects.</returns>
        /// <exception cref="DatabaseException">
        ///   Failed to create a connection to the database or some other database connection related exception occurred.
        /// </exception>
        public DataTable RawTemplateView
        {
            get
            {
                // Each read of this property opens a new connection and runs the stored procedure
                // again; nothing is cached.
                using (var databaseConnection = _factory.Create(true))
                {
                    try
                    {
                        NpgsqlConnection connection = databaseConnection.Open();

                        using (NpgsqlTransaction tx = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                        {
                            using (NpgsqlCommand command = connection.CreateCommand())
                            {
                                command.Transaction = tx;

                                try
                                {
                                    // The DataSet is not disposed here, because the returned table
                                    // is one of its members.
                                    var dataSet = new DataSet();

                                    command.CommandText = "selectTemplates";
                                    command.CommandType = CommandType.StoredProcedure;
                                    dataSet.Locale = CultureInfo.InvariantCulture;

                                    using (var adapter = new NpgsqlDataAdapter(command))
                                    {
                                        adapter.Fill(dataSet);
                                    }

                                    // The commit happens before the table is checked, so an empty
                                    // result still ends the transaction normally.
                                    tx.Commit();

                                    if (dataSet.Tables.Count > 0)
                                    {
                                        return dataSet.Tables[0];
                                    }
                                    // A missing table is reported as a DatabaseException with no
                                    // inner exception, unlike the wrapped Npgsql failures.
                                    throw new DatabaseException(PGResources.Txt_DatabaseError);
                                }
                                catch (NpgsqlException ex)
                                {
                                    // No explicit rollback on this path; the transaction is left
                                    // to its using block.
                                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                                }
                            }
                        }
                    }
                    catch (NpgsqlException ex)
                    {
                        throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                    }
                }
            }
        }

        /// <summary>
        ///   Get visualization template from the template node.
        ///   This function should be used when the template node has already been loaded into memory.
        /// </summary>
        /// <param name="templateNode">Template node</param>
        /// <returns>
        ///   An ITemplate if templateNode was a VisualizationTemplate or LiveViewTemplate or null if the
        ///   templateNode represented something else.
        /// </returns>
        public ITemplate GetVisualizationTemplate(ITemplateNode templateNode)
        {
            // Null is rejected before the node type is inspected.
            if (templateNode == null)
            {
                throw new ArgumentNullException("templateNode");
            }

            ITemplate vt;
            // Only these two node types map to a template class; the new empty instance is handed
            // to GetTemplate together with the referenced id.
            switch (templateNode.NodeType)
            {
                case TemplateNodeType.LiveTemplate:
                    vt = new LiveViewTemplate();
                    break;
                case TemplateNodeType.Visualization:
                    vt = new VisualizationTemplate();
                    break;
                default:
                    // Any other node type returns null without querying the database.
                    return null;
            }
            
            // The id passed is the node's VisualizationTemplateRef, not the node's own id.
            return GetTemplate(templateNode.VisualizationTemplateRef, vt);
        }

        /// <summary>
        ///   Get visualization template from the template native database id.
        /// </summary>
        /// <param name="databaseId">Native database id</param>
        /// <returns>
        ///   A LiveViewTemplate if the id represented a live view template, otherwise a VisualizationTemplate.
        /// </returns>
        public ITemplate GetVisualizationTemplate(long databaseId)
        {
            // The type is looked up from the database first, which is a separate call before the
            // template itself is read.
            TemplateNodeType type = GetTemplateType(databaseId);
            ITemplate vt;
            // Unlike the node overload, every type other than LiveTemplate falls back to
            // VisualizationTemplate instead of returning null.
            if (type == TemplateNodeType.LiveTemplate)
            {
                vt = new LiveViewTemplate();
            }
            else
            {
                vt = new VisualizationTemplate();
            }
            return GetTemplate(databaseId, vt);
        }

        /// <summary>
        ///   Update a visualization template.
        /// </summary>
        /// <param name="visualizationTemplate">The visualization template to update.</param>
        /// <exception cref="DatabaseException">
        ///   Failed to create a connection to the database or some other database connection related exception occurred.
        /// </exception>
        public void UpdateVisualizationTemplate(ITemplate visualizationTemplate)
        {
            // A null template is rejected before any connection is opened.
            if (visualizationTemplate == null)
            {
                throw new ArgumentNullException("visualizationTemplate");
            }

            using (var databaseConnection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection connection = databaseConnection.Open();
                    // Serializable isolation keeps the delete, the update and the re-inserts below
                    // atomic, so readers never see a template whose configuration references were
                    // removed but not yet rewritten.
                    using (NpgsqlTransaction tx = connection.BeginTransaction(IsolationLevel.Serializable))
                    {
                        using (NpgsqlCommand command = connection.CreateCommand())
                        {
                            command.Transaction = tx;
                            // Every step below is a stored procedure call, and one command object
                            // is reused for all of them.
                            command.CommandType = CommandType.StoredProcedure;

                            try
                            {
                                // Existing configuration references are deleted first, and the
                                // current set is then re-inserted, so the stored links exactly
                                // mirror TemplateData after the commit.
                                command.CommandText = "deleteTemplateConfigurations";
                                // Parameters are cleared before each call because the command is
                                // reused; leftovers from the previous call would otherwise be sent
                                // along.
                                command.Parameters.Clear();
                                command.Parameters.Add(new NpgsqlParameter("templateId", NpgsqlTypes.NpgsqlDbType.Bigint));
                                command.Parameters[0].Value = visualizationTemplate.Id;
                                command.ExecuteNonQuery();


                                // The name and the serialized template text are written under the
                                // same template id.
                                command.CommandText = "updateVisualizationTemplate";
                                command.Parameters.Clear();

                                command.Parameters.Add(new NpgsqlParameter("templateId", NpgsqlTypes.NpgsqlDbType.Bigint));
                                command.Parameters[0].Value = visualizationTemplate.Id;

                                command.Parameters.Add(new NpgsqlParameter("templateName", NpgsqlTypes.NpgsqlDbType.Varchar));
                                command.Parameters[1].Value = visualizationTemplate.Name;

                                command.Parameters.Add(new NpgsqlParameter("templateString", NpgsqlTypes.NpgsqlDbType.Text));
                                // Serialize is called inside the transaction, so an exception it
                                // throws leaves the delete above uncommitted.
                                command.Parameters[2].Value = visualizationTemplate.Serialize();

                                command.ExecuteNonQuery();

                                // Templates that do not implement IVisualizationTemplate get no
                                // references inserted, so after the commit they keep none at all.
                                var vt = visualizationTemplate as IVisualizationTemplate;
                                if (vt != null)
                                {
                                    // Each TemplateData entry produces one insert. For example,
                                    // three entries with configuration ids 7, 7 and 9 give three
                                    // calls, including the duplicate 7.
                                    foreach (ITemplateData td in vt.TemplateData)
                                    {
                                        command.CommandText = "insertTemplateConfigurationRef";

                                        command.Parameters.Clear();
                                        command.Parameters.Add(new NpgsqlParameter("templateRef",
                                                                                   NpgsqlTypes.NpgsqlDbType.Bigint));
                                        command.Parameters[0].Value = visualizationTemplate.Id;

                                        command.Parameters.Add(new NpgsqlParameter("configRef",
                                                                                   NpgsqlTypes.NpgsqlDbType.Bigint));
                                        command.Parameters[1].Value = td.ConfigurationDatabaseId;
                                        command.ExecuteNonQuery();
                                    }
                                }

                                // The commit happens only after the delete, the update and every
                                // insert succeeded.
                                tx.Commit();
                            }
                            catch (NpgsqlException ex)
                            {
                                // Any Npgsql failure in the sequence rolls back all the steps
                                // together.
                                tx.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                            catch (DatabaseException ex)
                            {
                                // A DatabaseException raised inside the sequence also rolls back,
                                // and is wrapped again in a new DatabaseException with the same
                                // message text.
                                tx.Rollback();
                                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (NpgsqlException ex)
                {
                    // These outer catches cover failures in opening the connection or beginning
                    // the transaction, where there is nothing to roll back.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }

        #endregion
    }
}
