namespace ZenreZo
{
    partial class ControlFieldsForm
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

        private void InitializeComponent()
        {
            this.gbxDetails = new System.Windows.Forms.GroupBox();
            this.control_Fields1 = new DormeNo.Control_Fields();
            this.saveBtn = new System.Windows.Forms.Button();
            this.gbxDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbxDetails
            // 
            this.gbxDetails.Controls.Add(this.control_Fields1);
            this.gbxDetails.Location = new System.Drawing.Point(12, 12);
            this.gbxDetails.Name = "gbxDetails";
            this.gbxDetails.Size = new System.Drawing.Size(564, 171);
            this.gbxDetails.TabIndex = 1;
            this.gbxDetails.TabStop = false;
            this.gbxDetails.Text = "Details";
            // 
            // control_Fields1
            // 
            this.control_Fields1.AutoScroll = true;
            this.control_Fields1.Location = new System.Drawing.Point(6, 19);
            this.control_Fields1.Name = "control_Fields1";
            this.control_Fields1.Size = new System.Drawing.Size(552, 146);
            this.control_Fields1.TabIndex = 0;
            // 
            // saveBtn
            // 
            this.saveBtn.Location = new System.Drawing.Point(501, 204);
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.Size = new System.Drawing.Size(75, 23);
            this.saveBtn.TabIndex = 2;
            this.saveBtn.Text = "Ok";
            this.saveBtn.UseVisualStyleBackColor = true;
            this.saveBtn.Click += new System.EventHandler(this.saveBtn_Click);
            // 
            // ControlFieldsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(588, 237);
            this.Controls.Add(this.saveBtn);
            this.Controls.Add(this.gbxDetails);
            this.Name = "ControlFieldsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Email Document Properties";
            this.gbxDetails.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DormeNo.Control_Fields control_Fields1;
        private System.Windows.Forms.GroupBox gbxDetails;
        private System.Windows.Forms.Button saveBtn;
    }
}
