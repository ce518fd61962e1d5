/*
 * Provides the public template-tree and user operations of the PostgreSQL structural database
 * layer. Template nodes can be renamed or reparented, created as folders, or created together with
 * their visualization template and configuration references. They can also be removed through a
 * helper or looked up by configuration or by name and type. Users can be inserted (with an extra
 * password row when a password is set), updated and deleted. Every method takes a connection from
 * the shared _factory. Multi-step writes and the removal run inside one transaction that is rolled
 * back on failure, while single-statement writes run without an explicit transaction. Caught
 * NpgsqlExceptions are rethrown as DatabaseException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Npgsql;
using Jalvirio.Fdm.Common.BusinessEntities.Database;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter.Properties;

namespace Jalvirio.Fdm.Database.PostgreSqlAdapter
{

/// <summary>
/// Implementation of the postgreSql engine.
/// </summary>
internal partial class PostgreStructuralDatabaseLayer : IStructuralDatabaseLayer
{
    /// <summary>
    /// UpdateTemplateNodeNameAndParent
    /// </summary>
    public void UpdateTemplateNodeNameAndParent(ITemplateNode templateNode)
    {
        // A null node is rejected before any connection is opened.
        if (templateNode == null)
        {
            throw new ArgumentNullException("templateNode");
        }

        using (var connectionWrapper = _factory.Create(true))
        {
            try
            {
                var connection = connectionWrapper.Open();
                using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Transaction = transaction;

                    try
                    {
                        // A node without a Parent uses the name-only procedure and leaves the
                        // stored parent untouched; with a Parent, the parent's DatabaseId is
                        // written as the new parent.
                        if (templateNode.Parent != null)
                        {
                            cmd.CommandText = "updateTemplateNodeNameAndParent";
                            cmd.Parameters.Clear();
                            // Each value is set through the index returned by its Add order, so
                            // inserting or reordering an Add call shifts every later index.
                            cmd.Parameters.Add(new NpgsqlParameter("templateName", NpgsqlTypes.NpgsqlDbType.Varchar));
                            cmd.Parameters[0].Value = templateNode.Name;
                            cmd.Parameters.Add(new NpgsqlParameter("parentId", NpgsqlTypes.NpgsqlDbType.Bigint));
                            cmd.Parameters[1].Value = templateNode.Parent.DatabaseId;
                            cmd.Parameters.Add(new NpgsqlParameter("templateId", NpgsqlTypes.NpgsqlDbType.Bigint));
                            cmd.Parameters[2].Value = templateNode.DatabaseId;
                        }
                        else
                        {
                            cmd.CommandText = "updateTemplateNodeName";
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add(new NpgsqlParameter("templateName", NpgsqlTypes.NpgsqlDbType.Varchar));
                            cmd.Parameters[0].Value = templateNode.Name;
                            cmd.Parameters.Add(new NpgsqlParameter("templateId", NpgsqlTypes.NpgsqlDbType.Bigint));
                            cmd.Parameters[1].Value = templateNode.DatabaseId;
                        }
                        // The single statement still runs in a Serializable transaction, so it is
                        // rolled back if anything before the commit throws an NpgsqlException.
                        cmd.ExecuteNonQuery();
                        transaction.Commit();
                    }
                    catch (NpgsqlException ex)
                    {
                        transaction.Rollback();

                        throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                    }
                    catch (DatabaseException ex)
                    {
                        // A DatabaseException raised inside the block is rolled back and wrapped
                        // again, so callers can receive a DatabaseException nested inside another.
                        transaction.Rollback();

                        throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                    }
                }
            }
            catch (NpgsqlException ex)
            {
                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
            }
            catch (InvalidOperationException ex)
            {
                // An InvalidOperationException from anywhere in the block is also reported as a
                // DatabaseException instead of escaping.
                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
            }
        }
    }

    /// <summary>
	/// CreateTemplateFolderNode
	/// </summary>
	public ITemplateNode CreateTemplateFolderNode(ITemplateNode parentNode, string name)
    {
        if (parentNode == null)
        {
            throw new ArgumentNullException("parentNode");
        }

        // No transaction is opened because the folder needs only one insert.
        using (var setup = _factory.Create(true))
        {
            try
            {

                var connection = setup.Open();
                using (var command = connection.CreateCommand())
                {

                    command.CommandText = "insertTemplateNode";
                    command.CommandType = CommandType.StoredProcedure;

                    // The fresh command has no parameters; the Clear mirrors the other methods and
                    // has no effect here.
                    command.Parameters.Clear();

                    command.Parameters.Add(new NpgsqlParameter("parentId", NpgsqlTypes.NpgsqlDbType.Bigint));
                    command.Parameters[0].Value = parentNode.DatabaseId;

                    command.Parameters.Add(new NpgsqlParameter("templateName", NpgsqlTypes.NpgsqlDbType.Varchar));
                    command.Parameters[1].Value = name;

                    command.Parameters.Add(new NpgsqlParameter("templateNodeType", NpgsqlTypes.NpgsqlDbType.Smallint));
                    // The node type is sent as a byte inside a Smallint parameter, matching how
                    // GetTemplateType reads nodeType back as a short.
                    command.Parameters[2].Value = (byte)TemplateNodeType.FolderNode;

                    command.Parameters.Add(new NpgsqlParameter("visualizationTemplateId", NpgsqlTypes.NpgsqlDbType.Bigint));
                    // A folder references no visualization template, so this parameter is bound to
                    // a database NULL rather than omitted.
                    command.Parameters[3].Value = DBNull.Value;

                    // The procedure's scalar result is taken as the new node id; Convert.ToInt64
                    // accepts any numeric type the procedure returns, and a null result would
                    // become 0.
                    var newId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

                    // The returned node is built from the arguments and the new id and is not read
                    // back; its VisualizationTemplateRef is left at its default.
                    return new TemplateNode()
                    {
                        Parent = parentNode,
                        Name = name,
                        NodeType = TemplateNodeType.FolderNode,
                        DatabaseId = newId
                    };

                }
            }
            catch (NpgsqlException npgsqlEx)
            {
                throw new DatabaseException(PGResources.Txt_DatabaseError, npgsqlEx);
            }
        }
    }

    /// <summary>
    /// CreateTemplateNode
    /// </summary>
    public ITemplateNode CreateTemplateNode(ITemplateNode parentNode, string name, ITemplate visualizationTemplate)
    {
        // Both arguments are checked before any connection is opened; the name is passed through
        // unchecked.
        if (parentNode == null)
        {
            throw new ArgumentNullException("parentNode");
        }

        if (visualizationTemplate == null)
        {
            throw new ArgumentNullException("visualizationTemplate");
        }

        using (var setup = _factory.Create(true))
        {
            try
            {
                var connection = setup.Open();
                // The template insert, the configuration references and the tree node share one
                // Serializable transaction, so a failure in any step rolls back all earlier
                // inserts.
                using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                using (var command = connection.CreateCommand())
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Transaction = transaction;

                    try
                    {
                        // insert visualization template
                        command.CommandText = "insertVisualizationTemplate";
                        command.Parameters.Clear();

                        command.Parameters.Add(new NpgsqlParameter("templateName", NpgsqlTypes.NpgsqlDbType.Varchar));
                        command.Parameters[0].Value = visualizationTemplate.Name;

                        command.Parameters.Add(new NpgsqlParameter("templateText", NpgsqlTypes.NpgsqlDbType.Text));
                        command.Parameters[1].Value = visualizationTemplate.Serialize();

                        // The id returned by the template insert is needed both for the
                        // configuration references and for the tree node.
                        var templateId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

                        // update id in the template
                        visualizationTemplate.Id = templateId;

                        // Only templates that implement IVisualizationTemplate carry TemplateData;
                        // any other ITemplate skips the configuration references entirely.
                        var visualizationTemplateBase = visualizationTemplate as IVisualizationTemplate;
                        if (visualizationTemplateBase != null && visualizationTemplateBase.TemplateData != null)
                        {
                            // add configurations refs
                            foreach (var templateData in visualizationTemplateBase.TemplateData)
                            {
                                // One reference row is inserted per TemplateData entry, reusing
                                // the same command with its parameters cleared each time.
                                command.CommandText = "insertTemplateConfigurationRef";
                                command.Parameters.Clear();

                                command.Parameters.Add(new NpgsqlParameter("templateRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                                command.Parameters[0].Value = templateId;

                                command.Parameters.Add(new NpgsqlParameter("configRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                                command.Parameters[1].Value = templateData.ConfigurationDatabaseId;

                                command.ExecuteNonQuery();
                            }
                        }

                        // insert tree node
                        command.CommandText = "insertTemplateNode";
                        command.Parameters.Clear();

                        command.Parameters.Add(new NpgsqlParameter("parentId", NpgsqlTypes.NpgsqlDbType.Bigint));
                        command.Parameters[0].Value = parentNode.DatabaseId;

                        command.Parameters.Add(new NpgsqlParameter("templateName", NpgsqlTypes.NpgsqlDbType.Varchar));
                        command.Parameters[1].Value = name;

                        command.Parameters.Add(new NpgsqlParameter("templateNodeType", NpgsqlTypes.NpgsqlDbType.Smallint));
                        // The runtime type decides the node type: an IVisualizationTemplate
                        // becomes PredefinedVisualizationTemplate and any other template
                        // UserVisualizationTemplate; the returned node below applies the same
                        // rule.
                        command.Parameters[2].Value = visualizationTemplateBase != null ? (byte)TemplateNodeType.PredefinedVisualizationTemplate : (byte)TemplateNodeType.UserVisualizationTemplate;

                        command.Parameters.Add(new NpgsqlParameter("visualizationTemplateId", NpgsqlTypes.NpgsqlDbType.Bigint));
                        // The node links to the template row created above through templateId.
                        command.Parameters[3].Value = templateId;

                        var newId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

                        // The commit comes only after the node id is known, so the returned node
                        // always describes committed rows.
                        transaction.Commit();

                        return new TemplateNode()
                        {
                            Parent = parentNode,
                            Name = name,
                            NodeType = visualizationTemplateBase == null ? TemplateNodeType.UserVisualizationTemplate : TemplateNodeType.PredefinedVisualizationTemplate,
                            DatabaseId = newId,
                            VisualizationTemplateRef = templateId
                        };
                    }
                    catch (NpgsqlException ex)
                    {
                        transaction.Rollback();

                        throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                    }
                    catch (DatabaseException ex)
                    {
                        // A DatabaseException raised inside the block also rolls back every insert
                        // and is wrapped again.
                        transaction.Rollback();

                        throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                    }
                }
            }
            catch (NpgsqlException ex)
            {
                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
            }
            catch (InvalidOperationException ex)
            {
                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
            }
        }
    }

    /// <summary>
    /// RemoveTemplateNode
    /// </summary>
    public void RemoveTemplateNode(ITemplateNode node)
    {
        // The node is not checked for null here; it goes straight to the helper.
        using (var setup = _factory.Create(true))
        {
            try
            {
                var connection = setup.Open();
                using (var transaction = connection.BeginTransaction(IsolationLevel.Serializable))
                using (var command = connection.CreateCommand())
                {
                    // No CommandText or CommandType is set here; the helper configures the
                    // command, and every statement it runs shares this Serializable transaction.
                    command.Transaction = transaction;
                    try
                    {
                        // The commit follows only if the helper returns normally, so a failure
                        // midway leaves the tree as it was.
                        PostgreStructuralDatabaseLayerHelper.RemoveTemplateRootFirst(node, command);
                        transaction.Commit();
                    }
                    catch (NpgsqlException ex)
                    {
                        transaction.Rollback();

                        throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                    }
                }
            }
            catch (NpgsqlException ex)
            {
                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
            }
        }
    }

    /// <summary>
	/// GetTemplateIdsForConfiguration
	/// </summary>
	public IList<long> GetTemplateIdsForConfiguration(long configurationId)
    {
        // The list is created up front, so a configuration without references yields an empty list
        // rather than null.
        IList<long> templateIds = new List<long>();
        using (var setup = _factory.Create(true))
        {
            try
            {
                var connection = setup.Open();
                using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                using (var command = connection.CreateCommand())
                {
                    command.Transaction = transaction;

                    try
                    {
                        using (var dataSet = new DataSet())
                        {
                            dataSet.Locale = CultureInfo.InvariantCulture;

                            // The SQL text comes from resources and runs with the default Text
                            // command type, hence the parameter name carries the @ prefix.
                            command.CommandText = PGResources.Sql_SelectTemplateConfigurations;

                            command.Parameters.Clear();
                            command.Parameters.Add(new NpgsqlParameter("@configurationRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                            command.Parameters[0].Value = configurationId;

                            using (var adapter = new NpgsqlDataAdapter(command))
                            {
                                adapter.Fill(dataSet);
                            }

                            // The commit happens before the rows are copied; the DataSet already
                            // holds them.
                            transaction.Commit();

                            if (dataSet.Tables.Count > 0)
                            {
                                foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                                {
                                    // The cast assumes a non-null visualizationTemplateRef in
                                    // every row; the ids are added in the order returned,
                                    // duplicates included.
                                    var templateId = (long)dataRow["visualizationTemplateRef"];
                                    templateIds.Add(templateId);
                                }
                            }
                        }
                    }
                    catch (NpgsqlException ex)
                    {
                        transaction.Rollback();

                        throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                    }
                }
            }
            catch (NpgsqlException ex)
            {
                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
            }
        }

        return templateIds;
    }

    /// <summary>
    /// GetNodeByNameAndType
    /// </summary>
    public ITemplateNode GetNodeByNameAndType(string nodeName, TemplateNodeType nodeType)
    {
        using (var setup = _factory.Create(true))
        {
            try
            {
                var connection = setup.Open();
                // A plain read without an explicit transaction.
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = PGResources.Sql_SelectTemplateNodeByName;
                    // The node type is bound as a byte, matching the Smallint storage used by the
                    // insert methods.
                    command.Parameters.AddWithValue("@nodeTypeRef", (byte)nodeType);
                    command.Parameters.AddWithValue("@nameRef", nodeName);
                    using (var dataSet = new DataSet())
                    {
                        dataSet.Locale = CultureInfo.InvariantCulture;

                        // Fill dataset
                        using (var adapter = new NpgsqlDataAdapter(command))
                        {
                            adapter.Fill(dataSet);
                        }

                        // When several rows match, only the first one is used.
                        if (dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                        {
                            var dataRow = dataSet.Tables[0].Rows[0];

                            // Name and NodeType come from the arguments, not from the row, and
                            // Parent is left unset.
                            return new TemplateNode
                            {
                                DatabaseId = (long)dataRow["id"],
                                Name = nodeName,
                                NodeType = nodeType,
                                VisualizationTemplateRef = dataRow.IsNull("visualizationTemplateRef") ? -1 : (long)dataRow["visualizationTemplateRef"]
                            };
                        }
                    }

                    // null means no node with this name and type exists.
                    return null;
                }
            }
            catch (NpgsqlException ex)
            {
                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
            }
        }
    }

    /// <summary>
    /// CreateUser
    /// </summary>
    public void CreateUser(IUser newUser)
    {
        // The user is checked before any connection is opened.
        if (newUser == null)
        {
            throw new ArgumentNullException("newUser");
        }

        using (var setup = _factory.Create(true))
        {
            try
            {
                var connection = setup.Open();
                // The user insert and the password insert share one ReadCommitted transaction, so
                // a failing password insert also removes the new user row.
                using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
                using (var command = connection.CreateCommand())
                {
                    command.Transaction = transaction;

                    try
                    {
                        command.CommandText = "insertUser";
                        command.CommandType = CommandType.StoredProcedure;

                        command.Parameters.Clear();

                        command.Parameters.Add(new NpgsqlParameter("userId", NpgsqlTypes.NpgsqlDbType.Varchar));
                        command.Parameters[0].Value = newUser.UserId;

                        command.Parameters.Add(new NpgsqlParameter("realName", NpgsqlTypes.NpgsqlDbType.Varchar));
                        command.Parameters[1].Value = newUser.RealName;

                        command.Parameters.Add(new NpgsqlParameter("userRole", NpgsqlTypes.NpgsqlDbType.Smallint));
                        command.Parameters[2].Value = (byte)newUser.AccessRole;

                        command.Parameters.Add(new NpgsqlParameter("userPassword", NpgsqlTypes.NpgsqlDbType.Varchar));
                        command.Parameters[3].Value = newUser.Password;

                        command.Parameters.Add(new NpgsqlParameter("changePassword", NpgsqlTypes.NpgsqlDbType.Smallint));
                        // Convert.ToByte turns each boolean flag into 0 or 1 for the Smallint
                        // columns.
                        command.Parameters[4].Value = Convert.ToByte(newUser.ChangePasswordAfterFirstLogin);

                        command.Parameters.Add(new NpgsqlParameter("failedLogins", NpgsqlTypes.NpgsqlDbType.Smallint));
                        command.Parameters[5].Value = Convert.ToByte(newUser.FailedLogins);

                        command.Parameters.Add(new NpgsqlParameter("loginTimestamp", NpgsqlTypes.NpgsqlDbType.Timestamp));
                        command.Parameters[6].Value = newUser.LoginTimeStamp;

                        command.Parameters.Add(new NpgsqlParameter("passwordTimestamp", NpgsqlTypes.NpgsqlDbType.Timestamp));
                        command.Parameters[7].Value = newUser.PasswordTimestamp;

                        command.Parameters.Add(new NpgsqlParameter("passwordEnabled", NpgsqlTypes.NpgsqlDbType.Smallint));
                        command.Parameters[8].Value = Convert.ToByte(newUser.Enabled);

                        var newId = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                        // DatabaseId is set on the caller's object before the commit; if the
                        // password insert fails and rolls back, the object keeps the id of a
                        // removed row.
                        newUser.DatabaseId = newId;

                        // The password row is written only for a non-empty password and reuses the
                        // same password and timestamp sent to insertUser.
                        if (!String.IsNullOrEmpty(newUser.Password))
                        {
                            command.CommandText = "insertUserPassword";
                            command.CommandType = CommandType.StoredProcedure;

                            command.Parameters.Clear();

                            command.Parameters.Add(new NpgsqlParameter("userRef", NpgsqlTypes.NpgsqlDbType.Bigint));
                            command.Parameters[0].Value = newUser.DatabaseId;

                            command.Parameters.Add(new NpgsqlParameter("passwordTimestamp", NpgsqlTypes.NpgsqlDbType.Timestamp));
                            command.Parameters[1].Value = newUser.PasswordTimestamp;

                            command.Parameters.Add(new NpgsqlParameter("userPassword", NpgsqlTypes.NpgsqlDbType.Varchar));
                            command.Parameters[2].Value = newUser.Password;

                            // The scalar result of the password insert is not used.
                            command.ExecuteScalar();
                        }

                        transaction.Commit();
                    }
                    catch (NpgsqlException ex)
                    {
                        transaction.Rollback();

                        throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
                    }
                }
            }
            catch (NpgsqlException ex)
            {
                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
            }
        }
    }

    /// <summary>
    /// UpdateUser
    /// </summary>
    public void UpdateUser(IUser user)
    {
        if (user == null)
        {
            throw new ArgumentNullException("user");
        }

        using (var setup = _factory.Create(true))
        {
            try
            {
                var connection = setup.Open();
                // A single update statement without an explicit transaction; the row is identified
                // by DatabaseId, so UserId is updated along with the other fields.
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "updateUser";
                    command.CommandType = CommandType.StoredProcedure;

                    command.Parameters.Clear();

                    command.Parameters.Add(new NpgsqlParameter("userId", NpgsqlTypes.NpgsqlDbType.Varchar));
                    command.Parameters[0].Value = user.UserId;

                    command.Parameters.Add(new NpgsqlParameter("realName", NpgsqlTypes.NpgsqlDbType.Varchar));
                    command.Parameters[1].Value = user.RealName;

                    command.Parameters.Add(new NpgsqlParameter("userRole", NpgsqlTypes.NpgsqlDbType.Smallint));
                    command.Parameters[2].Value = (byte)user.AccessRole;

                    command.Parameters.Add(new NpgsqlParameter("userPassword", NpgsqlTypes.NpgsqlDbType.Varchar));
                    // The password is written as given, and unlike CreateUser no
                    // insertUserPassword row is added here.
                    command.Parameters[3].Value = user.Password;

                    command.Parameters.Add(new NpgsqlParameter("changePassword", NpgsqlTypes.NpgsqlDbType.Smallint));
                    command.Parameters[4].Value = Convert.ToByte(user.ChangePasswordAfterFirstLogin);

                    command.Parameters.Add(new NpgsqlParameter("failedLogins", NpgsqlTypes.NpgsqlDbType.Smallint));
                    command.Parameters[5].Value = Convert.ToByte(user.FailedLogins);

                    command.Parameters.Add(new NpgsqlParameter("loginTimestamp", NpgsqlTypes.NpgsqlDbType.Timestamp));
                    command.Parameters[6].Value = user.LoginTimeStamp;

                    command.Parameters.Add(new NpgsqlParameter("passwordTimestamp", NpgsqlTypes.NpgsqlDbType.Timestamp));
                    command.Parameters[7].Value = user.PasswordTimestamp;

                    command.Parameters.Add(new NpgsqlParameter("passwordEnabled", NpgsqlTypes.NpgsqlDbType.Smallint));
                    command.Parameters[8].Value = Convert.ToByte(user.Enabled);

                    // databaseId is the tenth parameter, added last, so its index is 9.
                    command.Parameters.Add(new NpgsqlParameter("databaseId", NpgsqlTypes.NpgsqlDbType.Bigint));
                    command.Parameters[9].Value = user.DatabaseId;

                    command.ExecuteNonQuery();
                }
            }
            catch (NpgsqlException ex)
            {
                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
            }
        }
    }

    /// <summary>
    /// RemoveUser
    /// </summary>
    public void RemoveUser(IUser user)
    {
        if (user == null)
        {
            throw new ArgumentNullException("user");
        }

        using (var setup = _factory.Create(true))
        {
            try
            {
                var connection = setup.Open();
                using (var command = connection.CreateCommand())
                {
                    // Only DatabaseId is sent; the other properties of the user play no part in
                    // the delete.
                    command.CommandText = "deleteUser";
                    command.CommandType = CommandType.StoredProcedure;

                    command.Parameters.Clear();

                    command.Parameters.Add(new NpgsqlParameter("databaseId", NpgsqlTypes.NpgsqlDbType.Bigint));
                    command.Parameters[0].Value = user.DatabaseId;

                    // The affected-row count is ignored, so deleting a user that is already gone
                    // raises no error here.
                    command.ExecuteNonQuery();
                }
            }
            catch (NpgsqlException ex)
            {
                throw new DatabaseException(PGResources.Txt_DatabaseError, ex);
            }
        }
    }
}
}
