/*
 * Reads automatic-processing lookups from SQL Server: the data server settings and the executed
 * batch jobs of one job. Both go through the generic entity adapter, which takes an open
 * connection, optional parameters, the SQL Server database key and a query name. Each read opens
 * its own connection, copies the typed result into a list of the interface type and wraps
 * SqlException in DatabaseException. Multi templates are not read.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Database.SqlServerAdapter.Properties;

namespace Jalvirio.Fdm.Database.SqlServerAdapter
{
    internal partial class SqlServerAutomaticDatabaseLayer
    {
        /// <summary>
        /// Synchronized locks on this instance, so concurrent calls to either synchronized method
        /// of one layer run one at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticDataServerSettings> GetDataServerSettings()
        {
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // No parameters are passed; the adapter runs the query registered under the
                    // SQL Server key with the name "Select".
                    List<AutomaticDataServerSettings> settings = this.dbAdapter.GetAutomaticEntities<AutomaticDataServerSettings>(connection, null, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "Select");
                    // List<T> is not covariant, so the concrete entities are copied one by one
                    // into a list of the interface type. A null result from the adapter yields an
                    // empty list, so callers never get null.
                    var output = new List<IAutomaticDataServerSettings>();
                    if (settings != null)
                    {
                        settings.ForEach(output.Add);
                    }
                    return output;
                }
                catch (SqlException sqlexception)
                {
                    // Only SqlException is wrapped; the using block still disposes the connection
                    // as the exception leaves.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public override List<IAutomaticExecutedBatchJob> GetAutomaticExecutedBatchJobsById(long jobId)
        {
            using (SqlConnection connection = new SqlConnection(this.databaseSettings.ConnectionString))
            {
                try
                {
                    connection.Open();
                    // The job id is bound as @jobid for the query named "SelectByJob".
                    SqlParameter[] parameters = {
                        new SqlParameter("@jobid", jobId)
                    };
                    List<AutomaticExecutedBatchJob> jobs = this.dbAdapter.GetAutomaticEntities<AutomaticExecutedBatchJob>(connection, parameters, AutomaticQueryAttribute.DatabaseKeys.SqlServer, "SelectByJob");
                    var output = new List<IAutomaticExecutedBatchJob>();
                    if (jobs != null)
                    {
                        jobs.ForEach(output.Add);
                    }
                    return output;
                }
                catch (SqlException sqlexception)
                {
                    // Same wrapping as above; an empty result is returned as an empty list, not as
                    // an error.
                    throw new DatabaseException(MSResources.Txt_DatabaseError, sqlexception);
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
