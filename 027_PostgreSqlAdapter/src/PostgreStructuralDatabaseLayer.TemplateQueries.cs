/*
 * Holds the template and device query helpers of the PostgreSQL structural database layer. A
 * property builds a separate connection factory whose command timeout is the configured one scaled
 * by a factor read from resources. A static helper picks one of three existing-device SQL texts
 * and binds the device fields. Two private readers take a connection from the shared _factory, run
 * a stored procedure inside a ReadCommitted transaction, and fill a DataSet. They map the rows to
 * a template node type or into a caller-supplied template. Every caught NpgsqlException, and a
 * lookup that finds no matching row, reaches the caller as a DatabaseException.
 */
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Npgsql;
using NpgsqlTypes;
using Jalvirio.Fdm.Common.Resources.Properties;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    /// <summary>
    ///     Implementation of the IStructuralDatabaseLayer using Postgre.
    /// </summary>
    internal partial class PostgreStructuralDatabaseLayer : IStructuralDatabaseLayer
    {
        /// <summary>
        ///     Create a new connection factory than will return a connection with a tempory longer timeout.
        /// </summary>
        private DatabaseConnectionFactory<NpgsqlConnection> ConnectionFactoryWithLongerTimeout
        {
            // Every access parses the connection string again and returns a new factory; nothing
            // is cached between calls.
            get
            {
                // Needed for delete because current command timeout seems to be not enough.
                var connectionStringBuilder =
                    new NpgsqlConnectionStringBuilder(_databaseConnectionSetting.ConnectionString);
                int timeoutMultiplicator;
                // Worked example: a CommandTimeout of 30 and a resource value of "4" give 120; a
                // resource that does not parse as an invariant integer gives a factor of 1,
                // leaving the timeout unchanged.
                if (!int.TryParse(Jalvirio.Fdm.Common.Resources.Properties.Resources.DeleteTimeoutMultiplicator, NumberStyles.Integer,
                    CultureInfo.InvariantCulture, out timeoutMultiplicator))
                {
                    // Let an milder option if the conversion fails..
                    timeoutMultiplicator = 1;
                }
                connectionStringBuilder.CommandTimeout = connectionStringBuilder.CommandTimeout*timeoutMultiplicator;

                // Both delegates build connections from the same adjusted string, so whichever
                // connection the factory hands out carries the scaled timeout.
                return new DatabaseConnectionFactory<NpgsqlConnection>(
                    () => new NpgsqlConnection(connectionStringBuilder.ConnectionString), () => new NpgsqlConnection(connectionStringBuilder.ConnectionString));
            }
        }

        /// <summary>
        ///     Prepares the select existing device command.
        /// </summary>
        /// <param name="deviceInfo">The device info.</param>
        /// <param name="command">The command.</param>
        private static void PrepareSelectExistingDeviceCommand(DeviceInfo deviceInfo, NpgsqlCommand command)
        {
            // The switch has no default branch: for any other comparison method the CommandText
            // set before this call stays in place.
            switch (DatabaseHelper.GetDeviceComparisonMethod(deviceInfo))
            {
                case ExistingDeviceComparisonMethod.FullCompare:
                    command.CommandText = PGResources.Sql_SelectExistingDevice;
                    break;
                case ExistingDeviceComparisonMethod.WithoutName:
                    command.CommandText = PGResources.Sql_SelectExistingDeviceWithoutName;
                    break;
                case ExistingDeviceComparisonMethod.WithoutNameAndSubDeviceType:
                    command.CommandText = PGResources.Sql_SelectExistingDeviceWithoutNameAndSubDeviceType;
                    break;
            }

            // All five parameters are bound whichever SQL variant was chosen, so every variant can
            // reference them without a missing-parameter error.
            command.Parameters.AddWithValue("@name", deviceInfo.Name);
            // The enums are cast to byte before binding so they travel as small numeric values
            // rather than as enum objects.
            command.Parameters.AddWithValue("@deviceType", (byte)deviceInfo.DeviceType);
            command.Parameters.AddWithValue("@subType", deviceInfo.Subtype);
            command.Parameters.AddWithValue("@serialNumber", deviceInfo.SerialNumber);
            command.Parameters.AddWithValue("@dataIntegrity", (byte)deviceInfo.DataIntegrity);
        }

        /// <summary>
        ///     Gets the type of the template.
        /// </summary>
        /// <param name="databaseId">The database id.</param>
        /// <returns>The TemplateNodeType.</returns>
        /// <exception cref="DatabaseException">If the selection of the template in the database fails an DatabaseException is thrown.</exception>
        private TemplateNodeType GetTemplateType(long databaseId)
        {
            // The template types are read through the shared _factory, not the longer-timeout
            // factory above.
            using (var connection = _factory.Create(true))
            {
                try
                {
                    var sqlConnection = connection.Open();

                    using (NpgsqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (NpgsqlCommand sqlCommand = sqlConnection.CreateCommand())
                    {
                        sqlCommand.Transaction = transaction;
                        try
                        {
                            using (var dataSet = new DataSet())
                            {
                                // The procedure returns every template row; the match on
                                // databaseId is done in memory below rather than in SQL.
                                sqlCommand.CommandText = "selectTemplates";
                                sqlCommand.CommandType = CommandType.StoredProcedure;
                                dataSet.Locale = CultureInfo.InvariantCulture;
                                using (var dataAdapter = new NpgsqlDataAdapter(sqlCommand))
                                {
                                    dataAdapter.Fill(dataSet);
                                }

                                // The commit happens as soon as the rows are in the DataSet; the
                                // scan that follows needs no open transaction.
                                transaction.Commit();

                                if (dataSet.Tables.Count > 0)
                                {
                                    DataRowCollection rows = dataSet.Tables[0].Rows;
                                    foreach (DataRow dataRow in rows)
                                    {
                                        // The type test skips rows whose visualizationTemplateRef
                                        // is DBNull, so those rows can never match and the cast
                                        // cannot fail on them.
                                        if ((dataRow["visualizationTemplateRef"] is long) &&
                                            (((long)dataRow["visualizationTemplateRef"]) == databaseId))
                                        {
                                            // The smallint column arrives boxed as a short and
                                            // must be unboxed as short first; a direct cast from
                                            // object to byte would throw InvalidCastException.
                                            return (TemplateNodeType)(byte)(short)dataRow["nodeType"];
                                        }
                                    }
                                }
                            }
                            // Reached when no table came back or no row carried the requested
                            // reference; the DatabaseException then has no inner exception.
                            throw new DatabaseException(PGResources.Txt_DatabaseError);
                        }
                        catch (NpgsqlException e)
                        {
                            // The rethrown DatabaseException is not an NpgsqlException, so it
                            // passes the outer handler unchanged; that handler only wraps failures
                            // from Open and BeginTransaction.
                            transaction.Rollback();
                            throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                        }
                    }
                }
                catch (NpgsqlException e)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
            }
        }

        /// <summary>
        ///     Gets the template.
        /// </summary>
        /// <param name="databaseId">The database id.</param>
        /// <param name="template">The template.</param>
        /// <returns>The ITemplate.</returns>
        /// <exception cref="DatabaseException">
        ///     If an error occures for example if the searched template is not in the database an DatabaseException is thrown.
        /// </exception>
        private ITemplate GetTemplate(long databaseId, ITemplate template)
        {
            // The caller's template object is filled in place and returned, so the caller chooses
            // its concrete type.
            using (var connection = _factory.Create(true))
            {
                try
                {
                    NpgsqlConnection sqlConnection = connection.Open();
                    using (NpgsqlTransaction transaction = sqlConnection.BeginTransaction(IsolationLevel.ReadCommitted))
                    using (NpgsqlCommand sqlCommand = sqlConnection.CreateCommand())
                    {
                        sqlCommand.Transaction = transaction;
                        try
                        {
                            sqlCommand.CommandText = "selectVisualizationTemplate";
                            sqlCommand.CommandType = CommandType.StoredProcedure;
                            sqlCommand.Parameters.Clear();
                            // The single parameter is created with an explicit Bigint type, and
                            // its value is set through index 0.
                            sqlCommand.Parameters.Add(new NpgsqlParameter("templateId", NpgsqlDbType.Bigint));
                            sqlCommand.Parameters[0].Value = databaseId;

                            using (var dataSet = new DataSet())
                            {
                                dataSet.Locale = CultureInfo.InvariantCulture;
                                using (var dataAdapter = new NpgsqlDataAdapter(sqlCommand))
                                {
                                    dataAdapter.Fill(dataSet);
                                }

                                transaction.Commit();

                                // Exactly one row is required; zero rows or several rows both end
                                // in the DatabaseException below.
                                if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count == 1)
                                {
                                    DataRow row = dataSet.Tables[0].Rows[0];
                                    // These direct casts assume non-null id, name and template
                                    // columns; a DBNull raises InvalidCastException, which no
                                    // handler here wraps.
                                    var id = (long)row["id"];
                                    var name = (string)row["name"];
                                    var templateData = (string)row["template"];
                                    // Deserialize runs before Id and Name are set, so the database
                                    // values overwrite whatever the serialized text put into those
                                    // two properties.
                                    template.Deserialize(templateData);
                                    template.Id = id;
                                    template.Name = name;
                                    return template;
                                }
                            }
                            throw new DatabaseException(PGResources.Txt_DatabaseError);
                        }
                        catch (NpgsqlException e)
                        {
                            transaction.Rollback();
                            throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                        }
                    }
                }
                catch (NpgsqlException e)
                {
                    throw new DatabaseException(PGResources.Txt_DatabaseError, e);
                }
            }
        }
    }
}
