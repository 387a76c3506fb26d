/*
 * Runs the ODBC SDK's public calls from start to finish against the sample database, one test per
 * numbered job: login and database switching, background login with its status events,
 * configuration and version queries, lookups of extensions, aliases and objects, raw queries and
 * procedures with the procedure monitor and its events, and the combo box helpers. Each test gets
 * its own connection from StandIn.LoggedIn, or builds one itself, and disposes it at the end, so
 * no connection state carries from one test to the next.
 */
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using Calranex.UnityConnection.OdbcSdk;
using IBM.Data.Informix;
using Xunit;

namespace Calranex.UnityConnection.Tests
{
    /// <summary>Jobs 10 to 14: the SDK's public calls against the stand-in database.</summary>
    public class SdkJobTests
    {
        /// <summary>
        /// A blocking login fills in the server's version, primary location and neighbor locations
        /// before it returns.
        /// </summary>
        [Fact]
        public void Job10_LoginChangeDatabaseCycleStatisticsLogout()
        {
            using (var server = StandIn.LoggedIn())
            {
                Assert.Equal(ConnectionStatus.Connected, server.ServerConnectionStatus);
                // The version is shown as major.minor(rev.build).
                Assert.Equal("14.0(1.1000)", server.UnityVersionString);
                Assert.Equal("Local server", server.PrimaryLocationDisplayName);
                // Only the other location row is listed; the primary location, whose id is checked
                // in the next test, is not among the neighbors.
                Assert.Equal(new List<string> { "10000000-0000-0000-0000-000000000002" }, server.NeighborLocations);

                // Switching to another database and back leaves the connection open each time.
                Assert.True(server.ChangeActiveDatabase("unitydyndb"));
                Assert.Equal(ConnectionState.Open, server.DatabaseConnectionStatus);
                Assert.True(server.ChangeActiveDatabase("UnityDirDb"));
                // CycleDatabaseConnection closes and reopens the connection and reports true when
                // it is usable again.
                Assert.True(server.CycleDatabaseConnection());
                // Returns a result object; Successful is the flag to check.
                Assert.True(server.UpdateStatisticsForMailstore("UnityMbxDb1").Successful);

                // Logging out sets both statuses: the server becomes OffLine and the database
                // connection Closed.
                server.LogoutBlocking();
                Assert.Equal(ConnectionStatus.OffLine, server.ServerConnectionStatus);
                Assert.Equal(ConnectionState.Closed, server.DatabaseConnectionStatus);
            }
        }

        [Fact]
        public void Job10_BackgroundLoginReportsPendingThenConnected()
        {
            // A new server starts logged out; nothing is connected until one of the login calls
            // runs.
            var server = new UnityConnectionServerOdbcSdk("SdkTests");
            var statuses = new List<ConnectionStatus>();
            var done = new ManualResetEventSlim();
            // Records every status the server reports and releases the wait at the first status
            // that is not LoginPending, whether it is success or failure.
            server.ConnectionStatusChangeEvent += s =>
            {
                statuses.Add(s.ServerConnectionStatus);
                if (s.ServerConnectionStatus != ConnectionStatus.LoginPending)
                    done.Set();
            };

            // Returns true as soon as the login has started; the outcome arrives later through
            // ConnectionStatusChangeEvent.
            Assert.True(server.LoginDatabaseBackground(StandIn.Server, StandIn.Login, StandIn.Password));
            // Waits up to 20 seconds; a false result means the login never left the pending state.
            Assert.True(done.Wait(20000));
            // Exactly two events arrive, pending then connected, so a background login raises no
            // other statuses on success.
            Assert.Equal(new List<ConnectionStatus> { ConnectionStatus.LoginPending, ConnectionStatus.Connected }, statuses);
            Assert.Equal("10000000-0000-0000-0000-000000000001", server.PrimaryLocationObjectId);
            // A separate blocking login must return the same neighbor list, which shows both login
            // paths load location data the same way.
            using (var blocking = StandIn.LoggedIn())
            {
                Assert.Equal(blocking.NeighborLocations, server.NeighborLocations);
            }
            // This server was not created in a using block, so it is disposed here.
            server.Dispose();
        }

