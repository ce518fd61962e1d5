/*
 * Maps one row that links a job to a batch and a batch-settings record, with class attributes
 * holding PostgreSql, SqlServer and Oracle SQL for update, select by job, insert, delete by job
 * and delete by id, and field attributes tying each property to a column. Rows arrive through the
 * params constructor as a names array and a values array at matching positions. The insert queries
 * differ per database in how they hand back the new key: RETURNING, SCOPE_IDENTITY, or the
 * sequence's CURRVAL bound to :1. Equals compares only the three link ids, and Clone builds a copy
 * through the private constructor.
 */
#region Namespaces
#region Using Directives

using System;
using System.Data;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

using Jalvirio.Shared.Logging;

#endregion
#endregion

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    /// <summary>
    /// Represents an Instance of AutomaticExecutedBatchJob.
    /// </summary>
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = "UPDATE \"AutomaticExecutedBatchJob\" SET \"batchid\"= @batchid, \"batchsettingsid\"=@batchsettingsid, \"jobid\"=@jobid WHERE \"id\"=@id;",
        Params = "batchid;batchsettingsid;jobid;id")]
    [AutomaticQuery(Name = "SelectByJob", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"exeid\" FROM \"AutomaticExecutedBatchJob\" j WHERE j.\"jobid\"=@jobid;",
        Params = "jobid")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = "INSERT INTO \"AutomaticExecutedBatchJob\" (\"jobid\", \"batchid\", \"batchsettingsid\") VALUES (@jobid, @batchid, @batchsettingsid)  RETURNING \"id\";",
        Params = "jobid;batchid;batchsettingsid")]
    [AutomaticQuery(Name = "DeleteByJob", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = "DELETE FROM \"AutomaticExecutedBatchJob\" WHERE \"jobid\"=@jobid;",
        Params = "jobid")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = "DELETE FROM \"AutomaticExecutedBatchJob\" WHERE \"id\"=@id;",
        Params = "id")]
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = "UPDATE \"AutomaticExecutedBatchJob\" SET \"batchid\"= @batchid, \"batchsettingsid\"=@batchsettingsid, \"jobid\"=@jobid WHERE \"id\"=@id;",
        Params = "batchid;batchsettingsid;jobid;id")]
    [AutomaticQuery(Name = "SelectByJob", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"exeid\" FROM \"AutomaticExecutedBatchJob\" j WHERE j.\"jobid\"=@jobid;",
        Params = "jobid")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = "INSERT INTO \"AutomaticExecutedBatchJob\" (\"jobid\", \"batchid\", \"batchsettingsid\") VALUES (@jobid, @batchid, @batchsettingsid); SELECT SCOPE_IDENTITY();",
        Params = "jobid;batchid;batchsettingsid")]
    [AutomaticQuery(Name = "DeleteByJob", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = "DELETE FROM \"AutomaticExecutedBatchJob\" WHERE \"jobid\"=@jobid;",
        Params = "jobid")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = "DELETE FROM \"AutomaticExecutedBatchJob\" WHERE \"id\"=@id;",
        Params = "id")]
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = "UPDATE \"AutomaticExecutedBatchJob\" SET batchid=:batchid, batchsettingsid=:batchsettingsid, jobid=:jobid WHERE \"AutomaticExecutedBatchJob\".id=:id",
        Params = "batchid;batchsettingsid;jobid;id")]
    [AutomaticQuery(Name = "SelectByJob", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT j.batchid, j.batchsettingsid, j.jobid, j.id AS \"exeid\" FROM \"AutomaticExecutedBatchJob\" j WHERE (j.jobid=:jobid)",
        Params = "jobid")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = "BEGIN INSERT INTO \"AutomaticExecutedBatchJob\" (id, batchid, batchsettingsid, jobid) VALUES (automaticexecutedbatchjob_seq.NEXTVAL, :batchid, :batchsettingsid, :jobid); SELECT automaticexecutedbatchjob_seq.CURRVAL INTO :1 FROM DUAL; END;",
        Params = "batchid;batchsettingsid;jobid;id")]
    [AutomaticQuery(Name = "DeleteByJob", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = "DELETE FROM \"AutomaticExecutedBatchJob\" WHERE \"AutomaticExecutedBatchJob\".jobid=:jobid",
        Params = "jobid")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = "DELETE FROM \"AutomaticExecutedBatchJob\" WHERE \"AutomaticExecutedBatchJob\".id=:id",
        Params = "id")]
    public sealed class AutomaticExecutedBatchJob : IAutomaticExecutedBatchJob
    {
        #region Members
        /// <summary>
        /// The Instance of the EventLogger to use.
        /// </summary>
        private readonly EventLogger logger = EventLogger.Instance; 
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the AutomaticExecutedBatchJob class.
        /// </summary>
        public AutomaticExecutedBatchJob() { }

        /// <summary>
        /// Initializes a new instance of the AutomaticExecutedBatchJob class with the specified
        /// AutomaticExecutedBatchJob from which all inner values will be copied into this one.
        /// </summary>
        /// <param name="orig">Object which inner data should be copied.</param>
        private AutomaticExecutedBatchJob(AutomaticExecutedBatchJob orig)
        {
            // Only the three link ids are copied; Id is not, so the new instance keeps the default
            // Id of 0.
            this.BatchId = orig.BatchId;
            this.BatchSettingsId = orig.BatchSettingsId;
            this.JobId = orig.JobId;
        }

        /// <summary>
        /// Initializes a new instance of the AutomaticExecutedBatchJob class with values from database.
        /// </summary>
        /// <param name="objs">Values from database.</param>
        public AutomaticExecutedBatchJob(params Object[] objs)
        {
            // Any failure in reading the row is caught below and logged rather than rethrown, for
            // example a null or short objs, objs[0] not being a string[], or a value that cannot
            // be unboxed to long. The instance then keeps whatever fields were set before the
            // failure, with the rest at 0.
            try
            {
                // objs[0] must be a string[] of column names and objs[1] an object[] of values at
                // the same indexes. For example, names {"batchid", "exeid"} with values {5L, 12m}
                // give BatchId 5 and Id 12.
                for (int i = 0; i < ((string[])objs[0]).Length; i++)
                {
                    // Lowering the name makes the match ignore case, so an upper-case name such as
                    // "JOBID" still reaches the jobid case. Names without a case fall through and
                    // are ignored.
                    switch (((string[])objs[0])[i].ToLower())
                    {
                        // Every SelectByJob query aliases the key as "exeid", and the Id field
                        // attribute names that alias too. With SELECT *, the plain "id" column
                        // also comes back, but no case matches it, so only the alias sets Id.
                        case "exeid":
                            // A boxed decimal cannot be unboxed straight to long, so it goes
                            // through Convert.ToInt64. That call rounds any fraction to the
                            // nearest even whole number and throws OverflowException outside the
                            // long range.
                            if (((object[])objs[1])[i] is Decimal)
                            {
                                this.Id = Convert.ToInt64((decimal)((object[])objs[1])[i]);
                            }
                            else
                            {
                                // Direct unboxing only works when the value is boxed exactly as
                                // long. A boxed int or a DBNull throws InvalidCastException here,
                                // which the catch below logs.
                                this.Id = (long)((object[])objs[1])[i];
                            }
                            break;
                        // The same decimal-or-long handling as for the key, applied to the batch
                        // id column.
                        case "batchid":
                            if (((object[])objs[1])[i] is Decimal)
                            {
                                this.BatchId = Convert.ToInt64((decimal)((object[])objs[1])[i]);
                            }
                            else
                            {
                                this.BatchId = (long)((object[])objs[1])[i];
                            }
                            break;
                        // The same decimal-or-long handling, applied to the batch-settings id
                        // column.
                        case "batchsettingsid":
                            if (((object[])objs[1])[i] is Decimal)
                            {
                                this.BatchSettingsId = Convert.ToInt64((decimal)((object[])objs[1])[i]);
                            }
                            else
                            {
                                this.BatchSettingsId = (long)((object[])objs[1])[i];
                            }
                            break;
                        // The same decimal-or-long handling, applied to the job id, which is also
                        // the column the SelectByJob and DeleteByJob queries filter on.
                        case "jobid":
                            if (((object[])objs[1])[i] is Decimal)
                            {
                                this.JobId = Convert.ToInt64((decimal)((object[])objs[1])[i]);
                            }
                            else
                            {
                                this.JobId = (long)((object[])objs[1])[i];
                            }
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                // Logged at fatal level, yet the constructor still returns normally. Callers get a
                // partly filled object and no exception.
                this.logger.Fatal(exc, "AutomaticExecutedBatchJob Error while initialization!");
            }
        }

        #endregion // constructors

        /// <summary>
        /// Gets or sets the ID of the object.
        /// </summary>
        [AutomaticField(Name = "id", IsAuto = true, Alias = "exeid", DbType = DbType.Int64, IsKey = true)]
        public long Id { get; set; }

        /// <summary>
        /// Gets or sets the ID of the batch.
        /// </summary>
        [AutomaticField(Name = "batchid", DbType = DbType.Int64)]
        public long BatchId { get; set; }

        /// <summary>
        /// Gets or sets the ID of the batchsettings.
        /// </summary>
        [AutomaticField(Name = "batchsettingsid", DbType = DbType.Int64)]
        public long BatchSettingsId { get; set; }

        /// <summary>
        /// Gets or sets the ID of the related job.
        /// </summary>
        [AutomaticField(Name = "jobid", DbType = DbType.Int64)]
        public long JobId { get; set; }

        /// <summary>
        /// Determines whether the specified AutomaticExecutedBatchJob instance are equal.
        /// </summary>
        /// <param name="other">The AutomaticExecutedBatchJob to compare with the current AutomaticExecutedBatchJob.</param>
        /// <returns>True if the specified AutomaticExecutedBatchJob instance is equal to the current AutomaticExecutedBatchJob, otherwise false.</returns>
        public bool Equals(IAutomaticExecutedBatchJob other)
        {
            // A null argument is never equal, which also keeps the property reads below from
            // throwing.
            if (other == null)
            {
                return false;
            }

            // Id takes no part in the comparison. A stored row with Id 3 and an unsaved instance
            // with Id 0 count as equal when BatchId, BatchSettingsId and JobId all match.
            return this.BatchId.Equals(other.BatchId)
                && this.BatchSettingsId.Equals(other.BatchSettingsId)
                && this.JobId.Equals(other.JobId);
        }

        /// <summary>
        /// Creates a new AutomaticExecutedBatchJob that is a copy of the current instance.
        /// </summary>
        /// <returns>A clone of the object.</returns>
        public object Clone()
        {
            // The copy goes through the private constructor, so it has the same link ids as this
            // instance but an Id of 0, and Equals reports it equal to this instance.
            return new AutomaticExecutedBatchJob(this);
        }
    }
}
