// Stand-in for Oracle.DataAccess (ODP.NET, namespaces Oracle.DataAccess.Client and .Types), used by 026's
// Oracle adapter. No Oracle server or client runs here: opening a connection fails with the OracleException an
// unreachable server gives (ORA-12541), so nothing is ever read or written. Commands, parameters, adapters and
// connection strings keep what is set on them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Oracle.DataAccess.Types
{
    public struct OracleDecimal
    {
        public OracleDecimal(decimal value)
        {
            Value = value;
            IsNull = false;
        }

        public decimal Value { get; }
        public bool IsNull { get; }
    }

    public struct OracleTimeStamp
    {
        public OracleTimeStamp(DateTime value)
        {
            Value = value;
            IsNull = false;
        }

        public DateTime Value { get; }
        public bool IsNull { get; }
    }
}

namespace Oracle.DataAccess.Client
{
    public enum OracleDbType
    {
        Blob, Byte, Decimal, Int16, Int32, Int64, Long, NClob, NVarchar2, Raw, RefCursor, TimeStamp, Varchar2
    }

    [Serializable]
    public sealed class OracleException : DbException
    {
        internal OracleException(int number, string message, string dataSource) : base(message)
        {
            Number = number;
            DataSource = dataSource;
        }

        public int Number { get; }
        public string DataSource { get; }
    }

    public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OracleConnectionStringBuilder() { }

        public OracleConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string DataSource { get { return Get("Data Source"); } set { this["Data Source"] = value; } }
        public string UserID { get { return Get("User Id"); } set { this["User Id"] = value; } }
        public string Password { get { return Get("Password"); } set { this["Password"] = value; } }

        /// <summary>Seconds to wait for a connection (default 15).</summary>
        public int ConnectionTimeout
        {
            get { var value = Get("Connection Timeout"); return string.IsNullOrEmpty(value) ? 15 : int.Parse(value); }
            set { this["Connection Timeout"] = value; }
        }

