/*
 * Reviews the alias and primary-extension changes picked on the previous page, marks each one as
 * New or Conflict against the server database, lets the user fix conflicting rows, and then writes
 * every row to the database. On load, a background task fills a string DataTable from
 * Page2_RemapAliasOrExtension's selected users while a modal splash screen blocks the UI thread,
 * and the grid binds to that table once the splash closes. Selecting a row copies its ids into
 * fields that the Save handler later reads to re-check and rewrite that row. Update refuses to run
 * while any row is still marked Conflict, then calls stored procedures for each row. A static
 * Default instance ties this page into the wizard navigation.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.UnityConnection.OdbcSdk;
using Calranex.Utility;
using System.Diagnostics;
using System.Data;
using System.Drawing;


namespace Calranex.UnityConnection.AliasExtensionUpdate
{
    public partial class Page3_Conflicthandling : Form
    {
        /// <summary>
        /// Each member name is used as a DataTable column name and as the key for grid cell lookups
        /// through ToString(), so renaming a member renames the column everywhere.
        /// InitalizeDataTable adds the columns in declaration order, which sets the default grid
        /// column order.
        /// </summary>
        enum TableColumnNames
        {
            DisplayName,

            OldAlias,
            NewAlias,

            OldExtension,
            NewExtension,

            PartitionObjectId,
            ObjectId,

            Status,
            Description
        }

        /// <summary>
        /// Stored in the Status cell as the member's text and compared against
        /// RowState.Conflict.ToString() in several handlers, so the text form of these names
        /// matters more than the numeric values.
        /// </summary>
        enum RowState
        {
            Conflict = 1,
            New = 2
        }

        /// <summary>
        /// Backs the grid and is the only store of pending rows. Save also queries it with filter
        /// expressions to find duplicate new values among the other selected users.
        /// </summary>
        private DataTable _dtSelectedUsersToUpdate;

        /// <summary>
        /// Static, so one splash form is created and reused across reloads and across page
        /// instances.
        /// </summary>
        private static FrmSplashScreen _splashScreen;

        /// <summary>
        /// These three fields are set by DataGridView_SelectionChanged from the selected row and
        /// read by ButtonSave_Click, so Save always acts on the row selected most recently.
        /// </summary>
        private string _currentlySelectedObjectId;
        private string _currentSelectedPartitionObjectId;
        private string _currentOldAlias;

        private string _domainName;

        /// <summary>
        /// Looked up lazily and cached on first use. An empty or null result is not cached, so the
        /// configuration is queried again on the next access.
        /// </summary>
        private string DomainName
        {
            get
            {
                if (string.IsNullOrEmpty(_domainName))
                {
                    _domainName = GlobalItems.CurrentServer.GetConfigurationString("System.Messaging.DefaultSmtpDomain");
                }
                return _domainName;
            }
        }



        /// <summary>
        /// The first instance built by any path becomes the default instance, but only instances
        /// created through Default subscribe to FormClosed.
        /// </summary>
        public Page3_Conflicthandling()
        {
            InitializeComponent();
            if (_defaultInstance == null)
            {
                _defaultInstance = this;
            }
        }


        private static Page3_Conflicthandling _defaultInstance;
        /// <summary>
        /// Lazily creates the shared page and hooks its close event, so closing the window clears
        /// the singleton and ends the application.
        /// </summary>
        public static Page3_Conflicthandling Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new Page3_Conflicthandling();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }

        /// <summary>
        /// Clears the singleton first, so a later Default access builds a fresh form instead of
        /// returning a disposed one.
        /// </summary>
        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
            GlobalItems.FinalExit(false); //"F" form
        }

        /// <summary>
        /// The table must have its columns before ReloadData starts the background fill, which
        /// writes rows by column name.
        /// </summary>
        private void Page3_Conflicthandling_Load(object sender, EventArgs e)
        {
            InitalizeDataTable();

            ReloadData();
        }



        /// <summary>
        /// Runs for every cell, but acts only for column 0, so each row's colour is set once per
        /// repaint from its Status text. Rows whose Status is "Conflict" turn pale red and all
        /// others turn white. Any exception, such as a null cell value, is written to the console
        /// and the cell is drawn without a colour change.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0)
                {
                    // Change the color to red for the current row

                    DataGridViewRow row = dataGridView.Rows[e.RowIndex];

                    if (row.Cells[TableColumnNames.Status.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                    {
                        row.DefaultCellStyle.BackColor = Color.PaleVioletRed;
                    }
                    else
                    {
                        row.DefaultCellStyle.BackColor = Color.White;
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }


        /// <summary>
        /// Copies the selected row into the editing controls and the current-selection fields. It
        /// returns early when nothing is selected or while the grid is unbound, which happens
        /// during reload and after Previous.
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {

            DataGridViewRow currentRow;
            if (dataGridView.SelectedRows.Count < 1)
            {
                return;
            }

            if (dataGridView.DataSource == null)
            {
                return;
            }

            currentRow = dataGridView.SelectedRows[0];

            _currentlySelectedObjectId = currentRow.Cells[TableColumnNames.ObjectId.ToString()].Value.ToString();
            _currentSelectedPartitionObjectId = currentRow.Cells[TableColumnNames.PartitionObjectId.ToString()].Value.ToString();
            _currentOldAlias = currentRow.Cells[TableColumnNames.OldAlias.ToString()].Value.ToString();

            string strRowState = currentRow.Cells[TableColumnNames.Status.ToString()].Value.ToString();

            RowState state;
            // The parse ignores case, but other handlers compare Status text case-sensitively.
            if (!Enum.TryParse(strRowState, true, out state))
            {
                Logger.Log("(error) parsing user state in dataGridView_SelectionChanged on Page_3Conflicthandling.cs:" + strRowState, true, true, false, false, true, false, false);
                return;
            }

            switch (state)
            {
                // Only conflict rows open the edit group. Which box is editable comes from the
                // Description text written by ConflictsInDatabase.
                case RowState.Conflict:

                    grpUpdateBox.Enabled = true;

                    string cellstatus = currentRow.Cells[TableColumnNames.Description.ToString()].Value.ToString();
                   
                    // A description such as "New Extension conflict, subscriber: X" unlocks only
                    // the extension box, and "New Alias conflict, global user: X" unlocks only the
                    // alias box. Any other text leaves both boxes editable.
                    if (cellstatus.Contains("Extension") && !cellstatus.Contains("Alias"))
                    {
                        textNewAlias.Enabled = false;
                        textNewExtension.Enabled = true;
                    }
                    else if (!cellstatus.Contains("Extension") && cellstatus.Contains("Alias"))
                    {
                        textNewAlias.Enabled = true;
                        textNewExtension.Enabled = false;
                    }
                
                    else
                    {
                        textNewAlias.Enabled = true;
                        textNewExtension.Enabled = true;
                    }

                    // Boxes keep the row's values even when disabled, so Save validates and checks
                    // both current values.
                    textNewExtension.Text = currentRow.Cells[TableColumnNames.NewExtension.ToString()].Value.ToString();
                    textNewAlias.Text = currentRow.Cells[TableColumnNames.NewAlias.ToString()].Value.ToString();

                    break;
                case RowState.New:

                    grpUpdateBox.Enabled = false;

                    textNewExtension.Text = currentRow.Cells[TableColumnNames.NewExtension.ToString()].Value.ToString();
                    textNewAlias.Text = currentRow.Cells[TableColumnNames.NewAlias.ToString()].Value.ToString();

                    break;

                default:
                    Logger.Log("(error) invalid user state encountered in dataGridView_SelectionChanged on Page_3Conflicthandling.cs:" + strRowState, true, true, false, false, true, false, false);
                    return;
            }
            // Filling the boxes above fires their TextChanged handlers, which enable Save.
            // Disabling Save here, after the boxes are filled, means Save is only enabled by a
            // real user edit.
            buttonSave.Enabled = false;
        }

        /// <summary>
        /// Any edit, including clearing the box, enables Save. Validation happens only when Save is
        /// clicked.
        /// </summary>
        private void TextNewExtension_TextChanged(object sender, EventArgs e)
        {
            this.buttonSave.Enabled = true;
        }

        private void TextNewAlias_TextChanged(object sender, EventArgs e)
        {
            this.buttonSave.Enabled = true;
        }




        /// <summary>
        /// Works in two passes. The first pass only checks that no row is still a conflict and
        /// moves the grid's current cell to the first conflicting row it finds. The second pass
        /// writes every grid row to the database.
        /// </summary>
        private void BtnUpdate_Click(object sender, EventArgs e)
        {

            // The button stays disabled after a completed run, so the writes happen at most once
            // per page visit unless the first pass re-enables it.
            btnUpdate.Enabled = false;
            Logger.ClearErrorAndWarningCounts();

            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                string status = row.Cells[TableColumnNames.Status.ToString()].Value.ToString();
                if (status.Equals(RowState.Conflict.ToString()))
                {
                    dataGridView.CurrentCell = row.Cells[0];
                    MessageBox.Show("One or more subscribers selected to update have a conflict with existing items in the target Connection server. Please resolve all conflicts before proceeding.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    btnUpdate.Enabled = true;
                    return;
                }
            }




            // Debug mode is set on both the server connection and the logger, so server debug
            // lines reach the log through CurrentServerOnDebugEvents.
            if (checkBoxDebugInfo.Checked)
            {
                GlobalItems.CurrentServer.DebugMode = true;
                Logger.DebugMode = true;

                GlobalItems.CurrentServer.DebugEvents += CurrentServerOnDebugEvents;
            }
            else
            {
                GlobalItems.CurrentServer.DebugMode = false;
                Logger.DebugMode = false;
            }

            Logger.Log("*** Starting database updating process. ***", true, true);

            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                // Values are trimmed here. An empty new alias or new extension skips that update,
                // so a row can change only one of the two.
                string oldAlias = row.Cells[TableColumnNames.OldAlias.ToString()].Value.ToString().Trim();
                string newAlias = row.Cells[TableColumnNames.NewAlias.ToString()].Value.ToString().Trim();
                string newExtension = row.Cells[TableColumnNames.NewExtension.ToString()].Value.ToString().Trim();
                string objectId = row.Cells[TableColumnNames.ObjectId.ToString()].Value.ToString().Trim();

                Logger.Log(string.Format("    Updating user with old alias={0} to new alias={1} and new extension={2}",
                    oldAlias, newAlias, newExtension), true, true);

                if (!string.IsNullOrEmpty(newAlias))
                {
                    UpdateUserAlias(objectId, newAlias);
                }

                if (!string.IsNullOrEmpty(newExtension))
                {
                    UpdateUserExtension(objectId, newExtension);
                }
            }


            // Empties the previous page's CSV grid and file path, so going back shows no stale
            // selection that could be applied a second time.
            Page2_RemapAliasOrExtension.Default.checkSelectAll.Visible = false;
            Page2_RemapAliasOrExtension.Default.CSVdataGridView.DataSource = null;
            Page2_RemapAliasOrExtension.Default.txtCSVFileLocation.Text = string.Empty;
            Page2_RemapAliasOrExtension.Default.lblRowsInGrid.Text = "Users in grid: 0";

            Logger.Log("Remapping complete.", true, true);

            // Flushing before the prompt makes sure the log file holds the whole run when Notepad
            // opens it.
            Logger.FlushLogging();

            if (MessageBox.Show(string.Format("Remaping complete. {0} error(s) and {1} warning(s) encountered.  Review the log file now?", Logger.ErrorCount, Logger.WarningCount),
                "Remaping Complete", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Process.Start("notepad.exe", Logger.CurrentLogFileName);
            }
        }

        /// <summary>
        /// Drops server debug lines when logger debug mode is off, even if this handler is still
        /// subscribed.
        /// </summary>
        private void CurrentServerOnDebugEvents(object sender, LogEventArgs logEventArgs)
        {
            if (!Logger.DebugMode)
            {
                return;
            }
            Logger.Log(logEventArgs.Line, true, true);
        }

        /// <summary>
        /// Validates the edited values locally, then checks for clashes with other pending rows,
        /// then checks the database, and only writes to the row when every step passes. A failed
        /// step shows a message, focuses the offending box and leaves the row unchanged.
        /// </summary>
        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // check if Alias and Extension fields are empty or not
            if (textNewAlias.Enabled && string.IsNullOrEmpty(textNewAlias.Text.Trim()))
            {
                textNewAlias.Focus();
                MessageBox.Show("You must enter a string as a new alias for subscriber.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (textNewExtension.Enabled && string.IsNullOrEmpty(textNewExtension.Text.Trim()))
            {
                textNewExtension.Focus();
                MessageBox.Show("You must enter a number as a new extension for subscriber.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Removing white space
            textNewExtension.Text = textNewExtension.Text.Trim();



            // check the new alias and extension for all the data inside the main temporary data table
            if (textNewExtension.Text.StartsWith("+"))
            {
                // A single leading '+' is allowed. For example, "+4412" passes because "4412" is
                // all digits, while "44-12" fails. An empty box passes because Any over no
                // characters is false.
                if (textNewExtension.Text.Substring(1).Any(oChar => !char.IsDigit(oChar)))
                {
                    textNewExtension.Focus();
                    MessageBox.Show("Only numbers are allowed and '+E164' format for the new extension.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            else if (textNewExtension.Text.Any(oChar => !char.IsDigit(oChar)))
            {
                textNewExtension.Focus();
                MessageBox.Show("Only numbers are allowed for the new extension.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Quotes are doubled so the text can sit inside the filter string literal. The table
            // is case-insensitive, so "ABC" matches a pending "abc". The message is raised only
            // when exactly one row holds the same NewAlias.
            if (textNewAlias.Enabled && !string.IsNullOrEmpty(textNewAlias.Text) &&
                _dtSelectedUsersToUpdate.Select("NewAlias='"+textNewAlias.Text.Trim().Replace("'", "''")+"'").Length == 1)
            {
                MessageBox.Show("Conflict within new alias for subscriber.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                textNewAlias.Focus();
                return;
            }

            if (textNewExtension.Enabled && !string.IsNullOrEmpty(textNewExtension.Text))
            {
                // By this point the text holds only digits after an optional '+'. Stripping the
                // '+' lets one filter match both forms, so "+1234" and "1234" each find a pending
                // "1234" or "+1234".
                string extensionNumber = textNewExtension.Text.Trim();

                if (textNewExtension.Text.Trim().StartsWith("+"))
                {
                    extensionNumber = textNewExtension.Text.Substring(1);
                }

                if (_dtSelectedUsersToUpdate.Select("NewExtension LIKE '" + extensionNumber + "' OR NewExtension LIKE '+" + extensionNumber + "'").Length == 1)
                {
                    MessageBox.Show("Conflict within new extension for subscriber.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    textNewExtension.Focus();
                    return;
                }
            }

            // Removing '+' for +E164
            var clonePhoneNumberFormat = textNewExtension.Text;


            // Database extensions are checked without the '+'. The original text is kept in
            // clonePhoneNumberFormat and put back below, so the grid keeps the '+E164' form.
            if (textNewExtension.Text.StartsWith("+"))
            {
                textNewExtension.Text = textNewExtension.Text.Substring(1);
            }


            string strError;
            string strErrorShort;
            MatchType match;
            // Excludes the selected user, so the user's own current alias or extension never
            // counts as a clash.
            if (ConflictsInDatabase(textNewExtension.Text, _currentSelectedPartitionObjectId, textNewAlias.Text,
                _currentlySelectedObjectId, out strError, out strErrorShort))
            {
                match = MatchType.Conflict;
                textNewExtension.Text = clonePhoneNumberFormat;

                MessageBox.Show("The new value conflicts:" + strErrorShort);
            }
            else
            {
                match = MatchType.New;
            }

            textNewExtension.Text = clonePhoneNumberFormat;

            switch (match)
            {
                // A database conflict has no case here, so the row keeps its old values and its
                // Conflict status.
                case MatchType.New:
                    // change the values for this row now

                    dataGridView.CurrentRow.Cells[TableColumnNames.NewExtension.ToString()].Value = textNewExtension.Text;
                    // The grid is bound to _dtSelectedUsersToUpdate, so these cell writes update
                    // the table that BtnUpdate_Click and the duplicate filters read.
                    dataGridView.CurrentRow.Cells[TableColumnNames.NewAlias.ToString()].Value = textNewAlias.Text;
                    dataGridView.CurrentRow.Cells[TableColumnNames.PartitionObjectId.ToString()].Value = _currentSelectedPartitionObjectId;
                    dataGridView.CurrentRow.Cells[TableColumnNames.Description.ToString()].Value = "";
                    // Marking the row New clears its red colour on the next repaint and lets
                    // BtnUpdate_Click proceed once no Conflict rows remain.
                    dataGridView.CurrentRow.Cells[TableColumnNames.Status.ToString()].Value = RowState.New;

                    this.buttonSave.Enabled = false;

                    // Calling the selection handler again re-reads the now-New row, which disables
                    // the edit group and refills the boxes.
                    DataGridView_SelectionChanged(this, new EventArgs());
                    dataGridView.Refresh();

                    dataGridView.ForceResize();

                    Logger.Log("Conflict resolved for subscriber; old_alias :" + _currentOldAlias, true, true);

                    if (!string.IsNullOrEmpty(textNewAlias.Text))
                    {

                        Logger.Log("now new alias: " + textNewAlias.Text, true, true);

                    }

                    if (!string.IsNullOrEmpty(textNewExtension.Text))
                    {

                        Logger.Log("now new extension: " + textNewExtension.Text, true, true);

                    }

                    break;
            }

        }

        /// <summary>
        /// Resets the edit state, detaches the debug handler, and clears the singleton so the next
        /// Default access builds a new page with a fresh load. It then shows the previous page at
        /// this window's position and size and hides this one.
        /// </summary>
        private void ButtonPrevious_Click(object sender, EventArgs e)
        {
            dataGridView.DataSource = null;
            grpUpdateBox.Enabled = false;
            textNewAlias.Text = string.Empty;
            textNewExtension.Text = string.Empty;
            _currentlySelectedObjectId = string.Empty;
            _currentSelectedPartitionObjectId = string.Empty;
            _currentOldAlias = string.Empty;
            GlobalItems.CurrentServer.DebugEvents -= CurrentServerOnDebugEvents;
            _defaultInstance = null;

            Page2_RemapAliasOrExtension.Default.Show();
            Page2_RemapAliasOrExtension.Default.Left = this.Left;
            Page2_RemapAliasOrExtension.Default.Top = this.Top;
            Page2_RemapAliasOrExtension.Default.Width = this.Width;
            Page2_RemapAliasOrExtension.Default.Height = this.Height;

            this.Hide();
        }

        /// <summary>
        /// Passes true, where the FormClosed path passes false.
        /// </summary>
        private void BtnExit_Click(object sender, EventArgs e)
        {
            GlobalItems.FinalExit(true); //"X" close button
           
        }



        /// <summary>
        /// Updates the alias and the primary SMTP address together, then keeps the old SMTP address
        /// as a proxy address. Each step runs only if the one before it succeeded, and every
        /// failure is logged and ends the method without throwing.
        /// </summary>
        private void UpdateUserAlias(string pObjectId, string pAlias)
        {
            Logger.Log("** Updating user alias:" + pObjectId + ", new alias=" + pAlias, true, true);

            if (string.IsNullOrEmpty(pObjectId) | string.IsNullOrEmpty(pAlias))
            {
                Logger.Log("(error) invalid objectID or alias passed to UpdateUserAlias on Page3_ConflictHandling.cs", true, true);
                return;
            }

            DataTable createdDataTable;
            DbFetchResult result = GlobalItems.CurrentServer.FillDataTableBlocking(
                "select smtpaddress,objectId from vw_alias where object_userobjectid=?", out createdDataTable, false, pObjectId);
            // Exactly one alias row must match the user object. Zero rows or several rows stop the
            // update.
            if (!result.Successful || createdDataTable.Rows.Count != 1)
            {
                Logger.Log("(error) empty fetching data from alias table in UpdateUserAlias on Page3_ConflictHandling.cs:" + result, true, true);
                return;
            }

            string oldSmtpAddress = createdDataTable.Rows[0]["SmtpAddress"].ToString();
            string aliasObjectId = createdDataTable.Rows[0]["objectId"].ToString();

            Logger.Log("    User's old SMTP address=" + oldSmtpAddress, true, true);

            // Any '@' in the alias becomes '_' before the domain is appended, so an alias "jo@x"
            // gives "jo_x@" followed by the domain, and the whole address is lower-cased when
            // sent.
            string newSmtpAddress = pAlias.Replace("@", "_") + "@" + DomainName;

            Logger.Log("    Users' new SMTP address=" + newSmtpAddress, true, true);



            GlobalItems.CurrentServer.StartNewCommand("csp_AliasModify", true);
            GlobalItems.CurrentServer.AddCommandParam("pObjectId", DbParamType.Guid, aliasObjectId);

            if (checkBoxUseLowerCaseForAlias.Checked)
            {
                GlobalItems.CurrentServer.AddCommandParam("pAlias", DbParamType.ShortString, pAlias.ToLower());
            }
            else
            {
                GlobalItems.CurrentServer.AddCommandParam("pAlias", DbParamType.ShortString, pAlias);
            }

            GlobalItems.CurrentServer.AddCommandParam("pSmtpAddress", DbParamType.String, newSmtpAddress.ToLower());
            result = GlobalItems.CurrentServer.ExecuteProc();
            if (!result.Successful)
            {
                Logger.Log("(error) updating alias and smtp address in UpdateUserAlias on Page3_ConflictHandling.cs:" + result, true, true);
                return;
            }



            // The old address is added after the rename has succeeded. The no-op flag makes a
            // repeated run tolerate an address that already exists.
            GlobalItems.CurrentServer.StartNewCommand("csp_SmtpProxyAddressCreate", true);
            GlobalItems.CurrentServer.AddCommandParam("pObject_GlobalUserObjectId", DbParamType.Guid, pObjectId);
            GlobalItems.CurrentServer.AddCommandParam("pSmtpAddress", DbParamType.String, oldSmtpAddress.ToLower());
            GlobalItems.CurrentServer.AddCommandParam("pNoOpIfAlreadyExists", DbParamType.Bool, 1);

            string newId;
            result = GlobalItems.CurrentServer.ExecuteProc(out newId);
            if (!result.Successful)
            {
                Logger.Log("(error) adding proxy SMTP address in UpdateUserAlias on Page3_ConflictHandling.cs:" + result, true, true);
                return;
            }


            Logger.Log("    User's alias and SMTP address updated.", true, true);
        }

        /// <summary>
        /// Changes only the user's primary extension, the DTMF access id row with index 0. Failures
        /// are logged and the method returns without throwing.
        /// </summary>
        private void UpdateUserExtension(string pObjectId, string pDtmfAccessId)
        {
            Logger.Log("** Updating user extension:" + pObjectId + ", new primary extension=" + pDtmfAccessId, true, true);

            if (string.IsNullOrEmpty(pObjectId) | string.IsNullOrEmpty(pDtmfAccessId))
            {
                Logger.Log("(error) invalid objectId or DTMFAccessId passed to UpdateUserExtension on Page3_ConflictHandling.cs", true, true);
                return;
            }

            var sidAccessId = GlobalItems.CurrentServer.GetSingleValueFromQuery(
                "SELECT ObjectID from vw_DTMFAccessId WHERE parent_globaluserobjectid=? AND idindex=0", false,"" ,pObjectId);
            if (string.IsNullOrEmpty(sidAccessId))
            {
                Logger.Log("(error) no DTMFAccessIDOBjectId found for user's primary extension in UpdateUserExtension on Page3_ConflictHandling.cs", true, true);
                return;
            }

            GlobalItems.CurrentServer.StartNewCommand("csp_DtmfAccessIdModify", true);
            GlobalItems.CurrentServer.AddCommandParam("pObjectId", DbParamType.Guid, sidAccessId);
            GlobalItems.CurrentServer.AddCommandParam("pDtmfAccessId", DbParamType.ShortString, pDtmfAccessId);
            DbFetchResult result = GlobalItems.CurrentServer.ExecuteProc();
            if (!result.Successful)
            {
                Logger.Log("(error) updating DTMFAccessId in UpdateUserExension on Page3_ConflictHandling.cs: " + result, true, true);
                return;
            }

            Logger.Log("    User's primary extension updated", true, true);
        }




        /// <summary>
        /// The result of a database conflict check. AddUserToGrid and ButtonSave_Click map it onto
        /// the RowState written into the grid.
        /// </summary>
        enum MatchType
        {
            New = 0,
            Conflict = 1
        }

        /// <summary>
        /// Returns true at the first clash found. Extensions are checked against call handlers,
        /// interviewers, name lookup handlers, distribution lists and other subscribers, in that
        /// order, within the given partition. Aliases are then checked case-insensitively against
        /// other global users. Both messages name the clashing object's display name. Because an
        /// extension clash returns at once, an alias clash is reported only when the extension is
        /// free. An empty extension and an empty alias both give false.
        /// </summary>
        private bool ConflictsInDatabase(string pExtension, string pPartitionObjectId, string pAlias, string pExcludeObjectId, out string strError, out string strShortError)
        {
            strError = "";
            strShortError = "";

            string sql;
            string id = String.Empty;

            if (!string.IsNullOrEmpty(pExtension))
            {
                sql = "SELECT DisplayName FROM vw_CallHandlerNonPrimary WHERE PartitionObjectID=? AND DTMFAccessID=?";
                id = GlobalItems.CurrentServer.GetSingleValueFromQuery(sql, true,"", pPartitionObjectId, pExtension);
                if (id.Length > 0)
                {
                    strError = "The new extension number conflicts with a call handler - display name =" + id;
                    strShortError = "New Extension conflict, call handler: " + id;
                    return true;
                }

                sql = "SELECT DisplayName FROM vw_Interviewers WHERE PartitionObjectID=? AND DTMFAccessID =?";
                id = GlobalItems.CurrentServer.GetSingleValueFromQuery(sql, true, "", pPartitionObjectId, pExtension);
                if (id.Length > 0)
                {
                    strError = "The new extension number conflicts with an interview handler - display name =" + id;
                    strShortError = "New Extension conflict, interviewer: " + id;
                    return true;
                }

                sql = "SELECT DisplayName FROM vw_DirectoryHandler WHERE PartitionObjectID=? AND DTMFAccessID =?";
                id = GlobalItems.CurrentServer.GetSingleValueFromQuery(sql, true, "", pPartitionObjectId, pExtension);
                if (id.Length > 0)
                {
                    strError = "The new extension number conflicts with a name lookup handler - display name =" + id;
                    strShortError = "New Extension conflict, name lookup handler: " + id;
                    return true;
                }

                sql = "SELECT DisplayName FROM vw_DistributionList WHERE PartitionObjectID=? AND DTMFAccessID=?";
                id = GlobalItems.CurrentServer.GetSingleValueFromQuery(sql, true, "", pPartitionObjectId, pExtension);
                if (id.Length > 0)
                {
                    strError = "The new extension number conflicts with a distribution list - display name =" + id;
                    strShortError = "New Extension conflict, distribution list: " + id;
                    return true;
                }

                // Excludes pExcludeObjectId, so a user's own current extension is not reported.
                sql = "SELECT DisplayName FROM vw_Subscriber WHERE ObjectId <> ? AND PartitionObjectID=? AND DTMFAccessID=?";
                id = GlobalItems.CurrentServer.GetSingleValueFromQuery(sql, true, "", pExcludeObjectId, pPartitionObjectId, pExtension);
                if (id.Length > 0)
                {
                    strError = "The new extension number conflicts with a subscriber - display name =" + id;
                    strShortError = "New Extension conflict, subscriber: " + id;
                    return true;
                }
            }

            if (!string.IsNullOrEmpty(pAlias))
            {
                // Both sides are lower-cased, so "JDoe" clashes with an existing "jdoe". The
                // user's own record is excluded.
                sql = "SELECT DisplayName FROM vw_globalUser WHERE ObjectId <> ? AND fn_tolower(Alias)=?";
                string displayName = GlobalItems.CurrentServer.GetSingleValueFromQuery(sql, true, "", pExcludeObjectId, pAlias.ToLower());
                if (displayName.Length > 0)
                {
                    strError = strError + " The new alias conflicts with another global user - display name =" + displayName;
                    if (string.IsNullOrEmpty(strShortError))
                    {
                        strShortError = strShortError + "New Alias conflict, global user: " + displayName;
                    }
                    else
                    {
                        strShortError = strShortError + " and New Alias conflict, global user: " + displayName;
                    }
                    return true;
                }
            }

            if (!string.IsNullOrEmpty(id))
            {
                return true;
            }

            return false;

        }



        #region "Load data and Display Grid"

        /// <summary>
        /// Creates the table once per page instance. A second call would clear its rows and then
        /// add the same column names again. CaseSensitive false governs the Select filters used by
        /// ButtonSave_Click.
        /// </summary>
        private void InitalizeDataTable()
        {
            if (_dtSelectedUsersToUpdate == null)
            {
                _dtSelectedUsersToUpdate = new DataTable();
            }
            else
            {
                _dtSelectedUsersToUpdate.Clear();
            }
            _dtSelectedUsersToUpdate.CaseSensitive = false;
            foreach (string name in Enum.GetNames(typeof(TableColumnNames)))
            {
                _dtSelectedUsersToUpdate.Columns.Add(name, typeof(String));
            }
        }


        /// <summary>
        /// Needs the DataSource already set, because the grid columns it adjusts are generated from
        /// the bound table. Object ids stay in hidden columns so the selection and update handlers
        /// can read them, and rows are sorted by old alias, ascending.
        /// </summary>
        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.OldAlias.ToString()].HeaderText = "Old Alias";
            dataGridView.Columns[TableColumnNames.NewAlias.ToString()].HeaderText = "New Alias";
            dataGridView.Columns[TableColumnNames.OldExtension.ToString()].HeaderText = "Old Extension";
            dataGridView.Columns[TableColumnNames.NewExtension.ToString()].HeaderText = "New Extension";

            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Display Name";

            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.PartitionObjectId.ToString()].Visible = false;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;

            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);

            dataGridView.Sort(dataGridView.Columns[TableColumnNames.OldAlias.ToString()], System.ComponentModel.ListSortDirection.Ascending);

            dataGridView.ForceResize();

        }


        /// <summary>
        /// ShowDialog is modal, so the UI thread waits here until BackgroundLoadData closes the
        /// splash. Only then is the filled table bound and the grid laid out.
        /// </summary>
        private void ReloadData()
        {
            dataGridView.DataSource = null;

            if (_splashScreen == null)
            {
                _splashScreen = new FrmSplashScreen();
            }

            Task.Factory.StartNew(BackgroundLoadData);
            _splashScreen.ShowDialog(this);

            dataGridView.DataSource = _dtSelectedUsersToUpdate;
            UpdateGridDisplay();



            _dtSelectedUsersToUpdate.Dispose();


        }

        /// <summary>
        /// Runs on a thread-pool task, so it touches only the DataTable and the splash screen and
        /// leaves the grid alone. The splash is closed after all selected users have been added.
        /// </summary>
        private void BackgroundLoadData()
        {
            _dtSelectedUsersToUpdate.Clear();
            foreach (var userObjectDetail in Page2_RemapAliasOrExtension.Default.GetSelectedUsers())
            {
                string strError;
                string strErrorShort;
                MatchType match;

                // The '+' is removed from the shared user object only for the database check and
                // then restored, so "+4420" is checked as "4420" but shown as "+4420".
                var clonePhoneNumberFormat = userObjectDetail.New_Extension;
                if (userObjectDetail.New_Extension.StartsWith("+"))
                {
                    userObjectDetail.New_Extension = userObjectDetail.New_Extension.Substring(1);
                }

                if (ConflictsInDatabase(userObjectDetail.New_Extension, userObjectDetail.PartitionObjectID, userObjectDetail.New_Alias, userObjectDetail.ObjectID, out strError, out strErrorShort))
                {
                    match = MatchType.Conflict;
                }
                else
                {
                    match = MatchType.New;
                }

                userObjectDetail.New_Extension = clonePhoneNumberFormat;
                // Passes the short error text as the row's Description. It is empty for New rows,
                // and for Conflict rows it is the text SelectionChanged reads to choose the
                // editable boxes.
                AddUserToGrid(userObjectDetail.Old_Alias, userObjectDetail.New_Alias, userObjectDetail.Old_Extension, userObjectDetail.New_Extension, userObjectDetail.ObjectID, userObjectDetail.PartitionObjectID, userObjectDetail.DisplayName, strErrorShort, match);
            }
            CloseSplashOnMainThread();


        }

        /// <summary>
        /// Rows.Add() with no values appends an empty row first and then fills it cell by cell. An
        /// exception partway through is logged, and the row already added stays in the table.
        /// </summary>
        private void AddUserToGrid(string pOldAlias, string pNewAlias, string pOldExtension, string pNewExtension, string pObjectId, string pPartitionObjectId, string pDisplayName, string pOverwriteDescription, MatchType pMatchType)
        {
            try
            {
                DataRow row = _dtSelectedUsersToUpdate.Rows.Add();
                row[TableColumnNames.DisplayName.ToString()] = pDisplayName;
                row[TableColumnNames.ObjectId.ToString()] = pObjectId;
                row[TableColumnNames.OldAlias.ToString()] = pOldAlias;
                row[TableColumnNames.NewAlias.ToString()] = pNewAlias;
                row[TableColumnNames.OldExtension.ToString()] = pOldExtension;
                row[TableColumnNames.NewExtension.ToString()] = pNewExtension;
                row[TableColumnNames.PartitionObjectId.ToString()] = pPartitionObjectId;

                Logger.Log("Subscriber details; old_alias :" + pOldAlias + " and old extension: " + pOldExtension, true, true);

                if (!string.IsNullOrEmpty(pNewAlias))
                {

                    Logger.Log("new alias: " + pNewAlias, true,true);

                }

                if (!string.IsNullOrEmpty(pNewExtension))
                {

                    Logger.Log("new extension: " + pNewExtension, true,true);

                }


                switch (pMatchType)
                {
                    case MatchType.New:
                        row[TableColumnNames.Status.ToString()] = RowState.New;

                        Logger.Log("Status: New", true, true);
                        break;
                    default:
                        row[TableColumnNames.Status.ToString()] = RowState.Conflict;

                        Logger.Log("Status: Conflict", true, true);
                        break;
                }

                row[TableColumnNames.Description.ToString()] = pOverwriteDescription;


                Logger.Log("Description: " + pOverwriteDescription, true, true);

            }
            catch (Exception ex)
            {
                Logger.Log("(error) adding subscriber to grid, display name=" + pDisplayName + ", object id=" + pObjectId + "\r\nerror=" + ex.Message, true, true, false, false, true, false, false);
            }
        }


        /// <summary>
        /// Called from the background task. Invoke re-enters this method on the splash form's
        /// thread, where the else branch closes it and releases the ShowDialog call in ReloadData.
        /// </summary>
        private void CloseSplashOnMainThread()
        {
            if (_splashScreen.InvokeRequired)
            {
                MethodInvoker d = CloseSplashOnMainThread;
                _splashScreen.Invoke(d);
            }
            else
            {
                _splashScreen.Close();
            }
        }
        #endregion

    }
}
