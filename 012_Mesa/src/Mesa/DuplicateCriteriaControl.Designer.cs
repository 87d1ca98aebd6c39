namespace Mesa
{
    partial class DuplicateCriteriaControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinTree.Override _override1 = new Infragistics.Win.UltraWinTree.Override();
            this.splitContainterItemType = new System.Windows.Forms.SplitContainer();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.cboItemType = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.splitContainerCheckForExisting = new System.Windows.Forms.SplitContainer();
            this.chkFindDuplicates = new System.Windows.Forms.CheckBox();
            this.splitContainerSettings = new System.Windows.Forms.SplitContainer();
            this.tvDuplicateFields = new Infragistics.Win.UltraWinTree.UltraTree();
            this.ultraLabel29 = new Infragistics.Win.Misc.UltraLabel();
            this.splitContainerSettingType = new System.Windows.Forms.SplitContainer();
            this.gbxDuplicateOptions = new Infragistics.Win.Misc.UltraGroupBox();
            this.rdoMergeToOldest = new System.Windows.Forms.RadioButton();
            this.rdoMergeToNewest = new System.Windows.Forms.RadioButton();
            this.ultraGroupBox1 = new Infragistics.Win.Misc.UltraGroupBox();
            this.cboImportOptions = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.label1 = new System.Windows.Forms.Label();
            this.chkDupesAllowBlanks = new System.Windows.Forms.CheckBox();
            this.splitContainterItemType.Panel1.SuspendLayout();
            this.splitContainterItemType.Panel2.SuspendLayout();
            this.splitContainterItemType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboItemType)).BeginInit();
            this.splitContainerCheckForExisting.Panel1.SuspendLayout();
            this.splitContainerCheckForExisting.Panel2.SuspendLayout();
            this.splitContainerCheckForExisting.SuspendLayout();
            this.splitContainerSettings.Panel1.SuspendLayout();
            this.splitContainerSettings.Panel2.SuspendLayout();
            this.splitContainerSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tvDuplicateFields)).BeginInit();
            this.splitContainerSettingType.Panel1.SuspendLayout();
            this.splitContainerSettingType.Panel2.SuspendLayout();
            this.splitContainerSettingType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gbxDuplicateOptions)).BeginInit();
            this.gbxDuplicateOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).BeginInit();
            this.ultraGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboImportOptions)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainterItemType
            // 
            this.splitContainterItemType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainterItemType.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainterItemType.IsSplitterFixed = true;
            this.splitContainterItemType.Location = new System.Drawing.Point(0, 0);
            this.splitContainterItemType.Name = "splitContainterItemType";
            this.splitContainterItemType.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainterItemType.Panel1
            // 
            this.splitContainterItemType.Panel1.Controls.Add(this.ultraLabel1);
            this.splitContainterItemType.Panel1.Controls.Add(this.cboItemType);
            // 
            // splitContainterItemType.Panel2
            // 
            this.splitContainterItemType.Panel2.Controls.Add(this.splitContainerCheckForExisting);
            this.splitContainterItemType.Size = new System.Drawing.Size(697, 381);
            this.splitContainterItemType.SplitterDistance = 41;
            this.splitContainterItemType.TabIndex = 0;
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.AutoSize = true;
            this.ultraLabel1.Location = new System.Drawing.Point(0, 0);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(54, 14);
            this.ultraLabel1.TabIndex = 0;
            this.ultraLabel1.Text = "Item type:";
            // 
            // cboItemType
            // 
            this.cboItemType.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cboItemType.Location = new System.Drawing.Point(0, 20);
            this.cboItemType.Name = "cboItemType";
            this.cboItemType.Size = new System.Drawing.Size(233, 21);
            this.cboItemType.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cboItemType.TabIndex = 1;
            // 
            // splitContainerCheckForExisting
            // 
            this.splitContainerCheckForExisting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerCheckForExisting.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerCheckForExisting.Location = new System.Drawing.Point(0, 0);
            this.splitContainerCheckForExisting.Name = "splitContainerCheckForExisting";
            this.splitContainerCheckForExisting.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerCheckForExisting.Panel1
            // 
            this.splitContainerCheckForExisting.Panel1.Controls.Add(this.chkFindDuplicates);
            // 
            // splitContainerCheckForExisting.Panel2
            // 
            this.splitContainerCheckForExisting.Panel2.Controls.Add(this.splitContainerSettings);
            this.splitContainerCheckForExisting.Size = new System.Drawing.Size(697, 336);
            this.splitContainerCheckForExisting.SplitterDistance = 26;
            this.splitContainerCheckForExisting.TabIndex = 0;
            // 
            // chkFindDuplicates
            // 
            this.chkFindDuplicates.AutoSize = true;
            this.chkFindDuplicates.Location = new System.Drawing.Point(0, 2);
            this.chkFindDuplicates.Name = "chkFindDuplicates";
            this.chkFindDuplicates.Size = new System.Drawing.Size(137, 17);
            this.chkFindDuplicates.TabIndex = 0;
            this.chkFindDuplicates.Tag = "1";
            this.chkFindDuplicates.Text = "Check for existing items";
            this.chkFindDuplicates.UseVisualStyleBackColor = true;
            this.chkFindDuplicates.CheckedChanged += new System.EventHandler(this.rdoModifyDupes_CheckedChanged);
            // 
            // splitContainerSettings
            // 
            this.splitContainerSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerSettings.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainerSettings.IsSplitterFixed = true;
            this.splitContainerSettings.Location = new System.Drawing.Point(0, 0);
            this.splitContainerSettings.Name = "splitContainerSettings";
            this.splitContainerSettings.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerSettings.Panel1
            // 
            this.splitContainerSettings.Panel1.Controls.Add(this.tvDuplicateFields);
            this.splitContainerSettings.Panel1.Controls.Add(this.ultraLabel29);
            // 
            // splitContainerSettings.Panel2
            // 
            this.splitContainerSettings.Panel2.Controls.Add(this.splitContainerSettingType);
            this.splitContainerSettings.Size = new System.Drawing.Size(697, 306);
            this.splitContainerSettings.SplitterDistance = 206;
            this.splitContainerSettings.TabIndex = 0;
            // 
            // tvDuplicateFields
            // 
            this.tvDuplicateFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvDuplicateFields.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tvDuplicateFields.Location = new System.Drawing.Point(0, 20);
            this.tvDuplicateFields.Name = "tvDuplicateFields";
            this.tvDuplicateFields.NodeConnectorColor = System.Drawing.SystemColors.ControlDark;
            _override1.NodeSpacingAfter = 1;
            _override1.NodeSpacingBefore = 1;
            _override1.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
            _override1.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
            this.tvDuplicateFields.Override = _override1;
            this.tvDuplicateFields.ScrollBounds = Infragistics.Win.UltraWinTree.ScrollBounds.ScrollToFill;
            this.tvDuplicateFields.ShowLines = false;
            this.tvDuplicateFields.Size = new System.Drawing.Size(697, 186);
            this.tvDuplicateFields.TabIndex = 1;
            this.tvDuplicateFields.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.tvDuplicateFields_AfterCheck);
            // 
            // ultraLabel29
            // 
            this.ultraLabel29.Dock = System.Windows.Forms.DockStyle.Top;
            this.ultraLabel29.Location = new System.Drawing.Point(0, 0);
            this.ultraLabel29.Name = "ultraLabel29";
            this.ultraLabel29.Size = new System.Drawing.Size(697, 20);
            this.ultraLabel29.TabIndex = 0;
            this.ultraLabel29.Text = "Match criteria:";
            // 
            // splitContainerSettingType
            // 
            this.splitContainerSettingType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerSettingType.Location = new System.Drawing.Point(0, 0);
            this.splitContainerSettingType.Name = "splitContainerSettingType";
            this.splitContainerSettingType.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerSettingType.Panel1
            // 
            this.splitContainerSettingType.Panel1.Controls.Add(this.gbxDuplicateOptions);
            // 
            // splitContainerSettingType.Panel2
            // 
            this.splitContainerSettingType.Panel2.Controls.Add(this.ultraGroupBox1);
            this.splitContainerSettingType.Panel2Collapsed = true;
            this.splitContainerSettingType.Size = new System.Drawing.Size(697, 96);
            this.splitContainerSettingType.SplitterDistance = 63;
            this.splitContainerSettingType.TabIndex = 0;
            // 
            // gbxDuplicateOptions
            // 
            this.gbxDuplicateOptions.Controls.Add(this.rdoMergeToOldest);
            this.gbxDuplicateOptions.Controls.Add(this.rdoMergeToNewest);
            this.gbxDuplicateOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbxDuplicateOptions.Location = new System.Drawing.Point(0, 0);
            this.gbxDuplicateOptions.Name = "gbxDuplicateOptions";
            this.gbxDuplicateOptions.Size = new System.Drawing.Size(697, 96);
            this.gbxDuplicateOptions.TabIndex = 0;
            this.gbxDuplicateOptions.Text = "Merge to the item that was:";
            // 
            // rdoMergeToOldest
            // 
            this.rdoMergeToOldest.AutoSize = true;
            this.rdoMergeToOldest.Checked = true;
            this.rdoMergeToOldest.Location = new System.Drawing.Point(16, 32);
            this.rdoMergeToOldest.Name = "rdoMergeToOldest";
            this.rdoMergeToOldest.Size = new System.Drawing.Size(81, 17);
            this.rdoMergeToOldest.TabIndex = 0;
            this.rdoMergeToOldest.TabStop = true;
            this.rdoMergeToOldest.Tag = "2";
            this.rdoMergeToOldest.Text = "Created first";
            this.rdoMergeToOldest.UseVisualStyleBackColor = true;
            this.rdoMergeToOldest.CheckedChanged += new System.EventHandler(this.rdoModifyDupes_CheckedChanged);
            // 
            // rdoMergeToNewest
            // 
            this.rdoMergeToNewest.AutoSize = true;
            this.rdoMergeToNewest.Location = new System.Drawing.Point(16, 55);
            this.rdoMergeToNewest.Name = "rdoMergeToNewest";
            this.rdoMergeToNewest.Size = new System.Drawing.Size(130, 17);
            this.rdoMergeToNewest.TabIndex = 1;
            this.rdoMergeToNewest.Tag = "4";
            this.rdoMergeToNewest.Text = "Modified most recently";
            this.rdoMergeToNewest.UseVisualStyleBackColor = true;
            this.rdoMergeToNewest.CheckedChanged += new System.EventHandler(this.rdoModifyDupes_CheckedChanged);
            // 
            // ultraGroupBox1
            // 
            this.ultraGroupBox1.Controls.Add(this.cboImportOptions);
            this.ultraGroupBox1.Controls.Add(this.label1);
            this.ultraGroupBox1.Controls.Add(this.chkDupesAllowBlanks);
            this.ultraGroupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGroupBox1.Location = new System.Drawing.Point(0, 0);
            this.ultraGroupBox1.Name = "ultraGroupBox1";
            this.ultraGroupBox1.Size = new System.Drawing.Size(150, 46);
            this.ultraGroupBox1.TabIndex = 0;
            this.ultraGroupBox1.Text = "Import Options";
            // 
            // cboImportOptions
            // 
            this.cboImportOptions.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cboImportOptions.Location = new System.Drawing.Point(16, 41);
            this.cboImportOptions.Name = "cboImportOptions";
            this.cboImportOptions.Size = new System.Drawing.Size(144, 21);
            this.cboImportOptions.TabIndex = 1;
            this.cboImportOptions.ValueChanged += new System.EventHandler(this.rdoModifyDupes_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Records to import:";
            // 
            // chkDupesAllowBlanks
            // 
            this.chkDupesAllowBlanks.AutoSize = true;
            this.chkDupesAllowBlanks.Location = new System.Drawing.Point(43, 68);
            this.chkDupesAllowBlanks.Name = "chkDupesAllowBlanks";
            this.chkDupesAllowBlanks.Size = new System.Drawing.Size(111, 17);
            this.chkDupesAllowBlanks.TabIndex = 2;
            this.chkDupesAllowBlanks.Text = "Import blank fields";
            this.chkDupesAllowBlanks.UseVisualStyleBackColor = true;
            this.chkDupesAllowBlanks.CheckedChanged += new System.EventHandler(this.rdoModifyDupes_CheckedChanged);
            // 
            // DuplicateCriteriaControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainterItemType);
            this.Name = "DuplicateCriteriaControl";
            this.Size = new System.Drawing.Size(697, 381);
            this.splitContainterItemType.Panel1.ResumeLayout(false);
            this.splitContainterItemType.Panel1.PerformLayout();
            this.splitContainterItemType.Panel2.ResumeLayout(false);
            this.splitContainterItemType.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cboItemType)).EndInit();
            this.splitContainerCheckForExisting.Panel1.ResumeLayout(false);
            this.splitContainerCheckForExisting.Panel1.PerformLayout();
            this.splitContainerCheckForExisting.Panel2.ResumeLayout(false);
            this.splitContainerCheckForExisting.ResumeLayout(false);
            this.splitContainerSettings.Panel1.ResumeLayout(false);
            this.splitContainerSettings.Panel2.ResumeLayout(false);
            this.splitContainerSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tvDuplicateFields)).EndInit();
            this.splitContainerSettingType.Panel1.ResumeLayout(false);
            this.splitContainerSettingType.Panel2.ResumeLayout(false);
            this.splitContainerSettingType.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gbxDuplicateOptions)).EndInit();
            this.gbxDuplicateOptions.ResumeLayout(false);
            this.gbxDuplicateOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox1)).EndInit();
            this.ultraGroupBox1.ResumeLayout(false);
            this.ultraGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboImportOptions)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainterItemType;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboItemType;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private System.Windows.Forms.SplitContainer splitContainerCheckForExisting;
        private System.Windows.Forms.CheckBox chkFindDuplicates;
        private System.Windows.Forms.SplitContainer splitContainerSettings;
        private Infragistics.Win.UltraWinTree.UltraTree tvDuplicateFields;
        private Infragistics.Win.Misc.UltraLabel ultraLabel29;
        private System.Windows.Forms.SplitContainer splitContainerSettingType;
        private Infragistics.Win.Misc.UltraGroupBox gbxDuplicateOptions;
        private System.Windows.Forms.RadioButton rdoMergeToOldest;
        private System.Windows.Forms.RadioButton rdoMergeToNewest;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox1;
        private System.Windows.Forms.CheckBox chkDupesAllowBlanks;
        private System.Windows.Forms.Label label1;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboImportOptions;
    }
}