        private string Get(string key)
        {
            object value;
            return TryGetValue(key, out value) ? Convert.ToString(value) : string.Empty;
        }
    }

    public sealed class OracleConnection : DbConnection
    {
        public OracleConnection() { }

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }
        public override string Database { get { return string.Empty; } }
        public override string DataSource { get { return new OracleConnectionStringBuilder(ConnectionString ?? string.Empty).DataSource; } }
        public override string ServerVersion { get { throw NotOpen(); } }
        public override ConnectionState State { get { return ConnectionState.Closed; } }

        /// <summary>No pool is kept: nothing to clear.</summary>
        public static void ClearAllPools() { }

        /// <summary>Fails as against an unreachable server: no Oracle listener answers here.</summary>
        public override void Open()
        {
            // This stub never connects. An empty Data Source gives ORA-12154 and any other value
            // gives ORA-12541, so State stays Closed. ODP.NET instead tries to reach the named
            // server and reports the connection as open when it answers.
            var dataSource = DataSource;
            if (string.IsNullOrEmpty(dataSource))
            {
                throw new OracleException(12154, "ORA-12154: TNS:could not resolve the connect identifier specified", dataSource);
            }
            throw new OracleException(12541, "ORA-12541: TNS:no listener", dataSource);
        }

        public override void Close() { }

        public override void ChangeDatabase(string databaseName) { throw NotOpen(); }

        public new OracleCommand CreateCommand()
        {
            return new OracleCommand { Connection = this };
        }

        public new OracleTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            throw NotOpen();
        }

        protected override DbCommand CreateDbCommand() { return CreateCommand(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return BeginTransaction(isolationLevel); }

        internal static InvalidOperationException NotOpen()
        {
            return new InvalidOperationException("Connection must be open for this operation");
        }
    }

    /// <summary>A transaction on an open connection; none opens here, so none is ever begun.</summary>
    public sealed class OracleTransaction : DbTransaction
    {
        private OracleTransaction() { }

        public override IsolationLevel IsolationLevel { get { return IsolationLevel.ReadCommitted; } }
        protected override DbConnection DbConnection { get { return null; } }
        public override void Commit() { throw OracleConnection.NotOpen(); }
        public override void Rollback() { throw OracleConnection.NotOpen(); }
    }

    public sealed class OracleParameter : DbParameter, IDisposable
    {
        public OracleParameter() { }

        public OracleParameter(string parameterName, OracleDbType type) : this(parameterName, type, 0) { }

        public OracleParameter(string parameterName, OracleDbType type, int size)
        {
            ParameterName = parameterName;
            OracleDbType = type;
            Size = size;
        }

        public OracleParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public OracleDbType OracleDbType { get; set; }
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override void ResetDbType() { DbType = DbType.String; }

        /// <summary>Lets go of the value (a parameter holds nothing else).</summary>
        public void Dispose() { Value = null; }
    }

    public sealed class OracleParameterCollection : DbParameterCollection
    {
        private readonly List<OracleParameter> parameters = new List<OracleParameter>();

        public new OracleParameter this[int index]
        {
            get { return parameters[index]; }
            set { parameters[index] = value; }
        }

        public new OracleParameter this[string parameterName]
        {
            get { return parameters[IndexOf(parameterName)]; }
            set { parameters[IndexOf(parameterName)] = value; }
        }

        public OracleParameter Add(OracleParameter parameter)
        {
            parameters.Add(parameter);
            return parameter;
        }

        public OracleParameter Add(string parameterName, object value)
        {
            return Add(new OracleParameter(parameterName, value));
        }

        public OracleParameter Add(string parameterName, OracleDbType type, object value, ParameterDirection direction)
        {
            return Add(new OracleParameter(parameterName, type) { Value = value, Direction = direction });
        }

        public override int Count { get { return parameters.Count; } }
        public override object SyncRoot { get { return ((ICollection)parameters).SyncRoot; } }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }

        public override int Add(object value) { parameters.Add((OracleParameter)value); return parameters.Count - 1; }
        public override void AddRange(Array values) { parameters.AddRange(values.Cast<OracleParameter>()); }
        public override void Clear() { parameters.Clear(); }
        public override bool Contains(object value) { return parameters.Contains(value as OracleParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)parameters).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return parameters.GetEnumerator(); }
        public override int IndexOf(object value) { return parameters.IndexOf(value as OracleParameter); }
        public override int IndexOf(string parameterName) { return parameters.FindIndex(p => p.ParameterName == parameterName); }
        public override void Insert(int index, object value) { parameters.Insert(index, (OracleParameter)value); }
        public override void Remove(object value) { parameters.Remove(value as OracleParameter); }
        public override void RemoveAt(int index) { parameters.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { parameters.RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return parameters[index]; }
        protected override DbParameter GetParameter(string parameterName) { return this[parameterName]; }
        protected override void SetParameter(int index, DbParameter value) { parameters[index] = (OracleParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { this[parameterName] = (OracleParameter)value; }
    }

    public sealed class OracleCommand : DbCommand
    {
        private readonly OracleParameterCollection parameters = new OracleParameterCollection();

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OracleConnection Connection { get; set; }
        public new OracleTransaction Transaction { get; set; }
        public new OracleParameterCollection Parameters { get { return parameters; } }

        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (OracleConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbTransaction DbTransaction { get { return Transaction; } set { Transaction = (OracleTransaction)value; } }

        // A command runs only on an open connection, and no connection opens here.
        public override void Cancel() { }
        public override void Prepare() { throw OracleConnection.NotOpen(); }
        public override int ExecuteNonQuery() { throw OracleConnection.NotOpen(); }
        public override object ExecuteScalar() { throw OracleConnection.NotOpen(); }
        public new OracleDataReader ExecuteReader() { throw OracleConnection.NotOpen(); }
        protected override DbParameter CreateDbParameter() { return new OracleParameter(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader(); }
    }

    /// <summary>The rows a command returns; the stand-in never has an open connection that could return any.</summary>
    public sealed class OracleDataReader : DbDataReader
    {
        private OracleDataReader() { }

        public override int Depth { get { return 0; } }
        public override int FieldCount { get { throw Closed(); } }
        public override bool HasRows { get { throw Closed(); } }
        public override bool IsClosed { get { return true; } }
        public override int RecordsAffected { get { return -1; } }
        public override object this[int ordinal] { get { throw Closed(); } }
        public override object this[string name] { get { throw Closed(); } }
        public override bool GetBoolean(int ordinal) { throw Closed(); }
        public override byte GetByte(int ordinal) { throw Closed(); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { throw Closed(); }
        public override char GetChar(int ordinal) { throw Closed(); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { throw Closed(); }
        public override string GetDataTypeName(int ordinal) { throw Closed(); }
        public override DateTime GetDateTime(int ordinal) { throw Closed(); }
        public override decimal GetDecimal(int ordinal) { throw Closed(); }
        public override double GetDouble(int ordinal) { throw Closed(); }
        public override IEnumerator GetEnumerator() { throw Closed(); }
        public override Type GetFieldType(int ordinal) { throw Closed(); }
        public override float GetFloat(int ordinal) { throw Closed(); }
        public override Guid GetGuid(int ordinal) { throw Closed(); }
        public override short GetInt16(int ordinal) { throw Closed(); }
        public override int GetInt32(int ordinal) { throw Closed(); }
        public override long GetInt64(int ordinal) { throw Closed(); }
        public override string GetName(int ordinal) { throw Closed(); }
        public override int GetOrdinal(string name) { throw Closed(); }
        public override string GetString(int ordinal) { throw Closed(); }
        public override object GetValue(int ordinal) { throw Closed(); }
        public override int GetValues(object[] values) { throw Closed(); }
        public override bool IsDBNull(int ordinal) { throw Closed(); }
        public override bool NextResult() { throw Closed(); }
        public override bool Read() { throw Closed(); }

        private static InvalidOperationException Closed()
        {
            return new InvalidOperationException("The reader is closed.");
        }
    }

    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter() { }

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public new OracleCommand SelectCommand
        {
            get { return (OracleCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }
    }
}
