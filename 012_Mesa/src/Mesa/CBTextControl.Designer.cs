namespace Mesa
{
    partial class CBTextControl
    {
        private Infragistics.Win.UltraWinEditors.UltraTextEditor txtEditor;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboEditor;
        private System.Windows.Forms.ToolTip toolTip1;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.txtEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.cboEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.txtEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // txtEditor
            // 
            this.txtEditor.AlwaysInEditMode = true;
            appearance1.FontData.UnderlineAsString = "True";
            appearance1.ForeColor = System.Drawing.Color.Blue;
            this.txtEditor.Appearance = appearance1;
            this.txtEditor.Location = new System.Drawing.Point(0, 0);
            this.txtEditor.Name = "txtEditor";
            this.txtEditor.Scrollbars = System.Windows.Forms.ScrollBars.Both;
            this.txtEditor.Size = new System.Drawing.Size(144, 21);
            this.txtEditor.TabIndex = 0;
            this.toolTip1.SetToolTip(this.txtEditor, "Test");
            this.txtEditor.Visible = false;
            this.txtEditor.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.cboEditor_ControlAdded);
            this.txtEditor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CBTextControl_MouseUp);
            this.txtEditor.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.cboEditor_ControlRemoved);
            this.txtEditor.ValueChanged += new System.EventHandler(this.OnValueChanged);
            this.txtEditor.MouseEnter += new System.EventHandler(this.CBTextControl_MouseEnter);
            // 
            // cboEditor
            // 
            this.cboEditor.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this.cboEditor.Location = new System.Drawing.Point(0, 27);
            this.cboEditor.Name = "cboEditor";
            this.cboEditor.Size = new System.Drawing.Size(144, 21);
            this.cboEditor.TabIndex = 1;
            this.toolTip1.SetToolTip(this.cboEditor, "Test");
            this.cboEditor.Visible = false;
            this.cboEditor.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.cboEditor_ControlAdded);
            this.cboEditor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CBTextControl_MouseUp);
            this.cboEditor.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.cboEditor_ControlRemoved);
            this.cboEditor.ValueChanged += new System.EventHandler(this.OnValueChanged);
            this.cboEditor.MouseEnter += new System.EventHandler(this.CBTextControl_MouseEnter);
            // 
            // toolTip1
            // 
            this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            // 
            // CBTextControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cboEditor);
            this.Controls.Add(this.txtEditor);
            this.Name = "CBTextControl";
            this.Size = new System.Drawing.Size(144, 21);
            this.Leave += new System.EventHandler(this.CBTextControl_Leave);
            this.MouseEnter += new System.EventHandler(this.CBTextControl_MouseEnter);
            ((System.ComponentModel.ISupportInitialize)(this.txtEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
