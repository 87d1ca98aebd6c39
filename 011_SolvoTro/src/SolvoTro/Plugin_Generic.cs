/*
 * Lays out a name field that users cannot edit above a row holding labelled contact and company
 * lookup controls, each 210 pixels wide. The constructor builds everything through
 * InitializeComponent, and no DesignedForObjectType is set here.
 */
namespace SolvoTro
{
    using System.ComponentModel;
    using Infragistics.Win.UltraWinTree;
    using Infragistics.Win.Misc;
    using System.Windows.Forms;
    using System.Drawing;
    using MesaApi;
    using Mesa;

    /// <summary>
    /// Summary description for PluginGeneric.
    /// </summary>
    public class Plugin_Generic : WinViewBase
    {
        private Mesa.FieldLabel ultraLblGeneric_Name;
        private LookupCtrl mesaTypeAheadContact;
        private LookupCtrl mesaTypeAheadCompany;
        private Mesa.FieldLabel mesaLabel33;
        private Mesa.FieldLabel mesaLabel32;
        /// <summary>
        /// Disabled in InitializeComponent, so the name is shown but cannot be typed into.
        /// </summary>
        private Mesa.CBFieldControl txtName;

        public Plugin_Generic()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // No components container exists here, so Dispose only forwards to the base, which
            // disposes the controls held in Controls.
            base.Dispose(disposing);
        }





        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtName = new Mesa.CBFieldControl();
            this.mesaLabel33 = new Mesa.FieldLabel();
            this.mesaLabel32 = new Mesa.FieldLabel();
            this.mesaTypeAheadCompany = new SolvoTro.LookupCtrl();
            this.mesaTypeAheadContact = new SolvoTro.LookupCtrl();
            this.ultraLblGeneric_Name = new Mesa.FieldLabel();
            this.SuspendLayout();
            // 
            // txtName
            // 
            this.txtName.Enabled = false;
            this.txtName.Location = new System.Drawing.Point(121, 10);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(500, 21);
            this.txtName.TabIndex = 1;
            // 
            // mesaLabel33
            // 
            this.mesaLabel33.Location = new System.Drawing.Point(337, 91);
            this.mesaLabel33.Name = "mesaLabel33";
            this.mesaLabel33.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel33.TabIndex = 12;
            this.mesaLabel33.Text = "Company";
            // 
            // mesaLabel32
            // 
            this.mesaLabel32.Location = new System.Drawing.Point(25, 91);
            this.mesaLabel32.Name = "mesaLabel32";
            this.mesaLabel32.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel32.TabIndex = 6;
            this.mesaLabel32.Text = "Contact";
            // 
            // mesaTypeAheadCompany
            // 
            this.mesaTypeAheadCompany.Location = new System.Drawing.Point(433, 91);
            this.mesaTypeAheadCompany.Name = "mesaTypeAheadCompany";
            this.mesaTypeAheadCompany.Size = new System.Drawing.Size(210, 21);
            this.mesaTypeAheadCompany.TabIndex = 13;
            // 
            // mesaTypeAheadContact
            // 
            this.mesaTypeAheadContact.Location = new System.Drawing.Point(121, 91);
            this.mesaTypeAheadContact.Name = "mesaTypeAheadContact";
            this.mesaTypeAheadContact.Size = new System.Drawing.Size(210, 21);
            this.mesaTypeAheadContact.TabIndex = 7;
            // 
            // ultraLblGeneric_Name
            // 
            this.ultraLblGeneric_Name.Location = new System.Drawing.Point(25, 10);
            this.ultraLblGeneric_Name.Name = "ultraLblGeneric_Name";
            this.ultraLblGeneric_Name.Size = new System.Drawing.Size(90, 21);
            this.ultraLblGeneric_Name.TabIndex = 0;
            this.ultraLblGeneric_Name.Text = "Name";
            // 
            // Plugin_Generic
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.mesaLabel33);
            this.Controls.Add(this.mesaLabel32);
            this.Controls.Add(this.ultraLblGeneric_Name);
            this.Controls.Add(this.mesaTypeAheadCompany);
            this.Controls.Add(this.mesaTypeAheadContact);
            this.Name = "Plugin_Generic";
            this.Size = new System.Drawing.Size(680, 176);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
