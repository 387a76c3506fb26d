// STAND-IN: replaces IBM's Informix ADO.NET provider (IBM.Data.Informix), which no registry
// serves here. Only the members the SDK calls are present; they hand on to Npgsql and the
// PostgreSQL stand-in of the directory database (stubs/standin-db). Informix SQL is accepted as
// the SDK sends it: '?' markers, stored procedures called with named parameters, and
// UPDATE STATISTICS (run as ANALYZE). Errors come back as IfxException with an Informix-style
// error number.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using NpgsqlTypes;

namespace IBM.Data.Informix
{
    public enum IfxType { BigInt, Boolean, Char, Date, DateTime, Decimal, Float, Integer, LVarChar, Money, NChar, NVarChar, SmallFloat, SmallInt, VarChar }

    public class IfxError
    {
        public int NativeError { get; internal set; }
        public string Message { get; internal set; }
    }

    public class IfxErrorCollection : Collection<IfxError> { }

    public class IfxException : DbException
    {
        public IfxErrorCollection Errors { get; } = new IfxErrorCollection();

        internal IfxException(Exception inner) : base(inner.Message, inner)
        {
            Errors.Add(new IfxError { NativeError = NativeErrorOf(inner), Message = inner.Message });
        }

        // -951 user/password refused, -329 database not found, -908 server not reachable, -206 unknown table.
        private static int NativeErrorOf(Exception e)
        {
            var postgres = e as PostgresException;
            if (postgres == null)
                return e is SocketException || e.InnerException is SocketException || e is NpgsqlException ? -908 : -1;
            switch (postgres.SqlState)
            {
                case "28P01":
                case "28000": return -951;
                case "3D000": return -329;
                case "42P01": return -206;
                default: return -1;
            }
        }

