/*
 * Loads a stored visualization template by its database id in two steps. GetTemplateType reads the
 * full template list and returns the node type recorded for that id. GetTemplate loads that
 * template's single row into an ITemplate instance supplied by the caller. Both open a connection
 * from _factory, run a stored procedure that returns a ref cursor inside a read-committed
 * transaction, fill a DataSet, commit, and then read the rows from memory. The caller must create
 * the right concrete template, for example from GetTemplateType's result, before calling
 * GetTemplate, because GetTemplate deserializes into whatever instance it is given.
 */
using System;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Oracle.DataAccess.Client;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Properties=Jalvirio.Fdm.Database.OracleAdapter.Properties;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    partial class OracleStructuralDatabaseLayer : Jalvirio.Fdm.Common.Interfaces.DatabaseService.IStructuralDatabaseLayer
    {
        /// <summary>
        /// Scans every row returned by selectTemplates on the client side. The first row whose
        /// visualizationTemplateRef equals databaseId decides the result. For example, if a row has
        /// ref 42 and databaseId is 42, that row's nodeType is returned.
        /// </summary>
        private TemplateNodeType GetTemplateType(long databaseId)
        {
            using(DatabaseConnection<OracleConnection> c = _factory.Create(true))
            {
                try
                {
                    OracleConnection conn = c.Open();
                    using(OracleTransaction tran = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using(OracleCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tran;
                            try
                            {
                                cmd.CommandText = "selectTemplates";
                                cmd.CommandType = CommandType.StoredProcedure;
                                cmd.Parameters.Add(new
                                OracleParameter("outCursor", OracleDbType.RefCursor));
                                // The ref cursor output is what OracleDataAdapter turns into
                                // Tables[0].
                                cmd.Parameters[0].Direction = ParameterDirection.Output;

                                using (DataSet dataSet = new DataSet())
                                {
                                    // With the invariant locale, the later Convert calls do not
                                    // depend on the thread's culture.
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (OracleDataAdapter adapter =
                                    new OracleDataAdapter(cmd))
                                    {
                                        adapter.Fill(dataSet);
                                    }

                                    // Commit is called once Fill has buffered the cursor, and all
                                    // rows are read afterwards from the in-memory DataSet.
                                    tran.Commit();

                                    if ((dataSet.Tables.Count > 0))
                                    {
                                        DataRowCollection rows = dataSet.Tables[0].Rows;
                                        foreach(DataRow r in rows)
                                        {
                                            // Rows without a template reference cannot match and
                                            // are skipped.
                                            if (!r.IsNull("visualizationTemplateRef"))
                                            {
                                                long currentId = Convert.ToInt64(r["visualizationTemplateRef"], CultureInfo.InvariantCulture);
                                                if (currentId == databaseId)
                                                {
                                                    return (TemplateNodeType) Enum.ToObject(typeof(TemplateNodeType), r["nodeType"]);
                                                }
                                            }
                                        }
                                    }
                                }
                                // Reached when no table came back or no row matched, so an unknown
                                // id is reported as an error rather than a default type. This
                                // DatabaseException passes through the outer handlers unchanged,
                                // since those only catch OracleException.
                                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError);
                            }
                            catch (OracleException ex)
                            {
                                // Wraps Oracle errors raised while running the command or filling
                                // the DataSet.
                                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (OracleException ex)
                {
                    // Wraps Oracle errors raised by Open or BeginTransaction, before the inner try
                    // is entered.
                    throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
                }
            }
        }
        
        /// <summary>
        /// Fills the passed-in template in place and returns that same instance.
        /// </summary>
        private ITemplate GetTemplate(long databaseId, ITemplate template)
        {
            using (DatabaseConnection<OracleConnection> c = _factory.Create(true))
            {
                try
                {
                    OracleConnection conn = c.Open();
                    using (OracleTransaction tran = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = tran;
                            try
                            {
                                cmd.CommandText = "selectVisualizationTemplate";
                                cmd.CommandType = CommandType.StoredProcedure;
                                cmd.Parameters.Clear();
                                cmd.Parameters.Add(new
OracleParameter("templateId", OracleDbType.Int64)); 
                                // ODP.NET binds parameters by position by default, so templateId
                                // must be added before outCursor to match the procedure's argument
                                // order.
                                cmd.Parameters[0].Value = databaseId;
                                cmd.Parameters.Add(new
OracleParameter("outCursor", OracleDbType.RefCursor));
                                cmd.Parameters[1].Direction = ParameterDirection.Output;

                                using (DataSet dataSet = new DataSet())
                                {
                                    dataSet.Locale = CultureInfo.InvariantCulture;
                                    using (OracleDataAdapter adapter =
                                    new OracleDataAdapter(cmd))
                                    {
                                        adapter.Fill(dataSet);
                                    }

                                    tran.Commit();

                                    // Requires exactly one row; zero rows or several rows both
                                    // fall through to the exception below.
                                    if ((dataSet.Tables.Count > 0) && (dataSet.Tables[0].Rows.Count == 1))
                                    {
                                       
                                        DataRow row = dataSet.Tables[0].Rows[0];
                                        long id = Convert.ToInt64(row["id"], CultureInfo.InvariantCulture);
                                        // A null name or template column becomes an empty string,
                                        // so Deserialize then receives an empty string.
                                        string name = (row.IsNull("name") ? string.Empty : (string) row["name"]);
                                        string xmltemplate = (row.IsNull("template") ? string.Empty : (string) row["template"]);
                                        // Id and Name are assigned after Deserialize, so the
                                        // database id and name replace any values the serialized
                                        // text set.
                                        template.Deserialize(xmltemplate);
                                        template.Id = id;
                                        template.Name = name;
                                        return template;
                                    }
                                }
                                
                                // Reached when the cursor did not return exactly one row for
                                // databaseId.
                                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError);
                            }
                            catch (OracleException ex)
                            {
                                throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
                            }
                        }
                    }
                }
                catch (OracleException ex)
                {
                    throw new DatabaseException(Properties.ORResources.Txt_DatabaseError, ex);
                }
            }
        }
    }
}
