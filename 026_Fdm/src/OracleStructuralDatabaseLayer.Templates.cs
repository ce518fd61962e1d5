using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Database.OracleAdapter.Properties;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;

namespace Jalvirio.Fdm.Database.OracleAdapter
{
    /// <summary>
    /// Provides structural database layer features for an Oracle database.
    /// </summary>
    internal partial class OracleStructuralDatabaseLayer : IStructuralDatabaseLayer
    {
        /// <summary>
        /// Gets a visualization template from a specified Oracle database by the database identifier of the visualization template.        
        /// </summary>
        /// <param name="databaseId">
        /// The database identifier of the visualization template.
        /// </param>
        /// <returns>
        /// An instance of Jalvirio.Fdm.Common.Interfaces.TemplateService.ITemplate containing the visualization template.
        /// </returns>
        public ITemplate GetVisualizationTemplate(long databaseId)
        {
            TemplateNodeType templateType = GetTemplateType(databaseId);
            ITemplate template;
            if (templateType == TemplateNodeType.LiveTemplate)
            {
                // Create an instance of an ITemplate interface object.
                template = new LiveViewTemplate();
            }
            else
            {
                // Create an instance of an IVisualizationTemplate interface object.
                template = new VisualizationTemplate();
            }
            return GetTemplate(databaseId, template);
        }

