namespace SolvoTro
{
    partial class Plugin_Event
    {
        private Mesa.FieldLabel ultraLabel2;
        private Mesa.FieldLabel ultraLabel3;
        private Mesa.FieldLabel ultraLblLeadName;
        private Mesa.FieldLabel ultraLblLocation;
        private Mesa.FieldLabel ultraLblDescription;
        private Mesa.CBFieldControl ultraTxtDesc;
        private Mesa.CBFieldControl dtStartDateTime;
        private Mesa.CBFieldControl dtEndDateTime;
        private Mesa.CBFieldControl txtName;
        private Mesa.FieldLabel mesaLabel1;
        private Mesa.CBFieldControl ultraTxtLocation;

        private void InitializeComponent()
        {
            this.ultraTxtLocation = new Mesa.CBFieldControl();
            this.txtName = new Mesa.CBFieldControl();
            this.dtEndDateTime = new Mesa.CBFieldControl();
            this.dtStartDateTime = new Mesa.CBFieldControl();
            this.ultraLblLocation = new Mesa.FieldLabel();
            this.ultraLblLeadName = new Mesa.FieldLabel();
            this.ultraLabel2 = new Mesa.FieldLabel();
            this.ultraLabel3 = new Mesa.FieldLabel();
            this.ultraLblDescription = new Mesa.FieldLabel();
            this.ultraTxtDesc = new Mesa.CBFieldControl();
            this.mesaLabel1 = new Mesa.FieldLabel();
            this.SuspendLayout();
            // 
            // ultraTxtLocation
            // 
            this.ultraTxtLocation.Enabled = false;
            this.ultraTxtLocation.Location = new System.Drawing.Point(123, 101);
            this.ultraTxtLocation.Name = "ultraTxtLocation";
            this.ultraTxtLocation.Size = new System.Drawing.Size(188, 21);
            this.ultraTxtLocation.TabIndex = 5;
            // 
            // txtName
            // 
            this.txtName.Enabled = false;
            this.txtName.Location = new System.Drawing.Point(123, 20);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(500, 21);
            this.txtName.TabIndex = 1;
            // 
            // dtEndDateTime
            // 
            this.dtEndDateTime.Enabled = false;
            this.dtEndDateTime.Location = new System.Drawing.Point(435, 74);
            this.dtEndDateTime.Name = "dtEndDateTime";
            this.dtEndDateTime.Size = new System.Drawing.Size(188, 21);
            this.dtEndDateTime.TabIndex = 9;
            // 
            // dtStartDateTime
            // 
            this.dtStartDateTime.Enabled = false;
            this.dtStartDateTime.Location = new System.Drawing.Point(435, 47);
            this.dtStartDateTime.Name = "dtStartDateTime";
            this.dtStartDateTime.Size = new System.Drawing.Size(188, 21);
            this.dtStartDateTime.TabIndex = 7;
            // 
            // ultraLblLocation
            // 
            this.ultraLblLocation.Location = new System.Drawing.Point(27, 101);
            this.ultraLblLocation.Name = "ultraLblLocation";
            this.ultraLblLocation.Size = new System.Drawing.Size(90, 21);
            this.ultraLblLocation.TabIndex = 4;
            this.ultraLblLocation.Text = "Location";
            // 
            // ultraLblLeadName
            // 
            this.ultraLblLeadName.Location = new System.Drawing.Point(27, 20);
            this.ultraLblLeadName.Name = "ultraLblLeadName";
            this.ultraLblLeadName.Size = new System.Drawing.Size(90, 21);
            this.ultraLblLeadName.TabIndex = 0;
            this.ultraLblLeadName.Text = "Name";
            // 
            // ultraLabel2
            // 
            this.ultraLabel2.Location = new System.Drawing.Point(339, 47);
            this.ultraLabel2.Name = "ultraLabel2";
            this.ultraLabel2.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel2.TabIndex = 6;
            this.ultraLabel2.Text = "Start Date";
            // 
            // ultraLabel3
            // 
            this.ultraLabel3.Location = new System.Drawing.Point(339, 74);
            this.ultraLabel3.Name = "ultraLabel3";
            this.ultraLabel3.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel3.TabIndex = 8;
            this.ultraLabel3.Text = "End Date";
            // 
            // ultraLblDescription
            // 
            this.ultraLblDescription.Location = new System.Drawing.Point(27, 128);
            this.ultraLblDescription.Name = "ultraLblDescription";
            this.ultraLblDescription.Size = new System.Drawing.Size(90, 21);
            this.ultraLblDescription.TabIndex = 10;
            this.ultraLblDescription.Text = "Description";
            // 
            // ultraTxtDesc
            // 
            this.ultraTxtDesc.ControlType = MesaUtilities.FieldType.Memo;
            this.ultraTxtDesc.Enabled = false;
            this.ultraTxtDesc.Location = new System.Drawing.Point(123, 128);
            this.ultraTxtDesc.Name = "ultraTxtDesc";
            this.ultraTxtDesc.Size = new System.Drawing.Size(500, 42);
            this.ultraTxtDesc.TabIndex = 11;
            // 
            // mesaLabel1
            // 
            this.mesaLabel1.Location = new System.Drawing.Point(27, 74);
            this.mesaLabel1.Name = "mesaLabel1";
            this.mesaLabel1.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel1.TabIndex = 0;
            this.mesaLabel1.Text = "Coordinator";
            // 
            // Plugin_Event
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.mesaLabel1);
            this.Controls.Add(this.ultraTxtLocation);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.dtEndDateTime);
            this.Controls.Add(this.dtStartDateTime);
            this.Controls.Add(this.ultraLblLocation);
            this.Controls.Add(this.ultraLblLeadName);
            this.Controls.Add(this.ultraTxtDesc);
            this.Controls.Add(this.ultraLabel2);
            this.Controls.Add(this.ultraLblDescription);
            this.Controls.Add(this.ultraLabel3);
            this.DesignedForObjectType = 59;
            this.DesignerName = "Event";
            this.Name = "Plugin_Event";
            this.Size = new System.Drawing.Size(680, 264);
            this.ResumeLayout(false);
        }
    }
}
