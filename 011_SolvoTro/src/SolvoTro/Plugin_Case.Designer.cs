namespace SolvoTro
{
    partial class Plugin_Case
    {
        private Mesa.FieldLabel mesaLabel1;
        private Mesa.CBFieldControl ultraCboStatus;

        private void InitializeComponent()
        {
            this.ultraCboStatus = new Mesa.CBFieldControl();
            this.mesaLabel1 = new Mesa.FieldLabel();
            this.SuspendLayout();
            // 
            // ultraCboStatus
            // 
            this.ultraCboStatus.Enabled = false;
            this.ultraCboStatus.Location = new System.Drawing.Point(116, 3);
            this.ultraCboStatus.Name = "ultraCboStatus";
            this.ultraCboStatus.ShowOptionsToolbar = false;
            this.ultraCboStatus.Size = new System.Drawing.Size(187, 21);
            this.ultraCboStatus.TabIndex = 27;
            // 
            // mesaLabel1
            // 
            this.mesaLabel1.Location = new System.Drawing.Point(20, 3);
            this.mesaLabel1.Name = "mesaLabel1";
            this.mesaLabel1.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel1.TabIndex = 26;
            this.mesaLabel1.Text = "Status";
            // 
            // Plugin_Case
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ultraCboStatus);
            this.Controls.Add(this.mesaLabel1);
            this.DesignedForObjectType = 34;
            this.DesignerName = "Case";
            this.Name = "Plugin_Case";
            this.PagerControl = true;
            this.Size = new System.Drawing.Size(338, 85);
            this.ResumeLayout(false);
        }
    }
}