        /// <summary>
        /// Updates a specified visual visualization template.
        /// </summary>
        /// <param name="visualizationTemplate">
        /// The visualization template to update.
        /// </param>
        public void UpdateVisualizationTemplate(ITemplate visualizationTemplate)
        {
            if (visualizationTemplate == null) { throw new ArgumentNullException("visualizationTemplate"); }

            using (DatabaseConnection<OracleConnection> databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection databaseConnector = databaseConnection.Open();
                    using (OracleTransaction transScope = databaseConnector.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand databaseCommand = databaseConnector.CreateCommand())
                        {
                            databaseCommand.Transaction = transScope;
                            databaseCommand.CommandType = CommandType.StoredProcedure;
                            try
                            {
                                // Execute the stored procedure: deleteTemplateConfigurations
                                databaseCommand.CommandText = "deleteTemplateConfigurations";
                                // Initializes the associated OracleParameters of the OracleCommand
                                databaseCommand.Parameters.Clear();
                                // Sets the parameter in the database command collection.
                                databaseCommand.Parameters.Add(new OracleParameter("templateId", OracleDbType.Decimal));
                                databaseCommand.Parameters[0].Value = visualizationTemplate.Id;
                                // Executes the given SQL statement or stored procedure
                                databaseCommand.ExecuteNonQuery();

                                // Execute the stored procedure: updateVisualizationTemplate
                                databaseCommand.CommandText = "updateVisualizationTemplate";
                                // Initializes the associated OracleParameters of the OracleCommand
                                databaseCommand.Parameters.Clear();
                                // Sets the parameter in the database command collection.
                                databaseCommand.Parameters.Add(new OracleParameter("templateId", OracleDbType.Decimal));
                                databaseCommand.Parameters[0].Value = visualizationTemplate.Id;
                                databaseCommand.Parameters.Add(new OracleParameter("templateName", OracleDbType.NVarchar2));
                                databaseCommand.Parameters[1].Value = visualizationTemplate.Name;
                                databaseCommand.Parameters.Add(new OracleParameter("templateString", OracleDbType.NClob));
                                databaseCommand.Parameters[2].Value = visualizationTemplate.Serialize();
                                // Executes the given SQL statement or stored procedure
                                databaseCommand.ExecuteNonQuery();

                                // Establishes the links between the visualization template and its respective database configurations.
                                IVisualizationTemplate visTemplate = visualizationTemplate as IVisualizationTemplate;
                                if (visTemplate != null)
                                {
                                    foreach (ITemplateData data in visTemplate.TemplateData)
                                    {
                                        // Execute the stored procedure for inserting template configuration references: insertTemplateConfigurationRef
                                        databaseCommand.CommandText = "insertTemplateConfigurationRef";
                                        // Initializes the associated OracleParameters of the OracleCommand
                                        databaseCommand.Parameters.Clear();
                                        // Sets the parameter in the database command collection.
                                        databaseCommand.Parameters.Add(new OracleParameter("templateRef", OracleDbType.Decimal));
                                        databaseCommand.Parameters[0].Value = visualizationTemplate.Id;
                                        databaseCommand.Parameters.Add(new OracleParameter("configRef", OracleDbType.Decimal));
                                        databaseCommand.Parameters[1].Value = data.ConfigurationDatabaseId;
                                        // Sets the parameter in the database command collection to return a value.
                                        // Input values could be passed by the VALUE property and output values could be returned to the user by the RETURNVALUE property.
                                        databaseCommand.Parameters.Add(new OracleParameter("returnValue", OracleDbType.Int64));
                                        databaseCommand.Parameters[2].Direction = ParameterDirection.Output;
                                        // Executes the given SQL statement or stored procedure
                                        databaseCommand.ExecuteNonQuery();
                                    }
                                }

                                // Updates the transaction
                                transScope.Commit();
                            }
                            catch (OracleException er)
                            {
                                transScope.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                            }
                            catch (DatabaseException er)
                            {
                                transScope.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                            }
                        }
                    }
                }
                catch (OracleException er)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                }
                catch (InvalidOperationException er)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                }
            }
        }

        /// <summary>
        /// Updates the name and parent of a template node.
        /// </summary>
        /// <param name="templateNode">
        /// The template node to update.
        /// </param>
        public void UpdateTemplateNodeNameAndParent(ITemplateNode templateNode)
        {            
            if(templateNode == null) { throw new ArgumentNullException("templateNode"); }

            using (DatabaseConnection<OracleConnection> databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection databaseConnector = databaseConnection.Open();
                    using (OracleTransaction transScope = databaseConnector.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand databaseCommand = databaseConnector.CreateCommand())
                        {
                            databaseCommand.CommandType = CommandType.StoredProcedure;                            
                            databaseCommand.Transaction = transScope;
                            try
                            {
                                if(templateNode.Parent != null)
                                {
                                    // Execute the stored procedure: updateTemplateNode
                                    databaseCommand.CommandText = "updateTemplateNode";
                                    // Initializes the associated OracleParameters of the OracleCommand
                                    databaseCommand.Parameters.Clear();
                                    databaseCommand.Parameters.Add(new OracleParameter("templateName", OracleDbType.NVarchar2));
                                    databaseCommand.Parameters[0].Value = templateNode.Name;
                                    databaseCommand.Parameters.Add(new OracleParameter("parentId", OracleDbType.Decimal));
                                    databaseCommand.Parameters[1].Value = templateNode.Parent.DatabaseId;
                                    databaseCommand.Parameters.Add(new OracleParameter("templateId", OracleDbType.Decimal));
                                    databaseCommand.Parameters[2].Value = templateNode.DatabaseId;
                                }
                                else
                                {
                                    // Execute the stored procedure: updateTemplateNodeName
                                    databaseCommand.CommandText = "updateTemplateNodeName";
                                    // Initializes the associated OracleParameters of the OracleCommand
                                    databaseCommand.Parameters.Clear();
                                    databaseCommand.Parameters.Add(new OracleParameter("templateName", OracleDbType.NVarchar2));
                                    databaseCommand.Parameters[0].Value = templateNode.Name;
                                    databaseCommand.Parameters.Add(new OracleParameter("templateId", OracleDbType.Decimal));
                                    databaseCommand.Parameters[1].Value = templateNode.DatabaseId;
                                }
                                // Executes the given SQL statement or stored procedure
                                databaseCommand.ExecuteNonQuery();
                                
                                // Updates the transaction.        
                                transScope.Commit();
                            }
                            catch (OracleException er)
                            {
                                transScope.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                            }
                            catch (DatabaseException er)
                            {
                                transScope.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                            }
                        }
                    }
                }
                catch (OracleException er)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                }
                catch (InvalidOperationException er)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                }
            }
        }

        /// <summary>
        /// Creates a new template folder node.
        /// </summary>
        /// <param name="parentNode">
        /// The owning template node.
        /// </param>
        /// <param name="name">
        /// The name of the template folder node.
        /// </param>
        /// <returns>
        /// An instance of an Jalvirio.Fdm.Common.Interfaces.TemplateService.ITemplateNode, containing 
        /// the created template folder node.
        /// </returns>
        public ITemplateNode CreateTemplateFolderNode(ITemplateNode parentNode, string name)
        {
            if (parentNode == null) { throw new ArgumentNullException("parentNode"); }
            
            using (DatabaseConnection<OracleConnection> databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection databaseConnector = databaseConnection.Open();                    
                    using (OracleCommand databaseCommand = databaseConnector.CreateCommand())
                    {
                        // Execute the stored procedure: insertTemplateNode
                        databaseCommand.CommandText = "insertTemplateNode";
                        databaseCommand.CommandType = CommandType.StoredProcedure;
                        // Initializes the associated OracleParameters of the OracleCommand
                        databaseCommand.Parameters.Clear();
                        // Sets the parameters in the database command collection.
                        databaseCommand.Parameters.Add(new OracleParameter("parentId", OracleDbType.Decimal));
                        databaseCommand.Parameters[0].Value = parentNode.DatabaseId;
                        databaseCommand.Parameters.Add(new OracleParameter("templateName", OracleDbType.NVarchar2));
                        databaseCommand.Parameters[1].Value = name;
                        databaseCommand.Parameters.Add(new OracleParameter("templateNodeType", OracleDbType.Byte));
                        databaseCommand.Parameters[2].Value = TemplateNodeType.FolderNode;
                        databaseCommand.Parameters.Add(new OracleParameter("visualizationTemplateId", OracleDbType.Decimal));
                        databaseCommand.Parameters[3].Value = null;
                        // Sets the parameter in the database command collection to return a value.
                        // Input values could be passed by the VALUE property and output values could be returned to the user by the RETURNVALUE property.
                        databaseCommand.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Int64));
                        databaseCommand.Parameters[4].Direction = ParameterDirection.Output;
                        // Executes the given SQL statement or stored procedure
                        databaseCommand.ExecuteNonQuery();             
                        // Return the return value.
                        OracleDecimal returnValue = (OracleDecimal)databaseCommand.Parameters[4].Value;
                        long newTemplateID = Convert.ToInt64(returnValue.Value, CultureInfo.InvariantCulture);

                        return new TemplateNode
                                       {
                                           Parent = parentNode,
                                           Name = name,
                                           NodeType = TemplateNodeType.FolderNode,
                                           DatabaseId = newTemplateID
                                       };
                    }
                }
                catch (OracleException er)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                }
            }
        }

        /// <summary>
        /// Creates a new template node in addition of a visualization template associated with it.  
        /// </summary>
        /// <param name="parentNode">
        /// The owning template node.
        /// </param>
        /// <param name="name">
        /// The name of the created template node.
        /// </param>
        /// <param name="visualizationTemplate">
        /// The visualization template associated with the template node.
        /// </param>
        /// <returns>
        /// An instance of an Jalvirio.Fdm.Common.Interfaces.TemplateService.ITemplateNode, containing 
        /// the created template node.
        /// </returns>
        public ITemplateNode CreateTemplateNode(ITemplateNode parentNode, string name, ITemplate visualizationTemplate)
        {
            if(parentNode == null) { throw new ArgumentNullException("parentNode"); }
            if(visualizationTemplate == null) { throw new ArgumentNullException("visualizationTemplate"); }
            
            using (DatabaseConnection<OracleConnection> databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection databaseConnector = databaseConnection.Open();                    
                    using (OracleTransaction transScope = databaseConnector.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand databaseCommand = databaseConnector.CreateCommand())
                        {
                            databaseCommand.CommandType = CommandType.StoredProcedure;
                            databaseCommand.Transaction = transScope;
                            
                            try
                            {
                                // Execute the stored procedure: insertVisualizationTemplate
                                databaseCommand.CommandText = "insertVisualizationTemplate";
                                // Initializes the associated OracleParameters of the OracleCommand
                                databaseCommand.Parameters.Clear();                                
                                // Sets the parameters in the database command collection.
                                databaseCommand.Parameters.Add(new OracleParameter("templateName", OracleDbType.NVarchar2));
                                databaseCommand.Parameters[0].Value = visualizationTemplate.Name;
                                databaseCommand.Parameters.Add(new OracleParameter("templateText", OracleDbType.NClob));
                                databaseCommand.Parameters[1].Value = visualizationTemplate.Serialize();
                                // Sets the parameter in the database command collection to return a value.
                                // Input values could be passed by the VALUE property and output values could be returned to the user by the RETURNVALUE property.
                                databaseCommand.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Int64));
                                databaseCommand.Parameters[2].Direction = ParameterDirection.Output;                                
                                // Executes the given SQL statement or stored procedure
                                databaseCommand.ExecuteNonQuery();
                                // Return the return value.
                                OracleDecimal returnValue = (OracleDecimal)databaseCommand.Parameters[2].Value; 
                                long newVisTemplateID = Convert.ToInt64(returnValue.Value, CultureInfo.InvariantCulture);
                                // Sets the identifier of the new visualization template in the visualization template object.
                                visualizationTemplate.Id = newVisTemplateID;

                                // Establishes the link between the visualization template and its respective database configurations.
                                IVisualizationTemplate visTemplate = visualizationTemplate as IVisualizationTemplate;
                                if(visTemplate != null && visTemplate.TemplateData != null)
                                {
                                    foreach (ITemplateData data in visTemplate.TemplateData)
                                    {
                                        // Execute the stored procedure for inserting template configuration references: insertTemplateConfigurationRef
                                        databaseCommand.CommandText = "insertTemplateConfigurationRef";
                                        // Initializes the associated OracleParameters of the OracleCommand
                                        databaseCommand.Parameters.Clear();
                                        // Sets the parameters in the database command collection.
                                        databaseCommand.Parameters.Add(new OracleParameter("templateRef", OracleDbType.Decimal));
                                        databaseCommand.Parameters[0].Value = newVisTemplateID;
                                        databaseCommand.Parameters.Add(new OracleParameter("configRef", OracleDbType.Decimal));
                                        databaseCommand.Parameters[1].Value = data.ConfigurationDatabaseId;
                                        // Sets the parameter in the database command collection to return a value.
                                        // Input values could be passed by the VALUE property and output values could be returned to the user by the RETURNVALUE property.
                                        databaseCommand.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Int64));
                                        databaseCommand.Parameters[2].Direction = ParameterDirection.Output;
                                        // Executes the given SQL statement or stored procedure
                                        databaseCommand.ExecuteNonQuery();
                                    }
                                }                         
                                
                                // Execute the stored procedure: insertTemplateNode
                                databaseCommand.CommandText = "insertTemplateNode";
                                // Initializes the associated OracleParameters of the OracleCommand
                                databaseCommand.Parameters.Clear();

                                // Sets the parameters in the database command collection.
                                databaseCommand.Parameters.Add(new OracleParameter("parentId", OracleDbType.Decimal));
                                databaseCommand.Parameters[0].Value = parentNode.DatabaseId;
                                databaseCommand.Parameters.Add(new OracleParameter("templateName", OracleDbType.NVarchar2));
                                databaseCommand.Parameters[1].Value = name;
                                databaseCommand.Parameters.Add(new OracleParameter("templateNodeType", OracleDbType.Byte));
                                if(visTemplate != null)
                                {
                                    databaseCommand.Parameters[2].Value = (byte)TemplateNodeType.VisualizationTemplate;
                                }
                                else
                                {
                                    databaseCommand.Parameters[2].Value = (byte)TemplateNodeType.LiveTemplate;
                                }
                                databaseCommand.Parameters.Add(new OracleParameter("visualizationTemplateId", OracleDbType.Decimal));
                                databaseCommand.Parameters[3].Value = newVisTemplateID;
                                // Sets the parameter in the database command collection to return a value.
                                // Input values could be passed by the VALUE property and output values could be returned to the user by the RETURNVALUE property.
                                databaseCommand.Parameters.Add(new OracleParameter("resultValue", OracleDbType.Int64));
                                databaseCommand.Parameters[4].Direction = ParameterDirection.Output;
                                // Executes the given SQL statement or stored procedure
                                databaseCommand.ExecuteNonQuery();
                                
                                // Returns the return value.
                                returnValue  = (OracleDecimal)databaseCommand.Parameters[4].Value; 
                                long newTemplateID = Convert.ToInt64(returnValue.Value, CultureInfo.InvariantCulture);
                                
                                // Updates the transaction.
                                transScope.Commit();

                                return new TemplateNode
                                {
                                    Parent = parentNode,
                                    Name = name,
                                    NodeType = visTemplate != null ? TemplateNodeType.VisualizationTemplate : TemplateNodeType.LiveTemplate,
                                    DatabaseId = newTemplateID,
                                    VisualizationTemplateRef = newVisTemplateID
                                };
                            }
                            catch (OracleException er)
                            {
                                transScope.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                            }
                            catch (DatabaseException er)
                            {
                                transScope.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                            }
                        }
                    }
                }
                catch (OracleException er)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                }
                catch (InvalidOperationException er)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                }
            }
        }        

        /// <summary>
        /// Removes a specified template node including all its children.
        /// </summary>
        /// <param name="node">
        /// The template node to remove.
        /// </param>
        /// <remarks>
        /// This operation removes also the template node (with its children) configuration reference links.
        /// </remarks>
        public void RemoveTemplateNode(ITemplateNode node)
        {
            using (DatabaseConnection<OracleConnection> databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection databaseConnector = databaseConnection.Open();                    
                    using (OracleTransaction transScope = databaseConnector.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand databaseCommand = databaseConnector.CreateCommand())
                        {
                            databaseCommand.Transaction = transScope;
                            try
                            {
                                OracleStructuralDatabaseLayerHelper.RemoveTemplateRootFirst(node, databaseCommand);
                                // Updates the transaction
                                transScope.Commit();
                            }
                            catch (OracleException er)
                            {
                                transScope.Rollback();
                                throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                            }
                        }
                    }
                }
                catch (OracleException er)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                }
            }
        }

        /// <summary>
        /// Gets a list of visualization template identifiers referenced by the configuration with id <c>configurationId</c>.
        /// </summary>
        /// <param name="configurationId">
        /// The id of the configuration referenced by the visualization templates.
        /// </param>
        /// <returns>
        /// A list of visualization template identifiers referenced by the configuration with id <c>configurationId</c>.
        /// </returns>
        public IList<long> GetTemplateIdsForConfiguration(long configurationId)
        {
            List<long> visTemplateIds = new List<long>();
            using (DatabaseConnection<OracleConnection> databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection databaseConnector = databaseConnection.Open();                    
                    using (OracleTransaction transScope = databaseConnector.BeginTransaction(IsolationLevel.ReadCommitted))
                    {
                        using (OracleCommand databaseCommand = databaseConnector.CreateCommand())
                        {
                            databaseCommand.Transaction = transScope;
                            try
                            {
                                string strSQL = ORResources.Sql_SelectTemplateConfigurations;
                                databaseCommand.CommandText = strSQL;
                                databaseCommand.Parameters.Clear();

                                databaseCommand.Parameters.Add(new OracleParameter("configurationRef", OracleDbType.Decimal));
                                databaseCommand.Parameters[0].Value = configurationId;

                                // Executes the SQL query
                                using (DataSet dataSet = new DataSet{ Locale = CultureInfo.InvariantCulture })
                                {
                                    using (OracleDataAdapter dataAdapter = new OracleDataAdapter(databaseCommand))
                                    {
                                        dataAdapter.Fill(dataSet);
                                    }

                                    // Updates the transaction
                                    transScope.Commit();

                                    if (dataSet.Tables.Count > 0)
                                    {
                                        foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                                        {
                                            long id = Convert.ToInt64(dataRow["visualizationTemplateRef"], CultureInfo.InvariantCulture);
                                            visTemplateIds.Add(id);
                                        }
                                    }
                                }
                            }
                            catch (OracleException er)
                            {
                                throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                            }
                        }
                    }
                }
                catch (OracleException er)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                }
            }
            return visTemplateIds;
        }

        /// <summary>
        /// Retrieves the template node with the given <c>nodeName</c> and <c>nodeType</c>.
        /// Returns null if node was not found.
        /// </summary>
        /// <param name="nodeName">
        /// The name of the node to find.
        /// </param>
        /// <param name="nodeType">
        /// The type of the node to find.
        /// </param>        
        /// <returns>
        /// An instance of an Jalvirio.Fdm.Common.Interfaces.TemplateService.ITemplateNode.
        /// </returns>
        public ITemplateNode GetNodeByNameAndType(string nodeName, TemplateNodeType nodeType)
        {
            using (DatabaseConnection<OracleConnection> databaseConnection = _factory.Create(true))
            {
                try
                {
                    OracleConnection databaseConnector = databaseConnection.Open();                    
                    using (OracleCommand databaseCommand = databaseConnector.CreateCommand())
                    {
                        // Sets the SQL query selecting the template node by name and type
                        databaseCommand.CommandText = ORResources.Sql_SelectTemplateNodeByName;                        
                        // Set the VALUE property through the named parameters            
                        databaseCommand.Parameters.Add(":nodeTypeRef", (byte)nodeType);
                        databaseCommand.Parameters.Add(":nameRef", OracleDbType.NVarchar2, nodeName, ParameterDirection.Input);

                        // Execute the datasets
                        using (DataSet dataSet = new DataSet() { Locale = CultureInfo.InvariantCulture })
                        {
                            using (OracleDataAdapter dataAdapter = new OracleDataAdapter(databaseCommand))
                            {
                                dataAdapter.Fill(dataSet);
                            }

                            if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                            {
                                DataRow dataRow = dataSet.Tables[0].Rows[0];
                                return new TemplateNode
                                {
                                    DatabaseId = Convert.ToInt64(dataRow["id"], CultureInfo.InvariantCulture),
                                    Name = nodeName,
                                    NodeType = nodeType,
                                    VisualizationTemplateRef = dataRow.IsNull("visualizationTemplateRef") ? -1 :
                                        Convert.ToInt64(dataRow["visualizationTemplateRef"], CultureInfo.InvariantCulture)
                                };
                            }
                        }
                    }
                    return null;
                }
                catch (OracleException er)
                {
                    throw new DatabaseException(ORResources.Txt_DatabaseError, er);
                }                
            }
        }
    }
}
