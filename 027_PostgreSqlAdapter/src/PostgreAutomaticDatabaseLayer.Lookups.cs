/*
 * Loads lists of automatic-processing entities from PostgreSQL: the data server settings, the
 * batch records of an executed job and the templates of a multi-template job. Each method opens
 * its own connection from databaseSettings and asks dbAdapter for entities by a PostgreSQL query
 * key ("Select" or "SelectByJob"). It then copies the entities into a list typed by their
 * interface. The methods are marked Synchronized, so calls on one instance run one at a time,
 * locked on that instance.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;
using Npgsql;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{
    internal partial class PostgreAutomaticDatabaseLayer
    {
        /// <summary>
        /// Alle Datenserver Einstellungen auswählen.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticDataServerSettings> GetDataServerSettings()
        {
            // The using block disposes the connection on every path, including when Open or the
            // query throws, so no connection outlives the call.
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // No parameters are passed because the "Select" query takes no filter.
                    var settings = dbAdapter.GetAutomaticEntities<AutomaticDataServerSettings>(dbNpgConnection, null,
                        AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "Select");
                    var output = new List<IAutomaticDataServerSettings>();
                    // A null result from the adapter becomes an empty list, so callers get a list
                    // and never null.
                    if (settings != null)
                    {
                        settings.ForEach(output.Add);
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
        /// Die Batch-Datensätze eines ausgeführten Jobs auswählen.
        /// </summary>
        /// <param name="jobId">Der Job-Id.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticExecutedBatchJob> GetAutomaticExecutedBatchJobsById(long jobId)
        {
            // Same pattern as GetDataServerSettings: a fresh connection for each call, released by
            // the using block.
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // The parameter name "@jobid" has to match the placeholder in the query that
                    // "SelectByJob" selects, or the job filter is not bound.
                    var jobs = dbAdapter.GetAutomaticEntities<AutomaticExecutedBatchJob>(dbNpgConnection,
                        new NpgsqlParameter[] { new NpgsqlParameter("@jobid", jobId) },
                        AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByJob");
                    var output = new List<IAutomaticExecutedBatchJob>();
                    // A null result becomes an empty list, so a job without batch records returns
                    // zero items.
                    if (jobs != null)
                    {
                        jobs.ForEach(output.Add);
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
        /// Die Vorlagen eines Auftrags mit mehreren Vorlagen auswählen.
        /// </summary>
        /// <param name="jobId">Der Job-Id.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override IList<IAutomaticMultiTemplate> GetMultiTemplates(long jobId)
        {
            using (var dbNpgConnection = new NpgsqlConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    dbNpgConnection.Open();
                    // The same key name as in GetAutomaticExecutedBatchJobsById, but given with
                    // the AutomaticMultiTemplate entity type.
                    var templates = dbAdapter.GetAutomaticEntities<AutomaticMultiTemplate>(dbNpgConnection,
                        new NpgsqlParameter[] { new NpgsqlParameter("@jobid", jobId) },
                        AutomaticQueryAttribute.DatabaseKeys.PostgreSql, "SelectByJob");
                    var output = new List<IAutomaticMultiTemplate>();
                    if (templates != null)
                    {
                        templates.ForEach(output.Add);
                    }
                    return output;
                }
                catch (NpgsqlException ex)
                {
                    // Only NpgsqlException is rewrapped with the resource message; other exception
                    // types pass through unchanged.
                    throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                }
            }
        }
    }
}
