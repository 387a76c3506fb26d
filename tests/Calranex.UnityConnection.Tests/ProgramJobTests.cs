using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Calranex.UnityConnection.AliasExtensionUpdate;
using Calranex.UnityConnection.AliasExtensionUpdate.Properties;
using Calranex.Utility;
using Xunit;
using static Calranex.UnityConnection.Tests.ProgramUi;

namespace Calranex.UnityConnection.Tests
{
    /// <summary>Jobs 1 to 9: the program's pages driven as a user clicks through them.</summary>
    public class ProgramJobTests
    {
        /// <summary>
        /// Any folder of the same name left by an earlier run is deleted first, so each test starts
        /// from an empty folder; calling this twice with one name in a test wipes the first call's
        /// files.
        /// </summary>
        internal static string TempFolder(string name)
        {
            var folder = Path.Combine(Path.GetTempPath(), "aliasupdate-tests", name);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            return folder;
        }

        internal static List<string> GridColumn(DataGridView grid, string column)
        {
            // Each cell Value goes through ToString, so a null cell in that column throws; the
            // values come back in the grid's row order.
            return grid.Rows.Cast<DataGridViewRow>().Select(row => row.Cells[column].Value.ToString()).ToList();
        }

        /// <summary>
        /// Sets the selection type index and all three text boxes, even when that choice does not
        /// use them, presses the add-rows button, and returns the alias column, or an empty list
        /// while the grid is unbound.
        /// </summary>
        internal static List<string> LoadUsers(Page2_ExportUsersToCsv page, int choice, string text = "", string low = "", string high = "", ModalAnswers answers = null)
        {
            Field<ComboBox>(page, "comboObjectSelectionType").SelectedIndex = choice;
            Field<TextBox>(page, "textGeneric").Text = text;
            Field<TextBox>(page, "textExtLow").Text = low;
            Field<TextBox>(page, "textExtHigh").Text = high;
            Call(page, "ButtonAddRowsToGrid_Click");
            var grid = Field<CustomDataGridView>(page, "ExportCSVGrid");
            return grid.DataSource == null ? new List<string>() : GridColumn(grid, "alias");
        }

        /// <summary>Reads the CSV text on the remap page, ticks every row and opens a conflict page on them.</summary>
        internal static Page3_Conflicthandling ConflictPageFor(string csvText)
        {
            LogIn();
            // The header is fixed in OLD_ALIAS, NEW_ALIAS, OLD_EXTENSION, NEW_EXTENSION order, so
            // csvText must give each row's fields in that order. The conflict page is created only
            // after every row is ticked, and Job7 to Job9 find those ticked rows on it.
            var csvFile = Path.Combine(TempFolder("remap"), "remap.csv");
            File.WriteAllText(csvFile, "OLD_ALIAS,NEW_ALIAS,OLD_EXTENSION,NEW_EXTENSION\n" + csvText);
            var remap = Page2_RemapAliasOrExtension.Default;
            remap.LoadCsvFile(csvFile);
            remap.checkSelectAll.Checked = true;
            var page = new Page3_Conflicthandling();
            page.Show();
            return page;
        }

        internal static DataGridViewRow ConflictRow(Page3_Conflicthandling page, string oldAlias)
        {
            // Single throws unless exactly one row has that old alias, so each call of
            // ConflictPageFor uses distinct old aliases.
            return Field<CustomDataGridView>(page, "dataGridView").Rows.Cast<DataGridViewRow>().Single(row => row.Cells["OldAlias"].Value.ToString() == oldAlias);
        }

