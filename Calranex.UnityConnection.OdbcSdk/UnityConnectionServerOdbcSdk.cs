/*
 * Wraps a database interface (by default an Informix ADO.NET implementation) in one object that
 * logs in to the server's directory database, keeps the login details, parsed version and location
 * data, and answers lookups about users, handlers, distribution lists, extensions, languages and
 * configuration values. Login runs either blocking or on a BackgroundWorker. Both paths attach to
 * the database, then call InitVersionInfo before FillLocationProperties, because the
 * neighbor-location query depends on the parsed version. Error and debug lines from the interface
 * are re-raised through ErrorEvents and DebugEvents, and every error line is also stored in
 * DatabaseLastError. Most other public methods pass straight through to the interface, so
 * stored-procedure calls follow its StartNewCommand, AddCommandParam, ExecuteProc sequence.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using IBM.Data.Informix;
using System.Security.Cryptography;

using Calranex.UnityConnection.Utilities;


namespace Calranex.UnityConnection.OdbcSdk
{
   /// <summary>
   /// Parameter types that the AddCommandParam overloads hand unchanged to the database interface;
   /// this class never interprets them, so their meaning is set wherever the interface consumes
   /// them.
   /// </summary>
   public enum DbParamType
   {
      Binary,
      Boolean,
      Char,
      Date,
      DateTime,
      DTime,
      Decimal,
      Double,
      Float,
      Int,
      Interval,
      Money,
      NChar,
      NVarChar,
      SmallFloat,
      Serial,
      SmallInt,
      VarChar,
      BigInt,
      Bool,
      LVarChar,
      Long,
      Short,  //Smallint
      Guid,
      ShortString,
      String
   };

   /// <summary>
   /// One instance holds one database interface and the login, version and location state for one
   /// server; Dispose disconnects that interface.
   /// </summary>
   public class UnityConnectionServerOdbcSdk : IDisposable
   {
      /// <summary>
      /// Gates RaiseDebugEvent: while false, debug lines from this class and from the interface are
      /// dropped here even if DebugEvents has subscribers.
      /// </summary>
      private bool _debugMode;
      /// <summary>
      /// Replaced by a fresh worker on each background login that gets past the already-open and
      /// DNS checks, so its handlers are attached once per worker.
      /// </summary>
      private BackgroundWorker _backgroundWorker1;
      /// <summary>
      /// Assigned once in the constructor, which creates a default interface when none is passed,
      /// so it is not null after construction.
      /// </summary>
      private readonly IConnectionDatabaseInterface _dbInterface;
      /// <summary>
      /// Reset to zeros and refilled by InitVersionInfo on every login; a Major of 0 afterwards is
      /// how the blocking login detects a failed parse.
      /// </summary>
      private readonly UnityVersionDetails _unityVersion = new UnityVersionDetails();
      /// <summary>
      /// Shared by all instances: the constructor increments it and the finalizer decrements it,
      /// and ClassIndex copies its value at construction time.
      /// </summary>
      private static int _classInstanceCount;
      /// <summary>
      /// -1 means the default language has not been fetched yet; any other value is returned by
      /// GetDefaultLanguage without querying.
      /// </summary>
      private int _defaultLanguage = -1;
      /// <summary>
      /// Stays null until the first IsLanguageInstalled call loads it; after that it is reused,
      /// even when it is empty.
      /// </summary>
      private List<int> _installedLanguages;
      /// <summary>
      /// Lazily filled by GreetingsAdministratorRoleObjectId.
      /// </summary>
      private string _greetingsAdministratorRoleObjectId;

      /// <summary>
      /// Set to local time only when LargeDbOperationPause finishes every pause step it was asked
      /// to run.
      /// </summary>
      public DateTime TimeOfLastLargeOperationsPause { get; private set; }

      /// <summary>
      /// The setter pushes the flag down to the interface too, so both layers start or stop
      /// producing debug lines together.
      /// </summary>
      public bool DebugMode
      {
         get { return _debugMode; }
         set
         {
            _debugMode = value;
            _dbInterface.DebugMode = value;
         }
      }

      /// <summary>
      /// These version accessors read _unityVersion, so they report zeros until InitVersionInfo has
      /// parsed a product string.
      /// </summary>
      public string UnityVersionString { get { return _unityVersion.ToString(); } }
      public int UnityVersionMajor { get { return _unityVersion.Major; } }
      public int UnityVersionMinor { get { return _unityVersion.Minor; } }
      public int UnityVersionRev { get { return _unityVersion.Rev; } }
      public int UnityVersionBuild { get { return _unityVersion.Build; } }
      public int UnityVersionEs { get { return _unityVersion.EsInt; } }
      public bool UnityVersionIsCoRes { get { return _unityVersion.IsCoResident; } }

      /// <summary>
      /// Filled by FillLocationProperties only when vw_LocalVMS returns exactly one row; otherwise
      /// it keeps its previous value.
      /// </summary>
      public string PrimaryLocationDisplayName { get; private set; }

      public string PrimaryLocationServerAddress { get; private set; }

      /// <summary>
      /// Can also come from the second constructor. It is the filter value for the local-only user
      /// and distribution list searches and for the neighbor-location queries.
      /// </summary>
      public string PrimaryLocationObjectId { get; private set; }

      public string PrimaryLocationDomainName { get; private set; }

      /// <summary>
      /// Holds the most recent line passed to RaiseErrorEvent, including errors forwarded from the
      /// interface; the background login clears it at its start and on success.
      /// </summary>
      public string DatabaseLastError { get; private set; }

      public string DatabaseLoginName { get; private set; }

      /// <summary>
      /// Kept with the login name and server name so that the background worker and
      /// ChangeActiveDatabase can attach again without the caller supplying credentials.
      /// </summary>
      public string DatabaseLoginPassword { get; private set; }

      public string DatabaseServerName { get; private set; }

      /// <summary>
      /// The first address returned by DNS at login. ChangeActiveDatabase attaches with this
      /// address, while both login paths attach with the server name.
      /// </summary>
      public string DatabaseServerIpAddress { get; private set; }

      /// <summary>
      /// Starts as UnityDirDB. ChangeActiveDatabase changes it before the new attach is tried.
      /// </summary>
      public string CurrentDatabaseName { get; private set; }

      /// <summary>
      /// Replaced by a new empty list at the start of a blocking login and again in
      /// FillLocationProperties.
      /// </summary>
      public List<string> NeighborLocations { get; set; }

      /// <summary>
      /// OffLine after construction; the login paths move it through LoginPending, Connected or
      /// LoginFailed, and LogoutBlocking sets it back to OffLine.
      /// </summary>
      public ConnectionStatus ServerConnectionStatus { get; private set; }

      /// <summary>
      /// Reports the interface's own connection state rather than ServerConnectionStatus, so the
      /// two can differ, for example after Disconnect, which leaves ServerConnectionStatus
      /// unchanged.
      /// </summary>
      public ConnectionState DatabaseConnectionStatus
      {
         get
         {
            if (_dbInterface == null)
            return ConnectionState.Closed;

            return _dbInterface.DatabaseConnectionStatus;
         }
      }

      /// <summary>
      /// A one-based sequence number taken from the shared instance counter when this object was
      /// built.
      /// </summary>
      public int ClassIndex { get; private set; }

      /// <summary>
      /// Produces text such as "server1, version:" followed by the version object's own text.
      /// </summary>
      public override string ToString()
      {
         return $"{DatabaseServerName}, version:{UnityVersionString}";
      }

      /// <summary>
      /// Returns Role Object ID of 'Greeting Administrator' Role from unity database.
      /// </summary>
      public string GreetingsAdministratorRoleObjectId
      {
         get
         {
            // Only a null or empty cached value causes a query, so an empty result is queried
            // again on the next read rather than cached.
            if (string.IsNullOrEmpty(_greetingsAdministratorRoleObjectId))
            {
               _greetingsAdministratorRoleObjectId = _dbInterface.GetSingleValueFromQuery(
               "SELECT ObjectID FROM vw_role where rolename='Greeting Administrator'");
            }
            return _greetingsAdministratorRoleObjectId;
         }
      }

      /// <summary>
      /// The application name is mandatory and is handed to the default Informix interface when no
      /// interface is supplied. A test or alternative interface can be injected through the second
      /// parameter.
      /// </summary>
      public UnityConnectionServerOdbcSdk(string pApplicationName, IConnectionDatabaseInterface pDatabaseFuntions = null)
      {
         if (string.IsNullOrEmpty(pApplicationName))
            throw new ArgumentException("No application name string passed to UnityConnectionServerOdbcSdk constructor");

         if (pDatabaseFuntions == null)
         {
            pDatabaseFuntions = new UnityConnectionDatabaseInterfaceInformixAdoNet(pApplicationName);
         }

         _dbInterface = pDatabaseFuntions;

         // The counter is raised before ClassIndex is copied from it, so the first instance
         // created gets ClassIndex 1 and the third gets 3 if none has been finalized in between.
         _classInstanceCount++;
         CurrentDatabaseName = "UnityDirDB";
         // From here on, every error or debug line the interface raises flows through this
         // object's own events.
         _dbInterface.DebugEvents += DbInterfaceOnDebugEvents;
         _dbInterface.ErrorEvents += DbInterfaceOnErrorEvents;
         ClassIndex = _classInstanceCount;
         ServerConnectionStatus = ConnectionStatus.OffLine;
      }

      /// <summary>
      /// Chains to the main constructor, then presets the location id; a later login replaces it
      /// when vw_LocalVMS returns exactly one row.
      /// </summary>
      public UnityConnectionServerOdbcSdk(string pApplicationName, string pLocationObjectId, IConnectionDatabaseInterface pDatabaseInterface = null) : this(pApplicationName, pDatabaseInterface)
      {
         PrimaryLocationObjectId = pLocationObjectId;
      }

      /// <summary>
      /// Runs only for instances that were not disposed, because Dispose suppresses finalization.
      /// Dispose(false) does nothing in its shown body.
      /// </summary>
      ~UnityConnectionServerOdbcSdk()
      {
         _classInstanceCount--;

         Dispose(false);
      }

      /// <summary>
      /// Only the disposing path disconnects the interface. A failure while disconnecting is
      /// reported through ErrorEvents instead of being thrown out of Dispose.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if (disposing)
         {
            try
            {
               if (_dbInterface != null)
               {
                  _dbInterface.Disconnect();
               }
            }
            catch (Exception e)
            {
               RaiseErrorEvent("error disposing ConnectionServer class:" + e);
            }
         }
      }

      /// <summary>
      /// Disconnects through Dispose(true), then tells the garbage collector not to run the
      /// finalizer for this instance.
      /// </summary>
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Both log events are raised with a null sender, so handlers must take everything they need
      /// from LogEventArgs.
      /// </summary>
      public delegate void LoggingEventHandler(object sender, LogEventArgs e);

      public event LoggingEventHandler ErrorEvents;

      public event LoggingEventHandler DebugEvents;

      /// <summary>
      /// Unlike the log events, handlers receive the server object itself and can read
      /// ServerConnectionStatus and DatabaseLastError from it.
      /// </summary>
      public delegate void ConnectionStatusChangeEventHandler(UnityConnectionServerOdbcSdk oConnectionServer);

      /// <summary>
      /// Backing delegate for the ConnectionStatusChangeEvent accessors; the login paths invoke it
      /// directly after each status change.
      /// </summary>
      private ConnectionStatusChangeEventHandler _connectionStatusChangeEvent;

      /// <summary>
      /// Records the line in DatabaseLastError first, so the last error is available even when
      /// nobody subscribes to ErrorEvents.
      /// </summary>
      internal void RaiseErrorEvent(string pLine)
      {
         DatabaseLastError = pLine;
         if (ErrorEvents != null)
         {
            var logEventArgs = new LogEventArgs(pLine);
            ErrorEvents(null, logEventArgs);
         }
      }

      /// <summary>
      /// Returns early unless DebugMode is set, which also applies to lines forwarded from the
      /// interface.
      /// </summary>
      private void RaiseDebugEvent(string pLine)
      {
         if (!DebugMode)
         {
            return;
         }

         if (DebugEvents != null)
         {
            var logEventArgs = new LogEventArgs(pLine);
            DebugEvents(null, logEventArgs);
         }
      }

      /// <summary>
      /// Forwards interface errors, so they also overwrite DatabaseLastError.
      /// </summary>
      private void DbInterfaceOnErrorEvents(object sender, LogEventArgs logEventArgs)
      {
         RaiseErrorEvent(logEventArgs.Line);
      }

      private void DbInterfaceOnDebugEvents(object sender, LogEventArgs logEventArgs)
      {
         RaiseDebugEvent(logEventArgs.Line);
      }

      /// <summary>
      /// Returns a DbFetchResult whose failure reasons, in order, are a DNS failure, a failed
      /// attach, a version parse leaving Major at 0, and no primary location id. Only the DNS
      /// failure is raised through ErrorEvents here.
      /// </summary>
      public DbFetchResult LoginDatabaseBlocking(string pServerName, string pLoginName, string pPassword)
      {
         RaiseDebugEvent("[DEBUG] entering LoginDatabaseBlocking on UnityConnectionServerOdbcSdk.cs");

         DatabaseLoginName = pLoginName;
         DatabaseLoginPassword = pPassword;
         DatabaseServerName = pServerName;
         // Reset before any check, so a login that fails at DNS leaves an empty neighbor list
         // rather than stale entries.
         NeighborLocations = new List<string>();
         var result = new DbFetchResult();
         result.SqlQuery = "Logging into server";
         try
         {
            // Only the first resolved address is kept. A resolution exception ends the login
            // before the database is contacted.
            DatabaseServerIpAddress = Dns.GetHostAddresses(pServerName)[0].ToString();
         }
         catch (Exception e)
         {
            result.ErrorDetails = $"Unable to resolve address via DNS: {pServerName} - make sure the host name/IP address is correct and that your DNS configuration is functioning correclty:{e.Message}";
            RaiseErrorEvent(result.ErrorDetails);
            result.Successful = false;
            return result;
         }

         // Replaces the local result, so on success the caller gets the interface's result object
         // and its query text.
         result = _dbInterface.AttachToDatabase(pServerName, pLoginName, pPassword, "UnityDirDb");
         if (!result.Successful)
         {
            return result;
         }

         // Status becomes Connected as soon as the attach succeeds. The version and location
         // checks below report failure only through the returned result.
         ServerConnectionStatus = ConnectionStatus.Connected;
         InitVersionInfo();   //needs to be before the Fill location since there is a version dependant part to that..
         // InitVersionInfo resets Major to 0 before parsing, so 0 here means the product string
         // was missing or unparseable.
         if (UnityVersionMajor == 0)
         {
            result.Successful = false;
            result.ErrorDetails = "Version parsing failed";
            return result;
         }

         //populate the location properties.
         FillLocationProperties();
         // A location id preset by the second constructor also satisfies this check when
         // vw_LocalVMS did not return exactly one row.
         if (string.IsNullOrEmpty(PrimaryLocationObjectId))
         {
            result.Successful = false;
            result.ErrorDetails = "Location details parsing failed";
            return result;
         }

         return result;
      }

      /// <summary>
      /// The return value only says whether login work was started or the connection was already
      /// open. The actual outcome arrives later through ConnectionStatusChangeEvent, with
      /// ServerConnectionStatus set to Connected or LoginFailed.
      /// </summary>
      public bool LoginDatabaseBackground(string pServerName, string pLoginName, string pPassword)
      {
         RaiseDebugEvent("[DEBUG] LoginOdbcBackground param pServerName=" + pServerName);
         // Cleared so that a handler of the LoginPending notification does not see the error from
         // an earlier attempt.
         DatabaseLastError = "";
         ServerConnectionStatus = ConnectionStatus.LoginPending;
         if (_connectionStatusChangeEvent != null)
         {
            _connectionStatusChangeEvent(this);
         }

         // An already-open connection is reported as Connected at once, without storing the new
         // credentials or refreshing version and location data.
         if (DatabaseConnectionStatus == ConnectionState.Open)
         {
            ServerConnectionStatus = ConnectionStatus.Connected;
            if (_connectionStatusChangeEvent != null)
            {
               _connectionStatusChangeEvent(this);
            }
            return true;
         }

         DatabaseLoginName = pLoginName;
         DatabaseLoginPassword = pPassword;
         DatabaseServerName = pServerName;
         try
         {
            // Same DNS step as the blocking login. A failure here is reported synchronously, with
            // a LoginFailed notification and a false return.
            DatabaseServerIpAddress = Dns.GetHostAddresses(pServerName)[0].ToString();
         }
         catch (Exception e)
         {
            RaiseErrorEvent("(error)Unable to resolve that address via DNS - make sure the host name/IP address is correct and that your DNS configuration is functioning correclty:" + e.Message);
            ServerConnectionStatus = ConnectionStatus.LoginFailed;
            if (_connectionStatusChangeEvent != null)
            {
               _connectionStatusChangeEvent(this);
            }
            return false;
         }


         //connect to database asynchronously
         _backgroundWorker1 = new BackgroundWorker();
         // A new worker is built on every call, so these handlers are attached exactly once to
         // each worker.
         _backgroundWorker1.DoWork += BackgroundWorker1DoWork;
         _backgroundWorker1.RunWorkerCompleted += BackgroundWorker1RunWorkerCompleted;
         // Returns immediately; the attach runs in BackgroundWorker1DoWork on a thread-pool
         // thread.
         _backgroundWorker1.RunWorkerAsync();
         return true;
      }

      /// <summary>
      /// Marks the server OffLine before disconnecting and raises no status-change notification.
      /// </summary>
      public void LogoutBlocking()
      {
         RaiseDebugEvent("[DEBUG] entering LogoutBlocking on UnityConnectionServerOdbcSdk.cs");

         ServerConnectionStatus = ConnectionStatus.OffLine;
         _dbInterface.Disconnect();
      }

      /// <summary>
      /// Passes straight through; CurrentDatabaseName is not updated here, only in
      /// ChangeActiveDatabase.
      /// </summary>
      public DbFetchResult UpdateDatabaseName(string pDatabaseName)
      {
         return _dbInterface.UpdateDatabaseName(pDatabaseName);
      }

      /// <summary>
      /// Unlike LogoutBlocking, this leaves ServerConnectionStatus as it was.
      /// </summary>
      public void Disconnect()
      {
         _dbInterface.Disconnect();
      }

      /// <summary>
      /// Custom accessors store handlers in _connectionStatusChangeEvent, which the login code
      /// calls directly.
      /// </summary>
      public event ConnectionStatusChangeEventHandler ConnectionStatusChangeEvent
      {
         add { _connectionStatusChangeEvent += value; }
         remove { _connectionStatusChangeEvent -= value; }
      }

      /// <summary>
      /// Runs on the worker thread using the credentials stored by LoginDatabaseBackground. On
      /// failure the status notification is raised from this worker thread, so handlers that touch
      /// Windows Forms controls must marshal to the UI thread themselves.
      /// </summary>
      private void BackgroundWorker1DoWork(object sender, DoWorkEventArgs e)
      {
         DbFetchResult result = _dbInterface.AttachToDatabase(DatabaseServerName, DatabaseLoginName, DatabaseLoginPassword, "UnityDirDb");
         if (!result.Successful)
         {
            ServerConnectionStatus = ConnectionStatus.LoginFailed;
            RaiseErrorEvent("Login failed:" + result.ErrorDetails);
            // Setting Cancel makes RunWorkerCompleted see Cancelled and return early, because the
            // failure has already been reported here.
            e.Cancel = true;
            if (_connectionStatusChangeEvent != null)
            {
               _connectionStatusChangeEvent(this);
            }
         }
      }

      /// <summary>
      /// BackgroundWorker raises this through the synchronization context captured by
      /// RunWorkerAsync, which in a Windows Forms app is the UI thread. It finishes the login only
      /// when the attach actually left the connection open.
      /// </summary>
      private void BackgroundWorker1RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
      {
         // An exception thrown inside DoWork arrives here as e.Error and is only logged; no status
         // notification is raised for it.
         if (e.Error != null)
         {
            RaiseErrorEvent("(error) returned from ODBC login attempt on BackgroundWorker_RunWorkerCompleted:" + e.Error.Message);
            return;
         }
         if (e.Cancelled)
         {
            return;
         }
         // Version data is parsed before the location data is filled, because
         // FillLocationProperties picks its neighbor query by version. Unlike the blocking login,
         // no check of the parsed version or location id follows.
         if (DatabaseConnectionStatus == ConnectionState.Open)
         {
            ServerConnectionStatus = ConnectionStatus.Connected;
            DatabaseLastError = "";

            InitVersionInfo();

            FillLocationProperties();

            if (_connectionStatusChangeEvent != null)
            {
               _connectionStatusChangeEvent(this);
            }
         }
         else
         {
            // Reached when DoWork neither failed nor was cancelled, yet the connection is not
            // open.
            RaiseErrorEvent("(error) unknown database connection state encountered in BackgroundWorkerComplete on UnityConnectionServerOdbcSdk.cs");
         }
      }

      /// <summary>
      /// Uses the credentials passed in, unlike UpdateStatisticsForMailstore, which reuses the
      /// stored login.
      /// </summary>
      public DbFetchResult UpdateStatisticsForDatabase(string pDatabaseName, string pServerName, string pLoginName, string pPassword)
      {
         return _dbInterface.UpdateStatisticsForDatabase(pDatabaseName, pServerName, pLoginName, pPassword);
      }

      public string GetLoginErrorString(object dbException)
      {
         return _dbInterface.GetLoginErrorString(dbException);
      }

      public bool CycleDatabaseConnection()
      {
         return _dbInterface.CycleDatabaseConnection();
      }


      /// <summary>
      /// Looks up vw_Configuration by its full item name through a bound parameter. An empty or
      /// null name is rejected with an error event and returns an empty string without querying.
      /// </summary>
      public string GetConfigurationString(string pFullConfigurationItemName)
      {
         if (String.IsNullOrEmpty(pFullConfigurationItemName))
         {
            RaiseErrorEvent("(error) empty full name value passed into GetConfigurationString on ConnectionADONETDatabaseFunctions");
            return "";
         }

         RaiseDebugEvent("[debug] GetConfigurationString param pFullConfigurationItemName=" + pFullConfigurationItemName);

         return _dbInterface.GetSingleValueFromQuery("SELECT Value FROM vw_Configuration WHERE FullName=?", false, "", pFullConfigurationItemName);
      }

      /// <summary>
      /// True only when the stream file has a TimeDeleted value that parses as a date and is at or
      /// before the current UTC time. Any other case returns false, including a null or empty name,
      /// an unparseable date or a future delete time.
      /// </summary>
      public bool IsStreamFileMarkedDeleted(string pStreamFileName)
      {
         if (string.IsNullOrEmpty(pStreamFileName))
         {
            return false;
         }

         DateTime deleteDate;

         string deleteDateString = _dbInterface.GetSingleValueFromQuery("SELECT TimeDeleted FROM vw_StreamFile WHERE FileName=?", false, "", pStreamFileName);

         // An empty value is treated as no matching row or no delete time.
         if (deleteDateString.Length == 0)
         {
            //no match for the file,
            return false;
         }

         //attempt to convert to a DateTime
         if (!DateTime.TryParse(deleteDateString, out deleteDate))
         {
            // The unparseable text is included in the error line, and the file is reported as not
            // deleted.
            RaiseErrorEvent("(error) converting date in IsStreamFileMarkedDeleted:" + deleteDateString);
            return false;
         }

         //if the record has a delete time less than or equal to NOW, the stream is ready for deletion
         //assume NOW is the current system time..
         if (deleteDate.CompareTo(DateTime.Now.ToUniversalTime()) <= 0)
         {
            // DateTime comparison uses ticks and ignores Kind, so the stored text is in effect
            // read as UTC: a TimeDeleted of 10:00 checked at 10:05 UTC gives a negative CompareTo
            // and returns true, while 10:10 returns false.
            return true;
         }

         //otherwise, file is marked for deletion, but time is not yet expired
         return false;
      }

      /// <summary>
      /// Turns a menu action code into display text. Codes 0, 1, 3, 4, 5, 6 and 8 map to fixed
      /// labels, 7 and 2 query the database, and any other code returns an error string after
      /// raising an error event. Nothing is thrown for bad input.
      /// </summary>
      public string GetActionDescription(string pConversationName, int pAction, string pDestinationObjectId, string pMenuEntryObjectId)
      {
         DataTable tempTable;
         DbFetchResult result;
         string returnDescription;

         switch (pAction)
         {
            case 0:
               return "Ignore Key";
            case 1:
               return "Hang Up";
            case 3:
               return "Goto Error Greeting";
            case 4:
               return "Take Message";
            case 5:
               return "Skip Greeting";
            case 6:
               return "Repeat Greeting";
            case 8:
               return "Route from next call routing rule";
            case 7:
               // Action 7 looks up the transfer number by menu entry id and shows [EMPTY] when the
               // lookup gives an empty string.
               var dispatcPhoneNumber = _dbInterface.GetSingleValueFromQuery("SELECT TransferNumber FROM vw_AlternateContactNumber WHERE MenuEntryObjectID=?", false, "", pMenuEntryObjectId);
               if (dispatcPhoneNumber.Length == 0)
               {
                  dispatcPhoneNumber = "[EMPTY]";
               }
               return "Transfer to alternate contact number:" + dispatcPhoneNumber;
            case 2:
               // Action 2 needs a conversation name. The error text is returned without raising an
               // error event, unlike the unknown-name branch below.
               if (string.IsNullOrEmpty(pConversationName))
               {
                  return "(error) invalid empty conversaton name passed to GetActionDescription on ConnectionADONETDatabaseFunctions";
               }
               // Matching is on the lower-cased name, so SubSignIn and SUBSIGNIN both select the
               // subsignin label.
               switch (pConversationName.ToLower())
               {
                  case "subsignin":
                     return "Route to user sign in";
                  case "greetingsadministrator":
                     return "Route to Greetings administrator";
                  case "convhotelcheckedout":
                     return "Route to checked out hotel guest conversation";
                  case "convcvmmboxreset":
                     return "Route to Community Voice Mail box reset";
                  case "avconvsystemtransfer":
                  case "subsystransfer":
                     return "Route to user system transfer";
                  case "systemtransfer":
                     return "Route to system transfer";
                  case "avconveasysignin":
                  case "easysignin":
                     return "Route to easy subscriber sign in";
                  case "transferaltcontactnumber":
                     return "Alternate contact number";
                  case "broadcastmessageadministrator":
                     return "Broadcast message administrator";
                  case "ad":

                     // The ad, phtransfer and phgreeting branches pass true for pFailIfNoData and
                     // then read the first row of the table by column name.
                     var query = "SELECT DisplayName, DTMFAccessID FROM vw_DirectoryHandler WHERE ObjectID=?";
                     result = _dbInterface.FillDataTableBlocking(query, out tempTable, true, pDestinationObjectId);
                     if (!result.Successful)
                     {
                        return "Invalid Link!";
                     }

                     return "Route to name lookup handler:" + tempTable.Rows[0]["DisplayName"];
                  case "phtransfer":
                     query = "SELECT DisplayName, Recipient_SubscriberObjectID, isPrimary FROM vw_CallHandler WHERE ObjectID=?";
                     result = _dbInterface.FillDataTableBlocking(query, out tempTable, true, pDestinationObjectId);
                     if (!result.Successful)
                     {
                        return "Invalid Link!";
                     }

                     // The unboxing cast needs the isPrimary column to arrive as a short,
                     // otherwise it throws InvalidCastException. A primary handler is described by
                     // its subscriber's display name, any other handler by its own display name.
                     if ((short)tempTable.Rows[0]["isPrimary"] != 0)
                     {
                        dispatcPhoneNumber = _dbInterface.GetSingleValueFromQuery("SELECT DisplayName from vw_Subscriber WHERE ObjectId=?", false, "", tempTable.Rows[0]["Recipient_SubscriberObjectID"].ToString());
                        if (dispatcPhoneNumber.Length > 0)
                        {
                           returnDescription = "Ring phone for subscriber:" + dispatcPhoneNumber;
                        }
                        else
                        {
                           returnDescription = "Ring phone for subscriber: (empty)";
                        }
                     }
                     else
                     {
                        returnDescription = "Ring phone for call handler=" + tempTable.Rows[0]["DisplayName"];
                     }
                     return returnDescription;

                  // Same lookup as phtransfer, differing only in the column order of the query and
                  // the wording of the labels.
                  case "phgreeting":
                     query = "SELECT DisplayName, isPrimary, Recipient_SubscriberObjectID FROM vw_CallHandler WHERE ObjectID=?";
                     result = _dbInterface.FillDataTableBlocking(query, out tempTable, true, pDestinationObjectId);
                     if (!result.Successful)
                     {
                        return "Invalid Link!";
                     }

                     if ((short)tempTable.Rows[0]["isPrimary"] != 0)
                     {
                        dispatcPhoneNumber = _dbInterface.GetSingleValueFromQuery("SELECT DisplayName from vw_Subscriber WHERE ObjectId=?", false, "", tempTable.Rows[0]["Recipient_SubscriberObjectID"].ToString());
                        if (dispatcPhoneNumber.Length > 0)
                        {
                           returnDescription = "Send to greeting for subscriber:" + dispatcPhoneNumber;
                        }
                        else
                        {
                           returnDescription = "Send to greeting for subscriber: (empty)";
                        }
                     }
                     else
                     {
                        returnDescription = "Send to greeting for call handler=" + tempTable.Rows[0]["DisplayName"];
                     }
                     return returnDescription;

                  case "phinterview":
                  case "chinterview":
                     query =
                       "SELECT DisplayName FROM vw_InterviewHandler WHERE ObjectID=?";
                     // Passes true to suppress the no-data error and "Invalid Link!" as the
                     // no-data text. An empty string returned is still turned into "Invalid
                     // Link!".
                     var returnString = _dbInterface.GetSingleValueFromQuery(query, true, "Invalid Link!", pDestinationObjectId);
                     if (!string.IsNullOrEmpty(returnString))
                     {
                        return "Send to interviewer:" + returnString;
                     }
                     return "Invalid Link!";

                  // Unknown conversation names are both logged and returned as text, so a caller
                  // that only shows the string still sees the problem.
                  default:
                     RaiseErrorEvent(
                       "(error) unknown conversation name encountered in ConstructActionDescription on ConnectionADONETDatabaseFunctions:" +
                       pConversationName);
                     return "(error) invalid conversation name:" + pConversationName;
               }

            // Reached for codes outside 0 to 8; the error line and the returned text both carry
            // the code.
            default:
               RaiseErrorEvent("(error) unknown action ID encountered in ConstructActionDescription on ConnectionADONETDatabaseFunctions:" + pAction);
               return "(error) invalid action ID:" + pAction;
         }
      }

      /// <summary>
      /// Runs the csp_allocatevoicefile procedure and returns its pFileName output. The procedure
      /// must be started with StartNewCommand before ExecuteProc. Either step failing gives an
      /// empty string, and only the execute failure raises an error event.
      /// </summary>
      public string GetRemoteFileName()
      {

         if (!_dbInterface.StartNewCommand("csp_allocatevoicefile", true))
         {
            return "";
         }

         string fileName;
         var result = _dbInterface.ExecuteProc(out fileName, "pFileName");
         if (!result.Successful)
         {
            RaiseErrorEvent("(error) failure fetching remote file name in GetRemoteFileName on ConnectionADONETDatabaseFunctions:" + result.ErrorDetails);
            return "";
         }

         return fileName;
      }

      /// <summary>
      /// The name must not be null, because ToLower would throw. Both sides are lower-cased, so the
      /// match ignores case, and any count above zero means the name exists.
      /// </summary>
      public bool ConnectionConversationNameExists(string pConversationName)
      {

         var matchCount = _dbInterface.GetCount("SELECT COUNT(*) FROM vw_Conversation WHERE fn_tolower(ConversationName)=?", pConversationName.ToLower());
         return matchCount > 0;
      }

      /// <summary>
      /// Returns true when the extension is already taken in the given partition, and fills
      /// pMatchDescription with a description of the owning object. Empty input and query failures
      /// return false with an error event; no match returns false silently.
      /// </summary>
      public bool ExtensionExists(string pDtmfAccessId, string pPartitionObjectId, out string pMatchDescription)
      {
         pMatchDescription = "";
         if (string.IsNullOrEmpty(pDtmfAccessId) | string.IsNullOrEmpty(pPartitionObjectId))
         {
            RaiseErrorEvent("Empty DTMFAccessId or Partition passed to ExtensionExists");
            return false;
         }

         DataTable tempTable;
         var result = _dbInterface.FillDataTableBlocking("SELECT * from vw_DtmfaccessId WHERE DTMFAccessId=? AND PartitionObjectId=?", out tempTable, false, pDtmfAccessId, pPartitionObjectId);
         if (!result.Successful)
         {
            RaiseErrorEvent("(error) fetching data in CheckForExtensionConflict on ConnectionADONETDatabaseFunctions:" + result);
            return false;
         }
         if (tempTable.Rows.Count == 0)
         {
            return false;
         }

         // The parent columns of the first row are tested in sequence, and each later non-empty
         // one overwrites the earlier choice. Subscriber wins over Location, Location over
         // Handler, Handler over GlobalUser, and GlobalUser over Contact or DistributionList. If
         // every column is empty, the type stays User with an empty id.
         var matchType = ObjectsTypesWithExtensions.User;
         var matchObjectId = "";
         if (tempTable.Rows[0]["parent_contactObjectId"].ToString().Length > 0)
         {
            matchType = ObjectsTypesWithExtensions.Contact;
            matchObjectId = tempTable.Rows[0]["parent_contactObjectId"].ToString();
         }
         else if (tempTable.Rows[0]["parent_distributionListObjectId"].ToString().Length > 0)
         {
            matchType = ObjectsTypesWithExtensions.PublicDistributionList;
            matchObjectId = tempTable.Rows[0]["parent_distributionListObjectId"].ToString();
         }

         if (tempTable.Rows[0]["parent_GlobalUserObjectId"].ToString().Length > 0)
         {
            matchType = ObjectsTypesWithExtensions.User;
            matchObjectId = tempTable.Rows[0]["parent_GlobalUserObjectId"].ToString();
         }

         if (tempTable.Rows[0]["parent_HandlerObjectId"].ToString().Length > 0)
         {
            matchType = ObjectsTypesWithExtensions.Handler;
            matchObjectId = tempTable.Rows[0]["parent_HandlerObjectId"].ToString();
         }

         if (tempTable.Rows[0]["parent_LocationObjectId"].ToString().Length > 0)
         {
            matchType = ObjectsTypesWithExtensions.Location;
            matchObjectId = tempTable.Rows[0]["parent_LocationObjectId"].ToString();
         }

         if (tempTable.Rows[0]["parent_SubscriberObjectId"].ToString().Length > 0)
         {
            matchType = ObjectsTypesWithExtensions.User;
            matchObjectId = tempTable.Rows[0]["parent_SubscriberObjectId"].ToString();
         }

         // The description text comes from GetObjectDescription, including its error or no-match
         // strings, and the method still returns true.
         pMatchDescription = GetObjectDescription(matchObjectId, matchType);

         return true;
      }

      /// <summary>
      /// Picks a view and a bracketed label by object type, then runs one shared fetch. A user
      /// named Front Desk with extension 1001 gives "[User] Front Desk x 1001"; an empty extension
      /// leaves off the " x" part.
      /// </summary>
      public string GetObjectDescription(string pObjectId, ObjectsTypesWithExtensions pObjectType)
      {
         DataTable objectDescriptionTable;
         string queryString;
         string returnMessage;
         switch (pObjectType)
         {
            case ObjectsTypesWithExtensions.Handler:
               // Handlers need a second lookup to choose their view. The code maps type 3 to call
               // handlers, 6 to name lookup handlers and 5 to interview handlers, and treats
               // anything else as unknown.
               var handlerType = _dbInterface.GetSingleValueFromQuery("SELECT ObjectType FROM vw_Handler WHERE ObjectId=?", false, "", pObjectId);
               if (handlerType.Length == 0)
               {
                  RaiseErrorEvent("(error) unable to get objectType for handler in GetObjectDescription on ConnectionObjectDatabaseFunctions.cs:" + pObjectId);
                  return "[Unknown Handler Type]";
               }
               if (handlerType.Equals("3"))
               {
                  queryString = "SELECT DisplayName, DTMFAccessId FROM vw_CallHandler WHERE ObjectId=?";
                  returnMessage = "[Call Hanlder] ";
               }
               else if (handlerType.Equals("6"))
               {
                  queryString = "SELECT DisplayName, DTMFAccessId FROM vw_DirectoryHandler WHERE ObjectId=?";
                  returnMessage = "[Name Lookup Hanlder] ";
               }
               else if (handlerType.Equals("5"))
               {
                  queryString = "SELECT DisplayName, DTMFAccessId FROM vw_InterviewHandler WHERE ObjectId=?";
                  returnMessage = "[Interview Handler] ";
               }
               else
               {
                  RaiseErrorEvent("(error) unknown handler type encountered in in GetObjectDescription on ConnectionObjectDatabaseFunctions.cs:" + handlerType);
                  return "[Unknown Handler Type]";
               }
               break;
            case ObjectsTypesWithExtensions.User:
               queryString = "SELECT DisplayName, DTMFAccessId FROM vw_GlobalUser WHERE ObjectId=?";
               returnMessage = "[User] ";
               break;
            case ObjectsTypesWithExtensions.PublicDistributionList:
               queryString = "SELECT DisplayName, DTMFAccessId FROM vw_DistributionList WHERE ObjectId=?";
               returnMessage = "[Distribution List] ";
               break;
            case ObjectsTypesWithExtensions.Contact:
               queryString = "SELECT DisplayName, DTMFAccessId FROM vw_Contact WHERE ObjectId=?";
               returnMessage = "[Contact] ";
               break;
            case ObjectsTypesWithExtensions.Location:
               queryString = "SELECT DisplayName, DTMFAccessId FROM vw_Location WHERE ObjectId=?";
               returnMessage = "[Location] ";
               break;
            default:
               RaiseErrorEvent("(error) invalid object type passed to GetObjectDescription:" + pObjectType);
               return "(error) invalid object type passed to GetObjectDescription:" + pObjectType;
         }

         // Every type that reaches this point uses the same DisplayName and DTMFAccessId query
         // shape, so this single fetch serves them all.
         var result = _dbInterface.FillDataTableBlocking(queryString, out objectDescriptionTable, false, pObjectId);
         if (!result.Successful)
         {
            RaiseErrorEvent("(error) fetching data in GetObjectDescription on ConnectionADONETDatabaseFunctions.cs:" + result);
            return "(error): " + result;
         }
         if (objectDescriptionTable.Rows.Count == 0)
         {
            RaiseErrorEvent("(error) no match found for object in GetObjectDescription on ConnectionADONETDatabaseFunctions with query=" + result.SqlQuery);
            return "[NO MATCH FOUND]";
         }

         // DataRow lookups by column name fall back to a case-insensitive match, so the
         // DTMFAccessID and DTMFAccessId spellings below read the same column.
         returnMessage += objectDescriptionTable.Rows[0]["DisplayName"];

         if (objectDescriptionTable.Rows[0]["DTMFAccessID"].ToString().Length > 0)
         {
            returnMessage += " x " + objectDescriptionTable.Rows[0]["DTMFAccessId"];
         }
         return returnMessage;
      }

      /// <summary>
      /// Never returns null. A failed query or an empty view gives an empty list plus an error
      /// event; otherwise the first column of each row is added in the order the rows were
      /// returned.
      /// </summary>
      public List<string> GetMailstoresList()
      {
         List<string> resultList = new List<string>();
         DataTable mailstoreTable;
         var result = _dbInterface.FillDataTableBlocking("SELECT MailDatabase FROM vw_MailboxStoreMap", out mailstoreTable);
         if (!result.Successful)
         {
            RaiseErrorEvent("(error) fetching MailDatabse values from vw_MailboxStoreMap in GetMailstoresList on UnityConnectionDatabaseFunctions:" + result.ErrorDetails);
            return resultList;
         }
         if (mailstoreTable.Rows.Count == 0)
         {
            RaiseErrorEvent("(error) No mailstores found in GetMailstoresList on UnityConnectionDatabaseFunctions");
            return resultList;
         }

         foreach (DataRow dRow in mailstoreTable.Rows)
         {
            resultList.Add(dRow[0].ToString());
         }

         return resultList;
      }

      /// <summary>
      /// Binds the same id to all four parent placeholders, so it matches whichever parent type
      /// owns the id, and IDIndex 0 limits the result to the primary extension. A failure is logged
      /// as a warning and, like no match, returns an empty string.
      /// </summary>
      public string GetPrimaryDtmfAccessId(string pParentObjectId)
      {
         DataTable tempDataTable;
         var returnAccessId = "";

         var queryString =
        "SELECT DTMFAccessID FROM vw_DTMFAccessID WHERE (Parent_ContactObjectID=? OR Parent_DistributionListObjectID= ? OR Parent_GlobalUserObjectID=? OR Parent_HandlerObjectID= ?) AND IDIndex=0";

         var result = _dbInterface.FillDataTableBlocking(queryString, out tempDataTable, false, pParentObjectId, pParentObjectId, pParentObjectId, pParentObjectId);
         if (!result.Successful)
         {
            RaiseErrorEvent("(warning) error finding Primary DTMFAccessId using ParentObjectID=" + pParentObjectId + " in GetPRimaryDTMFAccessID on ConnectionADONETDatabaseFunctions:" + result);
         }
         else
         {
            if (tempDataTable.Rows.Count > 0)
            {
               returnAccessId = tempDataTable.Rows[0][0].ToString();
            }
         }
         return returnAccessId;
      }

      /// <summary>
      /// Matches the id as either a global user or a contact and returns the alias from the first
      /// row, or an empty string on failure or no match.
      /// </summary>
      public string GetAliasOfObject(string pObjectId)
      {
         var returnValue = "";
         DataTable tempTable;

         var result = _dbInterface.FillDataTableBlocking("SELECT Alias from vw_Alias WHERE Object_GlobalUserObjectID=? or Object_ContactObjectId=?", out tempTable, false, pObjectId, pObjectId);

         if (!result.Successful)
         {
            RaiseErrorEvent("(error) in GetAliasOfObject in ConnectionADONETDatabaseFunctions:" + result);
            return returnValue;
         }
         if (tempTable.Rows.Count > 0)
         {
            returnValue = tempTable.Rows[0][0].ToString();
         }
         return returnValue;
      }
      //returns pertinent data in case of found matches. Can be zero, one, or greater
      //in the case of zero matches, returns blank objectID and a match description
      //in the case of one match, the function will return the objectID required
      //in the case of more than one match, will return a match count of 2
      public bool FindUserByAliasOrExtension(string pAlias, string pExtension, bool pRestrictSearchToLocalOnly,
  out int pMatchCountReturn, out string pObjectIdReturn, out string pMatchDescriptionReturn)
      {
         // Defaults are set first so that every early return leaves a defined description, an
         // empty id and a count of 0.
         pMatchDescriptionReturn = "Error searching for matches";
         pObjectIdReturn = "";
         pMatchCountReturn = 0;
         DataTable searchResultsTable;
         string query;
         var queryParams = new List<object>();

         // At least one of alias or extension is required; both empty is logged and rejected
         // before any query.
         if (string.IsNullOrEmpty(pAlias) & string.IsNullOrEmpty(pExtension))
         {
            RaiseErrorEvent("(error) empty alias and extension passed to FindUserByAliasOrExtension");
            return false;
         }

         // Builds one of three queries depending on which inputs are present, always skipping
         // templates and users without a partition. The alias is lower-cased to match fn_tolower
         // on the column.
         if (!string.IsNullOrEmpty(pAlias) && !string.IsNullOrEmpty(pExtension))
         {
            query =
        "SELECT ObjectID FROM vw_GlobalUser WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0 AND fn_tolower(Alias)::varchar(64) = ? AND DTMFAccessID=?";
            queryParams.Add(pAlias.ToLower());
            queryParams.Add(pExtension);
         }
         else if (!string.IsNullOrEmpty(pAlias))
         {
            query =
        "SELECT ObjectID FROM vw_GlobalUser WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0 AND fn_tolower(Alias)::varchar(64) = ?";
            queryParams.Add(pAlias.ToLower());
         }
         else
         {
            query =
        "SELECT ObjectID FROM vw_GlobalUser WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0 AND DTMFAccessID=?";
            queryParams.Add(pExtension);
         }

         // The location filter is appended last, so its value must also be added last to keep the
         // placeholders and values in the same order.
         if (pRestrictSearchToLocalOnly)
         {
            query += " AND LocationObjectID=?";
            queryParams.Add(PrimaryLocationObjectId);
         }

         // ToArray passes the collected values as the params array in placeholder order.
         var result = _dbInterface.FillDataTableBlocking(query, out searchResultsTable, false, queryParams.ToArray());

         if (!result.Successful)
         {
            RaiseErrorEvent("(error) in fetching users FindUserByAliasOrExtension in ConnectionADONETDatabaseFunctions with query=" + query + "\nError=" + result.ErrorDetails);
            return false;
         }

         if (searchResultsTable == null || searchResultsTable.Rows.Count == 0)
         {
            pMatchDescriptionReturn = "No matches found";
            return false;
         }

         // The first row's id is returned even when several rows match. A count of 2 means "more
         // than one": for example, 5 matching rows give count 2, a false return and the first
         // row's id.
         pObjectIdReturn = searchResultsTable.Rows[0][0].ToString();
         if (searchResultsTable.Rows.Count > 1)
         {
            pMatchCountReturn = 2;
            pMatchDescriptionReturn = "Multiple users match alias and extension";
            return false;
         }

         // Only a single matching row returns true, with count 1 and the default description left
         // in place.
         pMatchCountReturn = 1;
         return true;
      }

      /// <summary>
      /// Same search pattern as for users, but against call handlers, leaving out templates and
      /// primary handlers (IsPrimary 0), and with no location filter.
      /// </summary>
      public bool FindHandlerByNameOrExtension(string pDisplayName, string pExtension, out int pMatchCountReturn, out string pObjectIdReturn, out string pMatchDescriptionReturn)
      {
         pMatchDescriptionReturn = "Error searching for matches";
         pObjectIdReturn = "";
         pMatchCountReturn = 0;
         DataTable searchResultsTable;
         string query;
         var queryParams = new List<object>();

         if (string.IsNullOrEmpty(pDisplayName) & string.IsNullOrEmpty(pExtension))
         {
            RaiseErrorEvent("(error) empty display name and extension passed to FindHandlerByNameOrExtension");
            return false;
         }

         if (!string.IsNullOrEmpty(pDisplayName) && !string.IsNullOrEmpty(pExtension))
         {

            query = "SELECT ObjectID FROM vw_CallHandler WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0 and IsPrimary = 0 AND fn_tolower(DisplayName)::varchar(64) = ? AND DTMFAccessID=?";
            queryParams.Add(pDisplayName.ToLower());
            queryParams.Add(pExtension);
         }
         else if (!string.IsNullOrEmpty(pDisplayName))
         {

            query = "SELECT ObjectID FROM vw_CallHandler WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0 and IsPrimary = 0 AND fn_tolower(DisplayName)::varchar(64) = ?";
            queryParams.Add(pDisplayName.ToLower());
         }
         else
         {

            query = "SELECT ObjectID FROM vw_CallHandler WHERE PartitionObjectID IS NOT NULL AND IsTemplate= 0 and IsPrimary = 0 AND  DTMFAccessID=?";
            queryParams.Add(pExtension);
         }

         var result = _dbInterface.FillDataTableBlocking(query, out searchResultsTable, false, queryParams.ToArray());

         if (!result.Successful)
         {
            RaiseErrorEvent("(error) in fetching handlers in FindHandlerByNameOrExtension in ConnectionADONETDatabaseFunctions with query=" + query + "\nError=" + result.ErrorDetails);
            return false;
         }

         if (searchResultsTable == null || searchResultsTable.Rows.Count == 0)
         {
            pMatchDescriptionReturn = "No matches found";
            return false;
         }

         pObjectIdReturn = searchResultsTable.Rows[0][0].ToString();
         pMatchDescriptionReturn = "";
         // The count starts at 0, so this makes it 1. The description is cleared so that a single
         // match returns an empty description.
         pMatchCountReturn++;
         if (searchResultsTable.Rows.Count > 1)
         {
            pMatchDescriptionReturn = "Multiple handlers match name and extension";
            pMatchCountReturn = 2;
            return false;
         }

         return true;
      }

      /// <summary>
      /// Same pattern for interview handlers. These queries have no IsTemplate or IsPrimary
      /// condition, only the partition check.
      /// </summary>
      public bool FindInterviewHandlerByNameOrExtension(string pDisplayName, string pExtension, out int pMatchCountReturn, out string pObjectIdReturn, out string pMatchDescriptionReturn)
      {
         pMatchDescriptionReturn = "Error searching for matches";
         pObjectIdReturn = "";
         pMatchCountReturn = 0;
         DataTable searchResultsTable;
         string query;
         var queryParams = new List<object>();

         if (string.IsNullOrEmpty(pDisplayName) & string.IsNullOrEmpty(pExtension))
         {
            RaiseErrorEvent("(error) empty alias and extension passed to FindInterviewHandlerByNameOrExtension");
            return false;
         }

         if (!string.IsNullOrEmpty(pDisplayName) && !string.IsNullOrEmpty(pExtension))
         {

            query = "SELECT ObjectID FROM vw_InterviewHandler WHERE PartitionObjectID IS NOT NULL AND fn_tolower(DisplayName)::varchar(64) = ? AND DTMFAccessID=?";
            queryParams.Add(pDisplayName.ToLower());
            queryParams.Add(pExtension);
         }
         else if (!string.IsNullOrEmpty(pDisplayName))
         {

            query = "SELECT ObjectID FROM vw_InterviewHandler WHERE PartitionObjectID IS NOT NULL AND fn_tolower(DisplayName)::varchar(64) = ?";
            queryParams.Add(pDisplayName.ToLower());
         }
         else
         {

            query = "SELECT ObjectID FROM vw_InterviewHandler WHERE PartitionObjectID IS NOT NULL AND  DTMFAccessID=?";
            queryParams.Add(pExtension);
         }

         var result = _dbInterface.FillDataTableBlocking(query, out searchResultsTable, false, queryParams.ToArray());

         if (!result.Successful)
         {
            RaiseErrorEvent("(error) in fetching handlers in FindInterviewHandlerByNameOrExtension in ConnectionADONETDatabaseFunctions with query=" + query + "\nError=" + result.ErrorDetails);
            return false;
         }
         if (searchResultsTable == null || searchResultsTable.Rows.Count == 0)
         {
            pMatchDescriptionReturn = "No matches found";
            return false;
         }

         pObjectIdReturn = searchResultsTable.Rows[0][0].ToString();
         pMatchDescriptionReturn = "";
         pMatchCountReturn++;
         if (searchResultsTable.Rows.Count > 1)
         {
            pMatchDescriptionReturn = "Multiple interview handlers match name and extension";
            pMatchCountReturn = 2;
            return false;
         }

         return true;
      }

      /// <summary>
      /// Same pattern for name lookup (directory) handlers, with the same partition-only filter as
      /// the interview handler search.
      /// </summary>
      public bool FindNameLookupHandlerByNameOrExtension(string pDisplayName, string pExtension, out int pMatchCountReturn, out string pObjectIdReturn, out string pMatchDescriptionReturn)
      {
         pMatchDescriptionReturn = "Error searching for matches";
         pObjectIdReturn = "";
         pMatchCountReturn = 0;
         DataTable searchResultsTable;
         string query;
         var queryParams = new List<object>();

         if (string.IsNullOrEmpty(pDisplayName) & string.IsNullOrEmpty(pExtension))
         {
            RaiseErrorEvent("Empty display name and extension passed to FindNameLookupHandlerByNanmeOrExtension");
            return false;
         }

         if (!string.IsNullOrEmpty(pDisplayName) && !string.IsNullOrEmpty(pExtension))
         {

            query = "SELECT ObjectID FROM vw_DirectoryHandler WHERE PartitionObjectID IS NOT NULL AND fn_tolower(DisplayName)::varchar(64) = ? AND DTMFAccessID=?";
            queryParams.Add(pDisplayName.ToLower());
            queryParams.Add(pExtension);
         }
         else if (!string.IsNullOrEmpty(pDisplayName))
         {

            query = "SELECT ObjectID FROM vw_DirectoryHandler WHERE PartitionObjectID IS NOT NULL AND fn_tolower(DisplayName)::varchar(64) = ?";
            queryParams.Add(pDisplayName.ToLower());
         }
         else
         {

            query = "SELECT ObjectID FROM vw_DirectoryHandler WHERE PartitionObjectID IS NOT NULL AND  DTMFAccessID=?";
            queryParams.Add(pExtension);
         }

         var result = _dbInterface.FillDataTableBlocking(query, out searchResultsTable, false, queryParams.ToArray());

         if (!result.Successful)
         {
            RaiseErrorEvent("(error) in fetching handlers in FindNameLookupHandlerByNameOrExtension in ConnectionADONETDatabaseFunctions with query=" + query + "\nError=" + result.ErrorDetails);
            return false;
         }
         if (searchResultsTable == null || searchResultsTable.Rows.Count == 0)
         {
            pMatchDescriptionReturn = "No matches found";
            return false;
         }

         pObjectIdReturn = searchResultsTable.Rows[0][0].ToString();
         pMatchDescriptionReturn = "";
         pMatchCountReturn++;
         if (searchResultsTable.Rows.Count > 1)
         {
            pMatchDescriptionReturn = "Multiple name lookup handlers match name and extension";
            pMatchCountReturn = 2;
            return false;
         }

         return true;
      }
      /// <summary>
      /// Chooses one of seven queries according to which of alias, name and extension are
      /// non-empty. Alias plus extension, for example, uses the alias-and-extension query with two
      /// parameters. Alias and name are compared in lower case.
      /// </summary>
      public bool FindDistributionListByAliasNameOrExtension(string pAlias, string pName, string pExtension, out int pMatchCountReturn, out string pObjectIdReturn, out string pMatchDescriptionReturn, bool pSearchLocalPartitionOnly = false)
      {
         pMatchDescriptionReturn = "Error searching for matches";
         pObjectIdReturn = "";
         pMatchCountReturn = 0;
         DataTable searchResultsTable;
         string query;
         var queryParams = new List<object>();

         if (string.IsNullOrEmpty(pAlias) & string.IsNullOrEmpty(pName) & string.IsNullOrEmpty(pExtension))
         {
            RaiseErrorEvent("Empty alias, name and extension passed to FindDistributionListByAliasNameOrExtension");
            return false;
         }

         if (!string.IsNullOrEmpty(pAlias) && !string.IsNullOrEmpty(pExtension) && !string.IsNullOrEmpty(pName))
         {
            query =
          "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND fn_tolower(Alias)::varchar(64) = ? AND fn_tolower(DisplayName)::varchar(64) = ? AND DTMFAccessID=?";
            queryParams.Add(pAlias.ToLower());
            queryParams.Add(pName.ToLower());
            queryParams.Add(pExtension);
         }
         else if (!string.IsNullOrEmpty(pAlias) && !string.IsNullOrEmpty(pName))
         {
            query =
          "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND fn_tolower(Alias)::varchar(64) = ? AND fn_tolower(DisplayName)::varchar(64) = ?";
            queryParams.Add(pAlias.ToLower());
            queryParams.Add(pName.ToLower());
         }
         else if (!string.IsNullOrEmpty(pAlias) && !string.IsNullOrEmpty(pExtension))
         {
            query =
          "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND fn_tolower(Alias)::varchar(64) = ? AND DTMFAccessID=?";
            queryParams.Add(pAlias.ToLower());
            queryParams.Add(pExtension);
         }
         else if (!string.IsNullOrEmpty(pExtension) && !string.IsNullOrEmpty(pName))
         {
            query =
          "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND fn_tolower(DisplayName)::varchar(64) = ? AND DTMFAccessID=?";
            queryParams.Add(pName.ToLower());
            queryParams.Add(pExtension);
         }
         else if (!string.IsNullOrEmpty(pAlias))
         {
            query =
          "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND fn_tolower(Alias)::varchar(64) = ?";
            queryParams.Add(pAlias.ToLower());
         }
         else if (!string.IsNullOrEmpty(pName))
         {
            query =
          "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND fn_tolower(DisplayName)::varchar(64) = ?";
            queryParams.Add(pName.ToLower());
         }
         else
         {
            query =
          "SELECT ObjectID,Alias FROM vw_DistributionList WHERE PartitionObjectID IS NOT NULL AND  DTMFAccessID=?";
            queryParams.Add(pExtension);
         }

         // Although the flag is named for the partition, it filters on the primary location id.
         if (pSearchLocalPartitionOnly)
         {
            query += " AND LocationObjectId=?";
            queryParams.Add(PrimaryLocationObjectId);
         }

         var result = _dbInterface.FillDataTableBlocking(query, out searchResultsTable, false, queryParams.ToArray());

         if (!result.Successful)
         {
            RaiseErrorEvent("(error) in fetching data in FindDistributionListByAliasOrExtension in ConnectionADONETDatabaseFunctions with query=" + query + "\nError=" + result.ErrorDetails);
            return false;
         }

         if (searchResultsTable == null || searchResultsTable.Rows.Count == 0)
         {
            pMatchDescriptionReturn = "No matches found";
            return false;
         }

         // Columns are read by name here because this query also returns Alias, which feeds the
         // single-match description.
         pObjectIdReturn = searchResultsTable.Rows[0]["ObjectID"].ToString();
         pMatchDescriptionReturn = "Distribution List with alias=" + searchResultsTable.Rows[0]["Alias"];
         pMatchCountReturn++;
         if (searchResultsTable.Rows.Count > 1)
         {
            pMatchDescriptionReturn = "Multiple lists match name and extension";
            pMatchCountReturn = 2;
            return false;
         }

         return true;
      }

      /// <summary>
      /// The interface hands back a plain object, and the as cast turns any reader that is not an
      /// IfxDataReader into null, while the fetch result is returned unchanged.
      /// </summary>
      public DbFetchResult FillDataReaderInformix(string pQueryString, out IfxDataReader pDataReader, bool pFailIfNoData = false, params object[] pParams)
      {
         object dataReaderObject;
         var results = _dbInterface.FillDataReader(pQueryString, out dataReaderObject, pFailIfNoData, pParams);
         pDataReader = dataReaderObject as IfxDataReader;
         return results;

      }

      /// <summary>
      /// This and the following members pass straight through to the interface without logging or
      /// state changes.
      /// </summary>
      public string GetSingleValueFromQuery(string pQueryString, bool pSuppressErrorOnNoData = false,
                                             string pNoDataReturnString = "", params object[] pParams)
      {
         return _dbInterface.GetSingleValueFromQuery(pQueryString, pSuppressErrorOnNoData, pNoDataReturnString,
                                                 pParams);
      }

      public int GetCount(string pCountQueryString, params object[] pParams)
      {
         return _dbInterface.GetCount(pCountQueryString, pParams);
      }

      public int ExecuteNonQuery(string pQueryString, params object[] pParams)
      {
         return _dbInterface.ExecuteNonQuery(pQueryString, pParams);
      }

      public DbFetchResult FillDataTableBlocking(string pQueryString, out DataTable pDataTable,
                                                 bool pFailIfNoData = false, params object[] pParams)
      {
         return _dbInterface.FillDataTableBlocking(pQueryString, out pDataTable, pFailIfNoData, pParams);
      }

      /// <summary>
      /// Starts a stored-procedure command. As GetRemoteFileName and LargeDbOperationPause show,
      /// ExecuteProc is called afterwards, and parameters are added in between.
      /// </summary>
      public bool StartNewCommand(string pProcedureName, bool pIncludeAuditInfo = true)
      {
         return _dbInterface.StartNewCommand(pProcedureName, pIncludeAuditInfo);
      }

      public bool AddCommandParam(string pParamName, DbParamType pType, string pValue, bool pAddOnlyIfNonZero = false)
      {
         return _dbInterface.AddCommandParam(pParamName, pType, pValue, pAddOnlyIfNonZero);
      }

      public bool AddCommandParam(string pParamName, DbParamType pIfxType, int pValue, bool pAddOnlyIfNonZero = false)
      {
         return _dbInterface.AddCommandParam(pParamName, pIfxType, pValue, pAddOnlyIfNonZero);
      }

      /// <summary>
      /// With an int fourth argument this overload is chosen over the bool one; a call with only a
      /// long value resolves to the overload below with its default false.
      /// </summary>
      public bool AddCommandParam(string pParamName, DbParamType pIfxType, long pValue, int pAddOnlyIfGreaterThanOrEqualTo)
      {
         return _dbInterface.AddCommandParam(pParamName, pIfxType, pValue, pAddOnlyIfGreaterThanOrEqualTo);
      }

      public bool AddCommandParam(string pParamName, DbParamType pIfxType, bool pValue)
      {
         return _dbInterface.AddCommandParam(pParamName, pIfxType, pValue);
      }

      public bool AddCommandParam(string pParamName, DbParamType pIfxType, long pValue, bool pAddOnlyIfNonZero = false)
      {
         return _dbInterface.AddCommandParam(pParamName, pIfxType, pValue, pAddOnlyIfNonZero);
      }

      public bool AddCommandParam(string pParamName, DbParamType pIfxType, DateTime pValue)
      {
         return _dbInterface.AddCommandParam(pParamName, pIfxType, pValue);
      }

      public DbFetchResult ExecuteProc()
      {
         return _dbInterface.ExecuteProc();
      }

      /// <summary>
      /// Executes the started procedure and returns the value of the named output column through
      /// pObjectIdReturn, as GetRemoteFileName does with pFileName.
      /// </summary>
      public DbFetchResult ExecuteProc(out string pObjectIdReturn, string pObjectIdColumnName = "",
                                          bool pIgnoreReturnValue = false)
      {
         return _dbInterface.ExecuteProc(out pObjectIdReturn, pObjectIdColumnName, pIgnoreReturnValue);

      }

      public void ClearProcMonitor()
      {
         _dbInterface.ClearProcMonitor();
      }

      public string GetProcString()
      {
         return _dbInterface.GetProcString();
      }

      /// <summary>
      /// Fills the primary location properties from vw_LocalVMS, then rebuilds NeighborLocations
      /// with a query chosen by version. It must run after InitVersionInfo, because
      /// IsConnectionVersionAtLeast reads the parsed version.
      /// </summary>
      private void FillLocationProperties()
      {
         RaiseDebugEvent("[DEBUG] entering FillLocationProperties on UnityConnectionServerOdbcSdk.cs");
         DataTable locationDataTable;
         // A null params array binds no parameters, since the view needs no filter.
         var result = _dbInterface.FillDataTableBlocking("SELECT * FROM vw_LocalVMS", out locationDataTable, false, null);
         if (!result.Successful)
         {
            RaiseErrorEvent("(error) fetching location properties in FillLocationProperties on UnityConnectionServerOdbcSdk.cs:" + result.ErrorDetails);
            return;
         }

         // Exactly one row is required; zero or several rows leave the four properties at their
         // earlier values, with no error event.
         if (locationDataTable != null && locationDataTable.Rows.Count == 1)
         {
            PrimaryLocationDisplayName = locationDataTable.Rows[0]["DisplayName"].ToString();
            PrimaryLocationObjectId = locationDataTable.Rows[0]["ObjectID"].ToString();
            PrimaryLocationDomainName = locationDataTable.Rows[0]["SMTPDomain"].ToString();
            PrimaryLocationServerAddress = locationDataTable.Rows[0]["HostAddress"].ToString();
         }

         NeighborLocations = new List<string>();
         if (IsConnectionVersionAtLeast(9, 5, 0, 0, 0))
         {
            result = _dbInterface.FillDataTableBlocking("Select ObjectId FROM vw_NetworkTopology " +
                                                        "WHERE ObjectId <> NeighbourLocationObjectId AND " +
                                                        "NeighbourLocationObjectId = ?", out locationDataTable, false, PrimaryLocationObjectId);
            // The bitwise | evaluates both tests, and either a failed fetch or a null table ends
            // the method, leaving the list empty.
            if (!result.Successful | locationDataTable == null)
            {
               RaiseErrorEvent("Null table locations returned in FillLocationProperties:" + result);
               return;
            }

            foreach (DataRow dataRow in locationDataTable.Rows)
            {
               NeighborLocations.Add(dataRow[0].ToString());
            }
         }
         else
         {
            // Returns every location id other than the primary one.
            result = _dbInterface.FillDataTableBlocking("Select ObjectId FROM vw_Location " +
                                                        "WHERE ObjectId <> ? ", out locationDataTable, false, PrimaryLocationObjectId);
            if (!result.Successful | locationDataTable == null)
            {
               RaiseErrorEvent("Null table locations returned in FillLocationProperties:" + result);
               return;
            }

            foreach (DataRow dataRow in locationDataTable.Rows)
            {
               NeighborLocations.Add(dataRow[0].ToString());
            }
         }
      }

      /// <summary>
      /// Resets every version field, then parses the current schema's product string, which must
      /// have four dot-separated parts. The fourth part may carry an ES or TT suffix holding the
      /// update number, with the build number before it. Any failure logs an error and leaves Major
      /// at 0 or at the value parsed so far.
      /// </summary>
      private void InitVersionInfo()
      {
         RaiseDebugEvent("[DEBUG] entering InitVersionInfo on UnityConnectionServerOdbcSdk.cs");
         _unityVersion.Major = 0;
         _unityVersion.Minor = 0;
         _unityVersion.Rev = 0;
         _unityVersion.Build = 0;
         _unityVersion.Es = "";
         _unityVersion.IsCoResident = false;
         // IsConnection is always set to true; only IsCoResident depends on the data.
         _unityVersion.IsConnection = true;

         DataTable versionDataTable;
         // Only the exact lower-case value coresident sets the flag; a failed or empty lookup
         // leaves it false.
         var tempProduct = GetConfigurationString("System.SystemSetup.PlatformConfiguration.deployment");
         if (!string.IsNullOrEmpty(tempProduct) && tempProduct.Equals("coresident"))
         {
            _unityVersion.IsCoResident = true;
         }

         //get current version
         var result = _dbInterface.FillDataTableBlocking("SELECT * FROM vw_Schemainformation WHERE IsCurrent=1", out versionDataTable, false, null);
         if (!result.Successful)
         {
            RaiseErrorEvent("Unable to pull SchemaInformation data in InitVersionInfo - cannot fetch version.");
            return;
         }

         if (versionDataTable.Rows.Count == 0)
         {
            RaiseErrorEvent("Could not find current version information from remote database in InitVersionInfo");
            return;
         }

         //fetch the "product" element of the returned data row for storage and later display
         tempProduct = versionDataTable.Rows[0]["product"].ToString();

         //check for a string too short to hold a version
         if (tempProduct.Length < 6)
         {
            // Rejects strings shorter than six characters, such as 9.1.2, before splitting.
            RaiseErrorEvent("Invalid version string pulled from database in InitVersionInfo on clsConnectionServer:" + tempProduct);
            return;
         }

         //split on the period
         var splitString = tempProduct.Split('.');

         //verify exactly three periods were found
         if (splitString.Length - 1 != 3)
         {
            // Exactly four parts are required, so 9.1.2 fails here while 9.1.2.11000 passes.
            RaiseErrorEvent("Invalid version string pulled from database in InitVersionInfo on clsConnectionServer:" + tempProduct);
            return;
         }

         // TryParse writes straight into the version fields and leaves 0 on failure; each failed
         // part is logged separately and parsing goes on.
         if (!Int32.TryParse(splitString[0], out _unityVersion.Major))
         {
            RaiseErrorEvent("(error) parsing Major version string in InitVersionInfo on UnityConnectionServerOdbcSdk - defaulting to 0");
            _unityVersion.Major = 0;
         }

         if (!Int32.TryParse(splitString[1], out _unityVersion.Minor))
         {
            RaiseErrorEvent("(error) parsing Minor version string in InitVersionInfo on UnityConnectionServerOdbcSdk - defaulting to 0");
            _unityVersion.Minor = 0;
         }

         if (!Int32.TryParse(splitString[2], out _unityVersion.Rev))
         {
            RaiseErrorEvent("(error) parsing Rev version string in InitVersionInfo on UnityConnectionServerOdbcSdk - defaulting to 0");
            _unityVersion.Rev = 0;
         }

         //check for ES/Update revisions
         if (splitString[3].Contains("ES"))
         {
            // The ES search ignores case, and the character just before ES is dropped from the
            // build. So 11000-ES45 gives Build 11000, EsInt 45 and Es set to ES45; a non-numeric
            // remainder leaves EsInt at 0.
            var indexOfEs = splitString[3].IndexOf("ES", 0, StringComparison.InvariantCultureIgnoreCase);
            var remainderOfString = splitString[3].Substring(indexOfEs + 2);
            _unityVersion.Es = "ES" + remainderOfString;

            if (!Int32.TryParse(remainderOfString, out _unityVersion.EsInt))
            {
               _unityVersion.EsInt = 0;
            }

            //get build number from what is left over..
            tempProduct = splitString[3].Substring(0, indexOfEs - 1);
            if (!Int32.TryParse(tempProduct, out _unityVersion.Build))
            {
               _unityVersion.Build = 0;
            }
         }
         else if (splitString[3].Contains("TT"))
         {
            // Unlike the ES branch, nothing before TT is dropped, so 11000TT3 gives Build 11000,
            // EsInt 3 and Es set to TT3.
            var indexOfTt = splitString[3].IndexOf("TT", 0, StringComparison.InvariantCultureIgnoreCase);
            var remainderOfString = splitString[3].Substring(indexOfTt + 2);
            _unityVersion.Es = "TT" + remainderOfString;

            if (!Int32.TryParse(remainderOfString, out _unityVersion.EsInt))
            {
               _unityVersion.EsInt = 0;
            }

            //get build number from what is left over..
            tempProduct = splitString[3].Substring(0, indexOfTt);
            if (!int.TryParse(tempProduct, out _unityVersion.Build))
            {
               _unityVersion.Build = 0;
            }
         }
         else
         {
            // Without a suffix the whole fourth part is the build; text that is not numeric leaves
            // Build at 0 without an error event.
            if (!int.TryParse(splitString[3], out _unityVersion.Build))
            {
               _unityVersion.Build = 0;
            }
         }
      }

      /// <summary>
      /// The comparison is done by the version object and reflects whatever InitVersionInfo last
      /// parsed.
      /// </summary>
      public bool IsConnectionVersionAtLeast(int pMajor, int pMinor, int pRev, int pBuild, int pEs = 0)
      {
         return _unityVersion.IsVersionAtLeast(pMajor, pMinor, pRev, pBuild, pEs);
      }

      /// <summary>
      /// Accepts only the nine database names listed below, in any letter case, matching the list
      /// in IsValidDatabaseName, so the two lists must be changed together. It disconnects, then
      /// attaches again with the stored IP address and login. Empty or unknown names and a failed
      /// attach set LoginFailed.
      /// </summary>
      public bool ChangeActiveDatabase(string pNewDbName)
      {
         RaiseDebugEvent("[DEBUG] entering ChangeActiveDatabase on UnityConnectionServerOdbcSdk.cs");

         if (string.IsNullOrEmpty(pNewDbName))
         {
            RaiseErrorEvent("(error) Empty database name passed to ChangeActiveDatabase in clsConnectionServer");
            ServerConnectionStatus = ConnectionStatus.LoginFailed;
            return false;
         }

         switch (pNewDbName.ToUpper())
         {
            case "UNITYDIRDB":
            case "UNITYDYNDB":
            case "UNITYRPTDB":
            case "UNITYMBXDB1":
            case "UNITYMBXDB2":
            case "UNITYMBXDB3":
            case "UNITYMBXDB4":
            case "UNITYMBXDB5":
            case "UNITYMBXDB6":
               break;
            default:
               ServerConnectionStatus = ConnectionStatus.LoginFailed;
               RaiseErrorEvent("(error) Invalid database name passed to ChangeActiveDatabase in clsConnectionServer:" + pNewDbName);
               return false;
         }

         CurrentDatabaseName = pNewDbName;
         // The current connection is closed before the new attach, so a failed attach leaves no
         // open connection.
         _dbInterface.Disconnect();
         var result = _dbInterface.AttachToDatabase(DatabaseServerIpAddress, DatabaseLoginName, DatabaseLoginPassword, pNewDbName);
         if (!result.Successful)
         {
            ServerConnectionStatus = ConnectionStatus.LoginFailed;
            RaiseErrorEvent("(error) while changing databases in ChangeActiveDatabase: " + result);
            return false;
         }
         //otherwise, all went well
         ServerConnectionStatus = ConnectionStatus.Connected;
         return true;
      }

      /// <summary>
      /// Pauses grammar compiles, then network replication when asked, stopping at the first
      /// failure. A failure in the replication step comes after the grammar pause has already run.
      /// A StartNewCommand failure returns false with no error event from this method.
      /// </summary>
      public bool LargeDbOperationPause(bool pPauseNetworking)
      {
         RaiseDebugEvent("[DEBUG] entering LargeDbOperationPause on UnityConnectionServerOdbcSdk.cs");

         //pause the Grammar compiles
         if (!_dbInterface.StartNewCommand("csp_grammarcompilepause", true))
         {
            return false;
         }

         var result = _dbInterface.ExecuteProc();
         if (!result.Successful)
         {
            RaiseErrorEvent("(error) in LargeDbOperationPause pausing grammar compiles on UnityConnectionServerOdbcSdk.cs:" + result);
            return false;
         }

         //Disable networking replication
         if (pPauseNetworking)
         {
            if (!_dbInterface.StartNewCommand("csp_networkreplicationpause", true))
            {
               return false;
            }

            result = _dbInterface.ExecuteProc();
            if (!result.Successful)
            {
               RaiseErrorEvent("(error) in LargeDbOperationPause pausing networking replication on UnityConnectionServerOdbcSdk.cs:" + result);
               return false;
            }
         }

         TimeOfLastLargeOperationsPause = DateTime.Now;
         return true;
      }

      /// <summary>
      /// Reuses the server name and credentials stored at login, unlike
      /// UpdateStatisticsForDatabase.
      /// </summary>
      public DbFetchResult UpdateStatisticsForMailstore(string pMailstoreName)
      {
         RaiseDebugEvent("[DEBUG] entering UpdateStatisticsForDatabase on UnityConnectionServerOdbcSdk.cs");
         return _dbInterface.UpdateStatisticsForDatabase(pMailstoreName, DatabaseServerName, DatabaseLoginName, DatabaseLoginPassword);
      }

      /// <summary>
      /// Text that does not parse as an integer returns false without loading the language list.
      /// </summary>
      public bool IsLanguageInstalled(string pLanguageCode)
      {
         RaiseDebugEvent("[DEBUG] entering IsLanguageInstalled with string language code on UnityConnectionServerOdbcSdk.cs");
         int languageCode;
         return int.TryParse(pLanguageCode, out languageCode) && IsLanguageInstalled(languageCode);
      }

      /// <summary>
      /// The first call loads and caches the installed list. Later calls test membership only, so
      /// languages installed on the server afterwards are not seen by this instance.
      /// </summary>
      public bool IsLanguageInstalled(int pLanguageCode)
      {
         RaiseDebugEvent("[DEBUG] entering IsLanguageInstalled with integer language code on UnityConnectionServerOdbcSdk.cs");
         if (_installedLanguages == null)
         {
            GetInstalledLanguages();
         }

         if (_installedLanguages == null || _installedLanguages.Count == 0)
         {
            return false;
         }

         return _installedLanguages.Contains(pLanguageCode);
      }

      /// <summary>
      /// Returns the cached value when it is not -1. Otherwise it reads the default short name from
      /// configuration and converts it; a result of -1 is not cached and is looked up again on the
      /// next call.
      /// </summary>
      public int GetDefaultLanguage()
      {
         RaiseDebugEvent("[DEBUG] entering GetDefaultLanguage on UnityConnectionServerOdbcSdk.cs");
         if (_defaultLanguage != -1)
         {
            return _defaultLanguage;
         }

         var defaultLanguageString = GetConfigurationString("System.SystemSetup.TUILanguages.Default");

         _defaultLanguage = LanguageHelper.GetLanguageIdFromShortName(defaultLanguageString);

         return _defaultLanguage;
      }

      private void GetInstalledLanguages()
      {
         RaiseDebugEvent("[DEBUG] entering GetInstalledLanguages on UnityConnectionServerOdbcSdk.cs");

         // The list is created before the lookup, so an empty or failed configuration value leaves
         // an empty, non-null list that IsLanguageInstalled will not reload.
         _installedLanguages = new List<int>();

         var languageString = GetConfigurationString("System.SystemSetup.TUILanguages.Installed");

         if (string.IsNullOrEmpty(languageString))
         {
            return;
         }

         var languages = languageString.Split(',');

         foreach (var shortName in languages)
         {

            ShortLanguageNames languageName;

            // Enum.TryParse ignores case here, and entries that are not valid names are skipped. A
            // purely numeric entry also parses, as that number.
            if (!Enum.TryParse(shortName, true, out languageName))
            {
               continue;
            }

            _installedLanguages.Add((int)languageName);
         }
      }

      //------------constant value functions---------

      public static bool IsValidExtension(string pExtension, int pMinimumDigits = 0)
      {
         // An empty or null extension is valid only when no minimum is required. Otherwise the
         // trimmed text must be at least pMinimumDigits long and parse as a non-negative long: "
         // 1234 " with minimum 4 passes, while "12a", "-5" and a value beyond the range of long
         // fail.
         if (string.IsNullOrEmpty(pExtension))
         {
            if (pMinimumDigits == 0)
            {
               return true;
            }
            return false;
         }

         pExtension = pExtension.Trim();
         if (pExtension.Length < pMinimumDigits)
         {
            return false;
         }

         long tempLong;
         if (!long.TryParse(pExtension, out tempLong))
         {
            return false;
         }
         if (tempLong < 0)
         {
            return false;
         }
         return true;
      }

      /// <summary>
      /// Maps true to 1 and false to 0 for integer database flags.
      /// </summary>
      public static int IntFromBool(bool pBool)
      {
         if (pBool)
         {
            return 1;
         }
         return 0;
      }

      //test for validity of one of the primary database names for Connection
      public static bool IsValidDatabaseName(string pDbName)
      {
         // The name must not be null, because ToUpper would throw. This list must stay in step
         // with the one in ChangeActiveDatabase.
         switch (pDbName.ToUpper())
         {
            case "UNITYDIRDB":
            case "UNITYDYNDB":
            case "UNITYRPTDB":
            case "UNITYMBXDB1":
            case "UNITYMBXDB2":
            case "UNITYMBXDB3":
            case "UNITYMBXDB4":
            case "UNITYMBXDB5":
            case "UNITYMBXDB6":
               return true;
            default:
               return false;
         }
      }

      /// <summary>
      /// Passes straight through to the interface's test hook; ReleaseMonitorsTestHarness below
      /// does the same for the matching release.
      /// </summary>
      public void BlockMonitorsTestHarness()
      {
         _dbInterface.BlockMonitorsTestHarness();
      }

      public void ReleaseMonitorsTestHarness()
      {
         _dbInterface.ReleaseMonitorsTestHarness();
      }
   }
}
