namespace SolvoTro
{
    partial class Plugin_User
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private Mesa.FieldLabel ultraLblUser_Description;
        private Mesa.CBFieldControl txtName;
        private Mesa.FieldLabel ultraLabel1;
        private Mesa.CBFieldControl txtDesc;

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
            this.ultraLblUser_Description = new Mesa.FieldLabel();
            this.txtDesc = new Mesa.CBFieldControl();
            this.ultraLabel1 = new Mesa.FieldLabel();
            this.txtName = new Mesa.CBFieldControl();
            this.SuspendLayout();
            // 
            // ultraLblUser_Description
            // 
            this.ultraLblUser_Description.ItemType = 1211;
            this.ultraLblUser_Description.Location = new System.Drawing.Point(25, 37);
            this.ultraLblUser_Description.Name = "ultraLblUser_Description";
            this.ultraLblUser_Description.Size = new System.Drawing.Size(129, 21);
            this.ultraLblUser_Description.TabIndex = 2;
            this.ultraLblUser_Description.TabStop = false;
            this.ultraLblUser_Description.Text = "Description";
            this.ultraLblUser_Description.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtDesc
            // 
            this.txtDesc.Enabled = false;
            this.txtDesc.Location = new System.Drawing.Point(160, 37);
            this.txtDesc.Name = "txtDesc";
            this.txtDesc.AlwaysReadOnly = true;
            this.txtDesc.Size = new System.Drawing.Size(248, 21);
            this.txtDesc.TabIndex = 3;
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.ItemType = 1026;
            this.ultraLabel1.Location = new System.Drawing.Point(25, 10);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(129, 21);
            this.ultraLabel1.TabIndex = 0;
            this.ultraLabel1.TabStop = false;
            this.ultraLabel1.Text = "User Name";
            this.ultraLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtName
            // 
            this.txtName.Enabled = false;
            this.txtName.Location = new System.Drawing.Point(160, 10);
            this.txtName.Name = "txtName";
            this.txtName.AlwaysReadOnly = true;
            this.txtName.Size = new System.Drawing.Size(248, 21);
            this.txtName.TabIndex = 1;
            // 
            // Plugin_User
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.txtDesc);
            this.Controls.Add(this.ultraLblUser_Description);
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.txtName);
            this.Name = "Plugin_User";
            this.Size = new System.Drawing.Size(428, 81);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
