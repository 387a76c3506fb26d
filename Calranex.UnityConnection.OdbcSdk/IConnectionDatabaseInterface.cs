using System;
using System.Data;
using UnityConnectionDatabaseInterfaceInformixAdoNet;


namespace Calranex.UnityConnection.OdbcSdk
{
    /// <summary>
    /// Contract for one database connection: connect, build and run stored procedures one at a
    /// time, and run queries. Disposing it is expected to release the connection.
    /// </summary>
    public interface IConnectionDatabaseInterface : IDisposable
    {
        /// <summary>
        /// Specify whether to enable debugging calls to the database. If true, multiple database calls will be made to the db
        /// to get query statement and parameter details, which will result in slightly slower performance. Only change this from false
        /// to true if you are troubleshooting existing calls, since true will call GetSqlQueryStr
        /// </summary>
        bool DebugMode { get; set; }

        /// <summary>
        /// Event raised when there is a database error
        /// </summary>
        event LoggingEventHandler ErrorEvents;

        /// <summary>
        /// Event raised to provide additional debug information.  This will incur multiple database roundtrips, so make sure to set this event only if DebugMode is true
        /// </summary>
        event LoggingEventHandler DebugEvents;

        /// <summary>
        /// indicates if connection was established to the database
        /// </summary>
        ConnectionState DatabaseConnectionStatus { get; }

        /// <summary>
        /// Attaches to the specified server/database.  If pDatabaseName is empty, the default Unity database will be connected to
        /// </summary>
        /// <param name="pServerName">Server name with the database to connect to</param>
        /// <param name="pLoginName">Database login name</param>
        /// <param name="pPassword">Database password</param>
        /// <param name="pDatabaseName">Database name.  </param>
        /// <returns>DbFetchResult containing success status and any error string</returns>
        DbFetchResult AttachToDatabase(string pServerName, string pLoginName, string pPassword, string pDatabaseName = "UnityDirDb");

        /// <summary>
        /// Update the current database connection using same credentials to point to another database name
        /// </summary>
        /// <param name="pDatabaseName">New database name to connect to</param>
        /// <returns>DbFetchResult containing success status and any error string</returns>
        DbFetchResult UpdateDatabaseName(string pDatabaseName);

        /// <summary>
        /// Closes database connection
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Method for constructing login error string 
        /// </summary>
        /// <param name="dbException">Exception related to logon failure (error code, etc.)</param>
        /// <returns>String with description of the problem </returns>
        string GetLoginErrorString(object dbException);

        /// <summary>
        /// Closes current connection and re-connects based on existing connection properties
        /// </summary>
        /// <returns>true if connection was re-established</returns>
        bool CycleDatabaseConnection();

        /// <summary>
        /// Call database UPDATE STATISTICS for pDatabaseName
        /// </summary>
        /// <param name="pDatabaseName">Database to call update statistics on</param>
        /// <param name="pServerName">Server name of database</param>
        /// <param name="pLoginName">Database login name</param>
        /// <param name="pPassword">Database password for the user</param>
        /// <returns>DbFetchResult containing success status and any error string</returns>
        DbFetchResult UpdateStatisticsForDatabase(string pDatabaseName, string pServerName, string pLoginName, string pPassword);

        //  ----------- PROCEDURE Commands

        /// <summary>
        /// Resets procedure parameters and initializes for adding parameters with AddCommandParam and making a call to ExecuteProc()
        /// </summary>
        /// <param name="pProcedureName">Name of the stored procedure to call</param>
        /// <param name="pIncludeAuditInfo">Whether to include audit trail information, like detectionmethod, session number, etc</param>
        /// <returns>true if the command could be started</returns>
        bool StartNewCommand(string pProcedureName, bool pIncludeAuditInfo = true);

        /// <summary>
        /// Adds a parameter to be used later by ExecuteProc()
        /// </summary>
        /// <param name="pParamName">Name of the parameter to add</param>
        /// <param name="pType">Data type of the parameter</param>
        /// <param name="pValue">Value as a text string to be passed to the procedure</param>
        /// <param name="pAddOnlyIfNonZero">if specified as true, will not add the parameter if the value being added is an empty string (or a string of all 0's)</param>
        /// <returns>true if the parameter could be added, false if there was a failure</returns>
        bool AddCommandParam(string pParamName, DbParamType pType, string pValue, bool pAddOnlyIfNonZero = false);