        [Fact]
        public void Job1_LoginReportsWrongPasswordAndUnknownServerThenConnects()
        {
            var page = Page1_SelectUserAction.Default;
            page.Show();
            Field<TextBox>(page, "textServerName").Text = StandIn.Server;
            Field<TextBox>(page, "textLoginName").Text = StandIn.Login;
            Field<TextBox>(page, "textPassword").Text = "wrong";
            // The wrong password reaches PostgreSQL as SQLSTATE 28P01, which IfxException maps to
            // -951, so the first message holds "(-951)"; the unknown host fails at DNS and gives
            // the second message.
            using (var answers = new ModalAnswers())
            {
                Call(page, "ButtonLogin_Click");
                Field<TextBox>(page, "textServerName").Text = "no-such-server.invalid";
                Call(page, "ButtonLogin_Click");
                Assert.Equal(2, answers.Texts.Count);
                Assert.Contains("(-951)", answers.Texts[0]);
                Assert.StartsWith("Unable to resolve address via DNS: no-such-server.invalid", answers.Texts[1]);
            }
            // After both failed logins the action group stays disabled.
            Assert.False(Field<GroupBox>(page, "groupBoxAction").Enabled);

            Field<TextBox>(page, "textServerName").Text = StandIn.Server;
            Field<TextBox>(page, "textPassword").Text = StandIn.Password;
            Call(page, "ButtonLogin_Click");
            Assert.Equal(System.Data.ConnectionState.Open, GlobalItems.CurrentServer.DatabaseConnectionStatus);
            Assert.True(Field<Button>(page, "buttonNext").Enabled);
        }

