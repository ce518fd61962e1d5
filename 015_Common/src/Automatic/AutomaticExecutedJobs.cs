/*
 * Maps rows of the "AutomaticExecutedJobs" table to objects and back, for Oracle, PostgreSQL and
 * SQL Server. The SQL for each database is attached to the class as attributes, keyed by a query
 * name, a database and a query kind. Rows that are read come into the params constructor as
 * parallel arrays of column names and values, and the constructor turns each driver's numeric and
 * boolean types into the typed properties. Writes go through the AutomaticField attributes on the
 * properties, which give each one's column name and DbType. Clone copies every property through a
 * private copy constructor, while Equals compares only a subset.
 */
using System;
using System.Data;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    // Every select aliases the id column as "exeid", which is the name the row constructor and
    // Id's Alias look for. The Oracle selects list their columns one by one, while the others use
    // SELECT * plus the alias, so "id" also comes back there, but the constructor has no case for
    // it and skips it. Updates and DeleteByJob match rows on jobid and jobtype, not on id. Only
    // the Oracle set has SelectByHostNameIsNull. Its Insert takes the key from a sequence and
    // returns CURRVAL into :1, with "id" listed last in Params. PostgreSQL returns the new id with
    // RETURNING, and SQL Server with SCOPE_IDENTITY().
    [AutomaticQuery(Name = "SelectByHostName",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query =
            @"SELECT *, j.""id"" AS ""exeid"" FROM ""AutomaticExecutedJobs"" j WHERE j.""hostname""=@hostname;",
        Params = "hostname")]
    [AutomaticQuery(Name = "SelectByJob",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT j.first, j.next, j.last, j.deviceortemplate, j.datahistory, j.isfindlastmissedactiv, j.repeatcount, j.isactiv, j.isrunning, j.isdirty, j.deviceortemplateid, j.infokey, j.hassucceeded, j.hostname, j.jobid, j.jobtype " + 
                @", j.id AS ""exeid"" FROM ""AutomaticExecutedJobs"" j WHERE (j.jobid=:jobid AND j.jobtype=:jobtype)",
        Params = "jobid;jobtype")]
    [AutomaticQuery(Name = "SelectByHostName",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT j.first, j.next, j.last, j.deviceortemplate, j.datahistory, j.isfindlastmissedactiv, j.repeatcount, j.isactiv, j.isrunning, j.isdirty, j.deviceortemplateid, j.infokey, j.hassucceeded, j.hostname, j.jobid, j.jobtype " +
                @", j.id AS ""exeid"" FROM ""AutomaticExecutedJobs"" j WHERE (j.hostname=:hostname)",
        Params = "hostname")]
    [AutomaticQuery(Name = "SelectByHostNameIsNull",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = @"SELECT j.first, j.next, j.last, j.deviceortemplate, j.datahistory, j.isfindlastmissedactiv, j.repeatcount, j.isactiv, j.isrunning, j.isdirty, j.deviceortemplateid, j.infokey, j.hassucceeded, j.hostname, j.jobid, j.jobtype " +
                @", j.id AS ""exeid"" FROM ""AutomaticExecutedJobs"" j WHERE (j.hostname IS NULL)",
        Params = "")]
    [AutomaticQuery(Name = "Insert",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query =
            @"BEGIN INSERT INTO ""AutomaticExecutedJobs"" (id, jobid, jobtype, first, last, next, deviceortemplate, datahistory, isfindlastmissedactiv, repeatcount, isactiv, isrunning, isdirty, deviceortemplateid, infokey, hassucceeded, hostname) VALUES (AutomaticExecutedJobs_seq.NEXTVAL, :jobid, :jobtype, :first, :last, :next, :deviceortemplate, :datahistory, :isfindlastmissedactiv, :repeatcount, :isactiv, :isrunning, :isdirty, :deviceortemplateid, :infokey, :hassucceeded, :hostname); SELECT AutomaticExecutedJobs_seq.CURRVAL INTO :1 FROM DUAL; END;",
        Params = @"jobid;jobtype;first;last;next;deviceortemplate;datahistory;isfindlastmissedactiv;repeatcount;isactiv;isrunning;isdirty;deviceortemplateid;infokey;hassucceeded;hostname;id")]
    [AutomaticQuery(Name = "DeleteByJob",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = @"DELETE FROM ""AutomaticExecutedJobs"" WHERE ""AutomaticExecutedJobs"".jobid=:jobid AND ""AutomaticExecutedJobs"".jobtype=:jobtype",
        Params = @"jobid;jobtype")]
    [AutomaticQuery(Name = "Delete",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = @"DELETE FROM ""AutomaticExecutedJobs"" WHERE ""AutomaticExecutedJobs"".id=:id",
        Params = "id")]
    [AutomaticQuery(Name = "Insert",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query =
            @"INSERT INTO ""AutomaticExecutedJobs"" (""jobid"", ""jobtype"", ""first"", ""last"", ""next"", ""deviceortemplate"", ""datahistory"", ""isfindlastmissedactiv"", ""repeatcount"", ""isactiv"", ""isrunning"", ""isdirty"", ""deviceortemplateid"", ""infokey"", ""hassucceeded"", ""hostname"") VALUES (@jobid, @jobtype, @first, @last, @next, @deviceortemplate, @datahistory, @isfindlastmissedactiv, @repeatcount, @isactiv, @isrunning, @isdirty, @deviceortemplateid, @infokey, @hassucceeded, @hostname)  RETURNING ""id"";",
        Params = @"jobid;jobtype;first;last;next;deviceortemplate;datahistory;isfindlastmissedactiv;repeatcount;isactiv;isrunning;isdirty;deviceortemplateid;infokey;hassucceeded;hostname")]
    [AutomaticQuery(Name = "DeleteByJob",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = @"DELETE FROM ""AutomaticExecutedJobs"" WHERE ""jobid""=@jobid AND ""jobtype""=@jobtype;",
        Params = @"jobid;jobtype")]
    [AutomaticQuery(Name = "Insert",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query =
            @"INSERT INTO ""AutomaticExecutedJobs"" (""jobid"", ""jobtype"", ""first"", ""last"", ""next"", ""deviceortemplate"", ""datahistory"", ""isfindlastmissedactiv"", ""repeatcount"", ""isactiv"", ""isrunning"", ""isdirty"", ""deviceortemplateid"", ""infokey"", ""hassucceeded"", ""hostname"") VALUES (@jobid, @jobtype, @first, @last, @next, @deviceortemplate, @datahistory, @isfindlastmissedactiv, @repeatcount, @isactiv, @isrunning, @isdirty, @deviceortemplateid, @infokey, @hassucceeded, @hostname); SELECT SCOPE_IDENTITY();",
        Params = @"jobid;jobtype;first;last;next;deviceortemplate;datahistory;isfindlastmissedactiv;repeatcount;isactiv;isrunning;isdirty;deviceortemplateid;infokey;hassucceeded;hostname")]
    [AutomaticQuery(Name = "Delete",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = @"DELETE FROM ""AutomaticExecutedJobs"" WHERE ""id""=@id;",
        Params = @"id")]
    [AutomaticQuery(Name = "Update",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query =
            @"UPDATE ""AutomaticExecutedJobs"" SET ""first""= @first, ""next""=@next, ""last""=@last," +
            @"""deviceortemplate""=@deviceortemplate, ""datahistory""=@datahistory, ""isfindlastmissedactiv""=@isfindlastmissedactiv, ""repeatcount""=@repeatcount, ""isactiv""= @isactiv, ""isrunning""= @isrunning, ""isdirty""= @isdirty, ""deviceortemplateid""= @deviceortemplateid, ""infokey""= @infokey, ""hassucceeded""= @hassucceeded, ""hostname""= @hostname WHERE ""jobid""=@jobid AND ""jobtype""=@jobtype;",
        Params =
            @"first;next;last;deviceortemplate;datahistory;isfindlastmissedactiv;repeatcount;isactiv;isrunning;isdirty;deviceortemplateid;infokey;hassucceeded;hostname;jobid;jobtype")]
    [AutomaticQuery(Name = "Select",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query =
            @"SELECT *, j.""id"" AS ""exeid"" FROM ""AutomaticExecutedJobs"" j;",
        Params = "")]
    [AutomaticQuery(Name = "SelectByJob",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query =
            @"SELECT *, j.""id"" AS ""exeid"" FROM ""AutomaticExecutedJobs"" j WHERE j.""jobid""=@jobid AND j.""jobtype""=@jobtype;",
        Params = "jobid;jobtype")]
    [AutomaticQuery(Name = "SelectByHostName",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query =
            @"SELECT *, j.""id"" AS ""exeid"" FROM ""AutomaticExecutedJobs"" j WHERE j.""hostname""=@hostname;",
        Params = "hostname")]
    [AutomaticQuery(Name = "Update",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query =
            @"UPDATE ""AutomaticExecutedJobs"" SET first= :first, next=:next, last=:last,deviceortemplate=:deviceortemplate,datahistory=:datahistory, isfindlastmissedactiv=:isfindlastmissedactiv, repeatcount=:repeatcount, isactiv=:isactiv, isrunning=:isrunning, isdirty=:isdirty, deviceortemplateid=:deviceortemplateid, infokey=:infokey, hassucceeded=:hassucceeded, hostname=:hostname WHERE ""AutomaticExecutedJobs"".jobid=:jobid AND ""AutomaticExecutedJobs"".jobtype=:jobtype",
        Params =
            "first;next;last;deviceortemplate;datahistory;isfindlastmissedactiv;repeatcount;isactiv;isrunning;isdirty;deviceortemplateid;infokey;hassucceeded;hostname;jobid;jobtype")]
    [AutomaticQuery(Name = "DeleteByJob",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query =
            @"DELETE FROM ""AutomaticExecutedJobs"" WHERE ""jobid""=@jobid AND ""jobtype""=@jobtype;",
        Params = "jobid;jobtype")]
    [AutomaticQuery(Name = "Delete",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query =
            @"DELETE FROM ""AutomaticExecutedJobs"" WHERE ""id""=@id;",
        Params = "id")]
    [AutomaticQuery(Name = "Update",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query =
            @"UPDATE ""AutomaticExecutedJobs"" SET ""first""= @first, ""next""=@next, ""last""=@last," +
            @"""deviceortemplate""=@deviceortemplate,""datahistory""=@datahistory, ""isfindlastmissedactiv""=@isfindlastmissedactiv, ""repeatcount""= @repeatcount, ""isactiv""= @isactiv, ""isrunning""= @isrunning, ""isdirty""= @isdirty, ""deviceortemplateid""= @deviceortemplateid, ""infokey""= @infokey, ""hassucceeded""= @hassucceeded, ""hostname""= @hostname WHERE ""jobid""=@jobid AND ""jobtype""=@jobtype;",
        Params =
            "first;next;last;deviceortemplate;datahistory;isfindlastmissedactiv;repeatcount;isactiv;isrunning;isdirty;deviceortemplateid;infokey;hassucceeded;hostname;jobid;jobtype")]
    [AutomaticQuery(Name = "SelectByJob",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query =
            @"SELECT *, j.""id"" AS ""exeid"" FROM ""AutomaticExecutedJobs"" j WHERE j.""jobid""=@jobid AND j.""jobtype""=@jobtype;",
        Params = "jobid;jobtype")]
    [AutomaticQuery(Name = "Select",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query =
            @"SELECT j.first, j.next, j.last, j.deviceortemplate, j.datahistory, j.isfindlastmissedactiv, j.repeatcount, j.isactiv, j.isrunning, j.isdirty, j.deviceortemplateid, j.infokey, j.hassucceeded, j.hostname, j.jobid, j.jobtype, j.id AS ""exeid"" FROM ""AutomaticExecutedJobs"" j",
        Params = "")]
    [AutomaticQuery(Name = "Select",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query =
            @"SELECT *, j.""id"" AS ""exeid"" FROM ""AutomaticExecutedJobs"" j;",
        Params = "")]
    public sealed class AutomaticExecutedJobs : IAutomaticExecutedJobs
    {
        // Shared logger, used here only to report a failure while the row constructor fills the
        // properties.
        private readonly EventLogger logger = EventLogger.Instance;

        // Defaults for a record built in code: no repeats, InfoKey 0, marked as succeeded, active,
        // dirty and not running. Id, JobId, the timestamps and DeviceOrTemplateId stay 0, and
        // DeviceOrTemplateName and LastUsedDataHistory stay null. The row constructor turns
        // missing strings into empty strings, but this one does not.
        public AutomaticExecutedJobs()
        {
            RepeatCount = 0;
            InfoKey = 0;
            HasSucceeded = true;
            IsRunning = false;
            IsActiv = true;
            IsDirty = true;
            // The host name starts empty, not null. Oracle treats an empty string as NULL, so a
            // row written there with this value unchanged would match SelectByHostNameIsNull
            // rather than SelectByHostName.
            HostName = string.Empty;
        }

        // Used only by Clone. It copies each property one at a time, so any new property must also
        // be added here or clones will silently lose it. Strings share their references, which is
        // harmless because they are immutable.
        private AutomaticExecutedJobs(AutomaticExecutedJobs orig)
        {
            Id = orig.Id;
            JobId = orig.JobId;
            JobType = orig.JobType;
            First = orig.First;
            Next = orig.Next;
            Last = orig.Last;
            IsFindLastMissedActiv = orig.IsFindLastMissedActiv;
            DeviceOrTemplateName = orig.DeviceOrTemplateName;
            LastUsedDataHistory = orig.LastUsedDataHistory;
            RepeatCount = orig.RepeatCount;
            IsDirty = orig.IsDirty;
            IsRunning = orig.IsRunning;
            IsActiv = orig.IsActiv;
            DeviceOrTemplateId = orig.DeviceOrTemplateId;
            HasSucceeded = orig.HasSucceeded;
            InfoKey = orig.InfoKey;
            HostName = orig.HostName;
        }

        // objs[0] must be a string[] of column names and objs[1] an object[] of values at the same
        // indexes. Names are lower-cased before matching, so upper-case names such as Oracle
        // returns for unquoted columns still match, and unknown columns are ignored. The defaults
        // of the parameterless constructor are not applied. A column missing from the row
        // therefore leaves its property at 0, false or null, so HasSucceeded and IsActiv read
        // false and HostName reads null.
        public AutomaticExecutedJobs(params object[] objs)
        {
            try
            {
                // The loop runs over the names array. If the values array is shorter, the index
                // throws, and the catch below ends the fill part-way.
                for (int i = 0; i < ((string[])objs[0]).Length; i++)
                {
                    switch (((string[])objs[0])[i].ToLower())
                    {
                        case "first":
                            // Numeric columns may arrive boxed as decimal, as Oracle NUMBER values
                            // do. Convert.ToInt64 rounds half to even, so 12.0m gives 12 and 2.5m
                            // gives 2. Any other value must be a boxed long exactly: unboxing a
                            // boxed int or a DBNull throws InvalidCastException, which the catch
                            // logs.
                            if (((object[])objs[1])[i] is decimal)
                            {
                                First = Convert.ToInt64((decimal)((object[])objs[1])[i]);
                            }
                            else
                            {
                                First = (long)((object[])objs[1])[i];
                            }
                            break;
                        case "last":
                            if (((object[])objs[1])[i] is decimal)
                            {
                                Last = Convert.ToInt64((decimal)((object[])objs[1])[i]);
                            }
                            else
                            {
                                Last = (long)((object[])objs[1])[i];
                            }
                            break;
                        case "next":
                            if (((object[])objs[1])[i] is decimal)
                            {
                                Next = Convert.ToInt64((decimal)((object[])objs[1])[i]);
                            }
                            else
                            {
                                Next = (long)((object[])objs[1])[i];
                            }
                            break;
                        // The key is read from the "exeid" alias, never from a column named "id".
                        case "exeid":
                            if (((object[])objs[1])[i] is decimal)
                            {
                                Id = Convert.ToInt64((decimal)((object[])objs[1])[i]);
                            }
                            else
                            {
                                Id = (long)((object[])objs[1])[i];
                            }
                            break;
                        case "jobid":
                            if (((object[])objs[1])[i] is decimal)
                            {
                                JobId = Convert.ToInt64((decimal)((object[])objs[1])[i]);
                            }
                            else
                            {
                                JobId = (long)((object[])objs[1])[i];
                            }
                            break;
                        case "jobtype":
                            if (((object[])objs[1])[i] is decimal)
                            {
                                // The number is cast straight to the enum, so a stored value that
                                // is not a defined ExecutedJobTypes member is kept as-is without
                                // error.
                                JobType = (ExecutedJobTypes)Convert.ToInt64((decimal)((object[])objs[1])[i]);
                            }
                            else
                            {
                                JobType = (ExecutedJobTypes)(long)((object[])objs[1])[i];
                            }
                            break;
                        case "deviceortemplate":
                            // The 'as' cast yields null for DBNull or a non-string value, and the
                            // next line then turns null into an empty string. The result is that
                            // this property is never null once its column is present.
                            DeviceOrTemplateName = ((object[])objs[1])[i] as string;
                            DeviceOrTemplateName = DeviceOrTemplateName ?? string.Empty;
                            break;
                        case "datahistory":
                            LastUsedDataHistory = ((object[])objs[1])[i] as string;
                            LastUsedDataHistory = LastUsedDataHistory ?? string.Empty;
                            break;
                        case "isfindlastmissedactiv":
                            // Drivers with a native boolean give bool. Anything else must be a
                            // boxed short, or the unboxing throws. Any positive number counts as
                            // true, and 0 or a negative number as false: 1 gives true, 0 and -1
                            // give false.
                            if (((object[])objs[1])[i] is bool)
                            {
                                IsFindLastMissedActiv = (bool)((object[])objs[1])[i];
                            }
                            else
                            {
                                // The ternary with == 1 gives the same result as a plain "> 0"
                                // test.
                                IsFindLastMissedActiv = ((short)((object[])objs[1])[i] > 0 ? 1 : 0) == 1;
                            }
                            break;
                        case "repeatcount":
                            // Accepts a boxed int or a boxed short, and a short is widened. A
                            // long, a decimal or a DBNull here throws and ends the fill.
                            if (((object[])objs[1])[i] is int)
                            {
                                RepeatCount = (int)((object[])objs[1])[i];
                            }
                            else
                            {
                                RepeatCount = (short)((object[])objs[1])[i];
                            }
                            break;
                        case "isactiv":
                            if (((object[])objs[1])[i] is bool)
                            {
                                IsActiv = (bool)((object[])objs[1])[i];
                            }
                            else
                            {
                                IsActiv = ((short)((object[])objs[1])[i] > 0 ? 1 : 0) == 1;
                            }
                            break;
                        // Same bool-or-short conversion as the other flag columns. A positive
                        // short means the job is marked as running.
                        case "isrunning":
                            if (((object[])objs[1])[i] is bool)
                            {
                                IsRunning = (bool)((object[])objs[1])[i];
                            }
                            else
                            {
                                IsRunning = ((short)((object[])objs[1])[i] > 0 ? 1 : 0) == 1;
                            }
                            break;
                        // Same bool-or-short rule, applied to the dirty flag. A positive short
                        // marks the record as dirty.
                        case "isdirty":
                            if (((object[])objs[1])[i] is bool)
                            {
                                IsDirty = (bool)((object[])objs[1])[i];
                            }
                            else
                            {
                                IsDirty = ((short)((object[])objs[1])[i] > 0 ? 1 : 0) == 1;
                            }
                            break;
                        case "deviceortemplateid":
                            // Same decimal-or-long conversion as the other Int64 columns.
                            if (((object[])objs[1])[i] is decimal)
                            {
                                DeviceOrTemplateId = Convert.ToInt64((decimal)((object[])objs[1])[i]);
                            }
                            else
                            {
                                DeviceOrTemplateId = (long)((object[])objs[1])[i];
                            }
                            break;
                        // Same bool-or-short rule. Note that a missing column leaves this false,
                        // not the true that the parameterless constructor sets.
                        case "hassucceeded":
                            if (((object[])objs[1])[i] is bool)
                            {
                                HasSucceeded = (bool)((object[])objs[1])[i];
                            }
                            else
                            {
                                HasSucceeded = ((short)((object[])objs[1])[i] > 0 ? 1 : 0) == 1;
                            }
                            break;
                        case "infokey":
                            // Unlike the other columns, an unexpected type here does not throw. A
                            // decimal, int or short is converted, and any other value, such as a
                            // long or a DBNull, leaves InfoKey at 0. A decimal outside the int
                            // range makes Convert.ToInt32 throw OverflowException, which the catch
                            // logs.
                            if (((object[])objs[1])[i] is decimal)
                            {
                                InfoKey = Convert.ToInt32((decimal)((object[])objs[1])[i]);
                            }
                            else if (((object[])objs[1])[i] is int)
                            {
                                InfoKey = (int)((object[])objs[1])[i];
                            }
                            else if (((object[])objs[1])[i] is short)
                            {
                                InfoKey = (short)((object[])objs[1])[i];
                            }
                            break;
                        case "hostname":
                            // Same null-to-empty rule as the other string columns, so a NULL host
                            // name in the database reads back as an empty string.
                            HostName = ((object[])objs[1])[i] as string;
                            HostName = HostName ?? string.Empty;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown. The caller still gets an object
                // holding whatever properties were set before the failing column.
                logger.Fatal(ex, "AutomaticExecutedJobs Error while initialization!");
            }
        }

        // Generated by the database on insert, not set by the caller, and the key used by the
        // Delete queries. It is read back through the "exeid" alias that every select query
        // provides.
        [AutomaticField(Name = "id", IsAuto = true, Alias = "exeid", DbType = DbType.Int64, IsKey = true)]
        public long Id { get; set; }

        // Stored as a 64-bit number. The row constructor fills it from a decimal or a long, just
        // like Last and Next.
        [AutomaticField(Name = "first", DbType = DbType.Int64)]
        public long First { get; set; }

        [AutomaticField(Name = "last", DbType = DbType.Int64)]
        public long Last { get; set; }

        [AutomaticField(Name = "next", DbType = DbType.Int64)]
        public long Next { get; set; }

        [AutomaticField(Name = "jobid", DbType = DbType.Int64)]
        public long JobId { get; set; }

        // Written as an Int64 column and read back with a direct cast to the enum, so its numeric
        // values must stay stable.
        [AutomaticField(Name = "jobtype", DbType = DbType.Int64)]
        public ExecutedJobTypes JobType { get; set; }

        [AutomaticField(Name = "deviceortemplate", DbType = DbType.String)]
        public string DeviceOrTemplateName { get; set; }

        [AutomaticField(Name = "datahistory", DbType = DbType.String)]
        public string LastUsedDataHistory { get; set; }

        // Written as a boolean, but it may be read back from a short column, where any positive
        // value means true.
        [AutomaticField(Name = "isfindlastmissedactiv", DbType = DbType.Boolean)]
        public bool IsFindLastMissedActiv { get; set; }

        // Declared Int32 for writing, though the row constructor also accepts a short from the
        // database.
        [AutomaticField(Name = "repeatcount", DbType = DbType.Int32)]
        public int RepeatCount { get; set; }

        [AutomaticField(Name = "isactiv", DbType = DbType.Boolean)]
        public bool IsActiv { get; set; }

        // Set to true by the parameterless constructor. When read back, it is taken from the
        // column like the other flags.
        [AutomaticField(Name = "isdirty", DbType = DbType.Boolean)]
        public bool IsDirty { get; set; }

        [AutomaticField(Name = "isrunning", DbType = DbType.Boolean)]
        public bool IsRunning { get; set; }

        // Declared Int64 and read with the same decimal-or-long rule as JobId.
        [AutomaticField(Name = "deviceortemplateid", DbType = DbType.Int64)]
        public long DeviceOrTemplateId { get; set; }

        [AutomaticField(Name = "hassucceeded", DbType = DbType.Boolean)]
        public bool HasSucceeded { get; set; }

        // Declared Int32. It stays 0 when the stored value has a type the row constructor does not
        // handle.
        [AutomaticField(Name = "infokey", DbType = DbType.Int32)]
        public int InfoKey { get; set; }

        // This is the value the SelectByHostName queries filter on. After a read it is never null,
        // only possibly empty.
        [AutomaticField(Name = "hostname", DbType = DbType.String)]
        public string HostName { get; set; }

        // Compares only Id, First, Next, Last, JobId, JobType and the two name strings. Two
        // records that differ only in flags, RepeatCount, DeviceOrTemplateId, InfoKey or HostName
        // count as equal. The string == test is ordinal, so null and an empty string are not
        // equal.
        public bool Equals(IAutomaticExecutedJobs other)
        {
            if (other == null)
            {
                return false;
            }
            return Id == other.Id && First == other.First && Next == other.Next && Last == other.Last &&
                   DeviceOrTemplateName == other.DeviceOrTemplateName && JobId == other.JobId &&
                   JobType == other.JobType && LastUsedDataHistory == other.LastUsedDataHistory;
        }

        // Returns a new instance built by the copy constructor, typed as object, so callers must
        // cast it back.
        public object Clone()
        {
            return new AutomaticExecutedJobs(this);
        }
    }
}
