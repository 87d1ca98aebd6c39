namespace SolvoTro
{
    partial class DataViewForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataViewForm));
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            this.tvwTree = new System.Windows.Forms.TreeView();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.cbxRelatedObjType = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.btnAdd = new Infragistics.Win.Misc.UltraButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnReset = new Infragistics.Win.Misc.UltraButton();
            this.cbxObjType = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.lblRelObjs = new System.Windows.Forms.Label();
            this.cbxSelectDeselectAll = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.gridFields = new System.Windows.Forms.GroupBox();
            this._vrtFields = new SolvoTro.VirtualTreeDataViewFields();
            this.colSelected = new Infralution.Controls.VirtualTree.Column();
            this.colName = new Infralution.Controls.VirtualTree.Column();
            this.colDisplay = new Infralution.Controls.VirtualTree.Column();
            this.gbxPreview = new System.Windows.Forms.GroupBox();
            this._vrtPreview = new Infralution.Controls.VirtualTree.VirtualTree();
            this.colFieldName = new Infralution.Controls.VirtualTree.Column();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.cbxRelatedObjType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxObjType)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.gridFields.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._vrtFields)).BeginInit();
            this.gbxPreview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._vrtPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // tvwTree
            // 
            this.tvwTree.FullRowSelect = true;
            this.tvwTree.HideSelection = false;
            this.tvwTree.Location = new System.Drawing.Point(33, 69);
            this.tvwTree.Name = "tvwTree";
            this.tvwTree.Size = new System.Drawing.Size(187, 371);
            this.tvwTree.TabIndex = 3;
            this.tvwTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnNodeSelect);
            this.tvwTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTreeKeyDown);
            // 
            // btnApply
            // 
            this.btnApply.Enabled = false;
            this.btnApply.Location = new System.Drawing.Point(881, 519);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 12;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.OnApply);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(800, 519);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnCancel);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.White;
            this.imageList.Images.SetKeyName(0, "RightArrow.bmp");
            this.imageList.Images.SetKeyName(1, "Reset.bmp");
            this.imageList.Images.SetKeyName(2, "LeftArrow.bmp");
            this.imageList.Images.SetKeyName(3, "Add.bmp");
            // 
            // cbxRelatedObjType
            // 
            this.cbxRelatedObjType.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbxRelatedObjType.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.SuggestAppend;
            this.cbxRelatedObjType.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cbxRelatedObjType.Location = new System.Drawing.Point(16, 455);
            this.cbxRelatedObjType.Name = "cbxRelatedObjType";
            this.cbxRelatedObjType.Size = new System.Drawing.Size(158, 21);
            this.cbxRelatedObjType.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cbxRelatedObjType.TabIndex = 5;
            // 
            // btnAdd
            // 
            appearance16.Image = "Add.bmp";
            this.btnAdd.Appearance = appearance16;
            this.btnAdd.ImageList = this.imageList;
            this.btnAdd.ImageTransparentColor = System.Drawing.Color.White;
            this.btnAdd.Location = new System.Drawing.Point(195, 467);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(24, 23);
            this.btnAdd.TabIndex = 6;
            this.btnAdd.TabStop = false;
            this.btnAdd.Click += new System.EventHandler(this.OnTreeNewNode);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(719, 519);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OnOK);
            // 
            // btnReset
            // 
            this.btnReset.ImageList = this.imageList;
            this.btnReset.Location = new System.Drawing.Point(16, 519);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.TabIndex = 13;
            this.btnReset.Text = "&Reset";
            this.btnReset.Click += new System.EventHandler(this.OnReset);
            // 
            // cbxObjType
            // 
            this.cbxObjType.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cbxObjType.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.SuggestAppend;
            this.cbxObjType.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cbxObjType.Location = new System.Drawing.Point(16, 25);
            this.cbxObjType.Name = "cbxObjType";
            this.cbxObjType.Size = new System.Drawing.Size(187, 21);
            this.cbxObjType.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
            this.cbxObjType.TabIndex = 1;
            this.cbxObjType.SelectionChanged += new System.EventHandler(this.OnObjectTypeChanged);
            // 
            // lblRelObjs
            // 
            this.lblRelObjs.AutoSize = true;
            this.lblRelObjs.Location = new System.Drawing.Point(30, 448);
            this.lblRelObjs.Name = "lblRelObjs";
            this.lblRelObjs.Size = new System.Drawing.Size(82, 13);
            this.lblRelObjs.TabIndex = 4;
            this.lblRelObjs.Text = "Add linked item:";
            // 
            // cbxSelectDeselectAll
            // 
            this.cbxSelectDeselectAll.AutoSize = true;
            this.cbxSelectDeselectAll.Location = new System.Drawing.Point(19, 27);
            this.cbxSelectDeselectAll.Name = "cbxSelectDeselectAll";
            this.cbxSelectDeselectAll.Size = new System.Drawing.Size(124, 17);
            this.cbxSelectDeselectAll.TabIndex = 8;
            this.cbxSelectDeselectAll.Text = "Select or deselect all";
            this.cbxSelectDeselectAll.UseVisualStyleBackColor = true;
            this.cbxSelectDeselectAll.CheckedChanged += new System.EventHandler(this.OnSelectDeselectAllChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(17, 63);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(221, 437);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Data view tree";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.cbxObjType);
            this.groupBox3.Controls.Add(this.cbxRelatedObjType);
            this.groupBox3.Location = new System.Drawing.Point(17, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(221, 488);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = " Item type";
            // 
            // gridFields
            // 
            this.gridFields.Controls.Add(this._vrtFields);
            this.gridFields.Controls.Add(this.cbxSelectDeselectAll);
            this.gridFields.Location = new System.Drawing.Point(253, 12);
            this.gridFields.Name = "gridFields";
            this.gridFields.Size = new System.Drawing.Size(408, 488);
            this.gridFields.TabIndex = 7;
            this.gridFields.TabStop = false;
            this.gridFields.Text = " Fields ";
            // 
            // _vrtFields
            // 
            this._vrtFields.AllowDrop = true;
            this._vrtFields.AllowIndividualRowResize = false;
            this._vrtFields.AllowRowResize = false;
            this._vrtFields.AllowUserPinnedColumns = false;
            this._vrtFields.AutoFitColumns = true;
            this._vrtFields.Columns.Add(this.colSelected);
            this._vrtFields.Columns.Add(this.colName);
            this._vrtFields.LineStyle = Infralution.Controls.VirtualTree.LineStyle.Solid;
            this._vrtFields.Location = new System.Drawing.Point(17, 57);
            this._vrtFields.Name = "_vrtFields";
            this._vrtFields.RowEvenStyle.BackColor = System.Drawing.Color.Gainsboro;
            this._vrtFields.ShowRootRow = false;
            this._vrtFields.Size = new System.Drawing.Size(372, 419);
            this._vrtFields.TabIndex = 0;
            // 
            // colSelected
            // 
            this.colSelected.Caption = null;
            this.colSelected.Movable = false;
            this.colSelected.Name = "colSelected";
            this.colSelected.Resizable = false;
            this.colSelected.Sortable = false;
            this.colSelected.Width = 65;
            // 
            // colName
            // 
            this.colName.Caption = "Field Name";
            this.colName.Movable = false;
            this.colName.Name = "colName";
            this.colName.Sortable = false;
            this.colName.Width = 152;
            // 
            // colDisplay
            // 
            this.colDisplay.Caption = "Display As";
            this.colDisplay.Movable = false;
            this.colDisplay.Name = "colDisplay";
            this.colDisplay.Sortable = false;
            this.colDisplay.Width = 152;
            // 
            // gbxPreview
            // 
            this.gbxPreview.Controls.Add(this._vrtPreview);
            this.gbxPreview.Location = new System.Drawing.Point(677, 12);
            this.gbxPreview.Name = "gbxPreview";
            this.gbxPreview.Size = new System.Drawing.Size(279, 488);
            this.gbxPreview.TabIndex = 15;
            this.gbxPreview.TabStop = false;
            this.gbxPreview.Text = "  Preview";
            // 
            // _vrtPreview
            // 
            this._vrtPreview.AllowDrop = true;
            this._vrtPreview.AllowIndividualRowResize = false;
            this._vrtPreview.AllowMultiSelect = false;
            this._vrtPreview.AllowRowResize = false;
            this._vrtPreview.AutoFitColumns = true;
            this._vrtPreview.Columns.Add(this.colFieldName);
            this._vrtPreview.HeaderHeight = 0;
            this._vrtPreview.IndentWidth = 5;
            this._vrtPreview.Location = new System.Drawing.Point(20, 27);
            this._vrtPreview.Name = "_vrtPreview";
            this._vrtPreview.ShowRootRow = false;
            this._vrtPreview.Size = new System.Drawing.Size(238, 449);
            this._vrtPreview.TabIndex = 12;
            this._vrtPreview.SelectionChanging += new Infralution.Controls.VirtualTree.SelectionChangingHandler(this.OnPreviewSelectionChanging);
            // 
            // colFieldName
            // 
            this.colFieldName.AutoSizePolicy = Infralution.Controls.VirtualTree.ColumnAutoSizePolicy.WithContent;
            this.colFieldName.Caption = null;
            this.colFieldName.Movable = false;
            this.colFieldName.Name = "colFieldName";
            this.colFieldName.Resizable = false;
            this.colFieldName.Width = 30;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Field name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Display as";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Width = 235;
            // 
            // DataViewForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(968, 551);
            this.Controls.Add(this.gbxPreview);
            this.Controls.Add(this.lblRelObjs);
            this.Controls.Add(this.gridFields);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.tvwTree);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnApply);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataViewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Data View";
            this.Load += new System.EventHandler(this.OnLoad);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.cbxRelatedObjType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxObjType)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.gridFields.ResumeLayout(false);
            this.gridFields.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._vrtFields)).EndInit();
            this.gbxPreview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._vrtPreview)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView tvwTree;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.ImageList imageList;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cbxRelatedObjType;
        private Infragistics.Win.Misc.UltraButton btnAdd;
        private System.Windows.Forms.Button btnOK;
        private Infragistics.Win.Misc.UltraButton btnReset;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cbxObjType;
        private System.Windows.Forms.Label lblRelObjs;
        private System.Windows.Forms.CheckBox cbxSelectDeselectAll;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox gridFields;
        private VirtualTreeDataViewFields _vrtFields;
        private Infralution.Controls.VirtualTree.Column colName;
        private Infralution.Controls.VirtualTree.Column colDisplay;
        private Infralution.Controls.VirtualTree.Column colSelected;
        private System.Windows.Forms.GroupBox gbxPreview;
        private Infralution.Controls.VirtualTree.VirtualTree _vrtPreview;
        private Infralution.Controls.VirtualTree.Column colFieldName;
    }
}