        [Fact]
        public void Job2_NextAndPreviousKeepThePlaceExitAsksOnceHelpFindsItsFile()
        {
            LogIn();
            var page1 = Page1_SelectUserAction.Default;
            page1.Show();
            // These bounds are carried to the remap page on Next, and the remap page's new bounds
            // come back to page1 on Previous.
            page1.Bounds = new Rectangle(40, 30, 800, 620);
            Field<RadioButton>(page1, "radioRemapUsers").Checked = true;
            Call(page1, "ButtonNext_Click");
            var remap = Page2_RemapAliasOrExtension.Default;
            Assert.True(remap.Visible);
            Assert.False(page1.Visible);
            Assert.Equal(new Rectangle(40, 30, 800, 620), remap.Bounds);

            remap.Bounds = new Rectangle(60, 50, 820, 640);
            Call(remap, "ButtonPrevious_Click");
            Assert.True(page1.Visible);
            Assert.Equal(new Rectangle(60, 50, 820, 640), page1.Bounds);

            // Answering No to the single exit question leaves page1 open.
            using (var answers = new ModalAnswers(text => DialogResult.No))
            {
                Call(page1, "BtnExit_Click");
                Assert.Equal(new[] { "Are you sure you want to exit?" }, answers.Texts);
                Assert.True(page1.Visible);
            }

            // The help file ships beside the program; under the test host the page looks beside the host
            // and says so, and under Mono a document never opens: either way one message, no crash.
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(new Uri(typeof(GlobalItems).Assembly.CodeBase).LocalPath), "Help", "UnityConnectionAliasAndExtensionUpdate.htm")));
            using (var answers = new ModalAnswers())
            {
                Call(page1, "ButtonHelp_Click");
                Assert.Single(answers.Texts);
            }
        }

        [Fact]
        public void Job3_OutputFolderIsRememberedForTheNextRun()
        {
            LogIn();
            var page = Page2_ExportUsersToCsv.Default;
            page.Show();
            var folder = TempFolder("export-folder");
            // Reload re-reads the stored settings and drops this unsaved value, so finding the
            // folder with a trailing backslash afterwards shows the browse step saved it.
            Settings.Default.LastSelectedCSVFolderLocation = folder;
            using (new ModalAnswers())
            {
                Call(page, "BtnBrowse_Click");
            }
            Assert.Equal(folder + @"\", page.txtCSVFileLocation.Text);
            Settings.Default.Reload();
            Assert.Equal(folder + @"\", Settings.Default.LastSelectedCSVFolderLocation);
        }

        [Fact]
        public void Job4_UsersLoadByAllPatternsRangeAndAlias()
        {
            LogIn();
            var page = Page2_ExportUsersToCsv.Default;
            page.Show();
            // Choice 0 loads all four users in alias order; choice 1 with the patterns "1001;20%"
            // gives jsmith (1001) and alee (2001) in that order.
            Assert.Equal(new[] { "alee", "bbrown", "jsmith", "mjones" }, LoadUsers(page, 0));
            Assert.Equal(new[] { "jsmith", "alee" }, LoadUsers(page, 1, "1001;20%"));
            // With all rows ticked, the range load still adds its rows on the worker to an unbound table only.
            Field<CheckBox>(page, "checkSelectAll").Checked = true;
            var grid = Field<CustomDataGridView>(page, "ExportCSVGrid");
            var addedWhileBound = false;
            // The flag is set with |=, so a single row added while the grid is bound keeps it true
            // for the rest of the test.
            Field<DataTable>(page, "_mdbDataTable").RowChanged += (s, e) => addedWhileBound |= e.Action == DataRowAction.Add && grid.DataSource != null;
            // Choice 2 loads the range from 1002 to 2001; choice 3 with "O" gives bbrown and
            // mjones.
            Assert.Equal(new[] { "mjones", "bbrown", "alee" }, LoadUsers(page, 2, "", "1002", "2001"));
            Assert.False(addedWhileBound);
            Assert.Equal(new[] { "bbrown", "mjones" }, LoadUsers(page, 3, "O"));
        }

        [Fact]
        public void Job5_TickedUsersAreExportedToTheCsvTemplate()
        {
            LogIn();
            var page = Page2_ExportUsersToCsv.Default;
            page.Show();
            LoadUsers(page, 0);
            var grid = Field<CustomDataGridView>(page, "ExportCSVGrid");
            // Grid rows are alee, bbrown, jsmith and mjones, so the click on row 0 and the double
            // click on row 2 tick alee and jsmith, the two rows exported below.
            Call(page, "ExportCsvGrid_CellClick", null, new DataGridViewCellEventArgs(0, 0));
            Call(page, "ExportCsvGrid_CellDoubleClick", null, new DataGridViewCellEventArgs(2, 2));
            var folder = TempFolder("export");
            page.txtCSVFileLocation.Text = folder + @"\";
            using (var answers = new ModalAnswers(text => DialogResult.No))
            {
                Call(page, "BtnExport_Click");
                Assert.Equal(new[] { "Complete -view CSV file?" }, answers.Texts);
            }
            var exported = Directory.GetFiles(folder, "Users_localhost_*.CSV").Single();
            // The header is written unquoted, while each data row has quoted fields and ends with
            // a trailing comma.
            Assert.Equal(new[] { "OLD_ALIAS,NEW_ALIAS,OLD_EXTENSION,NEW_EXTENSION", "\"alee\",\"\",\"2001\",\"\",", "\"jsmith\",\"\",\"1001\",\"\"," },
                File.ReadAllLines(exported));

            Field<CheckBox>(page, "checkSelectAll").Checked = true;
            Assert.All(grid.Rows.Cast<DataGridViewRow>(), row => Assert.Equal(true, row.Cells["selected"].Value));
        }

        [Fact]
        public void Job6_CsvRowsAreMatchedToTheirUsersAndTicked()
        {
            LogIn();
            var folder = TempFolder("remap-match");
            var csvFile = Path.Combine(folder, "users.csv");
            // The columns come in a different order than the template's. Of the three rows, the
            // first matches mjones, the second names an unknown alias, and the third has only a
            // new extension; the last two give the two warnings, and the extension-only row is
            // written to a parsing-failures file beside the input.
            File.WriteAllText(csvFile, "OLD_EXTENSION,NEW_EXTENSION,OLD_ALIAS,NEW_ALIAS\n1002,5002,mjones,Mary.Jones\n,,nobody,x\n,7777,,\n");
            var remap = Page2_RemapAliasOrExtension.Default;
            Logger.ClearErrorAndWarningCounts();
            remap.LoadCsvFile(csvFile);

            Assert.Equal(new[] { "Mary Jones" }, GridColumn(remap.CSVdataGridView, "DisplayName"));
            Assert.Equal(2, Logger.WarningCount);
            Assert.Contains(",7777", File.ReadAllText(Path.Combine(folder, "PARSING_FAILURES_users.CSV")));
            // Matched rows load unticked until clicked.
            Assert.Empty(remap.GetSelectedUsers());

            Call(remap, "CsvDataGridView_CellClick", null, new DataGridViewCellEventArgs(0, 0));
            var user = remap.GetSelectedUsers().Single();
            Assert.Equal(StandIn.MaryJones, user.ObjectID);
            Assert.Equal(StandIn.LocalPartition, user.PartitionObjectID);
            Assert.Equal("Mary.Jones", user.New_Alias);
        }

        [Fact]
        public void Job7_CarriedRowsAreMarkedNewOrConflict()
        {
            // mjones moves to an alias and an extension no one holds; bbrown asks for alee's
            // alias, which belongs to a global user; and alee asks for extension 5000, which a
            // call handler holds.
            var page = ConflictPageFor("mjones,mary.jones,1002,5002\nbbrown,alee,,\nalee,,2001,5000\n");
            Assert.Equal("New", ConflictRow(page, "mjones").Cells["Status"].Value.ToString());
            Assert.Equal("Conflict", ConflictRow(page, "bbrown").Cells["Status"].Value.ToString());
            Assert.Equal("New Alias conflict, global user: Alice Lee", ConflictRow(page, "bbrown").Cells["Description"].Value.ToString());
            Assert.Equal("New Extension conflict, call handler: Opening Greeting", ConflictRow(page, "alee").Cells["Description"].Value.ToString());
            page.Hide();
        }

        [Fact]
        public void Job8_ConflictIsResolvedByEditingAndSave()
        {
            var page = ConflictPageFor("alee,,2001,5000\n");
            var row = ConflictRow(page, "alee");
            Field<CustomDataGridView>(page, "dataGridView").CurrentCell = row.Cells["DisplayName"];
            // With the conflict row current, the edit group is enabled, but only the extension box
            // can be changed.
            Assert.True(Field<GroupBox>(page, "grpUpdateBox").Enabled);
            Assert.False(Field<TextBox>(page, "textNewAlias").Enabled);

            // A free extension (5001) saved for the row turns its status back to New.
            Field<TextBox>(page, "textNewExtension").Text = "5001";
            Call(page, "ButtonSave_Click");
            Assert.Equal("New", row.Cells["Status"].Value.ToString());
            Assert.Equal("5001", row.Cells["NewExtension"].Value.ToString());
            page.Hide();
        }

        [Fact]
        public void Job9_UpdateAppliesAliasProxyAndExtensionAndLogs()
        {
            // The new alias is given as Mary.Jones but is stored as mary.jones; the asserts below
            // check the new SMTP address built from it, and that the old address is kept as a
            // proxy.
            var page = ConflictPageFor("mjones,Mary.Jones,1002,5002\n");
            var server = GlobalItems.CurrentServer;
            try
            {
                // Ticking the debug box leaves debug mode on in Logger and on the server, so the
                // finally block turns both off again.
                Field<CheckBox>(page, "checkBoxDebugInfo").Checked = true;
                using (var answers = new ModalAnswers(text => DialogResult.No))
                {
                    Call(page, "BtnUpdate_Click");
                    Assert.Equal(new[] { "Remaping complete. 0 error(s) and 0 warning(s) encountered.  Review the log file now?" }, answers.Texts);
                }
                Assert.Equal("mary.jones", server.GetAliasOfObject(StandIn.MaryJones));
                Assert.Equal("mary.jones@standin.local", server.GetSingleValueFromQuery("SELECT SmtpAddress FROM vw_Alias WHERE Object_GlobalUserObjectId=?", false, "", StandIn.MaryJones));
                Assert.Equal(1, server.GetCount("SELECT COUNT(*) FROM tbl_SmtpProxyAddress WHERE SmtpAddress='mjones@standin.local' AND Object_GlobalUserObjectId=?", StandIn.MaryJones));
                Assert.Equal("5002", server.GetPrimaryDtmfAccessId(StandIn.MaryJones));
                Assert.Contains("[DEBUG] ExecuteProc: csp_AliasModify", File.ReadAllText(Logger.CurrentLogFileName));
                // After the update, the remap page's grid is left unbound.
                Assert.Null(Page2_RemapAliasOrExtension.Default.CSVdataGridView.DataSource);
            }
            finally
            {
                Logger.DebugMode = false;
                server.DebugMode = false;
                // Puts mjones back to its alias, address and extension 1002, and removes the proxy
                // rows, because Job4, Job6 and Job7 expect those values.
                server.ExecuteNonQuery("UPDATE tbl_Alias SET Alias='mjones', SmtpAddress='mjones@standin.local' WHERE Object_GlobalUserObjectId=?", StandIn.MaryJones);
                server.ExecuteNonQuery("UPDATE tbl_DtmfAccessId SET DtmfAccessId='1002' WHERE Parent_GlobalUserObjectId=? AND IdIndex=0", StandIn.MaryJones);
                server.ExecuteNonQuery("DELETE FROM tbl_SmtpProxyAddress WHERE Object_GlobalUserObjectId=?", StandIn.MaryJones);
                page.Hide();
            }
        }
    }
}
