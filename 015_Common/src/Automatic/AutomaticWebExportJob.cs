/*
 * Holds the settings of a job whose JobType is WebExport: a URL, a certificate path, user name,
 * password, a timeout and a reference to a visualization template. The class attributes supply the
 * SQL that reads and writes these jobs in Oracle, PostgreSQL and SqlServer, and the AutomaticField
 * attributes map each property to a column. Rows read from the database come into the params
 * constructor as parallel arrays of column names and values. The job is also serialized field by
 * field through GetObjectData and the matching SerializationInfo constructor, and it is copied
 * through the copy constructor that Clone calls.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    // Each query attribute is looked up by Name and DatabaseKey; Params lists, separated by
    // semicolons, the placeholders the Query uses, written with a colon prefix for Oracle and an
    // at sign for PostgreSQL and SqlServer. The select queries join the job to its trigger and its
    // template and alias the ids and names as jobid, jobname, triggerid, templatename and
    // templateid, because the joined tables share column names such as id and name. Inserts hand
    // back the new id: PostgreSQL with RETURNING, SqlServer with SCOPE_IDENTITY, and Oracle by
    // taking the sequence CURRVAL into :1. The updates change no trigger column.
    [Serializable]
    [AutomaticQuery(Name = "SelectByHostAndTemplate", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT j.name, j.host, j.activ, j.url, j.certpath, j.password, j.userName, j.timeout, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticWebExportJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d " +
        "WHERE (j.host=:host AND d.id=:templateId AND j.template=:templateId AND j.trigxer=t.id)", Params = "host;templateId")]
    [AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT j.name, j.host, j.activ, j.url, j.certpath, j.password, j.userName, j.timeout, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticWebExportJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d " +
        "WHERE (j.host=:host AND t.id=j.trigxer AND d.id=j.template)", Params = "host")]
    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT j.name, j.host, j.activ, j.url, j.certpath, j.password, j.userName, j.timeout, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticWebExportJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d " +
        "WHERE (j.id=:id AND t.id=j.trigxer AND d.id=j.template)", Params = "id")]
    [AutomaticQuery(Name = "SelectByTemplate", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT j.name, j.host, j.activ, j.url, j.certpath, j.password, j.userName, j.timeout, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticWebExportJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d " +
        "WHERE (t.id=j.trigxer AND d.id=:templateId AND j.template=:templateId)", Params = "templateId")]
    [AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, Query = "SELECT j.name, j.host, j.activ, j.url, j.certpath, j.password, j.userName, j.timeout, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticWebExportJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d " +
        "WHERE (t.id=j.trigxer AND d.id=j.template)")]
	#region SQL queries
	[AutomaticQuery(Name = "SelectByHostAndTemplate", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
				"FROM \"AutomaticWebExportJob\" j " +
				"INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger " +
				"INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template " +
				"WHERE j.\"host\" = @host AND v.\"id\"=@templateId;", Params = "host;templateId")]
	[AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
				"FROM \"AutomaticWebExportJob\" j " +
				"INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger " +
				"INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template " +
				"WHERE j.\"host\" = @host;", Params = "host")]
	[AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
				"FROM \"AutomaticWebExportJob\" j " +
				"INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger " +
				"INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template " +
				"WHERE j.\"id\" = @id;", Params = "id")]
	[AutomaticQuery(Name = "SelectByTemplate", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
				"FROM \"AutomaticWebExportJob\" j " +
				"INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger " +
				"INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template " +
				"WHERE j.\"template\" = @templateId;", Params = "templateId")]
	[AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
		Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
				"FROM \"AutomaticWebExportJob\" j " +
				"INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger " +
				"INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template;")]
	[AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
		Query = "INSERT INTO \"AutomaticWebExportJob\" (\"name\", \"host\", \"activ\", \"trigger\", \"url\", \"certpath\", \"password\",\"userName\", \"timeout\", \"template\") " +
				"VALUES (@name, @host, @activ, @trigger, @url, @certpath, @password, @userName, @timeout, @template)  RETURNING \"id\";", Params = "name;host;activ;trigger;url;certpath;password;userName;timeout;template")]
	[AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Delete, Query = "DELETE FROM \"AutomaticWebExportJob\" WHERE \"id\"=@id;", Params = "id")]
	[AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
		QueryKey = AutomaticQueryAttribute.QueryKeys.Update, Query = "UPDATE \"AutomaticWebExportJob\" SET \"name\"= @name, \"host\"=@host, \"activ\"=@activ, \"url\"= @url, \"certpath\"= @certpath,\"password\"= @password,\"userName\"= @userName, \"timeout\"= @timeout, \"template\"=@template WHERE \"id\"=@id;", Params = "name;host;activ;url;certpath;password;userName;timeout;template;id")]
    
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update, Query = "UPDATE \"AutomaticWebExportJob\" SET name=:name, host=:host, activ=:activ, url=:url, certpath=:certpath, password=:password,userName=:userName, timeout=:timeout, template=:template WHERE \"AutomaticWebExportJob\".id=:id", Params = "name;host;activ;url;certpath;password;userName;timeout;template;id")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete, Query = "DELETE FROM \"AutomaticWebExportJob\" WHERE \"id\"=@id;", Params = "id")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete, Query = "DELETE FROM \"AutomaticWebExportJob\" WHERE \"AutomaticWebExportJob\".id=:id", Params = "id")]
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update, Query = "UPDATE \"AutomaticWebExportJob\" SET \"name\"= @name, \"host\"=@host, \"activ\"=@activ, \"url\"= @url, \"certpath\"= @certpath, \"password\"= @password, \"userName\"= @userName, \"timeout\"= @timeout, \"template\"= @template WHERE \"id\"=@id;", Params = "name;host;activ;url;certpath;password;userName;timeout;template;id")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert, Query = "BEGIN INSERT INTO \"AutomaticWebExportJob\" (id, name, host, activ, url, certpath, password, userName, timeout, trigxer, template) VALUES (automaticwebexportjob_seq.NEXTVAL, :name, :host, :activ, :url, :certpath, :password, :userName, :timeout, :trigger, :template); SELECT automaticwebexportjob_seq.CURRVAL INTO :1 FROM DUAL; END;", Params = "name;host;activ;url;certpath;password;userName;timeout;trigger;template;id")]
    [AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
                "FROM \"AutomaticWebExportJob\" j " +
                "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer " +
                "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template " +
                "WHERE j.\"host\" = @host;", Params = "host")]
    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
                "FROM \"AutomaticWebExportJob\" j " +
                "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer " +
                "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template " +
                "WHERE j.\"id\" = @id;", Params = "id")]
    [AutomaticQuery(Name = "SelectByTemplate", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
                "FROM \"AutomaticWebExportJob\" j " +
                "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer " +
                "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template " +
                "WHERE j.\"template\" = @templateId;", Params = "templateId")]
    [AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
                "FROM \"AutomaticWebExportJob\" j " +
                "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer " +
                "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template;")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = "INSERT INTO \"AutomaticWebExportJob\" (\"name\", \"host\", \"activ\", \"trigxer\", \"url\", \"certpath\", \"password\",\"userName\", \"timeout\", \"template\") " +
                "VALUES (@name, @host, @activ, @trigger, @url, @certpath, @password, @userName, @timeout, @template)  ; SELECT SCOPE_IDENTITY();", Params = "name;host;activ;trigger;url;certpath;password;userName;timeout;template")]
    [AutomaticQuery(Name = "SelectByHostAndTemplate", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" " +
                "FROM \"AutomaticWebExportJob\" j " +
                "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer " +
                "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template " +
                "WHERE j.\"host\" = @host AND v.\"id\"=@templateId;", Params = "host;templateId")]
    #endregion
    public sealed class AutomaticWebExportJob : AutomaticJobBase
    {
        // Written under the key FdmVersionNumber by GetObjectData; the deserializing constructor
        // does not read it.
        private const byte FDM_VERSION_NUMBER = 0;
        public const int MaxTimeout = 3600;
        // Used by the template constructor as the starting Timeout of a new job.
        public const int MinTimeout = 10;
        // Starting Url of a new job, before the user supplies a host.
        public const string DefaultUrl = "http://";

        // Builds a job around a new, empty VisualizationTemplate and then applies the same
        // defaults as the template constructor.
        public AutomaticWebExportJob()
            : this(new VisualizationTemplate())
        {
        }

        // Gives every string setting a non-null start value, so the null-safe comparisons in
        // Equals and the string reads in the serializer see empty strings rather than nulls for a
        // fresh job.
        public AutomaticWebExportJob(IVisualizationTemplate template)
        {
            Template = template;
            Url = DefaultUrl;
            CertPath = string.Empty;
            Password = string.Empty;
            UserName = string.Empty;
            Timeout = MinTimeout;
        }

        // The base part is copied first; Template is assigned by reference, so the copy and the
        // original share the same template object.
        public AutomaticWebExportJob(AutomaticWebExportJob orig)
            : base(orig)
        {
            Template = orig.Template;
            Url = orig.Url;
            CertPath = orig.CertPath;
            UserName = orig.UserName;
            Password = orig.Password;
            Timeout = orig.Timeout;
        }

        // objs[0] must be a string array of column names and objs[1] an object array of values at
        // the same indexes, as passed to the base constructor, which runs first. The string
        // properties are not given defaults here, so a column missing from the row leaves its
        // property null and Timeout at 0.
        public AutomaticWebExportJob(params object[] objs)
            : base(objs)
        {
            // Any exception, such as a bad cast of objs or a value of an unexpected type, is only
            // logged; the job is then left with whatever properties were set before the failure,
            // and Template may stay null.
            try
            {
                for (int i = 0; i < ((string[])objs[0]).Length; i++)
                {
                    // Names are lowered before matching, so a column returned as userName or URL
                    // still matches the lower-case cases.
                    switch (((string[])objs[0])[i].ToLower())
                    {
                        case "url":
                            Url = ((object[])objs[1])[i] as string;
                            // A null or non-string value, such as a database null, becomes an
                            // empty string.
                            Url = Url ?? string.Empty;
                            break;
                        case "password":
                            Password = ((object[])objs[1])[i] as string;
                            Password = Password ?? string.Empty;
                            break;
                        case "username":
                            UserName = ((object[])objs[1])[i] as string;
                            UserName = UserName ?? string.Empty;
                            break;
                        case "timeout":
                            // The provider decides the boxed type of the timeout column, so int,
                            // decimal and short are each unboxed on their own path.
                            if (((object[])objs[1])[i] is int)
                            {
                                Timeout = (int) ((object[]) objs[1])[i];
                            }
                            else if (((object[]) objs[1])[i] is decimal)
                            {
                                // Convert.ToInt32 on a decimal rounds to the nearest whole number,
                                // with ties going to the even one: 30.0 gives 30 and 30.5 also
                                // gives 30.
                                Timeout = Convert.ToInt32(((decimal) ((object[])objs[1])[i]));
                            }
                            else
                            {
                                // Any other boxed type, a database null among them, makes this
                                // unboxing throw InvalidCastException, which the catch below logs.
                                Timeout = (short) ((object[]) objs[1])[i];
                            }
                            break;
                        case "certpath":
                            CertPath = ((object[])objs[1])[i] as string;
                            CertPath = CertPath ?? string.Empty;
                            break;
                    }
                }
                // The template is rebuilt from the same name and value arrays only after the loop,
                // so a failure in the loop skips it.
                Template = new VisualizationTemplate(objs);
            }
            catch (Exception ex)
            {
                logger.Fatal(ex, "AutomaticWebExportJob Error while initialization!");
            }
        }

        #region Serialization
        // Reads back the keys written by GetObjectData, after the base part; a key missing from
        // the stream makes the SerializationInfo getter throw.
        public AutomaticWebExportJob(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Url = info.GetString("Url");
            Timeout = info.GetInt32("Timeout");
            UserName = info.GetString("UserName");
            Password = info.GetString("Password");
            Template = (IVisualizationTemplate)info.GetValue("Template",
                                                              typeof(IVisualizationTemplate));
            CertPath = info.GetString("CertPath");
        }

        #endregion //Serialization

        #region Properties

        // The Name of each AutomaticField is the column and placeholder name used in the query
        // attributes, for example userName for @userName and :userName.
        [AutomaticField(Name = "url", DbType = DbType.String)]
        public string Url { get; set; }
        [AutomaticField(Name = "timeout", DbType = DbType.Int32)]
        public int Timeout { get; set; }
        [AutomaticField(Name = "userName", DbType = DbType.String)]
        public string UserName { get; set; }
        [AutomaticField(Name = "password", DbType = DbType.String)]
        public string Password { get; set; }
        // Stored in the template column as a reference to the template row; the selects bring the
        // template back through the joined templateid and templatename columns.
        [AutomaticField(Name = "template", IsRef = true, SaveRef = false, DbType = DbType.Object)]
        public IVisualizationTemplate Template { get; set; }
        [AutomaticField(Name = "certpath", DbType = DbType.String)]
        public string CertPath { get; set; }
        // Fixed for this class, so every instance reports WebExport whatever its settings.
        public override ExecutedJobTypes JobType { get { return ExecutedJobTypes.WebExport; } }
        #endregion //Properties

        #region Public methods

        // Two jobs are equal when the base fields match and Url, CertPath, Password, UserName and
        // Timeout all match; Template is not compared.
        public override bool Equals(IAutomaticJob other)
        {
            // An exact type test, so any other job type, even with equal base fields, is never
            // equal to this one.
            if (other == null || other.GetType() != typeof(AutomaticWebExportJob))
            {
                return false;
            }
            AutomaticWebExportJob Tmp = ((AutomaticWebExportJob)other);
            // The base comparison runs first, so the field checks below only run once the shared
            // job data agrees.
            if (base.Equals(other))
            {
                // Each string test treats two nulls as equal and a null against any string as
                // different, so null and an empty string do not match; string Equals here compares
                // characters exactly, with case.
                if (Url != null ? Url.Equals(Tmp.Url) : Tmp.Url == null)
                {
                    if (CertPath != null ? CertPath.Equals(Tmp.CertPath) : Tmp.CertPath == null)
                    {
                        if (Password != null ? Password.Equals(Tmp.Password) : Tmp.Password == null)
                        {
                            if (UserName != null ? UserName.Equals(Tmp.UserName) : Tmp.UserName == null)
                                return Timeout == Tmp.Timeout;
                        }
                    }
                }
            }

            // Every failed check above falls through to here.
            return false;
        }

        // Relies on the copy constructor, so the clone shares the same Template object with this
        // job.
        public override object Clone()
        {
            return new AutomaticWebExportJob(this);
        }

        #endregion //Public methods

        #region ISerializable members
        // The demand requires callers of this method to hold the serialization formatter
        // permission under code access security.
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base writes its own values first; the keys added below must match those read by
            // the SerializationInfo constructor, or deserializing fails.
            base.GetObjectData(info, context);
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);

            info.AddValue("Url", Url);
            info.AddValue("Timeout", Timeout);
            info.AddValue("UserName", UserName);
            info.AddValue("Password", Password);
            // The template is stored as an object graph under its runtime type, so that type must
            // itself be serializable for the whole job to serialize.
            info.AddValue("Template", Template);
            info.AddValue("CertPath", CertPath);
        }

        #endregion //ISerializable members
    }
}
