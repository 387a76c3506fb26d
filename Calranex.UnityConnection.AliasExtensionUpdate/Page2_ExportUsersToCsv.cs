/*
 * Lets the operator load subscribers from the current server's database into a grid, tick the
 * wanted rows, and write their aliases and extensions to a timestamped CSV file whose new-value
 * columns are left blank. The Add handler turns the chosen filter into a parameterized SELECT on
 * vw_Subscriber; for an extension range it instead scans every subscriber on a worker task while a
 * modal splash screen blocks the handler. Either way the results end up in _mdbDataTable, which
 * has a boolean "selected" column and is bound to the grid. Clicks toggle that column, and Export
 * copies the ticked rows into DtSelectedRecords, builds a file name in the folder chosen with
 * Browse, and writes the file. A static default instance lets other pages reach this form, and
 * closing goes through GlobalItems.FinalExit.
 */
namespace Calranex.UnityConnection.AliasExtensionUpdate
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Calranex.Utility;
    using Calranex.UnityConnection.AliasExtensionUpdate.Properties;
    using Calranex.UnityConnection.OdbcSdk;

    public class Page2_ExportUsersToCsv : Form
    {
        #region declarations
        /// <summary>
        /// Rows picked for export, with four columns of which only Old_Alias and Old_Extension are
        /// filled; built on first use and cleared and refilled on later exports.
        /// </summary>
        protected DataTable DtSelectedRecords;
        /// <summary>
        /// Full path of the CSV file being written, folder text plus generated name; the Export
        /// handler opens it in Notepad after a successful write.
        /// </summary>
        private string CurrentCsvFileName { get; set; }
        /// <summary>
        /// Object ids already added during an extension-range fetch, used by AddUserToGrid to skip
        /// duplicates; it is cleared only when a range fetch starts.
        /// </summary>
        private readonly List<string> _objectIdList = new List<string>();
        /// <summary>
        /// Table behind the grid. Query paths replace it with the table the server returns, and the
        /// range path fills it row by row after InitalizeMdbDataTable has set up its columns.
        /// </summary>
        private DataTable _mdbDataTable = new DataTable();
        /// <summary>
        /// Shared across range fetches and created only once; CloseSplashOnMainThread closes it to
        /// release the modal ShowDialog call in the Add handler.
        /// </summary>
        private static FrmSplashScreen _splashScreen;
        /// <summary>
        /// First instance constructed, or the one created by Default; cleared again when that
        /// Default-created form closes.
        /// </summary>
        private static Page2_ExportUsersToCsv _defaultInstance;

        private IContainer components;
        private CustomDataGridView ExportCSVGrid;
        private DataGridViewTextBoxColumn ColOldAlias;
        private DataGridViewTextBoxColumn ColOldExtension;
        private Button btnExport;
        private Button btnExit;
        private FolderBrowserDialog folderCSVBrowser;
        private Label lblUserView;
        private CheckBox checkSelectAll;
        private ComboBox comboObjectSelectionType;
        private TextBox textExtLow;
        private Label labelExtParttenInfo;
        private Button buttonAddRowsToGrid;
        private TextBox textGeneric;
        private Label lblRowsInGrid;
        private Button buttonPrevious;
        private GroupBox groupBoxSelectCSVFile;
        private TextBox textExtHigh;
        private Label labelExtRangeTo;
        public TextBox txtCSVFileLocation;
        private Button btnBrowse;
        #endregion declarations

        /// <summary>
        /// The first instance built, by any caller, becomes the default, but only an instance
        /// created through Default gets the FormClosed handler that clears it.
        /// </summary>
        public Page2_ExportUsersToCsv()
        {
            InitializeComponent();
            if (_defaultInstance == null)
            {
                _defaultInstance = this;
            }            
        }

        /// <summary>
        /// Creates the form lazily on first access and hooks its FormClosed event, so after a close
        /// the next access builds a fresh form.
        /// </summary>
        public static Page2_ExportUsersToCsv Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new Page2_ExportUsersToCsv();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }

        /// <summary>
        /// Drops the cached instance so Default builds a new form next time, then hands control to
        /// GlobalItems.FinalExit with false.
        /// </summary>
        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
            GlobalItems.FinalExit(false);
        }

        /// <summary>
        /// Lets the user pick the output folder, starting from the folder saved last time, and
        /// saves the choice for the next session. Cancel leaves the current text untouched.
        /// </summary>
        private void BtnBrowse_Click(object sender, EventArgs e)
        {
            folderCSVBrowser.Description = "Select CSV file destination";
            if (!String.IsNullOrEmpty(Settings.Default.LastSelectedCSVFolderLocation))
            {
                folderCSVBrowser.SelectedPath = Settings.Default.LastSelectedCSVFolderLocation;
            }

            if (folderCSVBrowser.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
        
            // The stored path always ends in a backslash, because GenerateCsvFileName appends the
            // file name by plain concatenation; for example C:\Exports becomes C:\Exports\ and
            // then C:\Exports\Users_....CSV.
            if (folderCSVBrowser.SelectedPath.EndsWith(@"\"))
            {
                txtCSVFileLocation.Text =  folderCSVBrowser.SelectedPath;

            }
            else
            {
                txtCSVFileLocation.Text = folderCSVBrowser.SelectedPath + @"\";
            }

            Settings.Default.LastSelectedCSVFolderLocation = txtCSVFileLocation.Text.Trim();
            Settings.Default.Save();
        }

        /// <summary>
        /// Export is re-enabled here because a successful export disables it.
        /// </summary>
        private void Page2_ExportUsersToCsv_Load(object sender, EventArgs e)
        {
            btnExport.Enabled = true;
            ReloadData();
        }

        /// <summary>
        /// If GlobalItems.FinalExit(true) returns false, the close is cancelled and the form stays
        /// open.
        /// </summary>
        private void Page2_ExportUsersToCsv_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!GlobalItems.FinalExit(true))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Ticking or unticking the header box sets the "selected" flag on every row.
        /// </summary>
        private void CheckSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckBoxForAllUsers(checkSelectAll.Checked);
        }

        /// <summary>
        /// Reacts only to data rows in column 0, which holds the "selected" flag; the header row
        /// reports RowIndex -1. The grid is read-only with programmatic editing, so these handlers
        /// are the only way the flag changes.
        /// </summary>
        private void ExportCsvGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != 0 || e.RowIndex < 0)
            {
                return;
            }

            // A freshly fetched row holds DBNull in "selected", which does not equal true, so the
            // first click sets it to true and the next sets it back to false.
            ExportCSVGrid.Rows[e.RowIndex].Cells["selected"].Value = !(ExportCSVGrid.Rows[e.RowIndex].Cells["selected"].Value.Equals(true));
        }

        /// <summary>
        /// Unlike a single click, a double-click on any column of a data row toggles the row's
        /// flag.
        /// </summary>
        private void ExportCsvGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e == null || e.RowIndex < 0)
            {
                return;
            }

            ExportCSVGrid.Rows[e.RowIndex].Cells["selected"].Value = !(ExportCSVGrid.Rows[e.RowIndex].Cells["selected"].Value.Equals(true));
        }

        /// <summary>
        /// Checks in order that the grid has data, that an output folder is set and that at least
        /// one row is ticked, stopping with a message at the first failure; then it gathers the
        /// ticked rows and writes the file.
        /// </summary>
        private void BtnExport_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            if (ExportCSVGrid.DataSource == null)
            {
                buttonAddRowsToGrid.Focus();
                MessageBox.Show("You must load subscriber records first by clicking on Add button, before proceeding.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Cursor = Cursors.Default;
                return;
            }

            if (txtCSVFileLocation.Text.Trim() == String.Empty)
            {
                MessageBox.Show("You must select a output root folder for CSV file.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Cursor = Cursors.Default;
                return;
            }

            
            if (IsAtLeastOneItemSelectedForExport())
            {
                GetSelectedRecords();
            }
            else
            {
                MessageBox.Show("No subscriber selected to export. You must select atleast one subscriber record before continuing.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Cursor = Cursors.Default;
                return;
            }


            // GetSelectedRecords leaves the table empty only if no ticked row could be read, so an
            // empty table here is reported as an error.
            if (DtSelectedRecords != null && DtSelectedRecords.Rows.Count != 0)
            {
                if (ExportUserFromMdbToCsvFile())
                {
                    if (DtSelectedRecords != null)
                    {
                        DtSelectedRecords.Dispose();
                    }

                    // CurrentCsvFileName still holds the path that was just written, so Notepad
                    // opens that file.
                    if (MessageBox.Show("Complete -view CSV file?", "Complete", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        Process.Start("notepad.exe", CurrentCsvFileName);
                    }
                    // Export stays disabled after a successful write until the form loads again or
                    // the user goes back with Previous.
                    btnExport.Enabled = false;
                }
            }
            else
            {
                MessageBox.Show("(error) while getting selected records from data grid.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            Cursor = Cursors.Default;
            // Flushes the log lines written during the export, including the per-subscriber lines.
            Logger.FlushLogging();
        } 

        /// <summary>
        /// Shows only the input boxes that the newly chosen filter needs.
        /// </summary>
        private void ComboObjectSelectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateInputOptions();
        }
         
        /// <summary>
        /// Loads subscribers into the grid according to the chosen filter. Every exit path turns
        /// the Add button back on and resets the cursor, except the empty-query check further down.
        /// </summary>
        private void ButtonAddRowsToGrid_Click(object sender, EventArgs e)
        {
            _mdbDataTable.Clear();
            lblRowsInGrid.Text = @"Users in grid: 0"; 
            Cursor = Cursors.WaitCursor;
            string sSortField;
           
            // Base query for every filter except the range filter. The inner join with vw_COS
            // returns only subscribers whose COSObjectID matches a row in vw_COS.
            string sWhereGuts = "SELECT vw_Subscriber.Alias, vw_Subscriber.displayname, vw_Subscriber.DTMFAccessId FROM vw_Subscriber "
                                + "INNER JOIN vw_COS ON vw_Subscriber.COSObjectID=vw_COS.ObjectID";
            var queryParams = new List<object>();

            buttonAddRowsToGrid.Enabled = false;
            // If the box was ticked, this fires CheckSelectAll_CheckedChanged, which rebinds the
            // grid to the just-cleared table; the next line unbinds it again.
            checkSelectAll.Checked = false;
            ExportCSVGrid.DataSource = null;
            checkSelectAll.Visible = false;

            // Matches the lower-cased combo text against the four items added in ReloadData.
            switch (comboObjectSelectionType.Text.ToLower())
            {
                case "all users":
                    sSortField = "alias";
                    break;

                case "users with this extension":
                    if (textGeneric.Text.Length == 0)
                    {
                        MessageBox.Show("You must enter a search pattern (use semicolon(;) as a seperator) to search as an extension for subscribers.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        Cursor = Cursors.Default;
                        textGeneric.Focus();
                        buttonAddRowsToGrid.Enabled = true;
                        return;
                    }

                    sSortField = "DTMFAccessId";
                    
                    // Create user input extension strings with semicolon ";" as seperator and get count 
                    var extensionPattern = textGeneric.Text.Trim().Split(';'); 
                    // Builds one LIKE clause per pattern, joined with OR, and passes each pattern
                    // as a positional ? parameter instead of putting it into the SQL text.
                    string sWhereExtensionGuts = "(";
                    int iCount = extensionPattern.Length;
                    foreach (string extension in extensionPattern)
                    {
                        // Only the first pattern lacks the OR prefix. For "43%;99%", iCount is 2
                        // on the first pass, which equals the array length, and 1 on the second,
                        // giving "(vw_Subscriber.DTMFAccessID LIKE ? OR vw_Subscriber.DTMFAccessID
                        // LIKE ?)" with parameters "43%" and "99%". An input such as "43%;" yields
                        // a second, empty pattern.
                        if (extensionPattern.Length == 1 || iCount == extensionPattern.Length)
                        {
                            sWhereExtensionGuts = sWhereExtensionGuts + "vw_Subscriber.DTMFAccessID LIKE ?";
                        }
                        else
                        {
                            sWhereExtensionGuts = sWhereExtensionGuts + " OR vw_Subscriber.DTMFAccessID LIKE ?"; 
                        }
                        queryParams.Add(extension.Trim());
                        iCount--;
                    }
                    sWhereExtensionGuts += ")";
                    sWhereGuts = sWhereGuts + " WHERE " + sWhereExtensionGuts.Trim() + ";";
                    break;

                case "users with this string in their alias":
                    if (String.IsNullOrEmpty(textGeneric.Text))
                    {
                        MessageBox.Show("You must enter a string to search as an alias for subscribers. ", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        textGeneric.Focus();
                        Cursor = Cursors.Default;
                        buttonAddRowsToGrid.Enabled = true;
                        return;
                    }

                    sSortField = "Alias";
                    // Both sides are lower-cased, fn_tolower on the column and ToLower on the
                    // input, so the match ignores case. The input is wrapped in % signs, so "Smi"
                    // becomes "%smi%" and matches any alias containing it.
                    sWhereGuts = sWhereGuts + " WHERE fn_tolower(vw_Subscriber.alias) LIKE ?";
                    queryParams.Add("%" + textGeneric.Text.Trim().ToLower() + "%");
                    break;
                case "users in this extension range":
                    // Clears the duplicate list before the range scan so that ids from an earlier
                    // scan do not block subscribers now.
                    _objectIdList.Clear();
                    if (textExtLow.Text.Length == 0)
                    {
                        MessageBox.Show("You must enter a number for the low extension value.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        textExtLow.Focus();
                        buttonAddRowsToGrid.Enabled = true; 
                        Cursor = Cursors.Default;
                        return;
                    }
                    if (textExtHigh.Text.Length == 0)
                    {
                        MessageBox.Show("You must enter a number for the high extension value.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        textExtHigh.Focus();
                        buttonAddRowsToGrid.Enabled = true; 
                        Cursor = Cursors.Default;
                        return;
                    }

                    ulong iExtensionLow;
                    ulong iExtensionHigh;
                    // Extensions are parsed as ulong, so negative numbers, signs beyond a leading
                    // plus, and non-digit text are rejected here, and the bounds can be up to 20
                    // digits, matching the boxes' MaxLength.
                    if (!ulong.TryParse(textExtLow.Text, out iExtensionLow))
                    {
                        textExtLow.Text = String.Empty;
                        textExtLow.Focus();
                        MessageBox.Show("Only numbers are allowed for the low extension range value.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        buttonAddRowsToGrid.Enabled = true; 
                        Cursor = Cursors.Default;
                        return;
                    }

                    if (!ulong.TryParse(textExtHigh.Text, out iExtensionHigh))
                    {
                        textExtHigh.Text = String.Empty;
                        textExtHigh.Focus();
                        MessageBox.Show("Only numbers are allowed for the high extension range value.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        buttonAddRowsToGrid.Enabled = true; 
                        Cursor = Cursors.Default;
                        return;
                    }

                    // Equal bounds are allowed, so 1000 to 1000 selects only extension 1000.
                    if (iExtensionLow > iExtensionHigh)
                    {
                        textExtLow.Text = String.Empty;
                        textExtHigh.Text = String.Empty;
                        textExtLow.Focus();
                        MessageBox.Show("The low extension value must be lower than the high extension value.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        buttonAddRowsToGrid.Enabled = true; 
                        Cursor = Cursors.Default;
                        return;
                    }

                    // Show splash screen while the users in the range are fetched
                    if (_splashScreen == null)
                    {
                        _splashScreen = new FrmSplashScreen();
                    }
                    // The scan runs on a worker task, and ShowDialog blocks this handler until the
                    // task's finally block closes the splash; only then are the rows in
                    // _mdbDataTable read below.
                    Task.Factory.StartNew(() => AddUsersByExtensionRange(iExtensionLow, iExtensionHigh));
                    _splashScreen.ShowDialog(this);

                    if (_mdbDataTable.Rows.Count == 0)
                    {
                        lblRowsInGrid.Text = @"Users in grid: 0";
                        textExtLow.Focus(); 
                        MessageBox.Show("No subscriber found under specified extension range. Retry with another extension range.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        try
                        {
                            checkSelectAll.Visible = true;
                            // The range path sorts by extension and returns early, skipping the
                            // "selected" column added below, because InitalizeMdbDataTable already
                            // created that column.
                            _mdbDataTable.DefaultView.Sort = "[DTMFAccessId] asc"; 
                            // DefaultView.Table is the table itself; a bound DataTable is
                            // displayed through its DefaultView, so the Sort set on the line above
                            // still applies.
                            ExportCSVGrid.DataSource = _mdbDataTable.DefaultView.Table;
                            UpdateGridDisplay();
                        }
                        catch (Exception error)
                        {
                            Logger.Log("(error) binding dataset to grid in buttonAddRowsToGrid_Click on " + GetType().Name + ":" + error.Message, true, true, false, false, true);
                        }
                    }                    
                    buttonAddRowsToGrid.Enabled = true; 
                    Cursor = Cursors.Default;
                    return;
                // Reached only if the combo text matches none of the four items.
                default:
                    Logger.Log("(error) invalid user selection encountered in buttonAddRowsToGrid_Click on " + this.GetType().Name + ":", true, true, false, false, false);
                    buttonAddRowsToGrid.Enabled = true; 
                    Cursor = Cursors.Default;
                    return; 
            }

            if (sWhereGuts.Length == 0)
            {
                Logger.Log("(error) empty sql query passed to on buttonAddRowsToGrid_Click", true, true, false, false, false);
                return;
            }

            // Query the mdb for results
            DbFetchResult dbResult = GlobalItems.CurrentServer.FillDataTableBlocking(sWhereGuts, out _mdbDataTable, false, queryParams.ToArray());

            // If the results are null or query is bad, poop out
            if (!dbResult.Successful)
            {
                // On a failed query the grid remains unbound, as set above, and the count label
                // stays at 0.
                Logger.Log("(error) fetching users in buttonAddRowsToGrid_Click: ' " + sWhereGuts + " ' on " + _defaultInstance.GetType().Name + ":" + dbResult, true, true, false, false, false);
                buttonAddRowsToGrid.Enabled = true;
                Cursor = Cursors.Default; 
                return;
            }

            // Add a checkbox column for export
            var oCheckbox = new DataColumn { DataType = typeof(bool), ColumnName = "selected" };
            // The query result has no "selected" column, so one is added and moved to position 0;
            // the click handler's column-0 test and the frozen first column rely on that position.
            // Its values start as DBNull.
            _mdbDataTable.Columns.Add(oCheckbox);
            oCheckbox.SetOrdinal(0);
            

            // Fill the grid with the results
            if (_mdbDataTable.Rows.Count == 0)
            {
                ExportCSVGrid.DataSource = null;
                lblRowsInGrid.Text = @"Users in grid: 0"; 
                checkSelectAll.Visible = false;
                textGeneric.Focus();
                MessageBox.Show("No subscribers found. Please retry with another value.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // Sorts by the field chosen for this filter: alias for the all-users and alias
                // searches, extension for the pattern search.
                _mdbDataTable.DefaultView.Sort = "[" + sSortField + "] asc";
                ExportCSVGrid.DataSource = _mdbDataTable.DefaultView.Table;
                lblRowsInGrid.Text = @"Users in grid: " + ExportCSVGrid.Rows.Count;
                UpdateGridDisplay();
            }

            // The table is disposed while it is still bound and held in _mdbDataTable; later calls
            // go on using it.
            if (_mdbDataTable != null)
            {
                _mdbDataTable.Dispose();
            }
            Cursor = Cursors.Default;
            buttonAddRowsToGrid.Enabled = true;
        }

        /// <summary>
        /// Resets this page's state and shows the first page at this form's position and size.
        /// </summary>
        private void ButtonPrevious_Click(object sender, EventArgs e)
        { 
            CurrentCsvFileName = String.Empty;
            btnExport.Enabled = true;
            checkSelectAll.Visible = false;
            comboObjectSelectionType.SelectedIndex = 0;
            ExportCSVGrid.DataSource = null;
            lblRowsInGrid.Text = @"Users in grid: 0"; 
            Hide();
            Page1_SelectUserAction.Default.Show();
            Page1_SelectUserAction.Default.Left = Left;
            Page1_SelectUserAction.Default.Top = Top;
            Page1_SelectUserAction.Default.Width = Width;
            Page1_SelectUserAction.Default.Height = Height;
        }

        private void BtnExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs on Load: fills the filter list, selects "All users" and restores the saved output
        /// folder. Setting SelectedIndex raises SelectedIndexChanged, which runs
        /// UpdateInputOptions, whenever the index actually changes.
        /// </summary>
        private void ReloadData()
        { 
            checkSelectAll.Checked = false;
            lblRowsInGrid.Text = @"Users in grid: 0"; 
            
            comboObjectSelectionType.Items.Clear();
            comboObjectSelectionType.Items.Add("All users");
            comboObjectSelectionType.Items.Add("Users with this extension");
            comboObjectSelectionType.Items.Add("Users in this extension range");
            comboObjectSelectionType.Items.Add("Users with this string in their alias");
            comboObjectSelectionType.SelectedIndex = 0;
            comboObjectSelectionType.Visible = true;
            buttonAddRowsToGrid.Visible = true;

            // Default to last selected folder 
            if (Settings.Default.LastSelectedCSVFolderLocation.Trim().Length > 0)
            {
                txtCSVFileLocation.Text = Settings.Default.LastSelectedCSVFolderLocation.Trim();
            }

            // Sets up the columns of the grid's table on first load, or clears its rows on later
            // loads.
            InitalizeMdbDataTable(); 
        }

        /// <summary>
        /// Called after every rebind, because rebinding regenerates the grid's columns and loses
        /// the header text, the frozen state and the position of the select-all box.
        /// </summary>
        private void UpdateGridDisplay()
        {
            // Clean up the heading lables
            ExportCSVGrid.Columns["selected"].HeaderText = "";
            // These names must match the columns of the bound table, which come back in lower case;
            // a grid column is found by its name in the same case. "selected" is expected to
            // exist, either from InitalizeMdbDataTable or from the column added after a query.
            ExportCSVGrid.Columns["alias"].HeaderText = @"Alias";
            ExportCSVGrid.Columns["dtmfaccessid"].HeaderText = @"Extension";
            ExportCSVGrid.Columns["displayname"].HeaderText = @"Display Name";
            ExportCSVGrid.Columns["selected"].Frozen = true;
            ExportCSVGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            ExportCSVGrid.ColumnHeadersDefaultCellStyle.Font = new Font(ExportCSVGrid.Font, FontStyle.Bold);
            // Places the select-all box over the top-left corner of the grid, on the "selected"
            // column header whose text was cleared above, and brings it to the front so the header
            // does not cover it.
            checkSelectAll.Top = ExportCSVGrid.Top + 5;
            checkSelectAll.Left = ExportCSVGrid.Left + 5;
            checkSelectAll.Visible = true;
            checkSelectAll.BringToFront();
            ExportCSVGrid.ForceResize();
            lblRowsInGrid.Text = @"Users in grid: " + ExportCSVGrid.Rows.Count;
        }

        /// <summary>
        /// Detaches the grid while every row's flag is written straight into _mdbDataTable, then
        /// reattaches it and reapplies the display settings.
        /// </summary>
        private void SetCheckBoxForAllUsers(bool pCheck)
        {
            Cursor = Cursors.WaitCursor;
            ExportCSVGrid.DataSource = null;

            foreach (DataRow row in _mdbDataTable.Rows)
            {
                row["selected"] = pCheck;
            }
            ExportCSVGrid.DataSource = _mdbDataTable;
            UpdateGridDisplay();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// A row counts as ticked only if its cell holds true; DBNull and false both count as
        /// unticked.
        /// </summary>
        public bool IsAtLeastOneItemSelectedForExport()
        {
            return ExportCSVGrid.Rows.Cast<DataGridViewRow>().Any(oRow => oRow.Cells["selected"].Value.Equals(true));
        }

        /// <summary>
        /// Copies each ticked grid row's alias and extension into DtSelectedRecords, leaving
        /// New_Alias and New_Extension empty for the user to fill in the CSV.
        /// </summary>
        public void GetSelectedRecords()
        {
            if (DtSelectedRecords == null)
            {
                DtSelectedRecords = new DataTable();
                DtSelectedRecords.Columns.Add("Old_Alias");
                DtSelectedRecords.Columns.Add("New_Alias");
                DtSelectedRecords.Columns.Add("Old_Extension");
                DtSelectedRecords.Columns.Add("New_Extension");
            }
            else
            {
                DtSelectedRecords.Clear();
            }

            foreach (DataGridViewRow oRow in ExportCSVGrid.Rows)
            {
                if (oRow.Cells["selected"].Value.Equals(true))
                {
                    var row = DtSelectedRecords.NewRow();
                    row["Old_Alias"] = oRow.Cells["Alias"].Value.ToString();
                    row["Old_Extension"] = oRow.Cells["DTMFAccessID"].Value.ToString(); 
                    DtSelectedRecords.Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Builds Users_&lt;server name&gt;_&lt;yyMMdd_HH_mm_ss&gt;.CSV in the chosen folder and
        /// stores the full path in CurrentCsvFileName. It returns an empty string if the user
        /// declines to overwrite an existing file or the old file cannot be deleted.
        /// </summary>
        private string GenerateCsvFileName()
        {
            // HH is the 24-hour hour, so 14:05:09 and 02:05:09 on the same day give different
            // suffixes. The existence check below handles a name that is already taken.
            string sFileNameDateTime = string.Format("{0:yyMMdd_HH_mm_ss}", DateTime.Now);
            string sFileName = "Users_" + GlobalItems.CurrentServer.DatabaseServerName + "_" + sFileNameDateTime.Trim() + ".CSV";
            CurrentCsvFileName = txtCSVFileLocation.Text.Trim() + sFileName;

            // If the user file exists and the user doesn't want to overwrite it, dump the user file name.
            if (File.Exists(CurrentCsvFileName))
            {
                if (MessageBox.Show(@"CSV file already exists. Do you want to over write it?", @"CSV File Exists!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return String.Empty;
                } 
                // They wanted to over write the file, so let's...
                try
                {
                    File.Delete(CurrentCsvFileName);
                }
                catch (Exception error)
                {
                    Logger.Log(string.Format("(error) unable to delete existing CSV file. File Name= [{0}], Error={1}", CurrentCsvFileName, error.Message), true, true, false, false, true);
                    return String.Empty;
                }
            }

            // Debug output
            Logger.Log("CSV file name: " + sFileName, true, true, false, false, false);
            Logger.Log("CSV file location: " + txtCSVFileLocation.Text.Trim(), true, true, false, false, false);
            return CurrentCsvFileName;
        }

        /// <summary>
        /// Writes the header and one line per row of DtSelectedRecords, and returns false if no
        /// name was produced or if opening or writing the file fails.
        /// </summary>
        public bool ExportUserFromMdbToCsvFile()
        {
            CurrentCsvFileName = String.Empty;

            // Perpare the full name of the output csv file
            if (String.IsNullOrEmpty(GenerateCsvFileName()))
            {
                return false;
            }

            // Open output csv file  
            StreamWriter oCsvFile;
            try
            {
                // FileMode.Create makes a new file or truncates an existing one;
                // GenerateCsvFileName has already deleted any earlier file of the same name.
                oCsvFile = new StreamWriter(new FileStream(CurrentCsvFileName, FileMode.Create, FileAccess.Write));
            }
            catch (IOException error)
            {
                Logger.Log("(error) IOException on file open in ExportUserFromMdbToCsvFile: " + error.Message, true, true, false, false, true);
                // On failure the folder text is cleared, so the next export stops at the folder
                // check until Browse is used again, and unticking select-all clears every row flag
                // through its handler.
                txtCSVFileLocation.Text = String.Empty;
                checkSelectAll.Checked = false;
                return false;
            }
            catch (Exception error)
            {
                Logger.Log("(error) Exception on file open in ExportUserFromMdbToCsvFile: " + error.Message, true, true, false, false, true);
                txtCSVFileLocation.Text = String.Empty;
                checkSelectAll.Checked = false;
                return false;
            }

            Logger.Log("** Processing subscribers list: **", true, true, false, false, false);
            
            // Write csv file header
            oCsvFile.WriteLine("OLD_ALIAS,NEW_ALIAS,OLD_EXTENSION,NEW_EXTENSION");

            // Write csv file content
            foreach (DataRow row in DtSelectedRecords.Rows)
            {
                // The lower-case names still find the Old_Alias and Old_Extension columns, because
                // DataTable column lookup falls back to a case-insensitive match. For alias jsmith
                // and extension 1234 the line written is "jsmith","","1234","",.
                var sbOutput = new StringBuilder("\"" + row["old_alias"] + "\"");
                sbOutput.Append(",\"\",");
                sbOutput.Append("\"" +  row["old_extension"] + "\"");
                sbOutput.Append(",\"\",");

                try
                {
                    oCsvFile.WriteLine(sbOutput);
                    Logger.Log("    Subscriber; Old alias: " + row["Old_Alias"] + ", old extension: " + row["Old_Extension"], true, true, false, false, false);
                }
                catch (IOException error)
                {
                    Logger.Log("IOException on file write in ExportUserFromMdbToCsvFile:" + error.Message, true, true, false, false, true);
                    txtCSVFileLocation.Text = String.Empty;
                    checkSelectAll.Checked = false;
                    // The writer is closed before returning so the partly written file is
                    // released.
                    oCsvFile.Close();
                    return false; 
                }
                catch (Exception error)
                {
                    Logger.Log("Exception on file write in ExportUserFromMdbToCsvFile:" + error.Message, true, true, false, false, true);
                    txtCSVFileLocation.Text = String.Empty;  
                    checkSelectAll.Checked = false;
                    oCsvFile.Close();
                    return false;
                }
            }

            oCsvFile.Close();
            Logger.Log("** Export Complete **", true, true, false, false, false);
            return true; 
        }

        /// <summary>
        /// Hides all filter inputs, then shows the ones the selected item needs and clears their
        /// old text.
        /// </summary>
        private void UpdateInputOptions()
        {
            // Clean up the screen
            textExtLow.Visible = false;
            textExtHigh.Visible = false;
            labelExtRangeTo.Visible = false; 
            labelExtParttenInfo.Visible = false; 
            textGeneric.Visible = false;

            // Compares the trimmed text with the exact item wording, in the same case as the items
            // added in ReloadData.
            switch (comboObjectSelectionType.Text.Trim())
            {
                case "Users with this extension":
                    textGeneric.Text = String.Empty;
                    textGeneric.Visible = true;
                    labelExtParttenInfo.Visible = true; 
                    break;
                case "Users with this string in their alias":
                    textGeneric.Text = String.Empty;
                    textGeneric.Visible = true;
                    textGeneric.ReadOnly = false;
                    textGeneric.Enabled = true;
                    break;
                case "Users in this extension range":
                    textExtLow.Text = String.Empty;
                    textExtHigh.Text = String.Empty;
                    textExtHigh.Visible = true;
                    textExtLow.Visible = true;
                    labelExtRangeTo.Visible = true; 
                    break;
                case "All users":
                    break;
                default:
                    Logger.Log("(error) invalid user selection encountered in UpdateInputOptions on Page2_ExportUsersToCsv.cs:", true, true, false, false, false);
                    break; 
            }
        }

        /// <summary>
        /// Runs on the worker task started by the Add handler. It reads every subscriber's ObjectID
        /// and extension, keeps those whose numeric extension lies between the bounds inclusive,
        /// and adds each match with a further query per user. The finally block always closes the
        /// splash, even after an early return or exception, so the modal dialog is released.
        /// </summary>
        private void AddUsersByExtensionRange(ulong pExtensionStart, ulong pExtensionEnd)
        { 
            try
            {
                if (pExtensionEnd < pExtensionStart)
                {
                    Logger.Log("(error) invalid extension ranges passed to AddUsersbyExtensionRange on Page2_ExportUsersToCsv. Low=" + pExtensionStart + ", high=" +
                        pExtensionEnd, true, true, false, false, false);
                    return;
                }
                // Gives _mdbDataTable the "selected", alias, dtmfaccessid and displayname columns,
                // or clears its rows if they already exist.
                InitalizeMdbDataTable();
                checkSelectAll.Checked = false;

                // Get all the users in this CUC server
                DataTable dtUsers;            
                if (!GlobalItems.CurrentServer.FillDataTableBlocking("SELECT ObjectID, DTMFAccessID FROM vw_Subscriber", out dtUsers, false).Successful)
                {
                    Logger.Log("(error) fetching users for extension check in AddUsersByExtensionRange in " + GetType().Name + ":", true, true, false, false, false);
                    return;
                }
                // Add users to list if extension is within range
                foreach (DataRow row in dtUsers.Rows)
                {               
                    ulong iExtension;
                
                    // Extensions that are not plain digits, such as 12a4, are logged and skipped
                    // rather than ending the scan.
                    if (!ulong.TryParse(row["DTMFAccessID"].ToString(), out iExtension))
                    {
                        Logger.Log("(error) converting extension to unsigned long in AddUserByExtensionRange on " + GetType().Name + ":" + row["DTMFAccessId"], true, true, false, false, false);
                        continue;
                    }
                    if (iExtension <= pExtensionEnd && iExtension >= pExtensionStart)
                    {
                        AddSubscriberByObjectId(row["ObjectId"].ToString());
                    }
                }

                dtUsers.Dispose();
            }
            finally
            {
                CloseSplashOnMainThread();
            }
        }

        /// <summary>
        /// Fetches one subscriber's alias, display name and extension by ObjectID and adds it only
        /// when exactly one row comes back; zero rows, for example with no matching vw_COS entry,
        /// returns false.
        /// </summary>
        private bool AddSubscriberByObjectId(string pSubscriberObjectId)
        {
            bool subscriberAdded = false;

            if (String.IsNullOrEmpty(pSubscriberObjectId))
            {
                Logger.Log("Empty SubscriberObjectID passed into AddSubscriberByObjectID on " + GetType().Name, true, true, false, false, false);
                return false;
            }
            Logger.Log("[debug] AddSubscriberByObjectID - Searching for user by ObjectID=" + pSubscriberObjectId, true, true, false, true, false);


            // Get the users full info
            DataTable dtUsers;
            var dbResult = GlobalItems.CurrentServer.FillDataTableBlocking(
                "SELECT vw_Subscriber.Alias, vw_Subscriber.displayname, vw_Subscriber.DTMFAccessId FROM vw_Subscriber "
                + "INNER JOIN vw_COS ON vw_Subscriber.COSObjectID=vw_COS.ObjectID WHERE vw_Subscriber.Objectid=?", out dtUsers, false, pSubscriberObjectId);

            if (!dbResult.Successful)
            {
                Logger.Log("(error) Error querying database for user based on ObjectID returned from search in AddSubscriberByObjectID on " + GetType().Name + ":" + pSubscriberObjectId + ", error=" + dbResult, true, true, false, false, false);
                if (dtUsers != null)
                {
                    dtUsers.Dispose();
                }
                return false;
            }

            if (dtUsers.Rows.Count == 1)
            {
                DataRow row = dtUsers.Rows[0];
                AddUserToGrid(row["Alias"].ToString(), row["DTMFAccessID"].ToString(), row["DisplayName"].ToString(), pSubscriberObjectId);
                subscriberAdded = true;
            }

            dtUsers.Dispose();
            return subscriberAdded;
        }

        /// <summary>
        /// Adds one subscriber row with its flag cleared. The id is recorded before the row is
        /// added, so a row that fails to add is still treated as seen.
        /// </summary>
        private void AddUserToGrid(string pAlias, string pExtension, string pDisplayName, string pObjectId)
        {
            if (_objectIdList.Contains(pObjectId))
            {
                Logger.Log("Duplicate subscriber encountered in AddUserToGrid on " + GetType().Name + ", Alias=" + pAlias +
                    ", Display Name=" + pDisplayName + ", OBjectID=" + pObjectId + "\r\nSkipping row", true, true, false, false, false);
                return;
            }
            _objectIdList.Add(pObjectId);

             // Add parsed user data to specified table. 
            try
            {
                var row = _mdbDataTable.Rows.Add();
                row["selected"] = false;
                // ALIAS, DTMFAccessID and DisplayName resolve to the lower-case columns from
                // InitalizeMdbDataTable through the case-insensitive fallback of DataTable column
                // lookup.
                row["ALIAS"] = pAlias;
                row["DTMFAccessID"] = pExtension;
                row["DisplayName"] = pDisplayName; 
            }
            catch (Exception error)
            {
                Logger.Log("(error) adding user to grid, Alias=" + pAlias + ", Display Name=" + pDisplayName + ", OBjectID=" + pObjectId + "\r\nerror=" +
                error.Message, true, true, false, false, true);
                return;
            }

        }

        /// <summary>
        /// The "selected" column marks that the columns already exist, so the first call creates
        /// all four and later calls only remove the rows. The empty expression means "selected" is
        /// an ordinary stored column.
        /// </summary>
        private void InitalizeMdbDataTable()
        {
            if (!_mdbDataTable.Columns.Contains("selected"))
            {
                _mdbDataTable.CaseSensitive = false;
                _mdbDataTable.Columns.Add("selected", typeof(bool), "");
                _mdbDataTable.Columns.Add("alias", typeof(string));
                _mdbDataTable.Columns.Add("dtmfaccessid", typeof(string));
                _mdbDataTable.Columns.Add("displayname", typeof(string));
            }
            else
            {
                _mdbDataTable.Clear();
            }
        }

        /// <summary>
        /// Called from the worker task; if it is off the splash screen's thread it calls itself
        /// again through Invoke so that Close runs on the thread that owns the form, which ends the
        /// modal ShowDialog.
        /// </summary>
        private void CloseSplashOnMainThread()
        {
            if (_splashScreen.InvokeRequired)
            {
                MethodInvoker mi = CloseSplashOnMainThread;
                _splashScreen.Invoke(mi);
                return;
            }
            _splashScreen.Close();
        }

        /// <summary>
        /// Disposes the designer components container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and connects the event handlers used above. The grid
        /// is read-only with programmatic editing, and the folder box is read-only, so only the
        /// click handlers change row flags and only Browse or the settings change the folder.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Page2_ExportUsersToCsv));
            this.folderCSVBrowser = new FolderBrowserDialog();
            this.lblUserView = new Label();
            this.checkSelectAll = new CheckBox();
            this.comboObjectSelectionType = new ComboBox();
            this.textExtLow = new TextBox();
            this.labelExtParttenInfo = new Label();
            this.textGeneric = new TextBox();
            this.lblRowsInGrid = new Label();
            this.groupBoxSelectCSVFile = new GroupBox();
            this.txtCSVFileLocation = new TextBox();
            this.btnBrowse = new Button();
            this.textExtHigh = new TextBox();
            this.labelExtRangeTo = new Label();
            this.buttonPrevious = new Button();
            this.buttonAddRowsToGrid = new Button();
            this.btnExit = new Button();
            this.btnExport = new Button();
            this.ExportCSVGrid = new CustomDataGridView();
            this.groupBoxSelectCSVFile.SuspendLayout();
            ((ISupportInitialize)(this.ExportCSVGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // lblUserView
            // 
            this.lblUserView.AutoSize = true;
            this.lblUserView.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblUserView.Location = new Point(7, 91);
            this.lblUserView.Name = "lblUserView";
            this.lblUserView.Size = new Size(176, 13);
            this.lblUserView.TabIndex = 0;
            this.lblUserView.Text = "Step 4: Select users to export";
            // 
            // checkSelectAll
            // 
            this.checkSelectAll.AutoSize = true;
            this.checkSelectAll.Location = new Point(292, 150);
            this.checkSelectAll.Name = "checkSelectAll";
            this.checkSelectAll.Size = new Size(15, 14);
            this.checkSelectAll.TabIndex = 7;
            this.checkSelectAll.UseVisualStyleBackColor = true;
            this.checkSelectAll.Visible = false;
            this.checkSelectAll.CheckedChanged += new EventHandler(this.CheckSelectAll_CheckedChanged);
            // 
            // comboObjectSelectionType
            // 
            this.comboObjectSelectionType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboObjectSelectionType.FormattingEnabled = true;
            this.comboObjectSelectionType.Location = new Point(5, 62);
            this.comboObjectSelectionType.Name = "comboObjectSelectionType";
            this.comboObjectSelectionType.Size = new Size(222, 21);
            this.comboObjectSelectionType.TabIndex = 2;
            this.comboObjectSelectionType.SelectedIndexChanged += new EventHandler(this.ComboObjectSelectionType_SelectedIndexChanged);
            // 
            // textExtLow
            // 
            this.textExtLow.Location = new Point(243, 63);
            this.textExtLow.MaxLength = 20;
            this.textExtLow.Name = "textExtLow";
            this.textExtLow.Size = new Size(129, 20);
            this.textExtLow.TabIndex = 3;
            this.textExtLow.Visible = false;
            // 
            // labelExtParttenInfo
            // 
            this.labelExtParttenInfo.AutoSize = true;
            this.labelExtParttenInfo.ForeColor = Color.Brown;
            this.labelExtParttenInfo.Location = new Point(240, 87);
            this.labelExtParttenInfo.Name = "labelExtParttenInfo";
            this.labelExtParttenInfo.Size = new Size(408, 13);
            this.labelExtParttenInfo.TabIndex = 0;
            this.labelExtParttenInfo.Text = "Enter an extension search patterns and use semicolon(;) as a seperator e.g. 43%;99%";
            this.labelExtParttenInfo.Visible = false;
            // 
            // textGeneric
            // 
            this.textGeneric.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.textGeneric.Location = new Point(243, 63);
            this.textGeneric.MaxLength = 120;
            this.textGeneric.Name = "textGeneric";
            this.textGeneric.Size = new Size(192, 20);
            this.textGeneric.TabIndex = 3;
            this.textGeneric.Visible = false;
            // 
            // lblRowsInGrid
            // 
            this.lblRowsInGrid.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblRowsInGrid.AutoSize = true;
            this.lblRowsInGrid.Location = new Point(12, 524);
            this.lblRowsInGrid.Name = "lblRowsInGrid";
            this.lblRowsInGrid.Size = new Size(77, 13);
            this.lblRowsInGrid.TabIndex = 0;
            this.lblRowsInGrid.Text = "Rows in grid: 0";
            // 
            // groupBoxSelectCSVFile
            // 
            this.groupBoxSelectCSVFile.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.groupBoxSelectCSVFile.Controls.Add(this.txtCSVFileLocation);
            this.groupBoxSelectCSVFile.Controls.Add(this.btnBrowse);
            this.groupBoxSelectCSVFile.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxSelectCSVFile.ForeColor = Color.Black;
            this.groupBoxSelectCSVFile.Location = new Point(4, 3);
            this.groupBoxSelectCSVFile.Name = "groupBoxSelectCSVFile";
            this.groupBoxSelectCSVFile.Size = new Size(699, 48);
            this.groupBoxSelectCSVFile.TabIndex = 0;
            this.groupBoxSelectCSVFile.TabStop = false;
            this.groupBoxSelectCSVFile.Text = "Step 3: Please select CSV file location";
            // 
            // txtCSVFileLocation
            // 
            this.txtCSVFileLocation.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txtCSVFileLocation.BackColor = SystemColors.Info;
            this.txtCSVFileLocation.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtCSVFileLocation.Location = new Point(6, 17);
            this.txtCSVFileLocation.Name = "txtCSVFileLocation";
            this.txtCSVFileLocation.ReadOnly = true;
            this.txtCSVFileLocation.Size = new Size(606, 20);
            this.txtCSVFileLocation.TabIndex = 0;
            this.txtCSVFileLocation.TabStop = false;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnBrowse.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnBrowse.ImageAlign = ContentAlignment.MiddleRight;
            this.btnBrowse.Location = new Point(618, 14);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new Size(75, 23);
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.TextAlign = ContentAlignment.MiddleLeft;
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new EventHandler(this.BtnBrowse_Click);
            // 
            // textExtHigh
            // 
            this.textExtHigh.Location = new Point(398, 64);
            this.textExtHigh.MaxLength = 20;
            this.textExtHigh.Name = "textExtHigh";
            this.textExtHigh.Size = new Size(129, 20);
            this.textExtHigh.TabIndex = 4;
            this.textExtHigh.Visible = false;
            // 
            // labelExtRangeTo
            // 
            this.labelExtRangeTo.AutoSize = true;
            this.labelExtRangeTo.Location = new Point(376, 67);
            this.labelExtRangeTo.Name = "labelExtRangeTo";
            this.labelExtRangeTo.Size = new Size(16, 13);
            this.labelExtRangeTo.TabIndex = 0;
            this.labelExtRangeTo.Text = "to";
            this.labelExtRangeTo.Visible = false;
            // 
            // buttonPrevious
            // 
            this.buttonPrevious.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonPrevious.Image = Resources.left_2_arrow_24;
            this.buttonPrevious.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonPrevious.Location = new Point(389, 524);
            this.buttonPrevious.Name = "buttonPrevious";
            this.buttonPrevious.Size = new Size(101, 36);
            this.buttonPrevious.TabIndex = 8;
            this.buttonPrevious.Text = "  &Previous";
            this.buttonPrevious.UseVisualStyleBackColor = true;
            this.buttonPrevious.Click += new EventHandler(this.ButtonPrevious_Click);
            // 
            // buttonAddRowsToGrid
            // 
            this.buttonAddRowsToGrid.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.buttonAddRowsToGrid.Image = Resources.more_24;
            this.buttonAddRowsToGrid.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonAddRowsToGrid.Location = new Point(622, 54);
            this.buttonAddRowsToGrid.Name = "buttonAddRowsToGrid";
            this.buttonAddRowsToGrid.Size = new Size(75, 30);
            this.buttonAddRowsToGrid.TabIndex = 5;
            this.buttonAddRowsToGrid.Text = "&Add  ";
            this.buttonAddRowsToGrid.UseVisualStyleBackColor = true;
            this.buttonAddRowsToGrid.Click += new EventHandler(this.ButtonAddRowsToGrid_Click);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnExit.Image = Resources.door_back_24;
            this.btnExit.ImageAlign = ContentAlignment.MiddleRight;
            this.btnExit.Location = new Point(602, 524);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(101, 36);
            this.btnExit.TabIndex = 10;
            this.btnExit.Text = "&Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new EventHandler(this.BtnExit_Click);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnExport.Image = Resources.Excel_icon3;
            this.btnExport.ImageAlign = ContentAlignment.MiddleRight;
            this.btnExport.Location = new Point(496, 524);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(101, 36);
            this.btnExport.TabIndex = 9;
            this.btnExport.Text = "&Export";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.BtnExport_Click);
            // 
            // ExportCSVGrid
            // 
            this.ExportCSVGrid.AllowUserToAddRows = false;
            this.ExportCSVGrid.AllowUserToDeleteRows = false;
            this.ExportCSVGrid.AllowUserToResizeColumns = false;
            this.ExportCSVGrid.AllowUserToResizeRows = false;
            this.ExportCSVGrid.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.ExportCSVGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.ExportCSVGrid.BackgroundColor = SystemColors.ControlDark;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.ExportCSVGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.ExportCSVGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.ExportCSVGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.ExportCSVGrid.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.ExportCSVGrid.Location = new Point(10, 107);
            this.ExportCSVGrid.MultiSelect = false;
            this.ExportCSVGrid.Name = "ExportCSVGrid";
            this.ExportCSVGrid.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = SystemColors.Control;
            dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            this.ExportCSVGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.ExportCSVGrid.RowHeadersVisible = false;
            this.ExportCSVGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.ExportCSVGrid.ShowEditingIcon = false;
            this.ExportCSVGrid.Size = new Size(693, 411);
            this.ExportCSVGrid.StandardTab = true;
            this.ExportCSVGrid.TabIndex = 6;
            this.ExportCSVGrid.CellClick += new DataGridViewCellEventHandler(this.ExportCsvGrid_CellClick);
            this.ExportCSVGrid.CellDoubleClick += new DataGridViewCellEventHandler(this.ExportCsvGrid_CellDoubleClick);
            // 
            // Page2_ExportUsersToCsv
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(715, 572);
            this.Controls.Add(this.labelExtRangeTo);
            this.Controls.Add(this.textExtHigh);
            this.Controls.Add(this.groupBoxSelectCSVFile);
            this.Controls.Add(this.buttonPrevious);
            this.Controls.Add(this.lblRowsInGrid);
            this.Controls.Add(this.textGeneric);
            this.Controls.Add(this.buttonAddRowsToGrid);
            this.Controls.Add(this.labelExtParttenInfo);
            this.Controls.Add(this.textExtLow);
            this.Controls.Add(this.comboObjectSelectionType);
            this.Controls.Add(this.checkSelectAll);
            this.Controls.Add(this.lblUserView);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.ExportCSVGrid);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimumSize = new Size(713, 461);
            this.Name = "Page2_ExportUsersToCsv";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Export Subscriber Data To CSV";
            this.FormClosing += new FormClosingEventHandler(this.Page2_ExportUsersToCsv_FormClosing);
            this.Load += new EventHandler(this.Page2_ExportUsersToCsv_Load);
            this.groupBoxSelectCSVFile.ResumeLayout(false);
            this.groupBoxSelectCSVFile.PerformLayout();
            ((ISupportInitialize)(this.ExportCSVGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
