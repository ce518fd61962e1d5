/*
 * Reads lists of automatic entities from Oracle through the generic adapter. The two reading
 * methods each open their own connection from the configured connection string, ask dbAdapter for
 * the entity's named query under the Oracle key, and convert an OracleException into a
 * DatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Oracle.DataAccess.Client;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    internal partial class OracleAutomaticDatabaseLayer
    {
        /// <summary>
        /// Synchronized locks the instance for the whole call, so the synchronized members of one
        /// layer never run at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticDataServerSettings> GetDataServerSettings()
        {
            using (var connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // Reads the rows through the entity's query named Select for the Oracle key,
                    // with no parameters.
                    List<AutomaticDataServerSettings> settings = dbAdapter.GetAutomaticEntities<AutomaticDataServerSettings>(connection, null, AutomaticQueryAttribute.DatabaseKeys.Oracle, "Select");
                    var output = new List<IAutomaticDataServerSettings>();
                    // A null result gives an empty list; copying element by element turns the
                    // entity list into the interface list the signature returns.
                    if (settings != null)
                    {
                        settings.ForEach(output.Add);
                    }
                    return output;
                }
                catch (OracleException ex)
                {
                    // Only OracleException is wrapped; other exceptions pass through unchanged,
                    // and the using block closes the connection either way.
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticExecutedBatchJob> GetAutomaticExecutedBatchJobsById(long jobId)
        {
            using (var connection = new OracleConnection(databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The :jobid parameter feeds the SelectByJob query of the entity, so only the
                    // executions of that job are read.
                    List<AutomaticExecutedBatchJob> jobs = dbAdapter.GetAutomaticEntities<AutomaticExecutedBatchJob>(connection, new OracleParameter[] { new OracleParameter(":jobid", jobId) }, AutomaticQueryAttribute.DatabaseKeys.Oracle, "SelectByJob");
                    var output = new List<IAutomaticExecutedBatchJob>();
                    if (jobs != null)
                    {
                        jobs.ForEach(output.Add);
                    }
                    return output;
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, ex);
                }
            }
        }

        /// <summary>
        /// The multi templates of a job. The entity class of an automatic multi template holds queries for
        /// PostgreSQL only, so the generic adapter has nothing to read them with here.
        /// </summary>
        public override IList<IAutomaticMultiTemplate> GetMultiTemplates(long jobId)
        {
            throw new NotSupportedException("AutomaticMultiTemplate entity is missing");
        }
    }
}
