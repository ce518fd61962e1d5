/*
 * Maps one row of AutomaticMultiTemplates, which places a template at a position within a PDF
 * export job, and carries the joined visualization template. The queries in the attributes are for
 * PostgreSql only. SelectByJob joins VisualizationTemplate and orders by position, and the row
 * constructor fills both this object and its Template from one result row. Insert takes no id
 * parameter and returns the generated id, while Update and Delete key on id.
 */
using System;
using System.Data;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.BusinessEntities.Automatic
{
    /// <summary>
    /// One visualization template of a multi template PDF export job, at its position.
    /// </summary>
    [AutomaticQuery(Name = "SelectByJob", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Select,
        Query = "SELECT m.\"id\" AS \"multitemplateid\", m.\"jobid\", m.\"position\", v.\"id\" AS \"templateid\", v.\"name\" AS \"templatename\" FROM \"AutomaticMultiTemplates\" m INNER JOIN \"VisualizationTemplate\" v ON v.\"id\" = m.\"template\" WHERE m.\"jobid\" = @jobid ORDER BY m.\"position\";",
        Params = "jobid")]
    [AutomaticQuery(Name = "Insert", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Insert,
        Query = "INSERT INTO \"AutomaticMultiTemplates\" (\"jobid\", \"position\", \"template\") VALUES (@jobid, @position, @template) RETURNING \"id\";",
        Params = "jobid;position;template")]
    [AutomaticQuery(Name = "Update", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Update,
        Query = "UPDATE \"AutomaticMultiTemplates\" SET \"jobid\" = @jobid, \"position\" = @position, \"template\" = @template WHERE \"id\" = @id;",
        Params = "jobid;position;template;id")]
    [AutomaticQuery(Name = "Delete", DatabaseKey = AutomaticQueryAttribute.DatabaseKeys.PostgreSql, QueryKey = AutomaticQueryAttribute.QueryKeys.Delete,
        Query = "DELETE FROM \"AutomaticMultiTemplates\" WHERE \"id\" = @id;",
        Params = "id")]
    [Serializable]
    public class AutomaticMultiTemplate : IAutomaticMultiTemplate
    {
        public AutomaticMultiTemplate()
        {
        }

        // objs[0] must be a string array of column names and objs[1] an object array of values at
        // the same indexes; any other shape throws on the casts. Names match case-insensitively,
        // and columns not listed here, such as templatename, are skipped.
        public AutomaticMultiTemplate(params object[] objs)
        {
            var names = (string[])objs[0];
            var values = (object[])objs[1];
            for (int i = 0; i < names.Length; i++)
            {
                switch (names[i].ToLowerInvariant())
                {
                    // SelectByJob renames m.id to multitemplateid because the joined template's id
                    // comes back as templateid, and the two must stay apart.
                    case "multitemplateid":
                        Id = Convert.ToInt64(values[i]);
                        break;
                    case "jobid":
                        JobId = Convert.ToInt64(values[i]);
                        break;
                    case "position":
                        Position = Convert.ToInt32(values[i]);
                        break;
                }
            }
            // The template gets the same row arrays, so its fields come from the joined
            // VisualizationTemplate columns of that row.
            Template = new VisualizationTemplate(objs);
        }

        [AutomaticField(Name = "id", IsAuto = true, Alias = "multitemplateid", DbType = DbType.Int64, IsKey = true)]
        public long Id { get; set; }

        [AutomaticField(Name = "jobid", DbType = DbType.Int64)]
        public long JobId { get; set; }

        [AutomaticField(Name = "position", DbType = DbType.Int32)]
        public int Position { get; set; }

        [AutomaticField(Name = "template", IsRef = true, SaveRef = false, DbType = DbType.Object)]
        public IVisualizationTemplate Template { get; set; }
    }
}
