/*
 * Holds one job that prints a visualization template, along with the SQL text for Oracle, SQL
 * Server and PostgreSQL that selects, inserts, updates and deletes such jobs. Each query attribute
 * pairs a query name and a database key with SQL and an ordered list of parameters, and the
 * AutomaticField properties carry the column names those parameters match. A job read from a
 * result row is rebuilt by the params constructor from parallel arrays of column names and values.
 * The same state also passes through ISerializable: GetObjectData writes it and the serialization
 * constructor reads it back under a version byte. The copy constructor backs Clone.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    // Oracle statements bind with ":name" and the others with "@name". The new id comes back
    // through the sequence's CURRVAL on Oracle, RETURNING "id" on PostgreSQL and SCOPE_IDENTITY()
    // on SQL Server. Select queries alias job, trigger and template ids and names (jobid, jobname,
    // triggerid, templateid, templatename) so one flat row carries all three. The trigger join
    // column is trigxer on Oracle and SQL Server and trigger on PostgreSQL. Only the Oracle Update
    // also writes template. The SQL Server SelectWhereLayoutSettingsNull matches empty strings as
    // well as NULL; the other two test IS NULL only.
    [Serializable]
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectByHost,
        Query =
            "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.printerName, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticPrintJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (j.host=:host AND t.id=j.trigxer AND d.id=j.template)",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Params = "host")]
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectByTemplate,
        Query =
            "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.printerName, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticPrintJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (t.id=j.trigxer AND d.id=:templateId AND j.template=:templateId)",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Params = "templateId")]
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.Update,
        Query =
            "UPDATE \"AutomaticPrintJob\" SET name=:name, host=:host, activ=:activ, layoutSettings=:layoutSettings, timeSpan=:timeSpan, timeSpanType=:timeSpanType, fileName=:fileName, filePath=:filePath, printerName=:printerName, template=:template WHERE \"AutomaticPrintJob\".id=:id",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;printerName;template;id")]
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectWhereLayoutSettingsNull,
        Query =
            "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.printerName, j.id AS \"jobid\", j.name AS \"jobname\" FROM \"AutomaticPrintJob\" j WHERE (j.layoutSettings IS NULL)",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select)]
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.Insert,
        Query =
            "BEGIN INSERT INTO \"AutomaticPrintJob\" (id, name, host, activ, layoutSettings, timeSpan, timeSpanType, fileName, filePath, printerName, trigxer, template) VALUES (automaticprintjob_seq.NEXTVAL, :name, :host, :activ, :layoutSettings, :timeSpan, :timeSpanType, :fileName, :filePath, :printerName, :trigger, :template); SELECT AutomaticPrintJob_seq.CURRVAL INTO :1 FROM DUAL; END;",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;printerName;trigger;template;id")]
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectById,
        Query =
            "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.printerName, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticPrintJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (j.id=:id AND t.id=j.trigxer AND d.id=j.template)",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Params = "id")]
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectAll,
        Query =
            "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.printerName, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticPrintJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (t.id=j.trigxer AND d.id=j.template)",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select)]


    /// <summary>
    /// This entity for oracle
    /// </summary>
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectByHostAndTemplate,
    Query =
    "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.printerName, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticPrintJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (j.host=:host AND d.id=:templateId AND j.template=:templateId AND j.trigxer=t.id)",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Params = "host;templateId")]
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.Delete,
        Query =
            "DELETE FROM \"AutomaticPrintJob\" WHERE \"AutomaticPrintJob\".id=:id",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Params = "id")]



    /// <summary>
    /// This entity for Sql server
    /// </summary>
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectByHostAndTemplate,
  Query =
      "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPrintJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"host\" = @host AND v.\"id\"=@templateId;",
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Params = "host;templateId"
)]
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectByHost,
    Query =
        "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPrintJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"host\" = @host;",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Params = "host"
)]


    /// <summary>
    /// This entity for PostgreSql
    /// </summary>
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectByHost,
Query =
    "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPrintJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"host\" = @host;",
DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
Params = "host")]

    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectByHostAndTemplate,
    Query =
        "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPrintJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"host\" = @host AND v.\"id\"=@templateId;",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
    Params = "host;templateId"
)]

    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectById,
Query =
    "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPrintJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"id\" = @id;",
DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
Params = "id"
)]

    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectByTemplate,
Query =
    "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPrintJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"template\" = @templateId;",
DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
Params = "templateId"
)]

    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectAll,
Query =
    "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPrintJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template;",
DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
QueryKey = AutomaticQueryAttribute.QueryKeys.Select
)]

    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.Insert,
Query =
    "INSERT INTO \"AutomaticPrintJob\" (\"name\", \"host\", \"activ\",\"timeSpan\", \"timeSpanType\", \"fileName\",\"filePath\", \"printerName\", \"trigger\", \"layoutSettings\", \"template\") VALUES (@name, @host, @activ, @timeSpan, @timeSpanType, @fileName, @filePath, @printerName, @trigger, @layoutSettings, @template)  RETURNING \"id\";",
DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
Params = "name;host;activ;timeSpan;timeSpanType;fileName;filePath;printerName;trigger;layoutSettings;template"
)]

    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.Delete,
Query =
    "DELETE FROM \"AutomaticPrintJob\" WHERE \"id\"=@id;",
DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
Params = "id")]
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.Update,
    Query =
        "UPDATE \"AutomaticPrintJob\" SET \"name\"= @name, \"host\"=@host, \"activ\"=@activ, \"layoutSettings\"= @layoutSettings, \"timeSpan\"=@timeSpan, \"timeSpanType\"=@timeSpanType, \"fileName\"=@fileName, \"filePath\"=@filePath, \"printerName\"=@printerName WHERE \"id\"=@id;",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
    Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;printerName;id")]

    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectWhereLayoutSettingsNull,
Query =
            "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPrintJob\" j WHERE j.\"layoutSettings\" is NULL;",
DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
QueryKey = AutomaticQueryAttribute.QueryKeys.Select
    )]

    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.Delete,
Query =
"DELETE FROM \"AutomaticPrintJob\" WHERE \"id\"=@id;",
DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
Params = "id")]



    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.Insert,
Query =
    "INSERT INTO \"AutomaticPrintJob\" (\"name\", \"host\", \"activ\",\"timeSpan\", \"timeSpanType\", \"fileName\",\"filePath\", \"printerName\", \"trigxer\", \"layoutSettings\", \"template\") VALUES (@name, @host, @activ, @timeSpan, @timeSpanType, @fileName, @filePath, @printerName, @trigger, @layoutSettings, @template); SELECT SCOPE_IDENTITY();",
DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
Params = "name;host;activ;timeSpan;timeSpanType;fileName;filePath;printerName;trigger;layoutSettings;template"
)]
    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.Update,
    Query =
        "UPDATE \"AutomaticPrintJob\" SET \"name\"= @name, \"host\"=@host, \"activ\"=@activ, \"layoutSettings\"= @layoutSettings, \"timeSpan\"=@timeSpan, \"timeSpanType\"=@timeSpanType, \"fileName\"=@fileName, \"filePath\"=@filePath, \"printerName\"=@printerName WHERE \"id\"=@id;",
    DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
    QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
    Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;printerName;id")]

    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectWhereLayoutSettingsNull,
Query =
            "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPrintJob\" j WHERE isnull(j.\"layoutSettings\",'')='';",
DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
QueryKey = AutomaticQueryAttribute.QueryKeys.Select
    )]

    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectById,
Query =
    "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPrintJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"id\" = @id;",
DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
Params = "id"
)]

    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectByTemplate,
Query =
    "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPrintJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"template\" = @templateId;",
DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
Params = "templateId"
)]

    [AutomaticQuery(Name = AutomaticQueryAttribute.QueryNames.SelectAll,
Query =
    "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPrintJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template;",
DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
QueryKey = AutomaticQueryAttribute.QueryKeys.Select
)]
    public sealed class AutomaticPrintJob : AutomaticJobBase
    {
        #region Const & fields

        /// <summary>Версия формата сериализации</summary>
        private const byte FDM_VERSION_NUMBER = 1;

        #endregion

        // Chains to the template constructor with a fresh VisualizationTemplate, so a new job
        // always has a non-null Template and the same defaults as below.
        public AutomaticPrintJob()
            : this(new VisualizationTemplate())
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="orig"></param>
        public AutomaticPrintJob(AutomaticPrintJob orig)
            : base(orig)
        {
            // The base constructor copies the shared job state, and these assignments copy only
            // this class's properties. Template is assigned by reference, so the copy and the
            // original share one template object.
            LayoutSettings = orig.LayoutSettings;
            Template = orig.Template;
            FileName = orig.FileName;
            FilePath = orig.FilePath;
            TimeSpan = orig.TimeSpan;
            TimeSpanType = orig.TimeSpanType;
            PrinterName = orig.PrinterName;
        }

        // Does not chain to a base constructor explicitly, so the base parameterless constructor
        // runs first and base-level fields keep whatever defaults it sets.
        public AutomaticPrintJob(IVisualizationTemplate template)
        {
            // LayoutSettings starts as an empty string rather than null. On SQL Server the
            // isnull(...,'')='' query still finds such a job, but the IS NULL queries on
            // PostgreSQL do not.
            LayoutSettings = string.Empty;
            Template = template;
            // The path, file name and printer name get the same fixed non-empty text, so a job
            // built this way never carries null or empty strings in these properties.
            FilePath = "Not empty";
            FileName = "Not empty";
            // TimeSpan is kept as a string and is not parsed anywhere in this class. It goes to
            // and from the database and the serialization stream as text.
            TimeSpan = "00.00:10:00";
            // A new job starts with the Custom span type. Because GetObjectData writes it as
            // Int16, this choice survives serialization.
            TimeSpanType = TimeSpanType.Custom;
            PrinterName = "Not empty";
        }

        /// <summary>
        /// Constructor for reading from DataBase
        /// </summary>
        /// <param name="objs"></param>
        public AutomaticPrintJob(params object[] objs)
            : base(objs)
        {
            // objs follows the row layout from the data layer: objs[0] is a string[] of column
            // names and objs[1] an object[] of values at the same indices. Any exception inside
            // the block is logged and swallowed, so the object can be left with only the
            // properties read before the failure, and with Template unset.
            try
            {
                // The loop walks the column names rather than the values. A value array shorter
                // than the name array throws IndexOutOfRangeException, which the catch below then
                // absorbs.
                for (int index = 0; index < ((string[])objs[0]).Length; index++)
                {
                    // Column names are lowercased before matching, so "layoutSettings",
                    // "LAYOUTSETTINGS" and "layoutsettings" all land on the same case. Columns
                    // with no case here, such as jobid, triggerid or templatename, are skipped by
                    // this switch.
                    switch (((string[])objs[0])[index].ToLower())
                    {
                        // The string cases use "as string", so a DBNull or any non-string value
                        // yields null instead of throwing. A NULL layoutSettings column therefore
                        // gives LayoutSettings == null, unlike the string.Empty default of the
                        // other constructors.
                        case "layoutsettings":
                            LayoutSettings = ((object[])objs[1])[index] as string; break;
                        case "printername":
                            PrinterName = ((object[])objs[1])[index] as string; break;
                        case "timespan":
                            TimeSpan = ((object[])objs[1])[index] as string; break;
                        case "timespantype":
                            // The stored value is turned into text and parsed as an enum.
                            // Enum.Parse accepts a numeric string, so a column value of 2 becomes
                            // "2" and then the member whose value is 2. A DBNull value turns into
                            // "" and makes Enum.Parse throw, and the catch then swallows it.
                            TimeSpanType = (TimeSpanType)Enum.Parse(typeof(TimeSpanType), ((object[])objs[1])[index].ToString()); break;
                        case "filename":
                            FileName = ((object[])objs[1])[index] as string; break;
                        case "filepath":
                            FilePath = ((object[])objs[1])[index] as string; break;
                    }
                }
                // The template is built from the same row arrays, which carry the templateid and
                // templatename aliases from the select queries. It runs after the loop, so an
                // exception in the loop leaves Template unassigned.
                Template = new VisualizationTemplate(objs);
            }
            catch (Exception E)
            {
                // The failure is logged as fatal but not rethrown, so the caller still receives a
                // constructed job and has no error to see.
                logger.Fatal(E, "AutomaticPrintJob Error while initialization!");
            }
        }

        // Reads the values GetObjectData wrote, by the same key names. A missing key makes
        // SerializationInfo throw, so the writer's keys and these keys must stay in step.
        public AutomaticPrintJob(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // This version byte gates any field added after the first format. The matching
            // constant below sets what the writer stamps into the stream.
            byte streamingVerNumber = info.GetByte("FdmVersionNumber");
            PrinterName = info.GetString("PrinterName");
            TimeSpan = info.GetString("TimeSpan");
            FileName = info.GetString("FileName");
            FilePath = info.GetString("FilePath");
            // The template is read as an object graph through GetValue, so its own type must be
            // serializable for the round trip to work.
            Template = (IVisualizationTemplate)info.GetValue("Template", typeof(IVisualizationTemplate));
            LayoutSettings = info.GetString("LayoutSettings");
            // A stream stamped with version 0 has no TimeSpanType entry. For such a stream the
            // property keeps the enum's default zero value. GetObjectData writes version 1, so
            // streams it produces always take this branch.
            if (streamingVerNumber > 0)
            {
                // The value was written as Int16 and is cast back straight to the enum. An
                // undefined number is kept as it is, because no range check is done here.
                TimeSpanType = (TimeSpanType)info.GetInt16("TimeSpanType");
            }
        }

        // Each AutomaticField Name matches a query parameter and a column name, for example
        // layoutSettings here and ":layoutSettings" or "@layoutSettings" in the SQL. Renaming one
        // side alone breaks binding.
        [AutomaticField(Name = "layoutSettings", DbType = DbType.String)]
        public string LayoutSettings { get; set; }

        [AutomaticField(Name = "printerName", DbType = DbType.String)]
        public string PrinterName { get; set; }

        [AutomaticField(Name = "timeSpan", DbType = DbType.String)]
        public string TimeSpan { get; set; }

        // Mapped as Int16, which matches the Int16 cast GetObjectData uses for the same value.
        [AutomaticField(Name = "timeSpanType", DbType = DbType.Int16)]
        public TimeSpanType TimeSpanType { get; set; }

        [AutomaticField(Name = "fileName", DbType = DbType.String)]
        public string FileName { get; set; }

        [AutomaticField(Name = "filePath", DbType = DbType.String)]
        public string FilePath { get; set; }

        // The template is flagged as a reference field, and the Insert statements bind it into the
        // template column next to the trigger.
        [AutomaticField(Name = "template", IsRef = true, SaveRef = false, DbType = DbType.Object)]
        public IVisualizationTemplate Template { get; set; }

        // A fixed job kind for every instance, so callers can tell print jobs apart from other job
        // types without a type check.
        public override Interfaces.BusinessEntities.Automatic.ExecutedJobTypes JobType
        {
            get { return Interfaces.BusinessEntities.Automatic.ExecutedJobTypes.PrintTemplate; }
        }

        // Two jobs are equal only when the base state matches and every print-specific string
        // matches with ordinal, case-sensitive comparison, with null matching only null. Template
        // is not part of the comparison.
        public override bool Equals(IAutomaticJob other)
        {
            // The exact-type check rejects any other IAutomaticJob implementation before the cast
            // below. Since the class is sealed, this works the same as an "is" test.
            if (other == null || other.GetType() != typeof(AutomaticPrintJob))
            {
                return false;
            }
            // The cast cannot fail here, because the type check above already returned for
            // anything else.
            AutomaticPrintJob _Job = (AutomaticPrintJob)other;
            // Each null check comes before the Equals call so that a null property on this side
            // does not throw. For example, TimeSpan null against "x" gives false, and null against
            // null gives true.
            return base.Equals(other) &&
                   (TimeSpan == null ? _Job.TimeSpan == null : TimeSpan.Equals(_Job.TimeSpan)) &&
                   (FileName == null ? _Job.FileName == null : FileName.Equals(_Job.FileName)) &&
                   (PrinterName == null ? _Job.PrinterName == null : PrinterName.Equals(_Job.PrinterName)) &&
                   (FilePath == null ? _Job.FilePath == null : FilePath.Equals(_Job.FilePath)) &&
                   (LayoutSettings == null ? _Job.LayoutSettings == null : LayoutSettings.Equals(_Job.LayoutSettings)) &&
                   TimeSpanType == _Job.TimeSpanType;
        }

        // Delegates to the copy constructor, so the clone has its own property values but shares
        // the same Template object as the original.
        public override object Clone()
        {
            return new AutomaticPrintJob(this);
        }

        #region Overrides of AutomaticJobBase

        // The permission demand requires callers to hold the serialization-formatter permission
        // before the object's state is handed out.
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base class writes its entries first, so the key names used here must not collide
            // with the keys the base already uses.
            base.GetObjectData(info, context);
            // Always stamps version 1, which tells the reader that a TimeSpanType entry follows. A
            // new field would need a higher number and a matching check in the serialization
            // constructor.
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
            info.AddValue("PrinterName", PrinterName);
            info.AddValue("TimeSpan", TimeSpan);
            info.AddValue("FileName", FileName);
            info.AddValue("FilePath", FilePath);
            info.AddValue("Template", Template);
            info.AddValue("LayoutSettings", LayoutSettings);
            // Written as Int16 because the reader calls GetInt16. Writing the enum itself would
            // store a different type under this key.
            info.AddValue("TimeSpanType", (Int16)TimeSpanType);
        }

        #endregion
    }
}
