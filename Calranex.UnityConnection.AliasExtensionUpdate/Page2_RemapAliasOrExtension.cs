/*
 * Reads a CSV of old and new aliases and extensions, looks up each row's user on the server held
 * in GlobalItems.CurrentServer, and binds the matched rows to a grid with a leading tick column.
 * The bound table _dtCsvUsers holds the page's state: clicks on the grid and the select-all box
 * write the tick into it, and GetSelectedUsers reads it back as UserObjectDetail items for the
 * conflict page. Rows with no single matching user, or whose details cannot be fetched, are logged
 * with (warning) or (error) tags so Logger counts them, and are left out of the grid. Next needs a
 * bound grid and at least one ticked row.
 */
namespace Calranex.UnityConnection.AliasExtensionUpdate
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Calranex.Utility;
    using Calranex.UnityConnection.AliasExtensionUpdate.Properties;
    using Calranex.UnityConnection.OdbcSdk;

    /// <summary>
    /// One CSV row matched to its user on the server, as carried to the conflict page.
    /// </summary>
    public class UserObjectDetail
    {
        public string Old_Alias { get; set; }
        public string New_Alias { get; set; }
        public string Old_Extension { get; set; }
        public string New_Extension { get; set; }
        public string ObjectID { get; set; }
        public string PartitionObjectID { get; set; }
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// Wizard page that reads the CSV file of new aliases and extensions, matches each row to its
    /// user and carries the ticked rows to the conflict page. One instance is shared through
    /// Default, and closing it ends the application through GlobalItems.FinalExit.
    /// </summary>
    public class Page2_RemapAliasOrExtension : Form
    {
        #region declarations
        /// <summary>
        /// Empty until a file is loaded; with no rows, GetSelectedUsers returns an empty list
        /// without touching the selected column.
        /// </summary>
        private DataTable _dtCsvUsers = new DataTable();
        private static Page2_RemapAliasOrExtension _defaultInstance;

        private OpenFileDialog openCSVFileDialog;
        private Label lblUserView;
        private GroupBox groupBoxSelectCSVFile;
        private Button btnBrowse;
        private Button buttonPrevious;
        private Button buttonNext;
        private Button btnExit;
        /// <summary>
        /// These controls are public, so code outside the page can reach the grid, the file path,
        /// the row count and the select-all box.
        /// </summary>
        public CheckBox checkSelectAll;
        public CustomDataGridView CSVdataGridView;
        public TextBox txtCSVFileLocation;
        public Label lblRowsInGrid;
        #endregion declarations

        public Page2_RemapAliasOrExtension()
        {
            InitializeComponent();
            if (_defaultInstance == null)
            {
                _defaultInstance = this;
            }
        }

        public static Page2_RemapAliasOrExtension Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new Page2_RemapAliasOrExtension();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
            GlobalItems.FinalExit(false);
        }

        private void Page2_RemapAliasOrExtension_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!GlobalItems.FinalExit(true))
            {
                e.Cancel = true;
            }
        }

        private void BtnBrowse_Click(object sender, EventArgs e)
        {
            openCSVFileDialog.Title = "Select CSV file with the new aliases and extensions";
            openCSVFileDialog.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
            if (openCSVFileDialog.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            txtCSVFileLocation.Text = openCSVFileDialog.FileName;
            LoadCsvFile(openCSVFileDialog.FileName);
        }

        /// <summary>
        /// Reads the CSV file and fills the grid with the rows whose user was found; the rows with
        /// no single matching user are logged as warnings.
        /// </summary>
        public void LoadCsvFile(string pCsvFilePath)
        {
            DataTable dtCsv;
            // The grid is unbound before the select-all box is unticked, so CheckedChanged sees a
            // null DataSource and returns without rebinding the old table.
            CSVdataGridView.DataSource = null;
            checkSelectAll.Checked = false;
            checkSelectAll.Visible = false;
            lblRowsInGrid.Text = @"Users in grid: 0";

            // If the CSV cannot be read, the page stays cleared with no bound grid, so Next
            // refuses to continue.
            if (!ExtendedCsvFileFunctions.ConnectAndGetDataFromCsv(pCsvFilePath, out dtCsv))
            {
                return;
            }

            Cursor = Cursors.WaitCursor;
            // Each load builds a new table rather than adding to the old one, so loading a second
            // file drops every row and tick of the first.
            _dtCsvUsers = new DataTable();
            _dtCsvUsers.Columns.Add("selected", typeof(bool));
            foreach (var columnName in new[] { "Old_Alias", "New_Alias", "Old_Extension", "New_Extension", "DisplayName", "ObjectID", "PartitionObjectID" })
            {
                _dtCsvUsers.Columns.Add(columnName, typeof(string));
            }

            // CSV columns are read as old_alias, new_alias, old_extension and new_extension; a
            // DataRow lookup by name ignores case when no exact match exists.
            foreach (DataRow csvRow in dtCsv.Rows)
            {
                int matchCount;
                string objectId;
                string matchDescription;
                if (!GlobalItems.CurrentServer.FindUserByAliasOrExtension(csvRow["old_alias"].ToString(), csvRow["old_extension"].ToString(), true,
                    out matchCount, out objectId, out matchDescription))
                {
                    // The (warning) tag makes Logger count the skipped row; matchDescription
                    // carries the reason the lookup returned.
                    Logger.Log(string.Format("(warning) no single user found for old alias={0}, old extension={1}: {2}",
                        csvRow["old_alias"], csvRow["old_extension"], matchDescription), true, true);
                    continue;
                }

                DataTable dtUser;
                // The ObjectID goes in as the query's parameter; the first row of the result
                // supplies the display name and partition.
                if (!GlobalItems.CurrentServer.FillDataTableBlocking("SELECT DisplayName, PartitionObjectID FROM vw_GlobalUser WHERE ObjectID=?", out dtUser, true, objectId).Successful)
                {
                    Logger.Log("(error) fetching user details in LoadCsvFile on " + GetType().Name + ", ObjectID=" + objectId, true, true);
                    continue;
                }

                // Values follow the order in which the columns were added above: tick, four CSV
                // fields, display name, ObjectID, partition. Every row starts unticked.
                _dtCsvUsers.Rows.Add(false, csvRow["old_alias"], csvRow["new_alias"], csvRow["old_extension"], csvRow["new_extension"],
                    dtUser.Rows[0]["DisplayName"], objectId, dtUser.Rows[0]["PartitionObjectID"]);
            }
            Cursor = Cursors.Default;
            // Flushed here so the log file the user is told to review already holds the warnings
            // for this load.
            Logger.FlushLogging();

            // With no matched rows the grid is left unbound, so Next will ask for a file again.
            if (_dtCsvUsers.Rows.Count == 0)
            {
                MessageBox.Show("No user in the CSV file was found on the server. Review the log file for details.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            CSVdataGridView.DataSource = _dtCsvUsers;
            UpdateGridDisplay();
        }

        /// <summary>
        /// Column names come from the bound table, so this must run after each binding; the
        /// select-all box is laid over the frozen tick column's header, 5 pixels in from the grid's
        /// corner.
        /// </summary>
        private void UpdateGridDisplay()
        {
            CSVdataGridView.Columns["selected"].HeaderText = "";
            CSVdataGridView.Columns["selected"].Frozen = true;
            CSVdataGridView.Columns["Old_Alias"].HeaderText = @"Old Alias";
            CSVdataGridView.Columns["New_Alias"].HeaderText = @"New Alias";
            CSVdataGridView.Columns["Old_Extension"].HeaderText = @"Old Extension";
            CSVdataGridView.Columns["New_Extension"].HeaderText = @"New Extension";
            CSVdataGridView.Columns["DisplayName"].HeaderText = @"Display Name";
            CSVdataGridView.Columns["ObjectID"].Visible = false;
            CSVdataGridView.Columns["PartitionObjectID"].Visible = false;
            CSVdataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(CSVdataGridView.Font, FontStyle.Bold);
            checkSelectAll.Top = CSVdataGridView.Top + 5;
            checkSelectAll.Left = CSVdataGridView.Left + 5;
            checkSelectAll.Visible = true;
            checkSelectAll.BringToFront();
            CSVdataGridView.ForceResize();
            // The count is of grid rows, which equals the table rows because users cannot add
            // rows.
            lblRowsInGrid.Text = @"Users in grid: " + CSVdataGridView.Rows.Count;
        }

        private void CheckSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            if (CSVdataGridView.DataSource == null)
            {
                return;
            }
            // Rebinding regenerates the columns, so the headers are set again afterwards.
            CSVdataGridView.DataSource = null;
            // Every row takes the box's state, overwriting ticks set one by one.
            foreach (DataRow row in _dtCsvUsers.Rows)
            {
                row["selected"] = checkSelectAll.Checked;
            }
            CSVdataGridView.DataSource = _dtCsvUsers;
            UpdateGridDisplay();
        }

        private void CsvDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 0 is the "selected" tick column; header clicks come in with RowIndex -1.
            if (e.ColumnIndex != 0 || e.RowIndex < 0)
            {
                return;
            }
            // The grid is read-only, so the tick is flipped in code; writing the cell updates the
            // bound DataRow that GetSelectedUsers reads.
            CSVdataGridView.Rows[e.RowIndex].Cells["selected"].Value = !(CSVdataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true));
        }

        private void CsvDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Unlike a single click, a double click on any cell of a data row flips its tick.
            if (e == null || e.RowIndex < 0)
            {
                return;
            }
            CSVdataGridView.Rows[e.RowIndex].Cells["selected"].Value = !(CSVdataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true));
        }

        /// <summary>
        /// The ticked rows, read from the bound table so that the conflict page's worker thread can call it.
        /// </summary>
        public List<UserObjectDetail> GetSelectedUsers()
        {
            // Example: three rows loaded with the first and third ticked gives a list of two
            // details, in table order.
            return _dtCsvUsers.Rows.Cast<DataRow>()
                .Where(row => row["selected"].Equals(true))
                .Select(row => new UserObjectDetail
                {
                    Old_Alias = row["Old_Alias"].ToString(),
                    New_Alias = row["New_Alias"].ToString(),
                    Old_Extension = row["Old_Extension"].ToString(),
                    New_Extension = row["New_Extension"].ToString(),
                    ObjectID = row["ObjectID"].ToString(),
                    PartitionObjectID = row["PartitionObjectID"].ToString(),
                    DisplayName = row["DisplayName"].ToString()
                }).ToList();
        }

        private void ButtonNext_Click(object sender, EventArgs e)
        {
            if (CSVdataGridView.DataSource == null)
            {
                MessageBox.Show("You must select a CSV file with users to update by clicking on Browse button, before proceeding.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                btnBrowse.Focus();
                return;
            }
            // A bound grid with no ticked row is refused here as well.
            if (GetSelectedUsers().Count == 0)
            {
                MessageBox.Show("No user selected to update. You must select atleast one user record before continuing.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The page is hidden, not closed, so its table and ticks survive and FinalExit is not
            // called; the conflict page takes this page's bounds.
            Hide();
            Page3_Conflicthandling.Default.Show();
            Page3_Conflicthandling.Default.Left = Left;
            Page3_Conflicthandling.Default.Top = Top;
            Page3_Conflicthandling.Default.Width = Width;
            Page3_Conflicthandling.Default.Height = Height;
        }

        private void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // Going back keeps this page's loaded table, since the page is only hidden, and shows
            // the login page at the same bounds.
            Hide();
            Page1_SelectUserAction.Default.Show();
            Page1_SelectUserAction.Default.Left = Left;
            Page1_SelectUserAction.Default.Top = Top;
            Page1_SelectUserAction.Default.Width = Width;
            Page1_SelectUserAction.Default.Height = Height;
        }

        private void BtnExit_Click(object sender, EventArgs e)
        {
            // Close goes through FormClosing, where a false from FinalExit(true) cancels it.
            Close();
        }

        private void InitializeComponent()
        {
            this.openCSVFileDialog = new OpenFileDialog();
            this.groupBoxSelectCSVFile = new GroupBox();
            this.txtCSVFileLocation = new TextBox();
            this.btnBrowse = new Button();
            this.lblUserView = new Label();
            this.checkSelectAll = new CheckBox();
            this.lblRowsInGrid = new Label();
            this.buttonPrevious = new Button();
            this.buttonNext = new Button();
            this.btnExit = new Button();
            this.CSVdataGridView = new CustomDataGridView();
            this.groupBoxSelectCSVFile.SuspendLayout();
            ((ISupportInitialize)(this.CSVdataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxSelectCSVFile
            // 
            this.groupBoxSelectCSVFile.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.groupBoxSelectCSVFile.Controls.Add(this.txtCSVFileLocation);
            this.groupBoxSelectCSVFile.Controls.Add(this.btnBrowse);
            this.groupBoxSelectCSVFile.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxSelectCSVFile.Location = new Point(4, 3);
            this.groupBoxSelectCSVFile.Name = "groupBoxSelectCSVFile";
            this.groupBoxSelectCSVFile.Size = new Size(699, 48);
            this.groupBoxSelectCSVFile.TabIndex = 0;
            this.groupBoxSelectCSVFile.TabStop = false;
            this.groupBoxSelectCSVFile.Text = "Step 3: Please select the CSV file of new aliases and extensions";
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
            this.btnBrowse.Location = new Point(618, 14);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new Size(75, 23);
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new EventHandler(this.BtnBrowse_Click);
            // 
            // lblUserView
            // 
            this.lblUserView.AutoSize = true;
            this.lblUserView.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblUserView.Location = new Point(7, 60);
            this.lblUserView.Name = "lblUserView";
            this.lblUserView.Text = "Step 4: Select users to update";
            // 
            // checkSelectAll
            // 
            this.checkSelectAll.AutoSize = true;
            this.checkSelectAll.Name = "checkSelectAll";
            this.checkSelectAll.Size = new Size(15, 14);
            this.checkSelectAll.TabIndex = 3;
            this.checkSelectAll.UseVisualStyleBackColor = true;
            this.checkSelectAll.Visible = false;
            this.checkSelectAll.CheckedChanged += new EventHandler(this.CheckSelectAll_CheckedChanged);
            // 
            // lblRowsInGrid
            // 
            this.lblRowsInGrid.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.lblRowsInGrid.AutoSize = true;
            this.lblRowsInGrid.Location = new Point(12, 524);
            this.lblRowsInGrid.Name = "lblRowsInGrid";
            this.lblRowsInGrid.Text = "Users in grid: 0";
            // 
            // buttonPrevious
            // 
            this.buttonPrevious.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonPrevious.Image = Resources.left_2_arrow_24;
            this.buttonPrevious.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonPrevious.Location = new Point(389, 524);
            this.buttonPrevious.Name = "buttonPrevious";
            this.buttonPrevious.Size = new Size(101, 36);
            this.buttonPrevious.TabIndex = 4;
            this.buttonPrevious.Text = "  &Previous";
            this.buttonPrevious.UseVisualStyleBackColor = true;
            this.buttonPrevious.Click += new EventHandler(this.ButtonPrevious_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonNext.Image = Resources.more_24;
            this.buttonNext.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonNext.Location = new Point(496, 524);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new Size(101, 36);
            this.buttonNext.TabIndex = 5;
            this.buttonNext.Text = "&Next";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new EventHandler(this.ButtonNext_Click);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnExit.Image = Resources.door_back_24;
            this.btnExit.ImageAlign = ContentAlignment.MiddleRight;
            this.btnExit.Location = new Point(602, 524);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(101, 36);
            this.btnExit.TabIndex = 6;
            this.btnExit.Text = "&Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new EventHandler(this.BtnExit_Click);
            // 
            // CSVdataGridView
            // 
            this.CSVdataGridView.AllowUserToAddRows = false;
            this.CSVdataGridView.AllowUserToDeleteRows = false;
            this.CSVdataGridView.AllowUserToResizeRows = false;
            this.CSVdataGridView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.CSVdataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.CSVdataGridView.BackgroundColor = SystemColors.ControlDark;
            this.CSVdataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.CSVdataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.CSVdataGridView.Location = new Point(10, 78);
            this.CSVdataGridView.MultiSelect = false;
            this.CSVdataGridView.Name = "CSVdataGridView";
            this.CSVdataGridView.ReadOnly = true;
            this.CSVdataGridView.RowHeadersVisible = false;
            this.CSVdataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.CSVdataGridView.Size = new Size(693, 440);
            this.CSVdataGridView.TabIndex = 2;
            this.CSVdataGridView.CellClick += new DataGridViewCellEventHandler(this.CsvDataGridView_CellClick);
            this.CSVdataGridView.CellDoubleClick += new DataGridViewCellEventHandler(this.CsvDataGridView_CellDoubleClick);
            // 
            // Page2_RemapAliasOrExtension
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(715, 572);
            this.Controls.Add(this.groupBoxSelectCSVFile);
            this.Controls.Add(this.lblUserView);
            this.Controls.Add(this.checkSelectAll);
            this.Controls.Add(this.lblRowsInGrid);
            this.Controls.Add(this.buttonPrevious);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.CSVdataGridView);
            this.MaximizeBox = false;
            this.MinimumSize = new Size(713, 461);
            this.Name = "Page2_RemapAliasOrExtension";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Update Aliases And Extensions From CSV";
            this.FormClosing += new FormClosingEventHandler(this.Page2_RemapAliasOrExtension_FormClosing);
            this.groupBoxSelectCSVFile.ResumeLayout(false);
            this.groupBoxSelectCSVFile.PerformLayout();
            ((ISupportInitialize)(this.CSVdataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