        internal static T Wrap<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (Exception e) when (e is NpgsqlException || e is SocketException || e is InvalidCastException || e is FormatException)
            {
                throw new IfxException(e);
            }
        }
    }

    public class IfxConnection : DbConnection
    {
        internal readonly NpgsqlConnection Inner = new NpgsqlConnection();
        private string _connectionString = "";

        public IfxConnection(string connectionString) { ConnectionString = connectionString; }

        /// <summary>Informix keys: Host, Service (port), Database, UID, Password. UCDB_PORT in the environment points at the stand-in's port.</summary>
        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                _connectionString = value ?? "";
                var informix = new DbConnectionStringBuilder { ConnectionString = _connectionString };
                Func<string, string> get = key => informix.ContainsKey(key) ? informix[key].ToString() : "";
                var port = Environment.GetEnvironmentVariable("UCDB_PORT");
                // Only Host, Service, Database, UID and Password are read, and the PostgreSQL side
                // is fixed to no pooling and a five-second timeout; the IBM provider also reads
                // keys such as Server, which this stub ignores.
                Inner.ConnectionString = new NpgsqlConnectionStringBuilder
                {
                    Host = get("Host"),
                    Port = int.Parse(string.IsNullOrEmpty(port) ? get("Service") : port),
                    Database = get("Database").ToLowerInvariant(),
                    Username = get("UID"),
                    Password = get("Password"),
                    Pooling = false,
                    Timeout = 5
                }.ConnectionString;
            }
        }

        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName.ToLowerInvariant());
        public override void Close() => Inner.Close();
        /// <summary>
        /// The Npgsql transaction itself is handed back by this stub, whereas the IBM provider
        /// gives an IfxTransaction.
        /// </summary>
        public override void Open() => IfxException.Wrap(() => { Inner.Open(); return 0; });
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => Inner.BeginTransaction(isolationLevel);
        protected override DbCommand CreateDbCommand() => new IfxCommand("", this);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public class IfxParameter : DbParameter
    {
        public IfxParameter() { }

        public IfxParameter(string parameterName, IfxType ifxType)
        {
            ParameterName = parameterName;
            IfxType = ifxType;
        }

        public IfxParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public IfxType? IfxType { get; set; }
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; } = true;
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() { IfxType = null; }

        internal NpgsqlParameter ToNpgsql(string name)
        {
            var value = Value ?? DBNull.Value;
            if (IfxType == null)
                return new NpgsqlParameter(name, value);
            NpgsqlDbType type;
            switch (IfxType.Value)
            {
                case Informix.IfxType.BigInt: type = NpgsqlDbType.Bigint; break;
                case Informix.IfxType.Boolean: type = NpgsqlDbType.Boolean; break;
                case Informix.IfxType.Date: type = NpgsqlDbType.Date; break;
                case Informix.IfxType.DateTime: type = NpgsqlDbType.Timestamp; break;
                case Informix.IfxType.Decimal:
                case Informix.IfxType.Money: type = NpgsqlDbType.Numeric; break;
                case Informix.IfxType.Float: type = NpgsqlDbType.Double; break;
                case Informix.IfxType.SmallFloat: type = NpgsqlDbType.Real; break;
                case Informix.IfxType.Integer: type = NpgsqlDbType.Integer; break;
                case Informix.IfxType.SmallInt: type = NpgsqlDbType.Smallint; break;
                default: type = NpgsqlDbType.Text; break;
            }
            if (value != DBNull.Value)
            {
                var clrType = type == NpgsqlDbType.Text ? typeof(string) : type == NpgsqlDbType.Boolean ? typeof(bool) : null;
                if (clrType != null)
                    value = Convert.ChangeType(value, clrType);
            }
            return new NpgsqlParameter(name, type) { Value = value };
        }
    }

    public class IfxParameterCollection : DbParameterCollection
    {
        private readonly List<IfxParameter> _items = new List<IfxParameter>();

        public IfxParameter Add(IfxParameter value) { _items.Add(value); return value; }
        public override int Add(object value) { _items.Add((IfxParameter)value); return _items.Count - 1; }
        public override void AddRange(Array values) { foreach (var v in values) Add(v); }
        public override void Clear() => _items.Clear();
        public override bool Contains(object value) => _items.Contains(value as IfxParameter);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
        public override int Count => _items.Count;
        public override IEnumerator GetEnumerator() => _items.GetEnumerator();
        public override int IndexOf(object value) => _items.IndexOf(value as IfxParameter);
        public override int IndexOf(string parameterName) => _items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        public override void Insert(int index, object value) => _items.Insert(index, (IfxParameter)value);
        public override bool IsFixedSize => false;
        public override bool IsReadOnly => false;
        public override bool IsSynchronized => false;
        public override void Remove(object value) => _items.Remove(value as IfxParameter);
        public override void RemoveAt(int index) => _items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => _items.RemoveAt(IndexOf(parameterName));
        public override object SyncRoot => _items;
        protected override DbParameter GetParameter(int index) => _items[index];
        protected override DbParameter GetParameter(string parameterName) => _items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => _items[index] = (IfxParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOf(parameterName)] = (IfxParameter)value;
    }

    public class IfxCommand : DbCommand
    {
        private readonly IfxParameterCollection _parameters = new IfxParameterCollection();

        public IfxCommand() { }

        public IfxCommand(string commandText, IfxConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new IfxConnection Connection { get; set; }
        public new IfxParameterCollection Parameters => _parameters;
        protected override DbConnection DbConnection { get => Connection; set => Connection = (IfxConnection)value; }
        protected override DbParameterCollection DbParameterCollection => _parameters;
        protected override DbTransaction DbTransaction { get; set; }
        /// <summary>
        /// Cancel and Prepare do nothing in this stub, whereas the IBM provider cancels a running
        /// command and prepares the statement on the server.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => new IfxParameter();

        public override int ExecuteNonQuery() => IfxException.Wrap(() => ToNpgsql().ExecuteNonQuery());
        public override object ExecuteScalar() => IfxException.Wrap(() => ToNpgsql().ExecuteScalar());
        public new IfxDataReader ExecuteReader() => (IfxDataReader)ExecuteDbDataReader(CommandBehavior.Default);
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => IfxException.Wrap(() => new IfxDataReader(ToNpgsql().ExecuteReader(behavior)));

        /// <summary>'?' markers become @p1, @p2... in order; a stored procedure is called with its named parameters.</summary>
        internal NpgsqlCommand ToNpgsql()
        {
            var command = new NpgsqlCommand { Connection = Connection.Inner, CommandTimeout = CommandTimeout };
            // Parameter Direction is not read here: every parameter goes in as an input named
            // argument and results come back as rows, so unlike the IBM provider no output
            // parameter ever receives a value.
            if (CommandType == CommandType.StoredProcedure)
            {
                var arguments = _parameters.Cast<IfxParameter>().Select(p => p.ParameterName + " => @" + p.ParameterName);
                command.CommandText = "SELECT * FROM " + CommandText + "(" + string.Join(", ", arguments) + ")";
                foreach (IfxParameter p in _parameters)
                    command.Parameters.Add(p.ToNpgsql(p.ParameterName));
                return command;
            }

            var text = CommandText.Trim();
            // Any UPDATE STATISTICS statement, whatever table or mode follows it, becomes a bare
            // ANALYZE of the whole current database in this stub, unlike Informix, which limits
            // the work to what the statement names.
            if (text.StartsWith("UPDATE STATISTICS", StringComparison.OrdinalIgnoreCase))
                text = "ANALYZE";
            var sql = new StringBuilder();
            int marker = 0;
            char quote = '\0';
            foreach (var c in text)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '?')
                {
                    marker++;
                    command.Parameters.Add(((IfxParameter)_parameters[marker - 1]).ToNpgsql("p" + marker));
                    sql.Append("@p" + marker);
                    continue;
                }
                sql.Append(c);
            }
            command.CommandText = sql.ToString();
            return command;
        }
    }

    public class IfxDataAdapter : DbDataAdapter
    {
        public IfxDataAdapter(IfxCommand selectCommand) { SelectCommand = selectCommand; }

        public new int Fill(DataTable dataTable)
        {
            return IfxException.Wrap(() => new NpgsqlDataAdapter(((IfxCommand)SelectCommand).ToNpgsql()).Fill(dataTable));
        }
    }

    public class IfxDataReader : DbDataReader
    {
        private readonly NpgsqlDataReader _inner;

        internal IfxDataReader(NpgsqlDataReader inner) { _inner = inner; }

        public override object this[int ordinal] => _inner[ordinal];
        public override object this[string name] => _inner[name];
        public override int Depth => _inner.Depth;
        public override int FieldCount => _inner.FieldCount;
        public override bool HasRows => _inner.HasRows;
        public override bool IsClosed => _inner.IsClosed;
        public override int RecordsAffected => _inner.RecordsAffected;
        public override bool GetBoolean(int ordinal) => _inner.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => _inner.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => _inner.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => _inner.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => _inner.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => _inner.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => _inner.GetDouble(ordinal);
        public override IEnumerator GetEnumerator() => _inner.GetEnumerator();
        public override Type GetFieldType(int ordinal) => _inner.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => _inner.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => _inner.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => _inner.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => _inner.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => _inner.GetInt64(ordinal);
        public override string GetName(int ordinal) => _inner.GetName(ordinal);
        public override int GetOrdinal(string name) => _inner.GetOrdinal(name);
        public override string GetString(int ordinal) => _inner.GetString(ordinal);
        public override object GetValue(int ordinal) => _inner.GetValue(ordinal);
        public override int GetValues(object[] values) => _inner.GetValues(values);
        public override bool IsDBNull(int ordinal) => _inner.IsDBNull(ordinal);
        public override bool NextResult() => IfxException.Wrap(() => _inner.NextResult());
        public override bool Read() => IfxException.Wrap(() => _inner.Read());
        public override void Close() => _inner.Close();
        public override DataTable GetSchemaTable() => _inner.GetSchemaTable();
    }
}
