/*
 * Runs SQL built from entity attributes through a caller-supplied DbConnection, and each method
 * that executes SQL opens its own ReadCommitted transaction, commits on success and rolls back
 * when an exception is caught. Reads turn each result row into a T by passing the column-name and
 * value arrays to T's constructor. Saves try an UPDATE first and fall back to an INSERT that
 * writes the generated key back into the entity's Id. Reference properties can be saved
 * depth-first before their owner, and the public methods are synchronized on the single shared
 * instance returned by Instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Shared.Logging;

namespace Jalvirio.Fdm.Database.GenericAdapter
{
    /// <summary>
    /// Automatic Adapter für generische SQL Zugriffe auf die META Datenbank.
    /// </summary>
    public sealed partial class GenericAutomaticAdapter
    {
        /// <summary>
        /// Shared logger whose object also serves as the lock guarding lazy creation in Instance.
        /// </summary>
        private static readonly EventLogger logger = EventLogger.Instance;
        /// <summary>
        /// Set once, on the first Instance read, and then reused.
        /// </summary>
        private static GenericAutomaticAdapter adapter;

        /// <summary>
        /// Private, so the Instance property is the only way to obtain an adapter.
        /// </summary>
        private GenericAutomaticAdapter() { }

        #region Public Methoden

        /// <summary>
        /// Gets a List of Automatic Entities.
        /// </summary>
        /// <typeparam name="T">Entity Type.</typeparam>
        /// <param name="connection">Database Connection</param>
        /// <param name="parameters">Database query Parameters.</param>
        /// <param name="dbKey">SQL Command Key</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public List<T> GetAutomaticEntities<T>(DbConnection connection, Array parameters, AutomaticQueryAttribute.DatabaseKeys dbKey, string queryName)
        {
            // A null or not-open connection yields an empty list instead of an exception.
            if (connection == null || connection.State != ConnectionState.Open)
                return new List<T>();

            // Both objects are disposed on every exit path, and the catch rolls back before
            // rethrowing.
            using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
            using (var command = connection.CreateCommand())
                try
                {
                    command.Transaction = transaction;
                    // Timeout in seconds.
                    command.CommandTimeout = 60;
                    // The command is looked up by type and queryName because no entity instance
                    // exists yet.
                    command.CommandText = AutomaticAttributeHelper.GetCommand
                        (typeof (T), AutomaticQueryAttribute.QueryKeys.Select, dbKey, queryName);

                    // This exception is thrown inside the try, so the catch below rolls back and
                    // wraps it in a DatabaseException.
                    if(command.CommandText == null)
                        throw logger.Fatal(new Exception("GenericAutomaticAdapter GetAutomaticEntities Can't Get Command String."));

                    if (parameters != null)
                        command.Parameters.AddRange(parameters);

                    // Starts empty, so a query with no rows returns an empty list.
                    var list = new List<T>();
                    using (var dataReader = command.ExecuteReader())
                    {
                        // Column names are read once, because the column set is fixed for the
                        // whole reader.
                        var names = new string[dataReader.FieldCount];
                        for (int i = 0; i < names.Length; i++)
                            names[i] = dataReader.GetName(i);

                        while (dataReader.Read())
                        {
                            // A new array for each row, so no two entities are handed the same
                            // array instance.
                            var values = new object[dataReader.FieldCount];
                            for (int i = 0; i < dataReader.FieldCount; i++)
                                values[i] = dataReader.GetValue(i);

                            // T needs a public constructor taking (string[], object[]), e.g. names
                            // {"ID","NAME"} and values {5,"x"}. If none exists, CreateInstance
                            // throws, and the catch wraps that in a DatabaseException.
                            list.Add((T)Activator.CreateInstance(typeof(T), new object[] { names, values }));
                        }
                    }
                    // Committed even though it is only a read, so the transaction ends normally
                    // before disposal.
                    transaction.Commit();
                    return list;
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    throw new DatabaseException("GenericAutomaticAdapter GetAutomaticEntities Error. ", e);
                }
        }

        /// <summary>
        /// Inserts a automatic Entity to the Database.
        /// Use e.ch. Oracle parameter Attribute for DbParameterType
        /// </summary>
        /// <param name="obj">Entity Object</param>
        /// <param name="connection">Database Connection</param>
        /// <param name="paramType">Database Parameter Type</param>
        /// <param name="dbKey">SQL Command Database Key</param>
        /// <returns>inserted Entity object or null</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public IAutomaticEntity InsertOrUpdate(IAutomaticEntity obj, DbConnection connection, Type paramType, AutomaticQueryAttribute.DatabaseKeys dbKey)
        {
            // The connection must be non-null and open, since it is used before the try block.
            using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
            using (var command = connection.CreateCommand())
                try
                {
                    command.Transaction = transaction;
                    command.CommandTimeout = 60;
                    // An UPDATE is tried first, and its affected-row count decides whether an
                    // INSERT is needed.
                    command.CommandText = AutomaticAttributeHelper.GetCommand(obj, AutomaticQueryAttribute.QueryKeys.Update, dbKey);
                    AddParameters(command, obj, paramType, AutomaticQueryAttribute.QueryKeys.Update, dbKey, false);

                    // Zero or negative affected rows means no existing row matched, so the entity
                    // is inserted instead.
                    if (command.ExecuteNonQuery() <= 0)
                    {
                        // The same command is reused, and AddParameters clears the UPDATE
                        // parameters before adding the INSERT ones.
                        command.CommandText = AutomaticAttributeHelper.GetCommand(obj, AutomaticQueryAttribute.QueryKeys.Insert, dbKey);
                        if (dbKey == AutomaticQueryAttribute.DatabaseKeys.Oracle)
                        {
                            // On Oracle the key parameter is created with ReturnValue direction,
                            // and the new key is read from it after execution.
                            var rtnParam = AddParameters(command, obj, paramType, AutomaticQueryAttribute.QueryKeys.Insert, dbKey, true);
                            command.ExecuteScalar();
                            // A null value converts to 0 and so falls into the failure branch
                            // below.
                            obj.Id = Convert.ToInt64(rtnParam.Value, CultureInfo.InvariantCulture);
                            if (obj.Id <= 0)
                            {
                                // Failure is reported by rolling back, logging and returning null
                                // rather than by throwing.
                                transaction.Rollback();
                                logger.Error("GenericAutomaticAdapter InsertOrUpdate Can't Insert Entities in Oracle DB!");
                                return null;
                            }
                        }
                        else
                        {
                            // The returned parameter is ignored here, and the key comes from the
                            // first column of the first row of the INSERT's result.
                            AddParameters(command, obj, paramType, AutomaticQueryAttribute.QueryKeys.Insert, dbKey, true);
                            // ExecuteScalar gives null for an empty result, which converts to 0
                            // and takes the failure branch.
                            obj.Id = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                            if (obj.Id <= 0)
                            {
                                transaction.Rollback();
                                logger.Error("GenericAutomaticAdapter InsertOrUpdate Can't Insert Entities!");
                                return null;
                            }
                        }
                    }

                    // A single commit covers whichever of UPDATE or INSERT ran.
                    transaction.Commit();
                    return obj;
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    throw new DatabaseException("GenericAutomaticAdapter InsertOrUpdate Error. ", e);
                }
        }

        /// <summary>
        /// Save all References recursive.
        /// </summary>
        /// <param name="obj">Entity Object</param>
        /// <param name="connection">Database Connection</param>
        /// <param name="paramType">Database Parameter Type</param>
        /// <param name="dbKey">SQL Command Database Key</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void InsertOrUpdateRefs(IAutomaticEntity obj, DbConnection connection, Type paramType, AutomaticQueryAttribute.DatabaseKeys dbKey)
        {
            // A null reference ends this branch of the recursion.
            if(obj == null)
                return;

            // Only public instance properties are considered.
            PropertyInfo[] pi = obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            for(int i = 0; i < pi.Length; i++)
            {
                // Only the first AutomaticFieldAttribute declared directly on the property is
                // checked.
                var atts = (AutomaticFieldAttribute[])pi[i].GetCustomAttributes(typeof(AutomaticFieldAttribute), false);
                // A property is saved only when it is marked both IsRef and SaveRef.
                if(atts.Length > 0 && atts[0].IsRef && atts[0].SaveRef)
                {
                    // Both a null property value and a value that does not implement
                    // IAutomaticEntity reach the throw below.
                    var refObj = pi[i].GetValue(obj, null) as IAutomaticEntity;
                    if (refObj == null)
                        throw logger.Fatal(new Exception("GenericAutomaticAdapter InsertOrUpdateRefs can't save object from type != IAutomaticEntity."));

                    // The references of refObj are saved before refObj itself, so deeper entities
                    // receive their Ids first. obj itself is not saved here. Each save commits on
                    // its own, so a failure partway leaves earlier saves in place. The
                    // synchronized lock is reentrant, so these nested calls on the same instance
                    // do not block.
                    InsertOrUpdateRefs(refObj, connection, paramType, dbKey);
                    InsertOrUpdate(refObj, connection, paramType, dbKey);
                }
            }
        }

        /// <summary>
        /// Deletes an Automatic Entity.
        /// </summary>
        /// <param name="obj">Entity Object</param>
        /// <param name="connection">Database Connection</param>
        /// <param name="parameters">Database query Parameters</param>
        /// <param name="dbKey">SQL Command Key</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Delete(IAutomaticEntity obj, DbConnection connection, Array parameters, AutomaticQueryAttribute.DatabaseKeys dbKey)
        {
            using(var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
            using(var command = connection.CreateCommand())
                try
                {
                    command.Transaction = transaction;
                    command.CommandTimeout = 60;
                    // The DELETE text comes from the entity, but its parameters come only from the
                    // caller's array.
                    command.CommandText = AutomaticAttributeHelper.GetCommand(obj, AutomaticQueryAttribute.QueryKeys.Delete, dbKey);
                    if (parameters != null)
                        command.Parameters.AddRange(parameters);
                    // The affected-row count is ignored, so deleting a row that does not exist is
                    // not an error.
                    command.ExecuteNonQuery();
                    transaction.Commit();
                }
                catch (Exception e)
                {
                    transaction.Rollback();
                    throw new DatabaseException("GenericAutomaticAdapter Delete Error. ", e);
                }
        }

        #endregion //Public Methoden

        /// <summary>
        /// Adds the Parameters for Database Updates and Inserts.
        /// </summary>
        /// <param name="command">Database command</param>
        /// <param name="obj">Entity Object</param>
        /// <param name="paramType">Database Parameter Type</param>
        /// <param name="queryKey">DB Command Type</param>
        /// <param name="dbKey">Database Type</param>
        /// <param name="selectRtnValue">SELECT RTN_VALUE Parameter</param>
        private DbParameter AddParameters(DbCommand command, IAutomaticEntity obj, Type paramType, AutomaticQueryAttribute.QueryKeys queryKey, AutomaticQueryAttribute.DatabaseKeys dbKey, bool selectRtnValue)
        {
            // This returns before Clear, so any parameters already on the command stay there.
            if (command == null || obj == null || paramType == null)
                return null;

            // Cleared because InsertOrUpdate reuses one command for the UPDATE and then the
            // INSERT.
            command.Parameters.Clear();
            DbParameter rtnParameter = null;
            // An unknown dbKey throws here, before any parameter is added.
            string seperator = GetDbParamSeperator(dbKey);
            string entityKeyName = AutomaticAttributeHelper.GetKeyParamName(obj);
            List<string> entityParamNames = AutomaticAttributeHelper.GetParamNames(obj, queryKey, dbKey);
            // Values are keyed by the bare parameter name, and the prefix is added when each
            // parameter is created.
            IDictionary<string, object> entityParamValues = GetParamValuesByName(obj, entityParamNames, dbKey);

            foreach (KeyValuePair<string, object> pair in entityParamValues)
            {
                // The key parameter is marked ReturnValue only for inserts; for updates it is an
                // ordinary input.
                if (pair.Key.Equals(entityKeyName) && selectRtnValue != false)
                {
                    // paramType must be a DbParameter type with a (string, object) constructor.
                    // For example, key "ID" on Oracle becomes ":ID".
                    rtnParameter = (DbParameter)Activator.CreateInstance(paramType, new object[] { seperator + pair.Key, pair.Value });
                    rtnParameter.Direction = ParameterDirection.ReturnValue;
                    command.Parameters.Add(rtnParameter);
                }
                else
                    command.Parameters.Add(Activator.CreateInstance(paramType, new object[] { seperator + pair.Key, pair.Value }));
            }
            // Null unless a key parameter was found while selectRtnValue was true.
            return rtnParameter;
        }

        /// <summary>
        /// Gets the Database specific DB Parameter Spacer for SQL Commands.
        /// </summary>
        /// <param name="dbKey">AutomaticQueryAttribute DbKey</param>
        /// <returns>DB Parameter Spacer</returns>
        private string GetDbParamSeperator(AutomaticQueryAttribute.DatabaseKeys dbKey)
        {
            // Returns the prefix written before parameter names in the generated SQL.
            switch(dbKey)
            {
                case AutomaticQueryAttribute.DatabaseKeys.Oracle:
                    return ":";
                case AutomaticQueryAttribute.DatabaseKeys.SqlServer:
                case AutomaticQueryAttribute.DatabaseKeys.PostgreSql:
                    return "@";
                // Access uses the same "@" prefix as SQL Server and PostgreSQL.
                case AutomaticQueryAttribute.DatabaseKeys.Access:
                    return "@";
                default:
                    // logger.Fatal hands back the exception so it can be thrown here.
                    throw logger.Fatal(new Exception("GetDbParamSeperator: Unknown Database."));
            }
        }

        #region Properties

        /// <summary>
        /// Singelton Instance Property readonly
        /// </summary>
        public static GenericAutomaticAdapter Instance
        {
            get
            {
                // Every read takes the lock, so concurrent first reads create only one adapter.
                lock (logger)
                {
                    if (adapter == null)
                        adapter = new GenericAutomaticAdapter();
                    return adapter;
                }
            }
        }

        #endregion //Properties
    }
}