        [Fact]
        public void Job11_ConfigurationVersionLanguagesRoleMailstoresFilesAndPause()
        {
            using (var server = StandIn.LoggedIn())
            {
                Assert.Equal("standin.local", server.GetConfigurationString("System.Messaging.DefaultSmtpDomain"));
                // The check passes when all four fields equal the server's 14.0(1.1000), and fails
                // when the revision is higher.
                Assert.True(server.IsConnectionVersionAtLeast(14, 0, 1, 1000));
                Assert.False(server.IsConnectionVersionAtLeast(14, 0, 2, 0));
                Assert.Equal(1033, server.GetDefaultLanguage());
                // IsLanguageInstalled accepts the language code either as a string or as an int.
                Assert.True(server.IsLanguageInstalled("2057"));
                Assert.False(server.IsLanguageInstalled(1036));
                Assert.Equal("20000000-0000-0000-0000-000000000001", server.GreetingsAdministratorRoleObjectId);
                Assert.Equal(new List<string> { "UnityMbxDb1" }, server.GetMailstoresList());
                // A stream file counts as deleted only when its row is marked so; a pending file
                // reports false.
                Assert.True(server.IsStreamFileMarkedDeleted("expired.wav"));
                Assert.False(server.IsStreamFileMarkedDeleted("pending.wav"));

                // GetRemoteFileName returns a new .wav name and also records it, as the count of 1
                // in vw_StreamFile shows.
                var fileName = server.GetRemoteFileName();
                Assert.EndsWith(".wav", fileName);
                Assert.Equal(1, server.GetCount("SELECT COUNT(*) FROM vw_StreamFile WHERE FileName=?", fileName));

                // Pausing large database operations writes a timestamp into the
                // NetworkReplicationPausedAt configuration value, which is then no longer empty.
                Assert.True(server.LargeDbOperationPause(true));
                Assert.NotEqual("", server.GetConfigurationString("System.Maintenance.NetworkReplicationPausedAt"));
            }
        }

        [Fact]
        public void Job12_LookupsFindExtensionsAliasesAndObjects()
        {
            using (var server = StandIn.LoggedIn())
            {
                string description;
                // On a match the out description names the owner's kind in brackets, its name and
                // "x" followed by the extension; an unknown extension returns false.
                Assert.True(server.ExtensionExists("5000", StandIn.LocalPartition, out description));
                Assert.Equal("[Call Hanlder] Opening Greeting x 5000", description);
                Assert.True(server.ExtensionExists("1001", StandIn.LocalPartition, out description));
                Assert.Equal("[User] John Smith x 1001", description);
                Assert.False(server.ExtensionExists("4444", StandIn.LocalPartition, out description));

                Assert.Equal("1002", server.GetPrimaryDtmfAccessId(StandIn.MaryJones));
                Assert.Equal("mjones", server.GetAliasOfObject(StandIn.MaryJones));

                int count;
                string objectId;
                // The fourth argument limits the search to local users; the user is found by alias
                // and extension, and the out objectId returns its id.
                Assert.True(server.FindUserByAliasOrExtension("MJones", "1002", true, out count, out objectId, out description));
                Assert.Equal(StandIn.MaryJones, objectId);
                // With an empty extension the handler is found by name alone, and the lower-case
                // name still matches.
                Assert.True(server.FindHandlerByNameOrExtension("opening greeting", "", out count, out objectId, out description));
                Assert.True(server.FindInterviewHandlerByNameOrExtension("", "5100", out count, out objectId, out description));
                Assert.True(server.FindNameLookupHandlerByNameOrExtension("Company Directory", "5200", out count, out objectId, out description));
                // The final true asks for a description, which names the list by its alias.
                Assert.True(server.FindDistributionListByAliasNameOrExtension("allvoicemailusers", "", "5300", out count, out objectId, out description, true));
                Assert.Equal("Distribution List with alias=allvoicemailusers", description);

                Assert.True(server.ConnectionConversationNameExists("subsignin"));
                Assert.False(server.ConnectionConversationNameExists("nosuchconversation"));
                // Arguments are action, conversation, target object id and alternate contact id. A
                // conversation with a target gives a route or ring text naming that object; an
                // empty conversation with an alternate contact id gives the transfer-to-number
                // text.
                Assert.Equal("Route to name lookup handler:Company Directory", server.GetActionDescription("AD", 2, "42000000-0000-0000-0000-000000000004", ""));
                Assert.Equal("Ring phone for subscriber:John Smith", server.GetActionDescription("PHTransfer", 2, "42000000-0000-0000-0000-000000000002", ""));
                Assert.Equal("Transfer to alternate contact number:5551234", server.GetActionDescription("", 7, "", "44000000-0000-0000-0000-000000000001"));
            }
        }

