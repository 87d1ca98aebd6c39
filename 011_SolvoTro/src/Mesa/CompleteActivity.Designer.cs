namespace Mesa
{
    partial class CompleteActivity
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor cbxStatus;
        private System.Windows.Forms.Label lblTypePrompt;
        private System.Windows.Forms.Label lblSubjectPrompt;
        protected ContactSchedulerCtrl contactSchedulerCtrl;
        private System.Windows.Forms.Label lblType;
        private MesaDropDownButton splitbtnFollowUp;
        private System.Windows.Forms.CheckBox cbxCreateHistory;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor tbxSubject;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor tbxNotes;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbxStatus = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.lblTypePrompt = new System.Windows.Forms.Label();
            this.lblSubjectPrompt = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.cbxCreateHistory = new System.Windows.Forms.CheckBox();
            this.splitbtnFollowUp = new MesaDropDownButton();
            this.contactSchedulerCtrl = new ContactSchedulerCtrl();
            this.tbxSubject = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.tbxNotes = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            ((System.ComponentModel.ISupportInitialize)(this.cbxStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbxSubject)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbxNotes)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(362, 493);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OnOK);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(443, 493);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnCancel);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 335);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(91, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Completion notes:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 303);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Status:";
            // 
            // cbxStatus
            // 
            this.cbxStatus.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.cbxStatus.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.cbxStatus.Location = new System.Drawing.Point(92, 299);
            this.cbxStatus.Name = "cbxStatus";
            this.cbxStatus.Size = new System.Drawing.Size(140, 21);
            this.cbxStatus.TabIndex = 7;
            // 
            // lblTypePrompt
            // 
            this.lblTypePrompt.AutoSize = true;
            this.lblTypePrompt.Location = new System.Drawing.Point(9, 20);
            this.lblTypePrompt.Name = "lblTypePrompt";
            this.lblTypePrompt.Size = new System.Drawing.Size(34, 13);
            this.lblTypePrompt.TabIndex = 0;
            this.lblTypePrompt.Text = "Type:";
            // 
            // lblSubjectPrompt
            // 
            this.lblSubjectPrompt.AutoSize = true;
            this.lblSubjectPrompt.Location = new System.Drawing.Point(9, 155);
            this.lblSubjectPrompt.Name = "lblSubjectPrompt";
            this.lblSubjectPrompt.Size = new System.Drawing.Size(46, 13);
            this.lblSubjectPrompt.TabIndex = 3;
            this.lblSubjectPrompt.Text = "Subject:";
            // 
            // lblType
            // 
            this.lblType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblType.Location = new System.Drawing.Point(92, 20);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(426, 21);
            this.lblType.TabIndex = 1;
            // 
            // cbxCreateHistory
            // 
            this.cbxCreateHistory.AutoSize = true;
            this.cbxCreateHistory.Location = new System.Drawing.Point(248, 302);
            this.cbxCreateHistory.Name = "cbxCreateHistory";
            this.cbxCreateHistory.Size = new System.Drawing.Size(91, 17);
            this.cbxCreateHistory.TabIndex = 8;
            this.cbxCreateHistory.Text = "History record";
            this.cbxCreateHistory.UseVisualStyleBackColor = true;
            this.cbxCreateHistory.CheckedChanged += new System.EventHandler(this.cbxCreateHistory_CheckedChanged);
            // 
            // splitbtnFollowUp
            // 
            this.splitbtnFollowUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.splitbtnFollowUp.Location = new System.Drawing.Point(12, 493);
            this.splitbtnFollowUp.Name = "splitbtnFollowUp";
            this.splitbtnFollowUp.Size = new System.Drawing.Size(95, 23);
            this.splitbtnFollowUp.TabIndex = 11;
            this.splitbtnFollowUp.Text = "Follow Up...";
            // 
            // contactSchedulerCtrl
            // 
            this.contactSchedulerCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.contactSchedulerCtrl.BackColor = System.Drawing.Color.Transparent;
            this.contactSchedulerCtrl.Location = new System.Drawing.Point(12, 48);
            this.contactSchedulerCtrl.Name = "contactSchedulerCtrl";
            this.contactSchedulerCtrl.ReadOnly = true;
            this.contactSchedulerCtrl.Size = new System.Drawing.Size(509, 90);
            this.contactSchedulerCtrl.TabIndex = 2;
            // 
            // tbxSubject
            // 
            this.tbxSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxSubject.Location = new System.Drawing.Point(92, 151);
            this.tbxSubject.Name = "tbxSubject";
            this.tbxSubject.Size = new System.Drawing.Size(426, 21);
            this.tbxSubject.TabIndex = 4;
            // 
            // tbxNotes
            // 
            this.tbxNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxNotes.Location = new System.Drawing.Point(11, 355);
            this.tbxNotes.Multiline = true;
            this.tbxNotes.Name = "tbxNotes";
            this.tbxNotes.Size = new System.Drawing.Size(507, 122);
            this.tbxNotes.TabIndex = 10;
            // 
            // CompleteActivity
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(530, 528);
            this.Controls.Add(this.cbxCreateHistory);
            this.Controls.Add(this.splitbtnFollowUp);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.contactSchedulerCtrl);
            this.Controls.Add(this.lblSubjectPrompt);
            this.Controls.Add(this.lblTypePrompt);
            this.Controls.Add(this.cbxStatus);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tbxSubject);
            this.Controls.Add(this.tbxNotes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CompleteActivity";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Complete Activity";
            this.Load += new System.EventHandler(this.OnLoad);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.cbxStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbxSubject)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbxNotes)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
