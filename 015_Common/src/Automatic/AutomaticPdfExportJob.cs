/*
 * Holds a PDF export job bound to one visualization template and carries the SQL used to select,
 * insert, update and delete jobs on Oracle, SQL Server and PostgreSQL, with the same eight query
 * names for each database. Select queries join the job, trigger and template rows and alias jobid,
 * jobname, triggerid, templateid and templatename, so one row can feed the object-array
 * constructor. Insert queries hand back the new id through SCOPE_IDENTITY, RETURNING, or the
 * sequence's CURRVAL into the trailing id parameter. Update queries leave the trigger column
 * untouched. The class adds only Template to the base job and carries it through copy, clone and
 * serialization.
 */
#region Namespaces
#region Using Directives

using System;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

using Jalvirio.Shared.Logging;

#endregion

#endregion

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    /// <summary>
    /// Represents a PdfExportJob.
    /// </summary>
    [Serializable]
    [AutomaticQuery(Name = "SelectByHostAndTemplate", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.uncFilePath, j.fileHandling, j.exportEvents, j.exportValues, j.exportChart, j.batchnaming, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticPdfExportJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (j.host=:host AND d.id=:templateId AND j.template=:templateId AND j.trigxer=t.id)",
        Params = "host;templateId")]
    [AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template;")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = "INSERT INTO \"AutomaticPdfExportJob\" (\"name\", \"host\", \"activ\", \"trigxer\", \"layoutSettings\", \"timeSpan\",\"timeSpanType\",\"fileName\", \"filePath\", \"uncFilePath\", \"fileHandling\", \"exportEvents\", \"exportValues\", \"exportChart\", \"template\", \"batchnaming\") VALUES (@name, @host, @activ, @trigger, @layoutSettings, @timeSpan, @timeSpanType, @fileName, @filePath, @uncFilePath, @fileHandling, @exportEvents, @exportValues, @exportChart, @template, @batchnaming)  ; SELECT SCOPE_IDENTITY();",
        Params = "name;host;activ;trigger;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileHandling;exportEvents;exportValues;exportChart;template;batchnaming")]
    [AutomaticQuery(Name = "SelectByTemplate", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"template\" = @templateId;",
        Params = "templateId")]
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = "UPDATE \"AutomaticPdfExportJob\" SET name=:name, host=:host, activ=:activ, layoutSettings=:layoutSettings, timeSpan=:timeSpan,timeSpanType=:timeSpanType,fileName=:fileName, filePath=:filePath, uncFilePath=:uncFilePath, fileHandling=:fileHandling,exportEvents=:exportEvents,exportValues=:exportValues,exportChart=:exportChart,template=:template,batchnaming=:batchnaming WHERE \"AutomaticPdfExportJob\".id=:id",
        Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileHandling;exportEvents;exportValues;exportChart;template;batchnaming;id")]
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = "UPDATE \"AutomaticPdfExportJob\" SET \"name\"= @name, \"host\"=@host, \"activ\"=@activ, \"layoutSettings\"= @layoutSettings,\"timeSpan\"= @timeSpan,\"timeSpanType\"=@timeSpanType,\"fileName\"= @fileName, \"filePath\"= @filePath, \"uncFilePath\"= @uncFilePath, \"fileHandling\"= @fileHandling, \"exportEvents\"= @exportEvents, \"exportValues\"= @exportValues, \"exportChart\"= @exportChart, \"template\"=@template, \"batchnaming\"=@batchnaming WHERE \"id\"=@id;",
        Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileHandling;exportEvents;exportValues;exportChart;template;batchnaming;id")]
    [AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.uncFilePath, j.fileHandling, j.exportEvents, j.exportValues, j.batchnaming, j.exportChart, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticPdfExportJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (j.host=:host AND t.id=j.trigxer AND d.id=j.template)",
        Params = "host")]
    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.uncFilePath, j.fileHandling, j.exportEvents, j.exportValues, j.batchnaming, j.exportChart, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticPdfExportJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (j.id=:id AND t.id=j.trigxer AND d.id=j.template)",
        Params = "id")]
    [AutomaticQuery(Name = "SelectByTemplate", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.uncFilePath, j.fileHandling, j.exportEvents, j.exportValues, j.batchnaming, j.exportChart,j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticPdfExportJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (t.id=j.trigxer AND d.id=:templateId AND j.template=:templateId)",
        Params = "templateId")]
    [AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.uncFilePath, j.fileHandling, j.exportEvents, j.exportValues, j.batchnaming, j.exportChart, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\", d.name AS \"templatename\", d.id AS \"templateid\" FROM \"AutomaticPdfExportJob\" j, \"AutomaticJobTrigxer\" t, \"VisualizationTemplate\" d WHERE (t.id=j.trigxer AND d.id=j.template)")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = "BEGIN INSERT INTO \"AutomaticPdfExportJob\" (id, name, host, activ, layoutSettings, timeSpan, timeSpanType, fileName, filePath, uncFilePath, fileHandling,exportEvents,exportValues,exportChart, trigxer, template, batchnaming) VALUES (AutomaticPdfExportJob_seq.NEXTVAL, :name, :host, :activ, :layoutSettings, :timeSpan, :timeSpanType, :fileName, :filePath, :uncFilePath, :fileHandling, :exportEvents, :exportValues,:exportChart, :trigger, :template, :batchnaming); SELECT AutomaticPdfExportJob_seq.CURRVAL INTO :1 FROM DUAL; END;",
        Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileHandling;exportEvents;exportValues;exportChart;trigger;template;batchnaming;id")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = "DELETE FROM \"AutomaticPdfExportJob\" WHERE \"AutomaticPdfExportJob\".id=:id",
        Params = "id")]
    [AutomaticQuery(Name = "SelectByHostAndTemplate", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"host\" = @host AND v.\"id\"=@templateId;",
        Params = "host;templateId")]
    [AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"host\" = @host;",
        Params = "host")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = "DELETE FROM \"AutomaticPdfExportJob\" WHERE \"id\"=@id;",
        Params = "id")]
    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, 
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"id\" = @id;",
        Params = "id")]
    [AutomaticQuery(Name = "SelectByTemplate", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, 
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"template\" = @templateId;",
        Params = "templateId")]
    [AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template;")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = "INSERT INTO \"AutomaticPdfExportJob\" (\"name\", \"host\", \"activ\", \"trigger\", \"layoutSettings\", \"timeSpan\",\"timeSpanType\",\"fileName\", \"filePath\", \"uncFilePath\",\"fileHandling\",\"exportEvents\", \"exportValues\", \"exportChart\", \"template\", \"batchnaming\") VALUES (@name, @host, @activ, @trigger, @layoutSettings, @timeSpan, @timeSpanType, @fileName, @filePath, @uncFilePath, @fileHandling, @exportEvents, @exportValues, @exportChart, @template, @batchnaming)  RETURNING \"id\";",
        Params = "name;host;activ;trigger;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileHandling;exportEvents;exportValues;exportChart;template;batchnaming")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete, 
        Query = "DELETE FROM \"AutomaticPdfExportJob\" WHERE \"id\"=@id;",
        Params = "id")]
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = "UPDATE \"AutomaticPdfExportJob\" SET \"name\"= @name, \"host\"=@host, \"activ\"=@activ, \"layoutSettings\"= @layoutSettings, \"timeSpan\"= @timeSpan, \"timeSpanType\"=@timeSpanType, \"fileName\"= @fileName, \"filePath\"= @filePath, \"uncFilePath\"= @uncFilePath, \"fileHandling\"= @fileHandling, \"exportEvents\"= @exportEvents,\"exportValues\"= @exportValues, \"exportChart\"= @exportChart, \"template\"= @template, \"batchnaming\"= @batchnaming WHERE \"id\"=@id;",
        Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileHandling;exportEvents;exportValues;exportChart;template;batchnaming;id")]
    [AutomaticQuery(Name = "SelectByHostAndTemplate", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"host\" = @host AND v.\"id\"=@templateId;",
        Params = "host;templateId")]
    [AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"host\" = @host;",
        Params = "host")]
    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Select, 
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticPdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigxer INNER JOIN(SELECT *, v.\"name\" AS \"templatename\", v.\"id\" AS \"templateid\" FROM \"VisualizationTemplate\" v)AS v ON v.id = j.template WHERE j.\"id\" = @id;",
        Params = "id")]
    public sealed class AutomaticPdfExportJob : AutomaticPdfExportJobBase
    {
        #region Private constants
        /// <summary>
        /// FDM version number.
        /// </summary>
        private const byte FDM_VERSION_NUMBER = 0;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public AutomaticPdfExportJob() : this(new VisualizationTemplate())
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="template">Visualization template</param>
        public AutomaticPdfExportJob(IVisualizationTemplate template)
        {
            // The parameterless constructor chains here with a fresh VisualizationTemplate, so a
            // job built without arguments starts with a non-null template. A null argument is not
            // checked and is stored as given, leaving Template null.
            Template = template;
        }

        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="orig">The original object.</param>
        public AutomaticPdfExportJob(AutomaticPdfExportJob orig) : base((AutomaticPdfExportJobBase)orig)
        {
            // Only the reference is copied, so the new job and orig point to the same template
            // instance. A change made to that template through one job is therefore visible
            // through the other. The inherited job fields come from the base copy constructor,
            // which runs before this line.
            Template = orig.Template;
        }

        /// <summary>
        /// Special Constructor used for database queries.
        /// </summary>
        /// <param name="objs">Results of a database query as an array of arrays.</param>
        /// <remarks>The first array holds the names of the database columns
        /// specified in the SELECT statement. The second array holds the values for
        /// the columns. This means, the first value in the array holds the value of
        /// the first column which name is the first entry in the first array.<br/>
        /// Attention: The second array can be empty, so check this with <code>objs.Length > 0</code>!</remarks>
        public AutomaticPdfExportJob(params object[] objs) : base(objs)
        {
            // A database row reaches this constructor as the column-name array followed by the
            // value array. base(objs) has already filled the inherited job fields from that row
            // before this block runs. The same objs array is then handed unchanged to the template
            // constructor.
            try
            {
                // This constructor does not chain to the parameterless one. If
                // VisualizationTemplate(objs) throws, Template therefore keeps its default value
                // of null, and construction still completes.
                Template = new VisualizationTemplate(objs);
            }
            catch (Exception exc)
            {
                // Any exception from building the template is logged as fatal and swallowed rather
                // than rethrown. Code that loads jobs through this constructor can therefore
                // receive a job whose Template is null, and it has to check for that before
                // dereferencing it.
                logger.Fatal(exc, "AutomaticPdfExportJob Error while initialization!");
            }
        }

        /// <summary>
        /// Special Constructor used for serialization.
        /// </summary>
        /// <param name="info">Serialization Info.</param>
        /// <param name="context">Streaming Context</param>
        public AutomaticPdfExportJob(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The template is read back under the key "Template", the same key GetObjectData
            // writes, so renaming either side breaks the round trip. The base constructor restores
            // the inherited fields from the same info before this line runs. A value stored as
            // null comes back as null through the cast.
            Template = (IVisualizationTemplate)info.GetValue("Template", typeof(IVisualizationTemplate));
        }
        #endregion

        /// <summary>
        /// Gets or sets the IVisualizationTemplate.
        /// </summary>
        [AutomaticField(Name = "template", IsRef = true, SaveRef = false, DbType = DbType.Object)]
        public IVisualizationTemplate Template
        {
            // The property is mapped to the template column. The Insert and Update queries bind it
            // as the template parameter, and every select query joins VisualizationTemplate on
            // j.template. The IsRef and SaveRef flags are only declared on the attribute, and this
            // class does not act on them.
            get;
            // The setter is public and accepts null. The object-array constructor can leave the
            // value null after a failure, and the template constructor stores whatever it is
            // given.
            set;
        }

        /// <summary>
        /// Gets the Job Type of AutomaticPdfExportJob
        /// </summary>
        public override ExecutedJobTypes JobType
        {
            // The value is a constant that depends on neither Template nor any other state, so
            // every instance of this class reports the same job type.
            get
            {
                // Code that holds only the base type can use this ExecutedJobTypes value to tell
                // this kind of job apart.
                return ExecutedJobTypes.PdfExportTemplateJob;
            }
        }

        /// <summary>
        /// Clone method.
        /// </summary>
        /// <returns>Deep copy of this object.</returns>
        public override object Clone()
        {
            // Cloning goes through the copy constructor. The clone gets the base fields as that
            // constructor copies them, but it shares this job's Template instance instead of
            // receiving its own template object.
            return new AutomaticPdfExportJob(this);
        }

        #region Serialization
        /// <summary>
        /// Writes serialization data on serialization.
        /// </summary>
        /// <param name="info">Holds serialization information.</param>
        /// <param name="context">Holds additional information.</param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base class writes its fields first. SerializationInfo is keyed by name, and
            // adding a name that is already present throws SerializationException, so keys added
            // here must differ from those the base writes.
            base.GetObjectData(info, context);
            // The constant FDM_VERSION_NUMBER, currently 0, is written under the key
            // FdmVersionNumber. This class's deserialization constructor reads only Template back,
            // so nothing in this class consumes the value.
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
            // The template is stored through its interface-typed property, so the concrete object
            // it refers to must itself be serializable for the formatter to write it. A null
            // Template is written as null.
            info.AddValue("Template", Template);
        }
        #endregion // Serialization
    }
}