        [Fact]
        public void Job13_RawQueriesProceduresMonitorAndEvents()
        {
            using (var server = StandIn.LoggedIn())
            {
                var errors = new List<string>();
                var debug = new List<string>();
                // Errors and debug lines arrive as events; DebugMode has to be on before the calls
                // for parameter lines to reach DebugEvents.
                server.ErrorEvents += (s, e) => errors.Add(e.Line);
                server.DebugEvents += (s, e) => debug.Add(e.Line);
                server.DebugMode = true;

                // Parameters fill the ? markers in order; the false and "" arguments are the same
                // no-data flag and default value that NoDataRulesForSingleValuesAndTables tests.
                Assert.Equal("Bob Brown", server.GetSingleValueFromQuery("SELECT DisplayName FROM vw_Subscriber WHERE Alias=?", false, "", "bbrown"));
                Assert.Equal(4, server.GetCount("SELECT COUNT(*) FROM vw_Subscriber"));
                // Setting a value to itself still counts the matched row, so ExecuteNonQuery
                // returns 1.
                Assert.Equal(1, server.ExecuteNonQuery("UPDATE tbl_Conversation SET ConversationName=? WHERE ConversationName=?", "SystemTransfer", "SystemTransfer"));
                DataTable table;
                // The true flag makes an empty result a failure; here the LIKE pattern "100%"
                // matches three subscribers.
                Assert.True(server.FillDataTableBlocking("SELECT Alias FROM vw_Subscriber WHERE DTMFAccessID LIKE ?", out table, true, "100%").Successful);
                Assert.Equal(3, table.Rows.Count);
                IfxDataReader reader;
                // The reader stays open on the connection until the caller closes it, as done
                // below.
                Assert.True(server.FillDataReaderInformix("SELECT Alias FROM vw_Alias WHERE Object_ContactObjectId IS NOT NULL", out reader, true).Successful);
                Assert.True(reader.Read());
                Assert.Equal("ccontact", reader.GetString(0));
                reader.Close();

                // Clearing the procedure monitor first means GetProcString afterwards reflects
                // only the call below.
                server.ClearProcMonitor();
                // A procedure call is built in three steps: StartNewCommand names the procedure,
                // AddCommandParam adds typed parameters, and ExecuteProc runs it and clears the
                // pending command.
                Assert.True(server.StartNewCommand("csp_SmtpProxyAddressCreate"));
                Assert.True(server.AddCommandParam("pObject_GlobalUserObjectId", DbParamType.Guid, StandIn.BobBrown));
                Assert.True(server.AddCommandParam("pSmtpAddress", DbParamType.String, "bob.brown@standin.local"));
                Assert.True(server.AddCommandParam("pNoOpIfAlreadyExists", DbParamType.Bool, 1));
                string newId;
                // The out value is the ObjectId of the row the procedure created; the query that
                // follows uses it to find the new SMTP address row.
                Assert.True(server.ExecuteProc(out newId).Successful);
                Assert.Equal(StandIn.BobBrown, server.GetSingleValueFromQuery("SELECT Object_GlobalUserObjectId FROM tbl_SmtpProxyAddress WHERE ObjectId=?", false, "", newId));
                // The audit log records the application name passed to the server's constructor,
                // here "SdkTests".
                Assert.Equal("SdkTests", server.GetSingleValueFromQuery("SELECT ApplicationName FROM tbl_AuditLog WHERE ProcedureName='csp_SmtpProxyAddressCreate'"));
                Assert.Contains("csp_SmtpProxyAddressCreate", server.GetProcString());
                // In debug mode each parameter is logged as name=value.
                Assert.Contains(debug, line => line.Contains("pSmtpAddress=bob.brown@standin.local"));

                Assert.Empty(errors);
                // A failing statement returns -1 instead of throwing, and raises exactly one error
                // event.
                Assert.Equal(-1, server.ExecuteNonQuery("UPDATE no_such_table SET x=1"));
                Assert.Single(errors);
            }
        }

        [Fact]
        public void Job13_TestHarnessHoldsProceduresUntilReleased()
        {
            using (var server = StandIn.LoggedIn())
            {
                // While the harness holds the monitors, ExecuteProc blocks. It is called on
                // another thread so the test can check that it is held, release it, and check that
                // it then finishes.
                server.BlockMonitorsTestHarness();
                server.StartNewCommand("csp_grammarcompilepause");
                DbFetchResult result = null;
                var caller = new Thread(() => result = server.ExecuteProc());
                caller.Start();
                // The call must still be running after 500 ms, which shows it is waiting on the
                // harness.
                Assert.False(caller.Join(500));
                server.ReleaseMonitorsTestHarness();
                Assert.True(caller.Join(10000));
                // The result's text becomes the failure message if the procedure did not succeed.
                Assert.True(result.Successful, result.ToString());
            }
        }

        [Fact]
        public void Job14_ComboBoxFillSelectAndNames()
        {
            using (var server = StandIn.LoggedIn())
            using (var comboBox = new ComboBox())
            {
                // Arguments are view, display column, id column, a flag, a filter and a
                // placeholder text. The 5 items are the 4 subscribers counted in the procedure
                // test plus the placeholder, which starts selected and has the id "".
                ComboBoxHelper.FillComboBoxWithObjects(server, comboBox, "vw_Subscriber", "DisplayName", "ObjectId", true, "", "--select a user--");
                Assert.Equal(5, comboBox.Items.Count);
                Assert.Equal("", ComboBoxHelper.GetIdFromCurrentComboBoxItem(comboBox));
                Assert.True(ComboBoxHelper.SetSelectedComboBoxItemById(comboBox, StandIn.AliceLee));
                Assert.Equal(StandIn.AliceLee, ComboBoxHelper.GetIdFromCurrentComboBoxItem(comboBox));
                Assert.Equal("Alice Lee", ComboBoxHelper.GetComboBoxDisplayNameByItemId(comboBox, StandIn.AliceLee));
                // An unknown id returns false.
                Assert.False(ComboBoxHelper.SetSelectedComboBoxItemById(comboBox, "no-such-id"));
            }
        }
    }
}
