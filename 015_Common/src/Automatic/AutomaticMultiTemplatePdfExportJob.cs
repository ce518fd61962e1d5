/*
 * Defines the job entity for PDF exports of several visualization templates, along with the SQL
 * that stores it. PostgreSql, SqlServer and Oracle each get Update, SelectByHost, SelectById,
 * SelectAll, Insert and Delete. Every select joins the job to its AutomaticJobTrigger row, so a
 * loaded job carries its schedule. The templates to print are separate AutomaticMultiTemplate
 * rows, read by that class's SelectByJob with the job id. The class declares no fields, so state,
 * copying and serialization come from AutomaticPdfExportJobBase; it adds only its queries, its job
 * type and a Clone of its own type.
 */
using System;
using System.Runtime.Serialization;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    /// <summary>
    /// A PDF export job that prints several visualization templates (kept in "AutomaticMultiTemplates").
    /// </summary>
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = "UPDATE \"AutomaticMultiTemplatePdfExportJob\" SET \"name\"= @name, \"host\"=@host, \"activ\"=@activ, \"layoutSettings\"= @layoutSettings,\"timeSpan\"= @timeSpan,\"timeSpanType\"=@timeSpanType,\"fileName\"= @fileName, \"filePath\"= @filePath, \"uncFilePath\"= @uncFilePath, \"fileHandling\"= @fileHandling, \"exportEvents\"= @exportEvents, \"exportValues\"= @exportValues, \"exportChart\"= @exportChart, \"batchnaming\"=@batchnaming WHERE \"id\"=@id;",
        Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileHandling;exportEvents;exportValues;exportChart;batchnaming;id")]
    [AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticMultiTemplatePdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger WHERE j.\"host\" = @host;",
        Params = "host")]
    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticMultiTemplatePdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger WHERE j.\"id\" = @id;",
        Params = "id")]
    [AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticMultiTemplatePdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger;")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = "INSERT INTO \"AutomaticMultiTemplatePdfExportJob\" (\"name\", \"host\", \"activ\", \"trigger\", \"layoutSettings\", \"timeSpan\",\"timeSpanType\",\"fileName\", \"filePath\", \"uncFilePath\",\"fileHandling\",\"exportEvents\", \"exportValues\", \"exportChart\", \"batchnaming\") VALUES (@name, @host, @activ, @trigger, @layoutSettings, @timeSpan, @timeSpanType, @fileName, @filePath, @uncFilePath, @fileHandling, @exportEvents, @exportValues, @exportChart, @batchnaming)  RETURNING \"id\";",
        Params = "name;host;activ;trigger;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileHandling;exportEvents;exportValues;exportChart;batchnaming")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = "DELETE FROM \"AutomaticMultiTemplatePdfExportJob\" WHERE \"id\"=@id;",
        Params = "id")]
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = "UPDATE \"AutomaticMultiTemplatePdfExportJob\" SET \"name\"= @name, \"host\"=@host, \"activ\"=@activ, \"layoutSettings\"= @layoutSettings,\"timeSpan\"= @timeSpan,\"timeSpanType\"=@timeSpanType,\"fileName\"= @fileName, \"filePath\"= @filePath, \"uncFilePath\"= @uncFilePath, \"fileHandling\"= @fileHandling, \"exportEvents\"= @exportEvents, \"exportValues\"= @exportValues, \"exportChart\"= @exportChart, \"batchnaming\"=@batchnaming WHERE \"id\"=@id;",
        Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileHandling;exportEvents;exportValues;exportChart;batchnaming;id")]
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = "UPDATE \"AutomaticMultiTemplatePdfExportJob\" SET name=:name, host=:host, activ=:activ, layoutSettings=:layoutSettings, timeSpan=:timeSpan, timeSpanType=:timeSpanType, fileName=:fileName, filePath=:filePath, uncFilePath=:uncFilePath, fileHandling=:fileHandling, exportEvents=:exportEvents, exportValues=:exportValues, exportChart=:exportChart, batchnaming=:batchnaming WHERE \"AutomaticMultiTemplatePdfExportJob\".id=:id",
        Params = "name;host;activ;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileHandling;exportEvents;exportValues;exportChart;batchnaming;id")]
    [AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticMultiTemplatePdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger WHERE j.\"host\" = @host;",
        Params = "host")]
    [AutomaticQuery(Name = "SelectByHost", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.uncFilePath, j.fileHandling, j.exportEvents, j.exportValues, j.exportChart, j.batchnaming, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\" FROM \"AutomaticMultiTemplatePdfExportJob\" j INNER JOIN \"AutomaticJobTrigger\" t ON t.id = j.trigxer WHERE j.host = :host",
        Params = "host")]
    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticMultiTemplatePdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger WHERE j.\"id\" = @id;",
        Params = "id")]
    [AutomaticQuery(Name = "SelectById", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.uncFilePath, j.fileHandling, j.exportEvents, j.exportValues, j.exportChart, j.batchnaming, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\" FROM \"AutomaticMultiTemplatePdfExportJob\" j INNER JOIN \"AutomaticJobTrigger\" t ON t.id = j.trigxer WHERE j.id = :id",
        Params = "id")]
    [AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT *, j.\"id\" AS \"jobid\", j.\"name\" AS \"jobname\" FROM \"AutomaticMultiTemplatePdfExportJob\" j INNER JOIN(SELECT *, t.\"id\" AS \"triggerid\" FROM \"AutomaticJobTrigger\" t)AS t ON t.id = j.trigger;")]
    [AutomaticQuery(Name = "SelectAll", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT j.name, j.host, j.activ, j.layoutSettings, j.timeSpan, j.timeSpanType, j.fileName, j.filePath, j.uncFilePath, j.fileHandling, j.exportEvents, j.exportValues, j.exportChart, j.batchnaming, j.id AS \"jobid\", j.name AS \"jobname\", t.eventPeriod, t.interval, t.month, t.day, t.hour, t.min, t.sec, t.id AS \"triggerid\" FROM \"AutomaticMultiTemplatePdfExportJob\" j INNER JOIN \"AutomaticJobTrigger\" t ON t.id = j.trigxer")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = "INSERT INTO \"AutomaticMultiTemplatePdfExportJob\" (\"name\", \"host\", \"activ\", \"trigger\", \"layoutSettings\", \"timeSpan\",\"timeSpanType\",\"fileName\", \"filePath\", \"uncFilePath\",\"fileHandling\",\"exportEvents\", \"exportValues\", \"exportChart\", \"batchnaming\") VALUES (@name, @host, @activ, @trigger, @layoutSettings, @timeSpan, @timeSpanType, @fileName, @filePath, @uncFilePath, @fileHandling, @exportEvents, @exportValues, @exportChart, @batchnaming); SELECT SCOPE_IDENTITY();",
        Params = "name;host;activ;trigger;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileHandling;exportEvents;exportValues;exportChart;batchnaming")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = "BEGIN INSERT INTO \"AutomaticMultiTemplatePdfExportJob\" (id, name, host, activ, layoutSettings, timeSpan, timeSpanType, fileName, filePath, uncFilePath, fileHandling, exportEvents, exportValues, exportChart, trigxer, batchnaming) VALUES (automaticmultitemplatepdfe_seq.NEXTVAL, :name, :host, :activ, :layoutSettings, :timeSpan, :timeSpanType, :fileName, :filePath, :uncFilePath, :fileHandling, :exportEvents, :exportValues, :exportChart, :trigger, :batchnaming); SELECT automaticmultitemplatepdfe_seq.CURRVAL INTO :1 FROM DUAL; END;",
        Params = "name;host;activ;trigger;layoutSettings;timeSpan;timeSpanType;fileName;filePath;uncFilePath;fileHandling;exportEvents;exportValues;exportChart;batchnaming")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.SqlServer, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = "DELETE FROM \"AutomaticMultiTemplatePdfExportJob\" WHERE \"id\"=@id;",
        Params = "id")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.Oracle, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = "DELETE FROM \"AutomaticMultiTemplatePdfExportJob\" WHERE \"AutomaticMultiTemplatePdfExportJob\".id=:id",
        Params = "id")]
    [Serializable]
    public sealed class AutomaticMultiTemplatePdfExportJob : AutomaticPdfExportJobBase
    {
        // The Insert queries take no id and yield the new one: PostgreSql through RETURNING id,
        // SqlServer through SELECT SCOPE_IDENTITY(), and Oracle by filling id from
        // automaticmultitemplatepdfe_seq.NEXTVAL and selecting CURRVAL into :1. For each action,
        // every database's query lists the same Params in the same order, with Oracle writing them
        // as :name where the others use @name. Insert stores the trigger id, in column trigxer on
        // Oracle and trigger elsewhere, but no Update lists it, so Update leaves a job's trigger
        // link as it was.
        public AutomaticMultiTemplatePdfExportJob()
        {
        }

        // Copies through the base copy constructor, which covers this type fully since it declares
        // no fields of its own; Clone relies on it.
        public AutomaticMultiTemplatePdfExportJob(AutomaticMultiTemplatePdfExportJob orig) : base(orig)
        {
        }

        // Builds the job from one result row, which the base constructor reads entirely. Each
        // select renames the job's id and name to jobid and jobname and the trigger's id to
        // triggerid, because both joined tables have an id column. PostgreSql and SqlServer take
        // SELECT * of both sides and so return id twice, while Oracle names each job column and
        // the trigger's eventPeriod, interval, month, day, hour, min and sec. Because the join is
        // INNER, a job without a matching trigger row is left out of every result.
        public AutomaticMultiTemplatePdfExportJob(params object[] objs) : base(objs)
        {
        }

        // Restores the job from serialized data through the matching base constructor, which is
        // enough because the class adds no fields. Together with [Serializable], this constructor
        // lets the runtime serializer rebuild the object as this sealed type.
        public AutomaticMultiTemplatePdfExportJob(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        // Fixed for every instance, whatever its data, so a job of this class always reports
        // MultiTemplatePdfExport among the ExecutedJobTypes shared with other jobs on the same
        // base.
        public override ExecutedJobTypes JobType
        {
            get { return ExecutedJobTypes.MultiTemplatePdfExport; }
        }

        // Returns a new object of this sealed type through the copy constructor, so the result is
        // a distinct instance of the same concrete class. Whether nested objects are shared with
        // the original depends on the base copy constructor.
        public override object Clone()
        {
            return new AutomaticMultiTemplatePdfExportJob(this);
        }
    }
}
