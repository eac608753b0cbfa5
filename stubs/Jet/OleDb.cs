// Stand-in for System.Data.OleDb with the Jet provider (Microsoft.Jet.OLEDB.4.0): connection,
// command, parameters, data reader, data adapter and transaction over SQLite (Mono.Data.Sqlite).
// The project's files reach these classes through the global using aliases in
// OleDbAliases/OleDbAliases.cs; OleDbType and the other enums stay the framework's own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using Mono.Data.Sqlite;

namespace JetStandIn.OleDb
{
    /// <summary>
    /// Unlike the framework's OleDbException, which has no public constructor, this one carries
    /// only a message and the inner SQLite exception, with no Errors collection and no provider
    /// error codes.
    /// </summary>
    public class OleDbException : DbException
    {
        public OleDbException(string message, Exception inner = null) : base(message, inner) { }
    }

    public sealed class OleDbConnection : DbConnection
    {
        private string connectionString = "";
        private int linkVersion = -1;
        internal SqliteConnection Sqlite;
        internal OleDbTransaction Transaction;
        /// <summary>The linked tables whose source files this connection has attached, by name.</summary>
        internal readonly Dictionary<string, JetLink> Links = new Dictionary<string, JetLink>(StringComparer.OrdinalIgnoreCase);

        public OleDbConnection() { }
        public OleDbConnection(string connectionString) { this.connectionString = connectionString; }

        public override string ConnectionString { get { return connectionString; } set { connectionString = value ?? ""; } }
        public override string Database { get { return ""; } }
        public override string DataSource { get { return Jet.ParseConnectionString(connectionString).TryGetValue("Data Source", out string s) ? s : ""; } }
        public override string ServerVersion { get { return "04.00.0000"; } }
        public override ConnectionState State { get { return Sqlite == null ? ConnectionState.Closed : ConnectionState.Open; } }
        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }

        public override void Open()
        {
            if (Sqlite != null) throw new InvalidOperationException("The connection is already open.");
            Jet.ParseConnectionString(connectionString).TryGetValue("Provider", out string provider);
            // Any provider name not starting with Microsoft.Jet.OLEDB is rejected here, including
            // providers that the framework class would open when they are installed.
            if (provider == null || !provider.StartsWith("Microsoft.Jet.OLEDB", StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("The '" + provider + "' provider is not registered on the local machine.");
            Sqlite = Jet.Open(DataSource);
        }

        public override void Close()
        {
            if (Sqlite == null) return;
            Jet.Closed(Sqlite, DataSource);
            Sqlite = null;
            Transaction = null;
            Links.Clear();
            linkVersion = -1;
        }

        public new OleDbTransaction BeginTransaction()
        {
            return Transaction = new OleDbTransaction(this, Sqlite.BeginTransaction());
        }

        /// <summary>
        /// The requested isolation level is ignored, and the transaction always reports
        /// ReadCommitted, whereas the framework class passes the level on to the provider.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return BeginTransaction(); }
        protected override DbCommand CreateDbCommand() { return new OleDbCommand(null, this); }
        public override DataTable GetSchema(string collectionName)
        {
            SyncLinks();
            return Jet.Schema(this, collectionName);
        }

        /// <summary>Attaches the source file of each linked table, again whenever a link has changed.</summary>
        internal void SyncLinks()
        {
            if (linkVersion == Jet.LinkVersion || Transaction != null) return;
            foreach (string alias in Links.Values.Select(l => l.Alias).Distinct()) Jet.Exec(Sqlite, "DETACH DATABASE " + Jet.Quote(alias));
            Links.Clear();
            var aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var link in Jet.Links(Sqlite))
            {
                string file = Jet.NativePath(link.Datasource);
                if (!System.IO.File.Exists(file)) continue;
                if (!aliases.TryGetValue(file, out link.Alias))
                {
                    aliases[file] = link.Alias = "link" + aliases.Count;
                    Jet.Exec(Sqlite, "ATTACH DATABASE ? AS " + link.Alias, file);
                    Jet.Exec(Sqlite, "PRAGMA " + link.Alias + ".synchronous = OFF");
                }
                Links[link.Name] = link;
            }
            linkVersion = Jet.LinkVersion;
        }
    }

    public sealed class OleDbTransaction : DbTransaction
    {
        private readonly OleDbConnection connection;
        internal readonly SqliteTransaction Inner;

