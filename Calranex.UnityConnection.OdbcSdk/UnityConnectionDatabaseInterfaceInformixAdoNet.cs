/*
 * Implements the SDK's database interface over the Informix ADO.NET provider. It holds one open
 * connection built from a server, login, password and database name, and rebuilds it from those
 * stored values when the database changes or the connection is cycled. A stored procedure call is
 * built in steps: StartNewCommand creates the pending command, the AddCommandParam overloads
 * append typed parameters, and ExecuteProc runs it, reads an optional object id and records the
 * call's timing in an in-memory monitor. Ad hoc queries bind positional parameters and run on the
 * same connection under a shared lock. Failures are raised through ErrorEvents and returned as
 * results or sentinel values rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using IBM.Data.Informix;
using UnityConnectionDatabaseInterfaceInformixAdoNet;

namespace Calranex.UnityConnection.OdbcSdk
{
    /// <summary>
    /// IConnectionDatabaseInterface over the Informix ADO.NET provider: one connection to the
    /// server's database and one stored procedure command built at a time.
    /// </summary>
    public class UnityConnectionDatabaseInterfaceInformixAdoNet : IConnectionDatabaseInterface
    {
        /// <summary>
        /// Fixed port for the Service part of every connection string, while the server name fills
        /// both Host and Server.
        /// </summary>
        private const string InformixServicePort = "9088";

        /// <summary>
        /// Sent as pApplicationName on each procedure command that is started with audit info.
        /// </summary>
        private readonly string _applicationName;
        /// <summary>
        /// Serialises use of the one connection by ExecuteProc and by the scalar, count, non-query
        /// and table-fill queries.
        /// </summary>
        private readonly object _commandLock = new object();
        /// <summary>
        /// Holds one line per ExecuteProc call, made of the call number, procedure name and elapsed
        /// milliseconds, and is guarded by locking the list itself.
        /// </summary>
        private readonly List<string> _procMonitor = new List<string>();
        /// <summary>
        /// Created signalled, so ExecuteProc runs freely until BlockMonitorsTestHarness resets it.
        /// </summary>
        private readonly ManualResetEvent _testHarnessGate = new ManualResetEvent(true);
        /// <summary>
        /// Incremented atomically, so each ExecuteProc call gets a distinct, rising number starting
        /// at 1.
        /// </summary>
        private int _procCallCount;
        private IfxConnection _connection;
        /// <summary>
        /// The pending procedure command. Each StartNewCommand replaces it and a failed start sets
        /// it to null, so later parameter calls report an error instead of adding to an old
        /// command.
        /// </summary>
        private IfxCommand _procCommand;
        /// <summary>
        /// Kept from the last AttachToDatabase, so UpdateDatabaseName and CycleDatabaseConnection
        /// can reconnect without being given the login again.
        /// </summary>
        private string _serverName;
        private string _loginName;
        private string _password;
        private string _databaseName;

        public UnityConnectionDatabaseInterfaceInformixAdoNet(string applicationName)
        {
            _applicationName = applicationName;
        }

        public bool DebugMode { get; set; }

        public event LoggingEventHandler ErrorEvents;

        public event LoggingEventHandler DebugEvents;

        /// <summary>
        /// Reports Closed when nothing has been attached or after Disconnect, and otherwise the
        /// provider's own connection state.
        /// </summary>
        public ConnectionState DatabaseConnectionStatus
        {
            get { return _connection == null ? ConnectionState.Closed : _connection.State; }
        }

        private void RaiseErrorEvent(string pLine)
        {
            if (ErrorEvents != null)
            {
                ErrorEvents(this, new LogEventArgs(pLine));
            }
        }

        /// <summary>
        /// Debug lines are dropped unless DebugMode is on, even when handlers are subscribed.
        /// </summary>
        private void RaiseDebugEvent(string pLine)
        {
            if (DebugMode && DebugEvents != null)
            {
                DebugEvents(this, new LogEventArgs(pLine));
            }
        }

        /// <summary>
        /// For example, server "uc1" and database "UnityDirDb" give
        /// Host=uc1;Service=9088;Server=uc1;Database=UnityDirDb followed by the login, the password
        /// and the onsoctcp protocol.
        /// </summary>
        private static string ConnectionString(string pServerName, string pLoginName, string pPassword, string pDatabaseName)
        {
            return string.Format("Host={0};Service={1};Server={0};Database={2};UID={3};Password={4};Protocol=onsoctcp",
                pServerName, InformixServicePort, pDatabaseName, pLoginName, pPassword);
        }

        /// <summary>
        /// The database name falls back to UnityDirDb whether it is omitted, null or empty.
        /// </summary>
        public DbFetchResult AttachToDatabase(string pServerName, string pLoginName, string pPassword, string pDatabaseName = "UnityDirDb")
        {
            // The description records the name as passed, so an empty name shows blank here even
            // though the default is used below.
            var result = new DbFetchResult { SqlQuery = "Attaching to database " + pDatabaseName + " on " + pServerName };
            if (string.IsNullOrEmpty(pDatabaseName))
            {
                pDatabaseName = "UnityDirDb";
            }

            // Any earlier connection is closed first, so a failed attach never leaves the previous
            // connection open.
            Disconnect();
            // The values are stored before opening, so a later cycle retries with them even when
            // this attempt fails.
            _serverName = pServerName;
            _loginName = pLoginName;
            _password = pPassword;
            _databaseName = pDatabaseName;
            try
            {
                _connection = new IfxConnection(ConnectionString(pServerName, pLoginName, pPassword, pDatabaseName));
                _connection.Open();
                result.Successful = true;
            }
            catch (Exception ex)
            {
                // The exception is turned into readable text by its native Informix error code in
                // GetLoginErrorString.
                result.ErrorDetails = GetLoginErrorString(ex);
                RaiseErrorEvent("(error) attaching to database in AttachToDatabase: " + result.ErrorDetails);
            }
            return result;
        }

        /// <summary>
        /// Reconnects to another database on the same server with the stored login; an empty name
        /// falls back to UnityDirDb.
        /// </summary>
        public DbFetchResult UpdateDatabaseName(string pDatabaseName)
        {
            return AttachToDatabase(_serverName, _loginName, _password, pDatabaseName);
        }

        public void Disconnect()
        {
            if (_connection != null)
            {
                _connection.Close();
                _connection.Dispose();
                _connection = null;
            }
        }

        /// <summary>
        /// Takes object so callers need no provider exception type. A non-Informix exception
        /// returns its own message, and a value that is not an exception returns a fixed text.
        /// </summary>
        public string GetLoginErrorString(object dbException)
        {
            var ifxException = dbException as IfxException;
            if (ifxException == null || ifxException.Errors.Count == 0)
            {
                var exception = dbException as Exception;
                return exception == null ? "Unknown login failure" : exception.Message;
            }

            // Only the first error in the collection is used; for example, native code -951 yields
            // "Login failed (-951): the login name or password is incorrect."
            var error = ifxException.Errors[0];
            switch (error.NativeError)
            {
                case -951:
                    return "Login failed (" + error.NativeError + "): the login name or password is incorrect.";
                case -329:
                    return "Login failed (" + error.NativeError + "): the database was not found or the login has no permission on it.";
                case -908:
                    return "Login failed (" + error.NativeError + "): the database server could not be reached - check the server name and that the database is running.";
                default:
                    return "Login failed (" + error.NativeError + "): " + error.Message;
            }
        }

        /// <summary>
        /// Reconnects with the values from the last attach, and returns false without trying when
        /// no attach has happened yet.
        /// </summary>
        public bool CycleDatabaseConnection()
        {
            if (string.IsNullOrEmpty(_serverName))
            {
                RaiseErrorEvent("(error) CycleDatabaseConnection called before any connection was attached");
                return false;
            }
            return AttachToDatabase(_serverName, _loginName, _password, _databaseName).Successful;
        }

        /// <summary>
        /// Works on its own short-lived connection built from the given values, leaving the main
        /// connection and the stored credentials untouched.
        /// </summary>
        public DbFetchResult UpdateStatisticsForDatabase(string pDatabaseName, string pServerName, string pLoginName, string pPassword)
        {
            var result = new DbFetchResult { SqlQuery = "UPDATE STATISTICS" };
            try
            {
                using (var connection = new IfxConnection(ConnectionString(pServerName, pLoginName, pPassword, pDatabaseName)))
                {
                    connection.Open();
                    using (var command = new IfxCommand(result.SqlQuery, connection))
                    {
                        // Zero disables the command timeout, so a long statistics run is not cut
                        // off.
                        command.CommandTimeout = 0;
                        command.ExecuteNonQuery();
                    }
                }
                result.Successful = true;
            }
            catch (Exception ex)
            {
                result.ErrorDetails = ex.Message;
                RaiseErrorEvent("(error) in UpdateStatisticsForDatabase for " + pDatabaseName + ": " + ex.Message);
            }
            return result;
        }

        //  ----------- PROCEDURE Commands

        public bool StartNewCommand(string pProcedureName, bool pIncludeAuditInfo = true)
        {
            // A command needs an open connection. On failure the pending command is cleared, so a
            // later ExecuteProc cannot run stale parameters.
            if (string.IsNullOrEmpty(pProcedureName) || DatabaseConnectionStatus != ConnectionState.Open)
            {
                RaiseErrorEvent("(error) empty procedure name or no open connection in StartNewCommand:" + pProcedureName);
                _procCommand = null;
                return false;
            }

            // With the stored procedure command type, the provider calls the procedure by name
            // with the parameters added afterward.
            _procCommand = new IfxCommand(pProcedureName, _connection) { CommandType = CommandType.StoredProcedure };
            // With audit info, the application name becomes the first parameter, and whether it
            // was added is this method's result.
            if (pIncludeAuditInfo)
            {
                return AddCommandParam("pApplicationName", DbParamType.NVarChar, _applicationName);
            }
            return true;
        }

        /// <summary>
        /// Every AddCommandParam overload ends here, and a null value is sent as DBNull.
        /// </summary>
        private bool AddParameter(string pParamName, DbParamType pType, object pValue)
        {
            if (_procCommand == null || string.IsNullOrEmpty(pParamName))
            {
                RaiseErrorEvent("(error) AddCommandParam called without StartNewCommand or with an empty name:" + pParamName);
                return false;
            }
            _procCommand.Parameters.Add(new IfxParameter(pParamName, IfxTypeOf(pType)) { Value = pValue ?? DBNull.Value });
            return true;
        }

        /// <summary>
        /// Maps the SDK's type names to provider types and folds aliases together; Guid travels as
        /// Char, and any type not listed becomes VarChar.
        /// </summary>
        private static IfxType IfxTypeOf(DbParamType pType)
        {
            switch (pType)
            {
                case DbParamType.Int:
                case DbParamType.Serial:
                    return IfxType.Integer;
                case DbParamType.Short:
                case DbParamType.SmallInt:
                    return IfxType.SmallInt;
                case DbParamType.Long:
                case DbParamType.BigInt:
                    return IfxType.BigInt;
                case DbParamType.Bool:
                case DbParamType.Boolean:
                    return IfxType.Boolean;
                case DbParamType.Date:
                    return IfxType.Date;
                case DbParamType.DateTime:
                case DbParamType.DTime:
                    return IfxType.DateTime;
                case DbParamType.Decimal:
                    return IfxType.Decimal;
                case DbParamType.Money:
                    return IfxType.Money;
                case DbParamType.Double:
                case DbParamType.Float:
                    return IfxType.Float;
                case DbParamType.SmallFloat:
                    return IfxType.SmallFloat;
                case DbParamType.Char:
                case DbParamType.Guid:
                    return IfxType.Char;
                case DbParamType.NChar:
                    return IfxType.NChar;
                case DbParamType.NVarChar:
                case DbParamType.ShortString:
                    return IfxType.NVarChar;
                case DbParamType.LVarChar:
                case DbParamType.String:
                    return IfxType.LVarChar;
                default:
                    return IfxType.VarChar;
            }
        }

        /// <summary>
        /// With pAddOnlyIfNonZero set, an empty string or one made only of zeros, such as "000", is
        /// skipped and still reported as success.
        /// </summary>
        public bool AddCommandParam(string pParamName, DbParamType pType, string pValue, bool pAddOnlyIfNonZero = false)
        {
            if (pAddOnlyIfNonZero && (string.IsNullOrEmpty(pValue) || pValue.All(c => c == '0')))
            {
                return true;
            }
            return AddParameter(pParamName, pType, pValue);
        }

        public bool AddCommandParam(string pParamName, DbParamType pIfxType, int pValue, bool pAddOnlyIfNonZero = false)
        {
            if (pAddOnlyIfNonZero && pValue == 0)
            {
                return true;
            }
            return AddParameter(pParamName, pIfxType, pValue);
        }

        /// <summary>
        /// Adds the value only when it reaches the threshold. With a threshold of 1, a value of 0
        /// is skipped and reported as success, while 5 is added.
        /// </summary>
        public bool AddCommandParam(string pParamName, DbParamType pIfxType, long pValue, int pAddOnlyIfGreaterThanOrEqualTo)
        {
            if (pValue < pAddOnlyIfGreaterThanOrEqualTo)
            {
                return true;
            }
            return AddParameter(pParamName, pIfxType, pValue);
        }

        public bool AddCommandParam(string pParamName, DbParamType pIfxType, bool pValue)
        {
            return AddParameter(pParamName, pIfxType, pValue);
        }

        public bool AddCommandParam(string pParamName, DbParamType pIfxType, long pValue, bool pAddOnlyIfNonZero = false)
        {
            if (pAddOnlyIfNonZero && pValue == 0)
            {
                return true;
            }
            return AddParameter(pParamName, pIfxType, pValue);
        }

        public bool AddCommandParam(string pParamName, DbParamType pIfxType, DateTime pValue)
        {
            return AddParameter(pParamName, pIfxType, pValue);
        }

        /// <summary>
        /// Runs the pending procedure without needing a returned object id, so success depends only
        /// on execution not throwing.
        /// </summary>
        public DbFetchResult ExecuteProc()
        {
            string ignored;
            return ExecuteProc(out ignored, "", true);
        }

        public DbFetchResult ExecuteProc(out string pObjectIdReturn, string pObjectIdColumnName = "", bool pIgnoreReturnValue = false)
        {
            // For example, a procedure whose first row has column pObjectId set to 42 yields "42"
            // when no column name is given.
            pObjectIdReturn = "";
            var result = new DbFetchResult();
            // The pending command is not cleared after running, so calling ExecuteProc again
            // reruns it with the same parameters.
            var command = _procCommand;
            if (command == null)
            {
                result.ErrorDetails = "No procedure started with StartNewCommand before ExecuteProc";
                RaiseErrorEvent("(error) " + result.ErrorDetails);
                return result;
            }
            // The logged text is the procedure name followed by each name=value pair.
            result.SqlQuery = GetSqlQueryString(command);
            RaiseDebugEvent("[DEBUG] ExecuteProc: " + result.SqlQuery);

            // Waits here while BlockMonitorsTestHarness holds the gate closed, until
            // ReleaseMonitorsTestHarness opens it.
            _testHarnessGate.WaitOne();
            // The call number and timer are taken before the lock, so the recorded time includes
            // any wait for other queries.
            int callIndex = Interlocked.Increment(ref _procCallCount);
            var timer = Stopwatch.StartNew();
            try
            {
                lock (_commandLock)
                {
                    using (var reader = command.ExecuteReader())
                    {
                        string columnName = string.IsNullOrEmpty(pObjectIdColumnName) ? "pObjectId" : pObjectIdColumnName;
                        // Only the first row is read. The id is taken when that row has a column
                        // matching the name, ignoring case, and otherwise pObjectIdReturn stays
                        // empty.
                        if (reader.Read() && Enumerable.Range(0, reader.FieldCount).Any(i => reader.GetName(i).Equals(columnName, StringComparison.OrdinalIgnoreCase)))
                        {
                            pObjectIdReturn = reader[columnName].ToString();
                        }
                        result.RowsAffected = reader.RecordsAffected;
                    }
                }
                // Without pIgnoreReturnValue, a run that returns no id counts as failed even
                // though the procedure executed.
                result.Successful = pIgnoreReturnValue || pObjectIdReturn.Length > 0;
                if (!result.Successful)
                {
                    result.ErrorDetails = "No value returned from procedure in column " + pObjectIdColumnName;
                    RaiseErrorEvent("(error) in ExecuteProc: " + result);
                }
            }
            catch (Exception ex)
            {
                result.ErrorDetails = ex.Message;
                RaiseErrorEvent("(error) in ExecuteProc: " + result);
            }
            // The monitor line is written after success, failure or an exception alike.
            lock (_procMonitor)
            {
                // For example, a third call that takes 12 ms records "3: procedureName 12ms".
                _procMonitor.Add(string.Format("{0}: {1} {2}ms", callIndex, command.CommandText, timer.ElapsedMilliseconds));
            }
            return result;
        }

        public void ClearProcMonitor()
        {
            lock (_procMonitor)
            {
                _procMonitor.Clear();
            }
        }

        /// <summary>
        /// Returns the monitor lines joined by newlines, or an empty string after ClearProcMonitor.
        /// </summary>
        public string GetProcString()
        {
            lock (_procMonitor)
            {
                return string.Join(Environment.NewLine, _procMonitor);
            }
        }

        /// <summary>
        /// Values are appended in their ToString form and unquoted, and the command itself is not
        /// changed.
        /// </summary>
        private static string GetSqlQueryString(IfxCommand pCommand)
        {
            var text = new StringBuilder(pCommand.CommandText);
            foreach (IfxParameter parameter in pCommand.Parameters)
            {
                text.Append(" " + parameter.ParameterName + "=" + parameter.Value);
            }
            return text.ToString();
        }

        //  ----------- QUERY Commands

        private IfxCommand NewQuery(string pQueryString, object[] pParams)
        {
            // Each value becomes an unnamed positional parameter, matched in order to the query's
            // ? placeholders, and a null value is sent as DBNull.
            var command = new IfxCommand(pQueryString, _connection);
            foreach (var value in pParams ?? new object[0])
            {
                command.Parameters.Add(new IfxParameter("", value ?? DBNull.Value));
            }
            // The debug text is not built at all when DebugMode is off.
            if (DebugMode)
            {
                RaiseDebugEvent("[DEBUG] query: " + GetSqlQueryString(command));
            }
            return command;
        }

        /// <summary>
        /// Returns an empty string when the query throws. When there is no row or the value is
        /// null, it returns pNoDataReturnString, or an empty string with no error event if
        /// pSuppressErrorOnNoData is set.
        /// </summary>
        public string GetSingleValueFromQuery(string pQueryString, bool pSuppressErrorOnNoData = false, string pNoDataReturnString = "", params object[] pParams)
        {
            object value;
            try
            {
                lock (_commandLock)
                {
                    value = NewQuery(pQueryString, pParams).ExecuteScalar();
                }
            }
            catch (Exception ex)
            {
                RaiseErrorEvent("(error) in GetSingleValueFromQuery with query=" + pQueryString + "\nError=" + ex.Message);
                return "";
            }

            if (value == null || value == DBNull.Value)
            {
                if (pSuppressErrorOnNoData)
                {
                    return "";
                }
                RaiseErrorEvent("(error) no data returned in GetSingleValueFromQuery with query=" + pQueryString);
                return pNoDataReturnString;
            }
            return value.ToString();
        }

        /// <summary>
        /// Returns -1 on any failure, including a result that cannot convert to int, while a null
        /// result converts to 0.
        /// </summary>
        public int GetCount(string pCountQueryString, params object[] pParams)
        {
            try
            {
                lock (_commandLock)
                {
                    return Convert.ToInt32(NewQuery(pCountQueryString, pParams).ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                RaiseErrorEvent("(error) in GetCount with query=" + pCountQueryString + "\nError=" + ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Returns the provider's count of affected rows, or -1 when the statement throws.
        /// </summary>
        public int ExecuteNonQuery(string pQueryString, params object[] pParams)
        {
            try
            {
                lock (_commandLock)
                {
                    return NewQuery(pQueryString, pParams).ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                RaiseErrorEvent("(error) in ExecuteNonQuery with query=" + pQueryString + "\nError=" + ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Loads every row into a new table while holding the command lock. pDataTable is never
        /// null, even on failure, but may be empty.
        /// </summary>
        public DbFetchResult FillDataTableBlocking(string pQueryString, out DataTable pDataTable, bool pFailIfNoData = false, params object[] pParams)
        {
            var result = new DbFetchResult { SqlQuery = pQueryString };
            pDataTable = new DataTable();
            try
            {
                lock (_commandLock)
                {
                    result.RowsAffected = new IfxDataAdapter(NewQuery(pQueryString, pParams)).Fill(pDataTable);
                }
            }
            catch (Exception ex)
            {
                result.ErrorDetails = ex.Message;
                RaiseErrorEvent("(error) in FillDataTableBlocking: " + result);
                return result;
            }

            // With pFailIfNoData set, an empty result is a failure that raises no error event, and
            // RowsAffected still holds 0.
            if (pFailIfNoData && pDataTable.Rows.Count == 0)
            {
                result.ErrorDetails = "No data returned";
                return result;
            }
            result.Successful = true;
            return result;
        }

        /// <summary>
        /// Hands back the open reader as object. The caller owns it and must close it, since it
        /// keeps using the shared connection after this returns.
        /// </summary>
        public DbFetchResult FillDataReader(string pQueryString, out object pDataReader, bool pFailIfNoData = false, params object[] pParams)
        {
            var result = new DbFetchResult { SqlQuery = pQueryString };
            pDataReader = null;
            try
            {
                var reader = NewQuery(pQueryString, pParams).ExecuteReader();
                // With pFailIfNoData set, a reader without rows is closed here and pDataReader
                // stays null.
                if (pFailIfNoData && !reader.HasRows)
                {
                    reader.Close();
                    result.ErrorDetails = "No data returned";
                    return result;
                }
                pDataReader = reader;
            }
            catch (Exception ex)
            {
                result.ErrorDetails = ex.Message;
                RaiseErrorEvent("(error) in FillDataReader: " + result);
                return result;
            }
            result.Successful = true;
            return result;
        }

        /// <summary>
        /// Holds every later ExecuteProc call at the gate until ReleaseMonitorsTestHarness is
        /// called.
        /// </summary>
        public void BlockMonitorsTestHarness()
        {
            _testHarnessGate.Reset();
        }

        public void ReleaseMonitorsTestHarness()
        {
            _testHarnessGate.Set();
        }

        /// <summary>
        /// Closes the connection and the gate, so the instance should not be used afterwards,
        /// because ExecuteProc waits on that gate.
        /// </summary>
        public void Dispose()
        {
            Disconnect();
            _testHarnessGate.Close();
        }
    }
}

namespace UnityConnectionDatabaseInterfaceInformixAdoNet
{
    /// <summary>
    /// Handler of the database interface's error and debug events.
    /// </summary>
    public delegate void LoggingEventHandler(object sender, Calranex.UnityConnection.OdbcSdk.LogEventArgs e);
}
