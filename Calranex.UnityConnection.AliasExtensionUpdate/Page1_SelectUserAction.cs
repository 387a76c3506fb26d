/*
 * Runs the wizard's first step: the user logs in, and only after a successful login are the action
 * group and Next enabled. Next hides this page and shows the shared export or remap page at the
 * same bounds. The login replaces any earlier server object held in GlobalItems.CurrentServer,
 * which the later pages use. Closing the page asks GlobalItems.FinalExit(true) first and cancels
 * the close if it returns false.
 */
namespace Calranex.UnityConnection.AliasExtensionUpdate
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Calranex.Utility;
    using Calranex.UnityConnection.AliasExtensionUpdate.Properties;
    using Calranex.UnityConnection.OdbcSdk;

    /// <summary>
    /// First wizard page: logs in to the server into GlobalItems.CurrentServer, then opens the page
    /// of the action picked. One instance is shared through Default, and closing it ends the
    /// application through GlobalItems.FinalExit.
    /// </summary>
    public class Page1_SelectUserAction : Form
    {
        #region declarations
        /// <summary>
        /// Set by the first instance constructed or by Default; only an instance made by Default
        /// gets the FormClosed handler that clears it.
        /// </summary>
        private static Page1_SelectUserAction _defaultInstance;

        private GroupBox groupBoxLogin;
        private Label labelServerName;
        private TextBox textServerName;
        private Label labelLoginName;
        private TextBox textLoginName;
        private Label labelPassword;
        private TextBox textPassword;
        private Button buttonLogin;
        private Label lblLoginStatus;
        private GroupBox groupBoxAction;
        private RadioButton radioExportUsers;
        private RadioButton radioRemapUsers;
        private Button buttonHelp;
        private Button buttonNext;
        private Button btnExit;
        #endregion declarations

        public Page1_SelectUserAction()
        {
            InitializeComponent();
            if (_defaultInstance == null)
            {
                _defaultInstance = this;
            }
        }

        public static Page1_SelectUserAction Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new Page1_SelectUserAction();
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

        /// <summary>
        /// Runs on every close, including the Exit button; a false from FinalExit(true) keeps the
        /// window open.
        /// </summary>
        private void Page1_SelectUserAction_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!GlobalItems.FinalExit(true))
            {
                e.Cancel = true;
            }
        }

        private void ButtonLogin_Click(object sender, EventArgs e)
        {
            // The password is neither checked nor trimmed, so an empty password is passed on to
            // the login as it stands.
            if (textServerName.Text.Trim().Length == 0 || textLoginName.Text.Trim().Length == 0)
            {
                MessageBox.Show("You must enter the server name and the database login name.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                textServerName.Focus();
                return;
            }

            Cursor = Cursors.WaitCursor;
            groupBoxAction.Enabled = false;
            // Logging in again disposes the earlier server object before a new one replaces it.
            if (GlobalItems.CurrentServer != null)
            {
                GlobalItems.CurrentServer.Dispose();
            }
            GlobalItems.CurrentServer = new UnityConnectionServerOdbcSdk("AliasExtensionUpdate");
            // The login blocks the UI thread, which is why the wait cursor is set first; the
            // action group stays disabled until it succeeds.
            DbFetchResult result = GlobalItems.CurrentServer.LoginDatabaseBlocking(textServerName.Text.Trim(), textLoginName.Text.Trim(), textPassword.Text);
            Cursor = Cursors.Default;

            // On failure the status goes back to Not connected, and the error is both logged and
            // shown.
            if (!result.Successful)
            {
                lblLoginStatus.Text = "Not connected";
                Logger.Log("Login to " + textServerName.Text.Trim() + " failed: " + result.ErrorDetails, true, true);
                MessageBox.Show(result.ErrorDetails, "Login failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Logger.Log("Logged in to " + GlobalItems.CurrentServer, true, true);
            // The server object is turned into text by its own ToString for the log line and the
            // status label.
            lblLoginStatus.Text = "Connected to " + GlobalItems.CurrentServer;
            groupBoxAction.Enabled = true;
            buttonNext.Enabled = true;
        }

        private void ButtonNext_Click(object sender, EventArgs e)
        {
            Form nextPage;
            if (radioExportUsers.Checked)
            {
                nextPage = Page2_ExportUsersToCsv.Default;
            }
            else
            {
                nextPage = Page2_RemapAliasOrExtension.Default;
            }

            // Hide, not Close, so FormClosing does not call FinalExit and this page, with its
            // login state, stays available to the Previous buttons.
            Hide();
            nextPage.Show();
            // The next page takes over this page's position and size, so the wizard appears to stay
            // in the same window.
            nextPage.Left = Left;
            nextPage.Top = Top;
            nextPage.Width = Width;
            nextPage.Height = Height;
        }

        private void ButtonHelp_Click(object sender, EventArgs e)
        {
            GlobalItems.OpenHelpFile();
        }

        private void BtnExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.groupBoxLogin = new GroupBox();
            this.labelServerName = new Label();
            this.textServerName = new TextBox();
            this.labelLoginName = new Label();
            this.textLoginName = new TextBox();
            this.labelPassword = new Label();
            this.textPassword = new TextBox();
            this.buttonLogin = new Button();
            this.lblLoginStatus = new Label();
            this.groupBoxAction = new GroupBox();
            this.radioExportUsers = new RadioButton();
            this.radioRemapUsers = new RadioButton();
            this.buttonHelp = new Button();
            this.buttonNext = new Button();
            this.btnExit = new Button();
            this.groupBoxLogin.SuspendLayout();
            this.groupBoxAction.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxLogin
            // 
            this.groupBoxLogin.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.groupBoxLogin.Controls.Add(this.labelServerName);
            this.groupBoxLogin.Controls.Add(this.textServerName);
            this.groupBoxLogin.Controls.Add(this.labelLoginName);
            this.groupBoxLogin.Controls.Add(this.textLoginName);
            this.groupBoxLogin.Controls.Add(this.labelPassword);
            this.groupBoxLogin.Controls.Add(this.textPassword);
            this.groupBoxLogin.Controls.Add(this.buttonLogin);
            this.groupBoxLogin.Controls.Add(this.lblLoginStatus);
            this.groupBoxLogin.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxLogin.Location = new Point(10, 10);
            this.groupBoxLogin.Name = "groupBoxLogin";
            this.groupBoxLogin.Size = new Size(693, 140);
            this.groupBoxLogin.TabIndex = 0;
            this.groupBoxLogin.TabStop = false;
            this.groupBoxLogin.Text = "Step 1: Log in to the server";
            // 
            // labelServerName
            // 
            this.labelServerName.AutoSize = true;
            this.labelServerName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelServerName.Location = new Point(10, 26);
            this.labelServerName.Name = "labelServerName";
            this.labelServerName.Text = "Server name:";
            // 
            // textServerName
            // 
            this.textServerName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textServerName.Location = new Point(120, 23);
            this.textServerName.Name = "textServerName";
            this.textServerName.Size = new Size(250, 20);
            this.textServerName.TabIndex = 1;
            // 
            // labelLoginName
            // 
            this.labelLoginName.AutoSize = true;
            this.labelLoginName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelLoginName.Location = new Point(10, 54);
            this.labelLoginName.Name = "labelLoginName";
            this.labelLoginName.Text = "Database login:";
            // 
            // textLoginName
            // 
            this.textLoginName.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textLoginName.Location = new Point(120, 51);
            this.textLoginName.Name = "textLoginName";
            this.textLoginName.Size = new Size(250, 20);
            this.textLoginName.TabIndex = 2;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelPassword.Location = new Point(10, 82);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Text = "Password:";
            // 
            // textPassword
            // 
            this.textPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textPassword.Location = new Point(120, 79);
            this.textPassword.Name = "textPassword";
            this.textPassword.PasswordChar = '*';
            this.textPassword.Size = new Size(250, 20);
            this.textPassword.TabIndex = 3;
            // 
            // buttonLogin
            // 
            this.buttonLogin.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.buttonLogin.Location = new Point(390, 77);
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.Size = new Size(75, 23);
            this.buttonLogin.TabIndex = 4;
            this.buttonLogin.Text = "&Login";
            this.buttonLogin.UseVisualStyleBackColor = true;
            this.buttonLogin.Click += new EventHandler(this.ButtonLogin_Click);
            // 
            // lblLoginStatus
            // 
            this.lblLoginStatus.AutoSize = true;
            this.lblLoginStatus.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblLoginStatus.ForeColor = Color.Brown;
            this.lblLoginStatus.Location = new Point(10, 112);
            this.lblLoginStatus.Name = "lblLoginStatus";
            this.lblLoginStatus.Text = "Not connected";
            // 
            // groupBoxAction
            // 
            this.groupBoxAction.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.groupBoxAction.Controls.Add(this.radioExportUsers);
            this.groupBoxAction.Controls.Add(this.radioRemapUsers);
            this.groupBoxAction.Enabled = false;
            this.groupBoxAction.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxAction.Location = new Point(10, 160);
            this.groupBoxAction.Name = "groupBoxAction";
            this.groupBoxAction.Size = new Size(693, 80);
            this.groupBoxAction.TabIndex = 5;
            this.groupBoxAction.TabStop = false;
            this.groupBoxAction.Text = "Step 2: Select the action";
            // 
            // radioExportUsers
            // 
            this.radioExportUsers.AutoSize = true;
            this.radioExportUsers.Checked = true;
            this.radioExportUsers.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.radioExportUsers.Location = new Point(10, 22);
            this.radioExportUsers.Name = "radioExportUsers";
            this.radioExportUsers.TabIndex = 6;
            this.radioExportUsers.TabStop = true;
            this.radioExportUsers.Text = "Export users to a CSV file";
            // 
            // radioRemapUsers
            // 
            this.radioRemapUsers.AutoSize = true;
            this.radioRemapUsers.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.radioRemapUsers.Location = new Point(10, 48);
            this.radioRemapUsers.Name = "radioRemapUsers";
            this.radioRemapUsers.TabIndex = 7;
            this.radioRemapUsers.Text = "Update aliases and extensions from a CSV file";
            // 
            // buttonHelp
            // 
            this.buttonHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.buttonHelp.Location = new Point(10, 524);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new Size(101, 36);
            this.buttonHelp.TabIndex = 8;
            this.buttonHelp.Text = "&Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new EventHandler(this.ButtonHelp_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonNext.Enabled = false;
            this.buttonNext.Image = Resources.more_24;
            this.buttonNext.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonNext.Location = new Point(496, 524);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new Size(101, 36);
            this.buttonNext.TabIndex = 9;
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
            this.btnExit.TabIndex = 10;
            this.btnExit.Text = "&Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new EventHandler(this.BtnExit_Click);
            // 
            // Page1_SelectUserAction
            // 
            this.AcceptButton = this.buttonLogin;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(715, 572);
            this.Controls.Add(this.groupBoxLogin);
            this.Controls.Add(this.groupBoxAction);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.btnExit);
            this.MaximizeBox = false;
            this.MinimumSize = new Size(713, 461);
            this.Name = "Page1_SelectUserAction";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Update Aliases And Extensions";
            this.FormClosing += new FormClosingEventHandler(this.Page1_SelectUserAction_FormClosing);
            this.groupBoxLogin.ResumeLayout(false);
            this.groupBoxLogin.PerformLayout();
            this.groupBoxAction.ResumeLayout(false);
            this.groupBoxAction.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
