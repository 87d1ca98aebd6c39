/*
 * Shows a note whose name and memo description are disabled, with a class selector and bordered
 * owner, creation-date and modified-date property labels between them. The constructor builds the
 * layout once through InitializeComponent. The captions and property labels have TabStop switched
 * off, and the two disabled fields cannot take focus either. No components container exists, so
 * Dispose only forwards to the base.
 */
namespace SolvoTro
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinTabControl;
    using Infragistics.Win.UltraWinTree;
    using Infragistics.Win.UltraWinTabbedMdi;
    using Infragistics.Win.UltraWinToolbars;
    using Infragistics.Win.UltraWinGrid;
    using Infragistics.Win.UltraWinListView;
    using Infralution.Controls.VirtualTree;
    using Microsoft.VisualBasic;
    using Mesa;
    using MesaUtilities;

    /// <summary>
    /// Summary description for PluginNote.
    /// </summary>
    public class Plugin_Notes : WinViewBase
    {
        private Mesa.CBFieldControl txtName;
        private Mesa.FieldLabel mesaLabel2;
        /// <summary>
        /// A 324-pixel-high memo that is disabled, so the description is display-only.
        /// </summary>
        private Mesa.CBFieldControl txtDesc;
        private Mesa.FieldLabel mesaLabel1;
        private CBLabel ultraLabel4;
        private CBLabel ultraLabel10;
        private CBLabel ultraLabel1;
        private CBLabel ultraLabel2;
        private Mesa.CBPropertyLabel propModifiedDate;
        private Mesa.CBPropertyLabel propCreateDate;
        private Mesa.CBPropertyLabel propOwner;
        private MesaClassSelector mesaClassSelector1;

        #region Constructors

        public Plugin_Notes()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Child controls live in Controls and are disposed by the base, so there is nothing extra
        /// to release here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtName = new Mesa.CBFieldControl();
            this.mesaLabel2 = new Mesa.FieldLabel();
            this.txtDesc = new Mesa.CBFieldControl();
            this.mesaLabel1 = new Mesa.FieldLabel();
            this.ultraLabel4 = new Mesa.CBLabel();
            this.ultraLabel10 = new Mesa.CBLabel();
            this.ultraLabel1 = new Mesa.CBLabel();
            this.ultraLabel2 = new Mesa.CBLabel();
            this.mesaClassSelector1 = new Mesa.MesaClassSelector();
            this.propModifiedDate = new Mesa.CBPropertyLabel();
            this.propCreateDate = new Mesa.CBPropertyLabel();
            this.propOwner = new Mesa.CBPropertyLabel();
            this.SuspendLayout();
            // 
            // txtName
            // 
            this.txtName.Enabled = false;
            this.txtName.Location = new System.Drawing.Point(121, 10);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(510, 21);
            this.txtName.TabIndex = 1;
            // 
            // mesaLabel2
            // 
            this.mesaLabel2.ItemType = 1026;
            this.mesaLabel2.Location = new System.Drawing.Point(25, 10);
            this.mesaLabel2.Name = "mesaLabel2";
            this.mesaLabel2.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel2.TabIndex = 0;
            this.mesaLabel2.TabStop = false;
            this.mesaLabel2.Text = "Name";
            this.mesaLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtDesc
            // 
            this.txtDesc.ControlType = MesaUtilities.FieldType.Memo;
            this.txtDesc.Enabled = false;
            this.txtDesc.Location = new System.Drawing.Point(121, 91);
            this.txtDesc.Name = "txtDesc";
            this.txtDesc.Size = new System.Drawing.Size(510, 324);
            this.txtDesc.TabIndex = 11;
            // 
            // mesaLabel1
            // 
            this.mesaLabel1.ItemType = 1211;
            this.mesaLabel1.Location = new System.Drawing.Point(25, 91);
            this.mesaLabel1.Name = "mesaLabel1";
            this.mesaLabel1.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel1.TabIndex = 10;
            this.mesaLabel1.TabStop = false;
            this.mesaLabel1.Text = "Description";
            this.mesaLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLabel4
            // 
            this.ultraLabel4.Location = new System.Drawing.Point(25, 37);
            this.ultraLabel4.Name = "ultraLabel4";
            this.ultraLabel4.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel4.TabIndex = 2;
            this.ultraLabel4.TabStop = false;
            this.ultraLabel4.Text = "Class";
            this.ultraLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLabel10
            // 
            this.ultraLabel10.Location = new System.Drawing.Point(25, 64);
            this.ultraLabel10.Name = "ultraLabel10";
            this.ultraLabel10.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel10.TabIndex = 4;
            this.ultraLabel10.TabStop = false;
            this.ultraLabel10.Text = "Owner";
            this.ultraLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.Location = new System.Drawing.Point(357, 37);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel1.TabIndex = 6;
            this.ultraLabel1.TabStop = false;
            this.ultraLabel1.Text = "Creation Date";
            this.ultraLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraLabel2
            // 
            this.ultraLabel2.Location = new System.Drawing.Point(357, 64);
            this.ultraLabel2.Name = "ultraLabel2";
            this.ultraLabel2.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel2.TabIndex = 8;
            this.ultraLabel2.TabStop = false;
            this.ultraLabel2.Text = "Modified Date";
            this.ultraLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mesaClassSelector1
            // 
            this.mesaClassSelector1.Location = new System.Drawing.Point(121, 37);
            this.mesaClassSelector1.Name = "mesaClassSelector1";
            this.mesaClassSelector1.Size = new System.Drawing.Size(204, 21);
            this.mesaClassSelector1.TabIndex = 3;
            // 
            // propModifiedDate
            // 
            this.propModifiedDate.BackColor = System.Drawing.Color.White;
            this.propModifiedDate.Border = true;
            this.propModifiedDate.ItemType = 4;
            this.propModifiedDate.Location = new System.Drawing.Point(453, 64);
            this.propModifiedDate.Name = "propModifiedDate";
            this.propModifiedDate.PropertyField = MesaUtilities.ObjectField.Modified;
            this.propModifiedDate.Size = new System.Drawing.Size(178, 21);
            this.propModifiedDate.TabIndex = 9;
            this.propModifiedDate.TabStop = false;
            this.propModifiedDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // propCreateDate
            // 
            this.propCreateDate.BackColor = System.Drawing.Color.White;
            this.propCreateDate.Border = true;
            this.propCreateDate.ItemType = 3;
            this.propCreateDate.Location = new System.Drawing.Point(453, 37);
            this.propCreateDate.Name = "propCreateDate";
            this.propCreateDate.PropertyField = MesaUtilities.ObjectField.Created;
            this.propCreateDate.Size = new System.Drawing.Size(178, 21);
            this.propCreateDate.TabIndex = 7;
            this.propCreateDate.TabStop = false;
            this.propCreateDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // propOwner
            // 
            this.propOwner.BackColor = System.Drawing.Color.White;
            this.propOwner.Border = true;
            this.propOwner.ItemType = 5;
            this.propOwner.Location = new System.Drawing.Point(121, 64);
            this.propOwner.Name = "propOwner";
            this.propOwner.PropertyField = MesaUtilities.ObjectField.Owner;
            this.propOwner.Size = new System.Drawing.Size(204, 21);
            this.propOwner.TabIndex = 5;
            this.propOwner.TabStop = false;
            this.propOwner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Plugin_Notes
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.propModifiedDate);
            this.Controls.Add(this.propCreateDate);
            this.Controls.Add(this.propOwner);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.mesaLabel2);
            this.Controls.Add(this.txtDesc);
            this.Controls.Add(this.mesaLabel1);
            this.Controls.Add(this.ultraLabel4);
            this.Controls.Add(this.ultraLabel10);
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.ultraLabel2);
            this.Controls.Add(this.mesaClassSelector1);
            this.Name = "Plugin_Notes";
            this.Size = new System.Drawing.Size(680, 435);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