        internal OleDbTransaction(OleDbConnection connection, SqliteTransaction inner) { this.connection = connection; Inner = inner; }

        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return IsolationLevel.ReadCommitted; } }
        public override void Commit() { Inner.Commit(); connection.Transaction = null; }
        public override void Rollback() { Inner.Rollback(); connection.Transaction = null; }
    }

    public sealed class OleDbCommand : DbCommand
    {
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand() { }
        public OleDbCommand(string commandText) { CommandText = commandText; }
        public OleDbCommand(string commandText, OleDbConnection connection) { CommandText = commandText; Connection = connection; }
        public OleDbCommand(string commandText, OleDbConnection connection, OleDbTransaction transaction) : this(commandText, connection) { Transaction = transaction; }

        public override string CommandText { get; set; } = "";
        /// <summary>
        /// CommandTimeout is stored but never applied to the SQLite command, so a long query is not
        /// cut off as it would be in the framework class.
        /// </summary>
        public override int CommandTimeout { get; set; } = 30;
        /// <summary>
        /// CommandType is stored but never read, so StoredProcedure and TableDirect are not
        /// honoured and the text is always run as SQL.
        /// </summary>
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OleDbConnection Connection { get; set; }
        public new OleDbTransaction Transaction { get; set; }
        public new OleDbParameterCollection Parameters { get { return parameters; } }
        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (OleDbConnection)value; } }
        protected override DbTransaction DbTransaction { get { return Transaction; } set { Transaction = (OleDbTransaction)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }
        /// <summary>
        /// Cancel and Prepare do nothing in this stub, while the framework's Prepare compiles the
        /// command on the provider and fails on a closed connection.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }

        public override int ExecuteNonQuery()
        {
            return Run(() =>
            {
                if (Jet.TryAlterColumn(Connection.Sqlite, CommandText)) return 0;
                using (var command = Build()) return command.ExecuteNonQuery();
            });
        }

        public override object ExecuteScalar()
        {
            using (var reader = ExecuteReader())
                return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
        }

        public new OleDbDataReader ExecuteReader() { return (OleDbDataReader)ExecuteDbDataReader(CommandBehavior.Default); }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Run(() =>
            {
                var command = Build();
                // Of the CommandBehavior flags, only CloseConnection is honoured; flags such as
                // SingleRow or SchemaOnly are ignored and the full query runs.
                return new OleDbDataReader(command.ExecuteReader(), command, (behavior & CommandBehavior.CloseConnection) != 0 ? Connection : null);
            });
        }

        private SqliteCommand Build()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("ExecuteReader requires an open and available Connection.");
            Connection.SyncLinks();
            var command = Connection.Sqlite.CreateCommand();
            command.CommandText = JetSql.Translate(CommandText, Connection.Links);
            command.Transaction = Connection.Transaction?.Inner;
            // Parameters are bound by position only, and their names, OleDbType and Size are
            // ignored, so a value goes to SQLite as it is rather than being converted to the
            // declared type as the framework class does.
            foreach (OleDbParameter p in parameters) command.Parameters.Add(new SqliteParameter { Value = p.Value ?? DBNull.Value });
            return command;
        }

        /// <summary>Engine errors surface as OleDbException, as the Jet provider's do.</summary>
        private static TResult Run<TResult>(Func<TResult> action)
        {
            try { return action(); }
            catch (SqliteException ex) { throw new OleDbException(ex.Message, ex); }
        }
    }

    public sealed class OleDbParameter : DbParameter
    {
        public OleDbParameter() { }
        public OleDbParameter(string name, object value) { ParameterName = name; Value = value; }
        public OleDbParameter(string name, OleDbType type, int size = 0, string sourceColumn = null)
        {
            ParameterName = name;
            OleDbType = type;
            Size = size;
            SourceColumn = sourceColumn ?? "";
        }

        /// <summary>
        /// OleDbType and DbType are independent here, whereas in the framework class setting either
        /// one updates the other.
        /// </summary>
        public OleDbType OleDbType { get; set; } = OleDbType.VarWChar;
        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override void ResetDbType() { }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> items = new List<OleDbParameter>();

        public OleDbParameter Add(OleDbParameter parameter) { items.Add(parameter); return parameter; }
        public OleDbParameter Add(string name, OleDbType type, int size = 0, string sourceColumn = null) { return Add(new OleDbParameter(name, type, size, sourceColumn)); }
        public OleDbParameter AddWithValue(string name, object value) { return Add(new OleDbParameter(name, value)); }
        public new OleDbParameter this[int index] { get { return items[index]; } set { items[index] = value; } }
        /// <summary>
        /// A name that is not in the collection makes IndexOf return -1, so List throws
        /// ArgumentOutOfRangeException here instead of the IndexOutOfRangeException the framework
        /// class throws.
        /// </summary>
        public new OleDbParameter this[string name] { get { return items[IndexOf(name)]; } set { items[IndexOf(name)] = value; } }

        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return items; } }
        public override int Add(object value) { items.Add((OleDbParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains(value); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf((OleDbParameter)value); }
        public override int IndexOf(string parameterName) { return items.FindIndex(p => p.ParameterName.Equals(parameterName, StringComparison.OrdinalIgnoreCase)); }
        public override void Insert(int index, object value) { items.Insert(index, (OleDbParameter)value); }
        public override void Remove(object value) { items.Remove((OleDbParameter)value); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return this[parameterName]; }
        protected override void SetParameter(int index, DbParameter value) { items[index] = (OleDbParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { this[parameterName] = (OleDbParameter)value; }
    }

    /// <summary>
    /// Rows as Jet returns them: Jet has no 64-bit integers, so SQLite's integers come back as Int32,
    /// which the project's code casts to int.
    /// </summary>
    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly SqliteDataReader inner;
        private readonly SqliteCommand command;
        private readonly OleDbConnection closeWith;

        internal OleDbDataReader(SqliteDataReader inner, SqliteCommand command, OleDbConnection closeWith)
        {
            this.inner = inner;
            this.command = command;
            this.closeWith = closeWith;
        }

        private static object AsJet(object value) { return value is long l ? (object)Convert.ToInt32(l) : value; }

        public override Type GetFieldType(int i) { Type t = inner.GetFieldType(i); return t == typeof(long) ? typeof(int) : t; }
        public override object GetValue(int i) { return AsJet(inner.GetValue(i)); }
        public override int GetValues(object[] values)
        {
            int n = inner.GetValues(values);
            for (int i = 0; i < n; i++) values[i] = AsJet(values[i]);
            return n;
        }

        public override DataTable GetSchemaTable()
        {
            DataTable schema = inner.GetSchemaTable();
            foreach (DataRow row in schema.Rows)
                if ((row["DataType"] as Type) == typeof(long)) row["DataType"] = typeof(int);
            return schema;
        }

        public override void Close()
        {
            inner.Close();
            command.Dispose();
            closeWith?.Close();
        }

        public override object this[int i] { get { return GetValue(i); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override bool GetBoolean(int i) { return Convert.ToBoolean(GetValue(i)); }
        public override byte GetByte(int i) { return Convert.ToByte(GetValue(i)); }
        public override long GetBytes(int i, long offset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(i, offset, buffer, bufferOffset, length); }
        public override char GetChar(int i) { return inner.GetChar(i); }
        public override long GetChars(int i, long offset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(i, offset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int i) { return inner.GetDataTypeName(i); }
        public override DateTime GetDateTime(int i) { return Convert.ToDateTime(GetValue(i)); }
        public override decimal GetDecimal(int i) { return Convert.ToDecimal(GetValue(i)); }
        public override double GetDouble(int i) { return Convert.ToDouble(GetValue(i)); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
        public override float GetFloat(int i) { return Convert.ToSingle(GetValue(i)); }
        public override Guid GetGuid(int i) { return inner.GetGuid(i); }
        public override short GetInt16(int i) { return Convert.ToInt16(GetValue(i)); }
        public override int GetInt32(int i) { return Convert.ToInt32(GetValue(i)); }
        public override long GetInt64(int i) { return Convert.ToInt64(GetValue(i)); }
        public override string GetName(int i) { return inner.GetName(i); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override string GetString(int i) { return Convert.ToString(GetValue(i)); }
        public override bool IsDBNull(int i) { return inner.IsDBNull(i); }
        public override bool NextResult() { return inner.NextResult(); }
        public override bool Read() { return inner.Read(); }
    }

    public sealed class OleDbDataAdapter : DbDataAdapter
    {
        public OleDbDataAdapter() { }
        public OleDbDataAdapter(OleDbCommand selectCommand) { SelectCommand = selectCommand; }
        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection) { SelectCommand = new OleDbCommand(selectCommandText, selectConnection); }
        public OleDbDataAdapter(string selectCommandText, string selectConnectionString) : this(selectCommandText, new OleDbConnection(selectConnectionString)) { }

        public new OleDbCommand SelectCommand { get { return (OleDbCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
        public new OleDbCommand InsertCommand { get { return (OleDbCommand)base.InsertCommand; } set { base.InsertCommand = value; } }
        public new OleDbCommand UpdateCommand { get { return (OleDbCommand)base.UpdateCommand; } set { base.UpdateCommand = value; } }
        public new OleDbCommand DeleteCommand { get { return (OleDbCommand)base.DeleteCommand; } set { base.DeleteCommand = value; } }
    }

    /// <summary>Mono's own class leaves these names empty.</summary>
    public static class OleDbMetaDataCollectionNames
    {
        public static readonly string Tables = "Tables", Columns = "Columns", Indexes = "Indexes";
    }

    /// <summary>Only constructed by the project; it builds no commands.</summary>
    public sealed class OleDbCommandBuilder
    {
    }
}
