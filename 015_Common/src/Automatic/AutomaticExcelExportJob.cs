/*
 * Holds the settings of one scheduled job that exports data for a visualization template to a
 * file: the file name and paths, the format, the size limit, the behaviour when the file already
 * exists, the time span and the layout settings. The job is stored in an "AutomaticExcelExportJob"
 * table through queries declared as attributes on the class. Each named query (select by layout
 * settings, host, host and template, template, id or all, plus insert, delete and update) is given
 * once each for SQL Server, PostgreSQL and Oracle. Most select variants join the job row to its
 * trigger and template rows and alias their ids and names as jobid, jobname, triggerid, templateid
 * and templatename. An instance is built in one of four ways: with defaults, as a copy, from
 * parallel name/value arrays of a result row, or from binary serialization data written by
 * GetObjectData. The insert variants hand back the new id through SCOPE_IDENTITY, RETURNING "id"
 * or the Oracle sequence's CURRVAL.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    using Jalvirio.Fdm.Common.BusinessEntities.Templates;
    using Jalvirio.Fdm.Common.Interfaces.ArchivService;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;
    using System;
    using System.Data;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    /// This class defines an automatic Excel export job.
    /// </summary>
    [Serializable, AutomaticQuery(
        Name = "SelectWhereLayoutSettingsNull",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticExcelExportJob\" j "
            + "WHERE isnull(j.\"layoutSettings\",'') = '';"),

    AutomaticQuery(
        Name = "SelectWhereLayoutSettingsNull",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticExcelExportJob\" j "
            + "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger "
            + "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template "
            + "WHERE j.\"layoutSettings\" is null or j.\"layoutSettings\" = '';"),

    AutomaticQuery(
        Name = "SelectWhereLayoutSettingsNull",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName,"
            + " j.filePath, j.uncFilePath, j.fileFormat, j.maxFileSize, j.exportTypes, j.fileHandling,"
            + " j.id AS \"jobid\", j.name AS \"jobname\" FROM \"AutomaticExcelExportJob\" j WHERE (j.layoutSettings IS NULL)"),

    AutomaticQuery(
        Name = "SelectByHost",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticExcelExportJob\" j "
            + "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer "
            + "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template "
            + "WHERE j.\"host\" = @host;",
        Params = "host"),

    AutomaticQuery(
        Name = "SelectByHost",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticExcelExportJob\" j "
            + "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger "
            + "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template "
            + "WHERE j.\"host\" = @host;",
        Params = "host"),

    AutomaticQuery(
        Name = "SelectByHost",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName,"
            + " j.filePath, j.uncFilePath, j.fileFormat, j.maxFileSize, j.exportTypes, j.fileHandling,"
            + " j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min,"
            + " t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticExcelExportJob\" j,"
            + " \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (j.host=:host AND t.id=j.trigxer AND d.id=j.template)",
        Params = "host"),

    AutomaticQuery(
        Name = "SelectByHostAndTemplate",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticExcelExportJob\" j "
            + "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer "
            + "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template "
            + "WHERE j.\"host\" = @host AND v.\"id\"=@templateId;",
        Params = "host;templateId"),

    AutomaticQuery(
        Name = "SelectByHostAndTemplate",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticExcelExportJob\" j "
            + "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger "
            + "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template "
            + "WHERE j.\"host\" = @host AND v.\"id\"=@templateId;",
        Params = "host;templateId"),

    AutomaticQuery(
        Name = "SelectByHostAndTemplate",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName,"
            + " j.filePath, j.uncFilePath, j.fileFormat, j.maxFileSize, j.exportTypes, j.fileHandling,"
            + " j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min,"
            + " t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticExcelExportJob\" j,"
            + " \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d"
            + " WHERE (j.host=:host AND d.id=:templateId AND j.template=:templateId AND j.trigxer=t.id)",
        Params = "host;templateId"),

    AutomaticQuery(
        Name = "SelectByTemplate",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticExcelExportJob\" j "
            + "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer "
            + "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template "
            + "WHERE j.\"template\" = @templateId;",
        Params = "templateId"),

    AutomaticQuery(
        Name = "SelectByTemplate",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticExcelExportJob\" j "
            + "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger "
            + "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template "
            + "WHERE j.\"template\" = @templateId;",
        Params = "templateId"),

    AutomaticQuery(
        Name = "SelectByTemplate",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName,"
            + " j.filePath, j.uncFilePath, j.fileFormat, j.maxFileSize, j.exportTypes, j.fileHandling,"
            + "j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min,"
            + " t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticExcelExportJob\" j,"
            + " \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (t.id=j.trigxer AND d.id=:templateId AND j.template=:templateId)",
        Params = "templateId"),

    AutomaticQuery(
        Name = "SelectById",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticExcelExportJob\" j "
            + "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer "
            + "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template "
            + "WHERE j.\"id\" = @id;",
        Params = "id"),

    AutomaticQuery(
        Name = "SelectById",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticExcelExportJob\" j "
            + "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger "
            + "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template "
            + "WHERE j.\"id\" = @id;",
        Params = "id"),

    AutomaticQuery(
        Name = "SelectById",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName,"
            + " j.filePath, j.uncFilePath, j.fileFormat, j.maxFileSize, j.exportTypes, j.fileHandling,"
            + " j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min,"
            + " t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticExcelExportJob\" j,"
            + " \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (j.id=:id AND t.id=j.trigxer AND d.id=j.template)",
        Params = "id"),

    AutomaticQuery(
        Name = "SelectAll",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticExcelExportJob\" j "
            + "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer "
            + "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template;"),

    AutomaticQuery(
        Name = "SelectAll",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticExcelExportJob\" j "
            + "INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger "
            + "INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template;"),

    AutomaticQuery(Name = "SelectAll",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName,"
            + " j.filePath, j.uncFilePath, j.fileFormat, j.maxFileSize, j.exportTypes, j.fileHandling,"
            + " j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min,"
            + " t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticExcelExportJob\" j,"
            + " \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (t.id=j.trigxer AND d.id=j.template)"),

    AutomaticQuery(
        Name = "Insert",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        Query = "INSERT INTO \"AutomaticExcelExportJob\" (\"name\", \"host\", \"activ\", \"trigxer\", \"layoutSettings\", \"timeSpan\", \"timeSpanType\", "
            + "\"fileName\", \"filePath\", \"uncFilePath\", \"fileFormat\", \"maxFileSize\", \"exportTypes\", \"fileHandling\", \"template\") "
            + "VALUES (@name, @host, @activ, @trigger, @layoutSettings, @timeSpan, @timeSpanType, @fileName, @filePath, @uncFilePath, "
            + "@fileFormat, @maxFileSize, @exportTypes, @fileHandling, @template)  ;"
            + " SELECT SCOPE_IDENTITY();",
        Params = "name;host;activ;trigger;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileFormat;maxFileSize;exportTypes;fileHandling;template"),

    AutomaticQuery(
        Name = "Insert",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        Query = "INSERT INTO \"AutomaticExcelExportJob\" (\"name\", \"host\", \"activ\", \"trigger\", \"layoutSettings\", \"timeSpan\", "
            + " \"timeSpanType\", \"fileName\", \"filePath\", \"uncFilePath\", \"fileFormat\", \"maxFileSize\", \"exportTypes\", \"fileHandling\", "
            + "\"template\") "
            + "VALUES (@name, @host, @activ, @trigger, @layoutSettings, @timeSpan, @timeSpanType, @fileName, @filePath, @uncFilePath,"
            + "@fileFormat, @maxFileSize, @exportTypes, @fileHandling, @template) "
            + " RETURNING \"id\";",
        Params = "name;host;activ;trigger;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileFormat;maxFileSize;exportTypes;fileHandling;template"),

    AutomaticQuery(
        Name = "Insert",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        Query = "BEGIN INSERT INTO \"AutomaticExcelExportJob\" (id, name, host, activ, layoutSettings, timeSpan, timeSpanType, fileName, filePath, uncFilePath, fileFormat, maxFileSize, exportTypes, fileHandling, trigxer, template) " +
              "VALUES (AutomaticExcelExportJob_seq.NEXTVAL, :name, :host, :activ, :layoutSettings, :timeSpan, :timeSpanType, :fileName, :filePath, :uncFilePath, :fileFormat," +
              " :maxFileSize, " +
              ":exportTypes, :fileHandling, :trigger, :template); SELECT automaticexcelexportjob_seq.CURRVAL INTO :1 FROM DUAL; END;",
        Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileFormat;maxFileSize;exportTypes;fileHandling;trigger;template;id"),

    AutomaticQuery(
        Name = "Delete",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        Query = "DELETE FROM \"AutomaticExcelExportJob\" WHERE \"id\"=@id;",
        Params = "id"),

    AutomaticQuery(
        Name = "Delete",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        Query = "DELETE FROM \"AutomaticExcelExportJob\" WHERE \"id\"=@id;",
        Params = "id"),

    AutomaticQuery(
        Name = "Delete",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        Query = "DELETE FROM \"AutomaticExcelExportJob\" WHERE \"AutomaticExcelExportJob\".id=:id",
        Params = "id"),

    AutomaticQuery(
        Name = "Update",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer,
        Query = "UPDATE \"AutomaticExcelExportJob\" SET \"name\"= @name, \"host\"=@host, \"activ\"=@activ, \"layoutSettings\"= "
            + "@layoutSettings, \"timeSpan\"= @timeSpan, \"timeSpanType\"=@timeSpanType, \"fileName\"= @fileName, \"filePath\"= @filePath,"
            + " \"uncFilePath\"= @uncFilePath, \"fileFormat\"= @fileFormat, \"maxFileSize\"= @maxFileSize, \"exportTypes\"= @exportTypes, "
            + "\"fileHandling\"= @fileHandling, \"template\"= @template "
            + "WHERE \"id\"=@id;",
        Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileFormat;maxFileSize;exportTypes;fileHandling;template;id"),

    AutomaticQuery(
        Name = "Update",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql,
        Query = "UPDATE \"AutomaticExcelExportJob\" SET \"name\"= @name, \"host\"=@host, \"activ\"=@activ, \"layoutSettings\"= "
            + "@layoutSettings, \"timeSpan\"= @timeSpan, \"timeSpanType\"=@timeSpanType, \"fileName\"= @fileName, \"filePath\"= @filePath,"
            + " \"uncFilePath\"= @uncFilePath, \"fileFormat\"= @fileFormat, \"maxFileSize\"= @maxFileSize, \"exportTypes\"= @exportTypes, "
            + "\"fileHandling\"= @fileHandling, \"template\"=@template "
            + "WHERE \"id\"=@id;",
        Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileFormat;maxFileSize;exportTypes;fileHandling;template;id"),

    AutomaticQuery(
        Name = "Update",
        QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle,
        Query = "UPDATE \"AutomaticExcelExportJob\" SET name=:name, host=:host, activ=:activ, layoutSettings=:layoutSettings, timeSpan=:timeSpan, "
            + "timeSpanType=:timeSpanType, fileName=:fileName, filePath=:filePath,"
            + " uncFilePath=:uncFilePath, fileFormat=:fileFormat, maxFileSize=:maxFileSize, exportTypes=:exportTypes,"
            + " fileHandling=:fileHandling, template=:template WHERE \"AutomaticExcelExportJob\".id=:id",
        Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileFormat;maxFileSize;exportTypes;fileHandling;template;id")
    ]
    public sealed class AutomaticExcelExportJob : AutomaticJobBase
    {
        #region constants

        // Written into every serialized payload under "FdmVersionNumber". The deserialization
        // constructor reads TimeSpanType only when the stored number is greater than zero, so a
        // payload with version 0 has no TimeSpanType entry. Any later format change has to keep
        // that check consistent with this value.
        private const byte FDM_VERSION_NUMBER = 1;

        #endregion constants

        #region enums

        /// <summary>
        /// This enumeration defines the different available Excel formats.
        /// </summary>
        public enum ExcelFormat : byte
        {
            /// <summary>
            /// Defines the default layout and see this as none available Excel format. 
            /// </summary>
            None = 0,

            /// <summary>
            /// Defines the CSV export format.
            /// </summary>
            CSV = 1,

            /// <summary>
            /// Defines the XLS export format (Excel 2003).
            /// </summary>
            XLS = 2
        }

        #endregion enums

        /// <summary>
        /// This constructor is used to initialize an object of this class for later deserialization.
        /// </summary>
        public AutomaticExcelExportJob()
            : this(new VisualizationTemplate())
        {
        }

        #region constructor/destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticExcelExportJob" /> class.
        /// </summary>
        /// <param name="template">
        /// Defines the template to use. 
        /// </param>
        public AutomaticExcelExportJob(IVisualizationTemplate template)
        {
            // Text fields start as empty strings rather than null, so a new job can be saved or
            // compared without null handling. The parameterless constructor comes through here
            // with a freshly created VisualizationTemplate.
            this.LayoutSettings = string.Empty;
            this.Template = template;
            // Kept as text, not as a System.TimeSpan. In the days.hours:minutes:seconds form that
            // TimeSpan.Parse accepts, "00.00:10:00" is zero days, zero hours and ten minutes.
            this.TimeSpan = "00.00:10:00";
            // A new job starts with a custom time span type, which goes together with the explicit
            // ten-minute TimeSpan string set above.
            this.TimeSpanType = TimeSpanType.Custom;
            // No file format is chosen at first. FileFormat uses FileFormatType, not the nested
            // ExcelFormat enum.
            this.FileFormat = FileFormatType.None;
            this.FileName = string.Empty;
            this.FilePath = string.Empty;
            this.UNCFilePath = string.Empty;
            // A new job writes a new file, has no size limit and exports interval values until
            // these are changed.
            this.FileHandling = ExportFileHandling.New;
            this.MaxFileSize = MaxFileSizeTypes.None;
            this.ExportValues = ExportTypes.Intervals;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticExcelExportJob" /> class by using a original object
        /// for initialization.
        /// </summary>
        /// <param name="orig">
        /// The orig. 
        /// </param>
        public AutomaticExcelExportJob(AutomaticExcelExportJob orig)
            : base(orig)
        {
            // Copies every export-specific property after the base constructor has copied the
            // shared job data. Clone depends on this list, so any property added to the class must
            // also be copied here.
            this.LayoutSettings = orig.LayoutSettings;
            this.FileFormat = orig.FileFormat;
            this.FileName = orig.FileName;
            this.FilePath = orig.FilePath;
            this.UNCFilePath = orig.UNCFilePath;
            this.TimeSpan = orig.TimeSpan;
            this.TimeSpanType = orig.TimeSpanType;
            // Template is assigned directly from the source job; this constructor does not call
            // Clone on it.
            this.Template = orig.Template;
            this.FileHandling = orig.FileHandling;
            this.MaxFileSize = orig.MaxFileSize;
            this.ExportValues = orig.ExportValues;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticExcelExportJob"/> class.
        /// </summary>
        /// <param name="objs">
        /// The parameters. 
        /// </param>
        /// <remarks>
        /// The given input of objs defines the values as follows.<br></br>
        /// <b>Array index:</b> <br></br>
        /// 0 => Array of parameter names<br></br>
        /// 1 => Array of values<br></br>
        /// 2 => Additional data that will result in the devices of this job<br></br>
        /// 3 => Activ instance of the device service<br></br>
        /// 4 => Activ instance of the trigger service<br></br>
        /// </remarks>
        public AutomaticExcelExportJob(params object[] objs)
            : base(objs)
        {
            // Any exception raised while reading the arrays is caught and logged below, and is not
            // rethrown. The object then keeps whatever values were set before the failure.
            // Properties never assigned stay null or at their enum default, because this
            // constructor does not run the defaults set in the template constructor.
            try
            {
                // objs[0] holds the column names and objs[1] the values at the same index, for
                // example names {"timeSpanType","fileName"} with values {2,"out.csv"}. Names that
                // match no case below, such as "jobid", are skipped. objs[1] needs at least as
                // many entries as objs[0], or the index access throws and the exception is caught
                // below.
                for (int a = 0; a < ((string[])objs[0]).Length; a++)
                {
                    // Names are lowercased before the comparison, so both "layoutSettings" and
                    // "LAYOUTSETTINGS" match. Database drivers that return column names in another
                    // case still map to the same properties.
                    if (((string[])objs[0])[a].ToLower().Equals("layoutsettings"))
                    {
                        // The "as string" cast gives null for any value that is not a string, such
                        // as DBNull.Value from a NULL column. LayoutSettings can therefore end up
                        // null here.
                        this.LayoutSettings = ((object[])objs[1])[a] as string;
                    }
                    else if (((string[])objs[0])[a].ToLower().Equals("timespan"))
                    {
                        this.TimeSpan = ((object[])objs[1])[a] as string;
                    }
                    else if (((string[])objs[0])[a].ToLower().Equals("timespantype"))
                    {
                        // Enum.Parse takes the value's text form, so both a member name and a
                        // numeric string such as "2" are accepted. A null value throws on
                        // ToString, and a text that is neither a name nor a number throws from
                        // Enum.Parse. Both cases end in the catch block.
                        this.TimeSpanType = (TimeSpanType)Enum.Parse(typeof(TimeSpanType), ((object[])objs[1])[a].ToString());
                    }
                    else if (((string[])objs[0])[a].ToLower().Equals("filename"))
                    {
                        this.FileName = ((object[])objs[1])[a] as string;
                    }
                    else if (((string[])objs[0])[a].ToLower().Equals("filepath"))
                    {
                        this.FilePath = ((object[])objs[1])[a] as string;
                    }
                    else if (((string[])objs[0])[a].ToLower().Equals("uncfilepath"))
                    {
                        this.UNCFilePath = ((object[])objs[1])[a] as string;

                        // Only the UNC path is turned from null into an empty string. A NULL in
                        // the uncFilePath column therefore reads back as "", while FileName and
                        // FilePath can stay null.
                        this.UNCFilePath = this.UNCFilePath ?? string.Empty;
                    }
                    else if (((string[])objs[0])[a].ToLower().Equals("fileformat"))
                    {
                        // Like TimeSpanType, the stored small integer is turned into its text form
                        // and parsed. A column value of 1 becomes "1", which Enum.Parse maps to
                        // the FileFormatType member with value 1.
                        this.FileFormat =
                          (FileFormatType)
                          Enum.Parse(typeof(FileFormatType), ((object[])objs[1])[a].ToString());

                    }
                    else if (((string[])objs[0])[a].ToLower().Equals("filehandling"))
                    {
                        // Parsed the same way as the other enum columns; a NULL column value makes
                        // ToString throw and ends the loop through the catch block.
                        this.FileHandling =
                          (ExportFileHandling)
                          Enum.Parse(typeof(ExportFileHandling), ((object[])objs[1])[a].ToString());

                    }
                    else if (((string[])objs[0])[a].ToLower().Equals("maxfilesize"))
                    {
                        this.MaxFileSize =
                          (MaxFileSizeTypes)
                          Enum.Parse(typeof(MaxFileSizeTypes), ((object[])objs[1])[a].ToString());
                    }
                    else if (((string[])objs[0])[a].ToLower().Equals("exporttypes"))
                    {
                        // The "exporttypes" column fills the ExportValues property. The column
                        // name and the property name differ, so this mapping has to be kept in
                        // step with the AutomaticField attribute on ExportValues.
                        this.ExportValues =
                          (ExportTypes)
                          Enum.Parse(typeof(ExportTypes), ((object[])objs[1])[a].ToString());
                    }
                }

                // The template is built from the same objs array after all job columns have been
                // read. If the loop throws first, this line is skipped and Template stays null.
                Template = new VisualizationTemplate(objs);
            }
            catch (Exception exc)
            {
                // The failure is only logged, so the caller still gets a constructed job object
                // and has to cope with incomplete or null properties.
                logger.Fatal(exc, "AutomaticExcelExportJob Error while initialization!");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutomaticExcelExportJob"/> class.
        /// </summary>
        /// <param name="info">
        /// Serialization information. 
        /// </param>
        /// <param name="context">
        /// The serialization context. 
        /// </param>
        public AutomaticExcelExportJob(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The version byte has to be read before the optional fields, because it decides
            // whether TimeSpanType exists in the payload. The keys read here must match the keys
            // GetObjectData writes.
            byte versionNumber = info.GetByte("FdmVersionNumber");

            // Enums are read with GetValue and their own type, matching the way GetObjectData adds
            // them as boxed enum values. The exception is TimeSpanType, which is stored as a
            // short.
            this.FileHandling =
                (ExportFileHandling)info.GetValue("FileHandling", typeof(ExportFileHandling));
            this.MaxFileSize =
                (MaxFileSizeTypes)info.GetValue("MaxFileSize", typeof(MaxFileSizeTypes));
            this.ExportValues =
                (ExportTypes)info.GetValue("ExportValues", typeof(ExportTypes));
            this.TimeSpan = info.GetString("TimeSpan");
            this.FileName = info.GetString("FileName");
            this.FilePath = info.GetString("FilePath");
            this.UNCFilePath = info.GetString("UNCFilePath");
            this.FileFormat =
                (FileFormatType)info.GetValue("FileFormat", typeof(FileFormatType));
            // The template is read back as an object graph. Its stored runtime type has to be
            // deserializable by the formatter in use.
            this.Template = (IVisualizationTemplate)info.GetValue("Template", typeof(IVisualizationTemplate));
            this.LayoutSettings = info.GetString("LayoutSettings");
            // Payloads with version 0 leave TimeSpanType at its zero-valued default, because this
            // constructor does not run the template constructor that sets Custom. With the current
            // version of 1, the field is always present.
            if (versionNumber > 0)
            {
                // GetInt16 matches the short cast used when the value was written. An enum value
                // that does not fit in a short would not round-trip.
                this.TimeSpanType = (TimeSpanType)info.GetInt16("TimeSpanType");
            }
        }

        #endregion constructor/destructor

        #region properties

        /// <summary>
        /// Gets or sets the behaviour of this job if a file already exists.
        /// </summary>
        [AutomaticField(Name = "fileHandling", DbType = DbType.Int16)]
        public ExportFileHandling FileHandling { get; set; }

        /// <summary>
        /// Gets or sets the maximum file size <see cref="Jalvirio.Fdm.Common.Interfaces.Enums.MaxFileSizeTypes" /> of the exported Excel 
        /// file.
        /// </summary>
        [AutomaticField(Name = "maxFileSize", DbType = DbType.Int16)]
        public MaxFileSizeTypes MaxFileSize { get; set; }

        /// <summary>
        /// Gets or sets the type of export values <see cref="Jalvirio.Fdm.Common.Interfaces.ArchivService.ExportTypes" />.
        /// </summary>
        [AutomaticField(Name = "exportTypes", DbType = DbType.Int16)]
        public ExportTypes ExportValues { get; set; }

        /// <summary>
        /// Gets or sets the time period to export.
        /// </summary>
        [AutomaticField(Name = "timeSpan", DbType = DbType.String)]
        public string TimeSpan { get; set; }

        /// <summary>
        /// Gets or sets the type <see cref="Jalvirio.Fdm.Common.BusinessEntities.Automatic.TimeSpanType"/> of the automatic export.
        /// </summary>
        [AutomaticField(Name = "timeSpanType", DbType = DbType.Int16)]
        public TimeSpanType TimeSpanType { get; set; }

        /// <summary>
        /// Gets or sets the file name of the exported file.
        /// </summary>
        [AutomaticField(Name = "fileName", DbType = DbType.String)]
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the full local path to the exported file.
        /// </summary>
        [AutomaticField(Name = "filePath", DbType = DbType.String)]
        public string FilePath { get; set; }

        /// <summary>
        /// Gets or sets the Unified Naming Convention (UNC) path to the exported file.
        /// </summary>
        [AutomaticField(Name = "uncFilePath", DbType = DbType.String)]
        public string UNCFilePath { get; set; }

        /// <summary>
        /// Gets or sets the format of the exported file.
        /// </summary>
        [AutomaticField(Name = "fileFormat", DbType = DbType.Int16)]
        public FileFormatType FileFormat { get; set; }

        /// <summary>
        /// Gets or sets the FDM template.
        /// </summary>
        [AutomaticField(Name = "template", IsRef = true, SaveRef = false, DbType = DbType.Object)]
        public IVisualizationTemplate Template { get; set; }

        /// <summary>
        /// Gets or sets the settings for the layout.
        /// </summary>
        [AutomaticField(Name = "layoutSettings", DbType = DbType.String)]
        public string LayoutSettings { get; set; }

        #endregion properties

        #region methods

        // Treats two jobs as equal when the other job has exactly this type, the base comparison
        // holds, and all five enum settings and all five text settings match. Template is not one
        // of the compared values.
        public override bool Equals(IAutomaticJob other)
        {
            // A null argument or any other job type gives false before the cast below, so the cast
            // cannot fail.
            if (other == null || other.GetType() != typeof(AutomaticExcelExportJob))
            {
                return false;
            }

            AutomaticExcelExportJob tmp = (AutomaticExcelExportJob)other;

            // The shared job data has to match through the base comparison before the
            // export-specific fields are checked.
            if (base.Equals(other))
            {
                // The text fields use an ordinal, case-sensitive string Equals with null handling.
                // Two nulls are equal, and null against "" is not. For example, FileName "a.csv"
                // against "A.csv" gives false.
                if (this.FileHandling == tmp.FileHandling
                     && this.MaxFileSize == tmp.MaxFileSize
                     && this.ExportValues == tmp.ExportValues
                     && this.FileFormat == tmp.FileFormat
                     && this.TimeSpanType == tmp.TimeSpanType
                     && (this.TimeSpan != null ? this.TimeSpan.Equals(tmp.TimeSpan) : tmp.TimeSpan == null)
                     && (this.FileName != null ? this.FileName.Equals(tmp.FileName) : tmp.FileName == null)
                     && (this.FilePath != null ? this.FilePath.Equals(tmp.FilePath) : tmp.FilePath == null)
                     && (this.UNCFilePath != null ? this.UNCFilePath.Equals(tmp.UNCFilePath) : tmp.UNCFilePath == null)
                     && (this.LayoutSettings != null ? this.LayoutSettings.Equals(tmp.LayoutSettings) : tmp.LayoutSettings == null))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This method clones an AutomaticExcelExportJob instance.
        /// </summary>
        /// <returns>
        /// Returns an IAutomaticJob instance.
        /// </returns>
        public override object Clone()
        {
            // Delegates to the copy constructor, which copies the base data and every export
            // property. The result has the same settings as this job, and Template refers to the
            // same value without a Clone call.
            return new AutomaticExcelExportJob(this);
        }

        /// <summary>
        /// Serialzies this object to the given <see cref="SerializationInfo"/>.
        /// </summary>
        /// <param name="info">
        /// The info. 
        /// </param>
        /// <param name="context">
        /// The context. 
        /// </param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first. The deserialization constructor likewise calls
            // base(info, context) before it reads the keys added here.
            base.GetObjectData(info, context);

            // The current format version is stored so that the deserialization constructor can
            // decide whether the TimeSpanType entry follows.
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
            // Enum settings are added as boxed enum values and read back with GetValue and the
            // same enum type. The key strings here and in the deserialization constructor have to
            // stay identical.
            info.AddValue("FileHandling", this.FileHandling);
            info.AddValue("MaxFileSize", this.MaxFileSize);
            info.AddValue("ExportValues", this.ExportValues);
            info.AddValue("TimeSpan", this.TimeSpan);
            info.AddValue("FileName", this.FileName);
            info.AddValue("FilePath", this.FilePath);
            info.AddValue("UNCFilePath", this.UNCFilePath);
            info.AddValue("FileFormat", this.FileFormat);
            // The template is stored as part of the same serialized object graph, so its runtime
            // type has to be serializable by the formatter in use.
            info.AddValue("Template", this.Template);
            info.AddValue("LayoutSettings", this.LayoutSettings);
            // TimeSpanType is written as a short because the deserialization constructor reads it
            // with GetInt16 and casts it back to the enum.
            info.AddValue("TimeSpanType", (short)TimeSpanType);
        }

        #endregion methods

        #region properties

        /// <summary>
        /// Gets the job type.
        /// </summary>
        public override ExecutedJobTypes JobType
        {
            // The value is fixed and does not depend on any setting of the instance. Every job of
            // this class reports the same executed job type.
            get
            {
                return ExecutedJobTypes.VTExcelExport;
            }
        }

        #endregion properties
    }
}
