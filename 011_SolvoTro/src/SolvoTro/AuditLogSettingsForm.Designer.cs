namespace SolvoTro
{
    partial class AuditLogSettingsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
 
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.numAmount = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.cboUnits = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.rbnTimespan = new System.Windows.Forms.RadioButton();
            this.rbnAll = new System.Windows.Forms.RadioButton();
            this.btnDelete = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ultraLabel7 = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.numAmount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboUnits)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(250, 200);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(169, 200);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 14;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OnOK);
            // 
            // numAmount
            // 
            this.numAmount.FormatString = "n0";
            this.numAmount.Location = new System.Drawing.Point(40, 84);
            this.numAmount.MinValue = 0;
            this.numAmount.Name = "numAmount";
            this.numAmount.PromptChar = ' ';
            this.numAmount.Size = new System.Drawing.Size(92, 21);
            this.numAmount.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this.numAmount.TabIndex = 15;
            this.numAmount.Value = 30;
            // 
            // cboUnits
            // 
            this.cboUnits.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.cboUnits.Location = new System.Drawing.Point(138, 84);
            this.cboUnits.Name = "cboUnits";
            this.cboUnits.Size = new System.Drawing.Size(100, 21);
            this.cboUnits.TabIndex = 16;
            // 
            // rbnTimespan
            // 
            this.rbnTimespan.AutoSize = true;
            this.rbnTimespan.Location = new System.Drawing.Point(20, 56);
            this.rbnTimespan.Name = "rbnTimespan";
            this.rbnTimespan.Size = new System.Drawing.Size(96, 17);
            this.rbnTimespan.TabIndex = 17;
            this.rbnTimespan.TabStop = true;
            this.rbnTimespan.Text = "Within the past";
            this.rbnTimespan.UseVisualStyleBackColor = true;
            // 
            // rbnAll
            // 
            this.rbnAll.AutoSize = true;
            this.rbnAll.Location = new System.Drawing.Point(20, 30);
            this.rbnAll.Name = "rbnAll";
            this.rbnAll.Size = new System.Drawing.Size(121, 17);
            this.rbnAll.TabIndex = 18;
            this.rbnAll.TabStop = true;
            this.rbnAll.Text = "For an unlimited time";
            this.rbnAll.UseVisualStyleBackColor = true;
            this.rbnAll.CheckedChanged += new System.EventHandler(this.OnUnlimitedTimeChanged);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(12, 151);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(155, 23);
            this.btnDelete.TabIndex = 19;
            this.btnDelete.Text = "Delete Tracking Logs";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.OnDeleteLogs);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cboUnits);
            this.groupBox1.Controls.Add(this.numAmount);
            this.groupBox1.Controls.Add(this.rbnAll);
            this.groupBox1.Controls.Add(this.rbnTimespan);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(313, 128);
            this.groupBox1.TabIndex = 20;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Keep track of changes ";
            // 
            // ultraLabel7
            // 
            this.ultraLabel7.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.ultraLabel7.Appearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.ultraLabel7.Appearance.BorderColor2 = System.Drawing.SystemColors.ActiveBorder;
            this.ultraLabel7.BorderStyleInner = Infragistics.Win.UIElementBorderStyle.Etched;
            this.ultraLabel7.BorderStyleOuter = Infragistics.Win.UIElementBorderStyle.Etched;
            this.ultraLabel7.Location = new System.Drawing.Point(15, 188);
            this.ultraLabel7.Name = "ultraLabel7";
            this.ultraLabel7.Size = new System.Drawing.Size(310, 1);
            this.ultraLabel7.TabIndex = 21;
            // 
            // AuditLogSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(337, 236);
            this.Controls.Add(this.ultraLabel7);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AuditLogSettingsForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            ((System.ComponentModel.ISupportInitialize)(this.numAmount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboUnits)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor numAmount;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cboUnits;
        private System.Windows.Forms.RadioButton rbnTimespan;
        private System.Windows.Forms.RadioButton rbnAll;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.GroupBox groupBox1;
        private Infragistics.Win.Misc.UltraLabel ultraLabel7;
    }
}
