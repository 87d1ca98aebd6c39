namespace Mesa
{
    partial class EmailControl
    {
        private Infragistics.Win.UltraWinEditors.UltraTextEditor txtEMailAddress;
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
            this.txtEMailAddress = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.txtEMailAddress)).BeginInit();
            this.SuspendLayout();
            // 
            // txtEMailAddress
            // 
            this.txtEMailAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.ForeColor = System.Drawing.Color.Blue;
            this.txtEMailAddress.Appearance = appearance1;
            this.txtEMailAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtEMailAddress.Location = new System.Drawing.Point(0, 0);
            this.txtEMailAddress.Name = "txtEMailAddress";
            this.txtEMailAddress.Size = new System.Drawing.Size(214, 21);
            this.txtEMailAddress.TabIndex = 0;
            this.toolTip1.SetToolTip(this.txtEMailAddress, "Test");
            this.txtEMailAddress.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.txtEMailAddress_ControlAdded);
            this.txtEMailAddress.MouseUp += new System.Windows.Forms.MouseEventHandler(this.txtEMailAddress_MouseUp);
            this.txtEMailAddress.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.txtEMailAddress_ControlRemoved);
            this.txtEMailAddress.MouseEnter += new System.EventHandler(this.txtEMailAddress_MouseEnter);
            // 
            // toolTip1
            // 
            this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            // 
            // EmailControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtEMailAddress);
            this.Name = "EmailControl";
            this.Size = new System.Drawing.Size(214, 21);
            ((System.ComponentModel.ISupportInitialize)(this.txtEMailAddress)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