        /// <summary>
        /// Adds a parameter to be used later by ExecuteProc()
        /// </summary>
        /// <param name="pParamName">Name of the parameter to add</param>
        /// <param name="pIfxType">Data type of the parameter</param>
        /// <param name="pValue">Value as an int to be passed to the procedure </param>
        /// <param name="pAddOnlyIfNonZero">if specified as true, will not add the parameter if the value being added is 0</param>
        /// <returns>true if the parameter could be added, false if there was a failure</returns>
        bool AddCommandParam(string pParamName, DbParamType pIfxType, int pValue, bool pAddOnlyIfNonZero = false);

        /// <summary>
        /// Adds a parameter to be used later by ExecuteProc()
        /// </summary>
        /// <param name="pParamName">Name of the parameter to add</param>
        /// <param name="pIfxType">Data type of the parameter</param>
        /// <param name="pValue">Value as an long to be passed to the procedure </param>
        /// <param name="pAddOnlyIfGreaterThanOrEqualTo">Value of the parameter</param>
        /// <returns>true if the parameter could be added, false if there was a failure</returns>
        bool AddCommandParam(string pParamName, DbParamType pIfxType, long pValue, int pAddOnlyIfGreaterThanOrEqualTo);

        /// <summary>
        /// Adds a parameter to be used later by ExecuteProc()
        /// </summary>
        /// <param name="pParamName">Name of the parameter to add</param>
        /// <param name="pIfxType">Data type of the parameter</param>
        /// <param name="pValue">Value as a bool to be passed to the procedure </param>
        /// <returns>true if the parameter could be added, false if there was a failure</returns>
        bool AddCommandParam(string pParamName, DbParamType pIfxType, bool pValue);

        /// <summary>
        /// Adds a parameter to be used later by ExecuteProc()
        /// </summary>
        /// <param name="pParamName">Name of the parameter to add</param>
        /// <param name="pIfxType">Data type of the parameter</param>
        /// <param name="pValue">Value as a long to be passed to the procedure </param>
        /// <param name="pAddOnlyIfNonZero">if specified as true, will not add the parameter if the value being added is 0</param>
        /// <returns>true if the parameter could be added, false if there was a failure</returns>
        bool AddCommandParam(string pParamName, DbParamType pIfxType, long pValue, bool pAddOnlyIfNonZero = false);

        /// <summary>
        /// Adds a parameter to be used later by ExecuteProc()
        /// </summary>
        /// <param name="pParamName">Name of the parameter to add</param>
        /// <param name="pIfxType">Data type of the parameter</param>
        /// <param name="pValue">Value as a datetime to be passed to the procedure </param>
        /// <returns>true if the parameter could be added, false if there was a failure</returns>
        bool AddCommandParam(string pParamName, DbParamType pIfxType, DateTime pValue);

        /// <summary>
        /// Execute the specified stored procedure
        /// </summary>
        /// <returns>DbFetchResult containing success status and any error string</returns>
        DbFetchResult ExecuteProc();

        /// <summary>
        /// Execute the specified stored procedure
        /// </summary>
        /// <param name="pObjectIdReturn">if a valid object id is returned as part of this call, that value will be returned using pObjectIdReturn</param>
        /// <param name="pObjectIdColumnName">Specified the column name to return as an object id, if not using the default</param>
        /// <param name="pIgnoreReturnValue">If the procedure returns no value, set this flag to true to not fail the call because of an empty return value</param>
        /// <returns>DbFetchResult containing success status and any error string</returns>
        DbFetchResult ExecuteProc(out string pObjectIdReturn, string pObjectIdColumnName = "", bool pIgnoreReturnValue = false);

        /// <summary>
        /// Clears the events recorded for timing purposes
        /// </summary>
        void ClearProcMonitor();

        /// <summary>
        /// Retrieves all stored proc call timing information
        /// </summary>
        /// <returns>String with the recorded timing information</returns>
        string GetProcString();

        //  ----------- QUERY Commands (count, single-value returns)

