/*
 * Drives the update program's pages directly to check the rules behind its jobs: CSV input checks,
 * the export page's user searches, the conflict page's Save and Update guards, and the order in
 * which database conflicts are reported. Each test opens a ModalAnswers scope, which dismisses the
 * message boxes the pages raise and records their texts so they can be compared in order. Tests
 * that need the server call LogIn first; it keeps an open GlobalItems.CurrentServer or logs in
 * again, so a test that logs out must call LogIn before it queries.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Calranex.UnityConnection.AliasExtensionUpdate;
using Xunit;
using static Calranex.UnityConnection.Tests.ProgramJobTests;
using static Calranex.UnityConnection.Tests.ProgramUi;

namespace Calranex.UnityConnection.Tests
{
    /// <summary>The rules the program's jobs rest on: CSV checks, searches, Save's checks and the conflict order.</summary>
    public class ProgramRuleTests
    {
        /// <summary>
        /// Writes the text to input.csv under TempFolder("csv-rules") and returns the program's CSV
        /// reader's verdict, with the parsed table as the out value; each call overwrites the same
        /// file.
        /// </summary>
        private static bool ReadCsv(string csvText, ModalAnswers answers, out DataTable table)
        {
            var csvFile = Path.Combine(TempFolder("csv-rules"), "input.csv");
            File.WriteAllText(csvFile, csvText);
            return ExtendedCsvFileFunctions.ConnectAndGetDataFromCsv(csvFile, out table);
        }

        [Fact]
        public void CsvChecksRejectMissingHeadingsAndFilesWithoutNewValues()
        {
            DataTable table;
            using (var answers = new ModalAnswers())
            {
                // The NEW_EXTENSION heading is missing, so the file is refused as an invalid
                // format before any row is read.
                Assert.False(ReadCsv("OLD_ALIAS,NEW_ALIAS,OLD_EXTENSION\njsmith,js,1001\n", answers, out table));
                Assert.StartsWith("(error) Invalid CSV format", answers.Texts[0]);
                // Neither row has both an old value and a new one: the first has no new values,
                // and the second has a new extension but no old alias or extension. The result is
                // reported as an empty file, not as bad rows.
                Assert.False(ReadCsv("OLD_ALIAS,NEW_ALIAS,OLD_EXTENSION,NEW_EXTENSION\njsmith,,1001,\n,,,5000\n", answers, out table));
                Assert.StartsWith("(error) Empty CSV file", answers.Texts[1]);
                // A refused file leaves the out table null, so callers must check the return value
                // before using it.
                Assert.Null(table);

                // Headings are accepted in lower case and in any order. Of the four rows only the
                // first, with old alias jsmith and new extension 5001, is kept; a row with only
                // old values, a row with only a new value and a short row are all dropped.
                Assert.True(ReadCsv("new_extension,old_alias,new_alias,old_extension\n5001,jsmith,,\n,mjones,,1002\n,,x,\n,bbrown\n", answers, out table));
                // A successful read raises no message box, so the count stays at the two errors
                // above.
                Assert.Equal(2, answers.Texts.Count);
            }
            Assert.Single(table.Rows);
            Assert.Equal("5001", table.Rows[0]["new_extension"]);
        }

        [Fact]
        public void SearchChecksReportEmptyOrWrongInputAndNoMatches()
        {
            // The export page is shown so its handlers can open message boxes and the splash form
            // against a live window.
            LogIn();
            var page = Page2_ExportUsersToCsv.Default;
            page.Show();
            using (var answers = new ModalAnswers())
            {
                // The second argument picks the kind of search; matched against the expected texts
                // below, kind 1 checks for an empty pattern, kind 2 checks the range in turn
                // (digits only, low below high, any match) and kind 3 finds nothing for "zz".
                Assert.Empty(LoadUsers(page, 1, ""));
                Assert.Empty(LoadUsers(page, 2, "", "12a", "20"));
                Assert.Empty(LoadUsers(page, 2, "", "2000", "1000"));
                Assert.Empty(LoadUsers(page, 2, "", "3000", "4000"));
                Assert.Empty(LoadUsers(page, 3, "zz"));
                // A range load whose query fails still closes its splash; the guard closes one left open.
                GlobalItems.CurrentServer.LogoutBlocking();
                // Set only if the guard timer has to close a splash form, which would mean the
                // failing load left one open.
                var splashLeftOpen = false;
                // A WinForms timer ticks on the UI thread, so it still runs while the splash's
                // modal loop pumps messages. After 5 seconds it closes any FrmSplashScreen instead
                // of letting the test hang.
                using (var guard = new Timer { Interval = 5000 })
                {
                    guard.Tick += (s, e) => { splashLeftOpen = true; Application.OpenForms.OfType<FrmSplashScreen>().ToList().ForEach(splash => splash.Close()); };
                    guard.Start();
                    // The server was logged out just above, so this range query fails; the page
                    // reports it with the same no-match text, which is the sixth expected message.
                    Assert.Empty(LoadUsers(page, 2, "", "1000", "2000"));
                }
                Assert.False(splashLeftOpen);
                // The texts must appear in exactly this order: one per call above, in the order
                // the calls were made.
                Assert.Equal(new[]
                {
                    "You must enter a search pattern (use semicolon(;) as a seperator) to search as an extension for subscribers.",
                    "Only numbers are allowed for the low extension range value.",
                    "The low extension value must be lower than the high extension value.",
                    "No subscriber found under specified extension range. Retry with another extension range.",
                    "No subscribers found. Please retry with another value.",
                    "No subscriber found under specified extension range. Retry with another extension range."
                }, answers.Texts);
            }
            // The logout above closed the shared connection, so log in again before querying.
            LogIn();
            // A range whose low and high values are both 1003 returns that extension's user, so
            // both ends of the range are inclusive.
            Assert.Equal(new[] { "bbrown" }, LoadUsers(page, 2, "", "1003", "1003"));
        }

        /// <summary>
        /// Selects the conflict row for oldAlias by making its DisplayName cell current, then, for
        /// each input in turn, types it into the named text box and clicks Save. Every Save
        /// therefore applies to that same row.
        /// </summary>
        private static void SaveEach(Page3_Conflicthandling page, string oldAlias, string box, params string[] inputs)
        {
            Field<DataGridView>(page, "dataGridView").CurrentCell = ConflictRow(page, oldAlias).Cells["DisplayName"];
            foreach (var input in inputs)
            {
                Field<TextBox>(page, box).Text = input;
                Call(page, "ButtonSave_Click");
            }
        }

        [Fact]
        public void SaveChecksTheNewAliasAndExtensionBeforeTheServer()
        {
            // Rows are old alias, new alias, old extension, new extension. Row mjones asks for new
            // extension 5005 and row jsmith for new alias carl, so those values count as clashes
            // within the file for the other rows.
            var page = ConflictPageFor("alee,,2001,5000\nmjones,,1002,5005\nbbrown,jsmith,,\njsmith,carl,,\n");
            using (var answers = new ModalAnswers())
            {
                // Five inputs give four messages. "+12a" fails the E.164 check, "12a" the digits
                // check, 5300 clashes in the database, and 5005 clashes with the mjones row.
                // "+5006" is accepted silently.
                SaveEach(page, "alee", "textNewExtension", "+12a", "12a", "5300", "5005", "+5006");
                // A blank alias is refused and carl clashes with the jsmith row. RGreen clashes
                // with an alias already held by a global user, and bob is accepted.
                SaveEach(page, "bbrown", "textNewAlias", " ", "carl", "RGreen", "bob");
                Assert.Equal(new[]
                {
                    "Only numbers are allowed and '+E164' format for the new extension.",
                    "Only numbers are allowed for the new extension.",
                    "The new value conflicts:New Extension conflict, distribution list: All Voice Mail Users",
                    "Conflict within new extension for subscriber.",
                    "You must enter a string as a new alias for subscriber.",
                    "Conflict within new alias for subscriber.",
                    "The new value conflicts:New Alias conflict, global user: Rita Green"
                }, answers.Texts);
            }
            // An accepted Save sets the row's Status to "New" and writes the value into its
            // NewExtension or NewAlias cell.
            Assert.Equal("New", ConflictRow(page, "alee").Cells["Status"].Value.ToString());
            Assert.Equal("+5006", ConflictRow(page, "alee").Cells["NewExtension"].Value.ToString());
            Assert.Equal("New", ConflictRow(page, "bbrown").Cells["Status"].Value.ToString());
            Assert.Equal("bob", ConflictRow(page, "bbrown").Cells["NewAlias"].Value.ToString());
            page.Hide();
        }

        [Fact]
        public void UpdateStopsWhileAConflictRemains()
        {
            // The one row asks to rename bbrown to jsmith, an alias that already exists, so it is
            // in conflict from the start.
            var page = ConflictPageFor("bbrown,jsmith,,\n");
            using (var answers = new ModalAnswers())
            {
                // Update refuses to run while any selected row still has a conflict.
                Call(page, "BtnUpdate_Click");
                Assert.StartsWith("One or more subscribers selected to update have a conflict", answers.Texts[0]);
            }
            // The database alias is unchanged, which shows that no row was written before the
            // check stopped the update.
            Assert.Equal("bbrown", GlobalItems.CurrentServer.GetAliasOfObject(StandIn.BobBrown));
            page.Hide();
        }

        /// <summary>
        /// The cases show the checks run in a fixed order: extension against call handlers,
        /// interviewers, name lookup handlers, distribution lists and users, and then the alias
        /// against global users. Only the first clash is named. With 1003 and BBROWN both would
        /// clash, and the extension message wins. MaryJones's own extension and alias pass because
        /// her object id is the one being checked.
        /// </summary>
        [Theory]
        [InlineData("5000", "", "New Extension conflict, call handler: Opening Greeting")]
        [InlineData("5100", "", "New Extension conflict, interviewer: Customer Survey")]
        [InlineData("5200", "", "New Extension conflict, name lookup handler: Company Directory")]
        [InlineData("5300", "", "New Extension conflict, distribution list: All Voice Mail Users")]
        [InlineData("1003", "BBROWN", "New Extension conflict, subscriber: Bob Brown")]
        [InlineData("", "BBrown", "New Alias conflict, global user: Bob Brown")]
        [InlineData("1002", "MJones", "")]
        public void ConflictsAreCheckedInOrderAndNameTheFirstClash(string extension, string alias, string expected)
        {
            LogIn();
            // The arguments are extension, partition, alias and the object being changed, followed
            // by two output slots. After the call, reflection has copied the out values back into
            // the array, and args[5] holds the conflict description.
            var args = new object[] { extension, StandIn.LocalPartition, alias, StandIn.MaryJones, null, null };
            // The page is never shown; this private check is called on a fresh instance and needs
            // only the logged-in server.
            var found = (bool)Call(new Page3_Conflicthandling(), "ConflictsInDatabase", args);
            // The return value is true exactly when a description is produced; a clean case yields
            // an empty string, not null.
            Assert.Equal(expected.Length > 0, found);
            Assert.Equal(expected, args[5]);
        }
    }
}
