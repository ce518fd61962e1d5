using System;
using System.Runtime.Serialization;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    /// <summary>
    /// A PDF export job that prints several visualization templates (kept in "AutomaticMultiTemplates").
    /// A business entity of 015 that the first commit lacks; compiled here until 015 holds it.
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
    [Serializable]
    public sealed class AutomaticMultiTemplatePdfExportJob : AutomaticPdfExportJobBase
    {
        public AutomaticMultiTemplatePdfExportJob()
        {
        }

        public AutomaticMultiTemplatePdfExportJob(AutomaticMultiTemplatePdfExportJob orig) : base(orig)
        {
        }

        public AutomaticMultiTemplatePdfExportJob(params object[] objs) : base(objs)
        {
        }

        public AutomaticMultiTemplatePdfExportJob(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override ExecutedJobTypes JobType
        {
            get { return ExecutedJobTypes.MultiTemplatePdfExport; }
        }

        public override object Clone()
        {
            return new AutomaticMultiTemplatePdfExportJob(this);
        }
    }
}