        /// <summary>
        /// Performs a simple query that returns a single value
        /// </summary>
        /// <param name="pQueryString">SQL statement to execute, which should contain 1 value returned</param>
        /// <param name="pSuppressErrorOnNoData">if true, indicates whether an error should be raised if no value was found (e.g. a check for an 'extension'
        /// found no results, or a check for an object's existence)</param>
        /// <param name="pNoDataReturnString">if no Data is returned and pSuppressErrorOnNoData is false, this allows specifying a string to return anyway, such as UNITY_OBJECT_NOT_FOUND_SPECIFY_EXACT_NAME, or string.Empty</param>
        /// <param name="pParams">List of parameters to include</param>
        /// <returns>Returns a string containing the return value from the query</returns>
        string GetSingleValueFromQuery(string pQueryString, bool pSuppressErrorOnNoData = false, string pNoDataReturnString = "", params object[] pParams);

        /// <summary>
        /// Returns a value based on Count() operation (@@rowcount) or probably more efficient than using  GetSingleValueFromQuery
        /// </summary>
        /// <param name="pCountQueryString">Count query to execute</param>
        /// <param name="pParams">Set of parameters to pass in</param>
        /// <returns>Value of the @@rowcount or count(*) operation</returns>
        int GetCount(string pCountQueryString, params object[] pParams);

        /// <summary>
        /// Executes SQL not intended to return data, such as an Insert, UPDATE or DELETE
        /// </summary>
        /// <param name="pQueryString">Query to execute (UPDATE/DELETE/INSERT)</param>
        /// <param name="pParams">Set of parameters to pass in</param>
        /// <returns>Rows affected, or -1 if operation failed</returns>
        int ExecuteNonQuery(string pQueryString, params object[] pParams);

        //-----------'               Data Retrieval calls

        /// <summary>
        /// Fills datatable using given stmt
        /// </summary>
        /// <param name="pQueryString">Query to execute</param>
        /// <param name="pDataTable">DataTable filled with the returned rows</param>
        ///<param name="pFailIfNoData">if no rows returned: if true, procedure will fail, otherwise it returns an empty datatable</param>
        /// <param name="pParams">Set of parameters to execute the query with</param>
        /// <returns>DbFetchResult containing success status and any error string</returns>
        DbFetchResult FillDataTableBlocking(string pQueryString, out DataTable pDataTable, bool pFailIfNoData = false, params object[] pParams);

        /// <summary>
        /// Returns a DataReader to the query.
        /// Prepared query isn't supported, since we don't know how many results and params will come. Also, this method could be part of interface
        ///  and shared between connection strings.
        ///  Supported currently:
        ///     server=test_server_name; user id=informix; password=test; Database=UnityDirDb
        /// </summary>
        /// <remarks>
        /// This module returns two query readers, depending on connection string passing. Some of the condition depends on dynamically parsed parameters.
        /// </remarks>
        /// <param name="pQueryString">Query with parameters that need to be executed</param>
        /// <param name="pDataReader">DataReader - either IfxDataReader or OdbcDataReader</param>
        /// <param name="pFailIfNoData">if no rows returned: if true, procedure will fail, otherwise it returns an empty datatable</param>
        /// <param name="pParams">set of parameters to replace</param>
        /// <returns>DbFetchResult containing success status and any error string</returns>
        DbFetchResult FillDataReader(string pQueryString, out object pDataReader, bool pFailIfNoData = false, params object[] pParams);

        /// <summary>
        /// Simulate blocking monitor calls (lock on the same objects for all tests that share the same interface instance)
        /// This call is intended for internal testing only, in a case where objects may be attached simultaneously and we need to test for race conditions
        ///   but we cannot synchronize or wait for all threads to timeout before accessing this param and the lock would not accomplish the goal since all
        /// threads would have to request lock at exactly the same time
        ///  Sample Usage: pDbInterface.BlockMonitorsTestHarness(); then pDbInterface.ReleaseMonitorsTestHarness() on the main thread will cause any
        /// threads that are sharing the same link.DIL to wait until ReleaseMonitorsTestHarness is called (so that every thread doesn't enter with
        /// the same interlocked.Increment value), as if they were all calling ExecuteProc() at the exact same time
        /// </summary>
        void BlockMonitorsTestHarness();

        /// <summary>
        /// Releases the threads held by BlockMonitorsTestHarness; it must always follow that call,
        /// or those threads wait forever.
        /// </summary>
        void ReleaseMonitorsTestHarness();
    }
}
