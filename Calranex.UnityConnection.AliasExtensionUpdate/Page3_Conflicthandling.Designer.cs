namespace Calranex.UnityConnection.AliasExtensionUpdate
{
    partial class Page3_Conflicthandling
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Page3_Conflicthandling));
            this.lblConflictHandling = new System.Windows.Forms.Label();
            this.grpUpdateBox = new System.Windows.Forms.GroupBox();
            this.textNewAlias = new System.Windows.Forms.TextBox();
            this.labelNewAlias = new System.Windows.Forms.Label();
            this.buttonSave = new System.Windows.Forms.Button();
            this.textNewExtension = new System.Windows.Forms.TextBox();
            this.labelNewExtension = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dataGridView = new CustomDataGridView();
            this.buttonPrevious = new System.Windows.Forms.Button();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.checkBoxDebugInfo = new System.Windows.Forms.CheckBox();
            this.checkBoxUseLowerCaseForAlias = new System.Windows.Forms.CheckBox();
            this.grpUpdateBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // lblConflictHandling
            // 
            this.lblConflictHandling.AutoSize = true;
            this.lblConflictHandling.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConflictHandling.Location = new System.Drawing.Point(12, 9);
            this.lblConflictHandling.Name = "lblConflictHandling";
            this.lblConflictHandling.Size = new System.Drawing.Size(468, 22);
            this.lblConflictHandling.TabIndex = 0;
            this.lblConflictHandling.Text = "Resolve Users Conflict for Alias and/or Primary Extension";
            // 
            // grpUpdateBox
            // 
            this.grpUpdateBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.grpUpdateBox.Controls.Add(this.textNewAlias);
            this.grpUpdateBox.Controls.Add(this.labelNewAlias);
            this.grpUpdateBox.Controls.Add(this.buttonSave);
            this.grpUpdateBox.Controls.Add(this.textNewExtension);
            this.grpUpdateBox.Controls.Add(this.labelNewExtension);
            this.grpUpdateBox.Enabled = false;
            this.grpUpdateBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpUpdateBox.ForeColor = System.Drawing.Color.Black;
            this.grpUpdateBox.Location = new System.Drawing.Point(5, 328);
            this.grpUpdateBox.Name = "grpUpdateBox";
            this.grpUpdateBox.Size = new System.Drawing.Size(361, 92);
            this.grpUpdateBox.TabIndex = 1;
            this.grpUpdateBox.TabStop = false;
            this.grpUpdateBox.Text = "Resolve conflicts";
            // 
            // textNewAlias
            // 
            this.textNewAlias.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textNewAlias.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textNewAlias.Location = new System.Drawing.Point(98, 58);
            this.textNewAlias.MaxLength = 64;
            this.textNewAlias.Name = "textNewAlias";
            this.textNewAlias.Size = new System.Drawing.Size(151, 20);
            this.textNewAlias.TabIndex = 3;
            this.textNewAlias.TextChanged += new System.EventHandler(this.TextNewAlias_TextChanged);
            // 
            // labelNewAlias
            // 
            this.labelNewAlias.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNewAlias.AutoSize = true;
            this.labelNewAlias.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNewAlias.Location = new System.Drawing.Point(34, 60);
            this.labelNewAlias.Name = "labelNewAlias";
            this.labelNewAlias.Size = new System.Drawing.Size(67, 13);
            this.labelNewAlias.TabIndex = 0;
            this.labelNewAlias.Text = "New Alias:";
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSave.Enabled = false;
            this.buttonSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSave.Image = global::Calranex.UnityConnection.AliasExtensionUpdate.Properties.Resources.disk_241;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSave.Location = new System.Drawing.Point(255, 30);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(101, 36);
            this.buttonSave.TabIndex = 4;
            this.buttonSave.Text = "&Save    ";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.ButtonSave_Click);
            // 
            // textNewExtension
            // 
            this.textNewExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textNewExtension.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textNewExtension.Location = new System.Drawing.Point(98, 25);
            this.textNewExtension.MaxLength = 20;
            this.textNewExtension.Name = "textNewExtension";
            this.textNewExtension.Size = new System.Drawing.Size(151, 20);
            this.textNewExtension.TabIndex = 2;
            this.textNewExtension.TextChanged += new System.EventHandler(this.TextNewExtension_TextChanged);
            // 
            // labelNewExtension
            // 
            this.labelNewExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNewExtension.AutoSize = true;
            this.labelNewExtension.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNewExtension.Location = new System.Drawing.Point(6, 29);
            this.labelNewExtension.Name = "labelNewExtension";
            this.labelNewExtension.Size = new System.Drawing.Size(95, 13);
            this.labelNewExtension.TabIndex = 0;
            this.labelNewExtension.Text = "New Extension:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(13, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(305, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Record Conflicts: (Select records to resolve conflict)";
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView.Location = new System.Drawing.Point(14, 56);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.ShowEditingIcon = false;
            this.dataGridView.Size = new System.Drawing.Size(671, 266);
            this.dataGridView.StandardTab = true;
            this.dataGridView.TabIndex = 1;
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
            // 
            // buttonPrevious
            // 
            this.buttonPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonPrevious.Image = global::Calranex.UnityConnection.AliasExtensionUpdate.Properties.Resources.left_2_arrow_24;
            this.buttonPrevious.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonPrevious.Location = new System.Drawing.Point(371, 375);
            this.buttonPrevious.Name = "buttonPrevious";
            this.buttonPrevious.Size = new System.Drawing.Size(101, 36);
            this.buttonPrevious.TabIndex = 5;
            this.buttonPrevious.Text = "  &Previous";
            this.buttonPrevious.UseVisualStyleBackColor = true;
            this.buttonPrevious.Click += new System.EventHandler(this.ButtonPrevious_Click);
            // 
            // btnUpdate
            // 
            this.btnUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpdate.Image = global::Calranex.UnityConnection.AliasExtensionUpdate.Properties.Resources.CSVicon11;
            this.btnUpdate.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnUpdate.Location = new System.Drawing.Point(478, 375);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(101, 36);
            this.btnUpdate.TabIndex = 6;
            this.btnUpdate.Text = "&Update  ";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.BtnUpdate_Click);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.Image = global::Calranex.UnityConnection.AliasExtensionUpdate.Properties.Resources.door_back_24;
            this.btnExit.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnExit.Location = new System.Drawing.Point(584, 375);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(101, 36);
            this.btnExit.TabIndex = 7;
            this.btnExit.Text = "&Exit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.BtnExit_Click);
            // 
            // checkBoxDebugInfo
            // 
            this.checkBoxDebugInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxDebugInfo.AutoSize = true;
            this.checkBoxDebugInfo.Location = new System.Drawing.Point(372, 328);
            this.checkBoxDebugInfo.Name = "checkBoxDebugInfo";
            this.checkBoxDebugInfo.Size = new System.Drawing.Size(192, 17);
            this.checkBoxDebugInfo.TabIndex = 8;
            this.checkBoxDebugInfo.Text = "Include debug information in log file";
            this.checkBoxDebugInfo.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseLowerCaseForAlias
            // 
            this.checkBoxUseLowerCaseForAlias.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkBoxUseLowerCaseForAlias.AutoSize = true;
            this.checkBoxUseLowerCaseForAlias.Checked = true;
            this.checkBoxUseLowerCaseForAlias.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseLowerCaseForAlias.Location = new System.Drawing.Point(372, 351);
            this.checkBoxUseLowerCaseForAlias.Name = "checkBoxUseLowerCaseForAlias";
            this.checkBoxUseLowerCaseForAlias.Size = new System.Drawing.Size(143, 17);
            this.checkBoxUseLowerCaseForAlias.TabIndex = 9;
            this.checkBoxUseLowerCaseForAlias.Text = "Force alias to lower case";
            this.checkBoxUseLowerCaseForAlias.UseVisualStyleBackColor = true;
            // 
            // Page3_Conflicthandling
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(697, 423);
            this.Controls.Add(this.checkBoxUseLowerCaseForAlias);
            this.Controls.Add(this.checkBoxDebugInfo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.buttonPrevious);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.grpUpdateBox);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.lblConflictHandling);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(713, 461);
            this.Name = "Page3_Conflicthandling";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Resolve New Alias And/Or Primary Extension Conflicts";
            this.Load += new System.EventHandler(this.Page3_Conflicthandling_Load);
            this.grpUpdateBox.ResumeLayout(false);
            this.grpUpdateBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblConflictHandling;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.GroupBox grpUpdateBox;
        private System.Windows.Forms.TextBox textNewAlias;
        private System.Windows.Forms.Label labelNewAlias;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.TextBox textNewExtension;
        private System.Windows.Forms.Label labelNewExtension;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.Button buttonPrevious;
        private CustomDataGridView dataGridView;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxDebugInfo;
        private System.Windows.Forms.CheckBox checkBoxUseLowerCaseForAlias;
    }
}
