/*
 * Builds a fixed-layout record panel: borderless captions beside white bordered property labels
 * for owner, creation date and modified date across the top, then name, class selector, e-mail
 * address and a memo description stacked below. The constructor runs InitializeComponent once to
 * create, place and add every control. The panel is flagged as a pager control and bound to an
 * object type through DesignedForObjectType. The components container owns the tooltip and is
 * released in Dispose.
 */
namespace SolvoTro
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Infralution.Controls.VirtualTree;
    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.UltraWinTree;
    using Mesa;

    /// <summary>
    /// Summary description for Plugin_EMailAddressPager.
    /// </summary>
    public class Plugin_EMailAddressPager : WinViewBase
    {
        private CBLabel ultraLabel7;
        private CBLabel ultraLabel8;
        private CBLabel ultraLabel10;
        private ToolTip toolTip1;
        private Mesa.FieldLabel mesaLabel2;
        private Mesa.FieldLabel mesaLabel1;
        private Mesa.FieldLabel mesaLabel3;
        private Mesa.CBFieldControl ultraTxtDesc;
        private MesaClassSelector mesaClassSelector1;
        private CBLabel ultraLabel5;
        private CBFieldControl txtName;
        private EmailControl txtEMailAddress;
        private Mesa.CBPropertyLabel propModifiedDate;
        private Mesa.CBPropertyLabel propCreateDate;
        private Mesa.CBPropertyLabel propOwner;
        /// <summary>
        /// Created first in InitializeComponent so the ToolTip can register with it; stays null if
        /// construction fails before that point.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public Plugin_EMailAddressPager()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit Dispose call, not from a finalizer;
            // base.Dispose runs in both cases so child controls are still cleaned up.
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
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
            this.components = new System.ComponentModel.Container();
            this.ultraLabel7 = new Mesa.CBLabel();
            this.ultraLabel8 = new Mesa.CBLabel();
            this.ultraLabel10 = new Mesa.CBLabel();
            this.txtEMailAddress = new Mesa.EmailControl();
            this.txtName = new Mesa.CBFieldControl();
            this.mesaClassSelector1 = new Mesa.MesaClassSelector();
            this.mesaLabel3 = new Mesa.FieldLabel();
            this.ultraLabel5 = new Mesa.CBLabel();
            this.mesaLabel2 = new Mesa.FieldLabel();
            this.mesaLabel1 = new Mesa.FieldLabel();
            this.ultraTxtDesc = new Mesa.CBFieldControl();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.propModifiedDate = new Mesa.CBPropertyLabel();
            this.propCreateDate = new Mesa.CBPropertyLabel();
            this.propOwner = new Mesa.CBPropertyLabel();
            this.SuspendLayout();
            // 
            // ultraLabel7
            // 
            this.ultraLabel7.Location = new System.Drawing.Point(427, 10);
            this.ultraLabel7.Name = "ultraLabel7";
            this.ultraLabel7.Size = new System.Drawing.Size(92, 21);
            this.ultraLabel7.TabIndex = 4;
            this.ultraLabel7.Text = "Modified Date";
            // 
            // ultraLabel8
            // 
            this.ultraLabel8.Location = new System.Drawing.Point(235, 10);
            this.ultraLabel8.Name = "ultraLabel8";
            this.ultraLabel8.Size = new System.Drawing.Size(92, 21);
            this.ultraLabel8.TabIndex = 2;
            this.ultraLabel8.Text = "Creation Date";
            // 
            // ultraLabel10
            // 
            this.ultraLabel10.Location = new System.Drawing.Point(25, 10);
            this.ultraLabel10.Name = "ultraLabel10";
            this.ultraLabel10.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel10.TabIndex = 0;
            this.ultraLabel10.Text = "Owner";
            // 
            // txtEMailAddress
            // 
            this.txtEMailAddress.Location = new System.Drawing.Point(122, 115);
            this.txtEMailAddress.Name = "txtEMailAddress";
            this.txtEMailAddress.FieldId = "[7],1259";
            this.txtEMailAddress.Size = new System.Drawing.Size(299, 21);
            this.txtEMailAddress.TabIndex = 11;
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(122, 61);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(300, 21);
            this.txtName.TabIndex = 7;
            // 
            // mesaClassSelector1
            // 
            this.mesaClassSelector1.Location = new System.Drawing.Point(121, 88);
            this.mesaClassSelector1.MinimumSize = new System.Drawing.Size(0, 21);
            this.mesaClassSelector1.Name = "mesaClassSelector1";
            this.mesaClassSelector1.Size = new System.Drawing.Size(300, 21);
            this.mesaClassSelector1.TabIndex = 9;
            // 
            // mesaLabel3
            // 
            this.mesaLabel3.Location = new System.Drawing.Point(25, 142);
            this.mesaLabel3.Name = "mesaLabel3";
            this.mesaLabel3.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel3.TabIndex = 12;
            this.mesaLabel3.Text = "Description";
            // 
            // ultraLabel5
            // 
            this.ultraLabel5.Location = new System.Drawing.Point(25, 88);
            this.ultraLabel5.Name = "ultraLabel5";
            this.ultraLabel5.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel5.TabIndex = 8;
            this.ultraLabel5.Text = "Class";
            // 
            // mesaLabel2
            // 
            this.mesaLabel2.Location = new System.Drawing.Point(25, 115);
            this.mesaLabel2.Name = "mesaLabel2";
            this.mesaLabel2.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel2.TabIndex = 10;
            this.mesaLabel2.Text = "EMail Address";
            // 
            // mesaLabel1
            // 
            this.mesaLabel1.Location = new System.Drawing.Point(25, 61);
            this.mesaLabel1.Name = "mesaLabel1";
            this.mesaLabel1.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel1.TabIndex = 6;
            this.mesaLabel1.Text = "Name";
            // 
            // ultraTxtDesc
            // 
            this.ultraTxtDesc.ControlType = MesaUtilities.FieldType.Memo;
            this.ultraTxtDesc.Location = new System.Drawing.Point(121, 143);
            this.ultraTxtDesc.Name = "ultraTxtDesc";
            this.ultraTxtDesc.Size = new System.Drawing.Size(300, 90);
            this.ultraTxtDesc.TabIndex = 13;
            // 
            // propModifiedDate
            // 
            this.propModifiedDate.BackColor = System.Drawing.Color.White;
            this.propModifiedDate.Border = true;
            this.propModifiedDate.ItemType = 4;
            this.propModifiedDate.Location = new System.Drawing.Point(525, 10);
            this.propModifiedDate.Name = "propModifiedDate";
            this.propModifiedDate.PropertyField = MesaUtilities.ObjectField.Modified;
            this.propModifiedDate.Size = new System.Drawing.Size(96, 21);
            this.propModifiedDate.TabIndex = 5;
            this.propModifiedDate.View = null;
            // 
            // propCreateDate
            // 
            this.propCreateDate.BackColor = System.Drawing.Color.White;
            this.propCreateDate.Border = true;
            this.propCreateDate.ItemType = 3;
            this.propCreateDate.Location = new System.Drawing.Point(333, 10);
            this.propCreateDate.Name = "propCreateDate";
            this.propCreateDate.PropertyField = MesaUtilities.ObjectField.Created;
            this.propCreateDate.Size = new System.Drawing.Size(88, 21);
            this.propCreateDate.TabIndex = 3;
            this.propCreateDate.View = null;
            // 
            // propOwner
            // 
            this.propOwner.BackColor = System.Drawing.Color.White;
            this.propOwner.Border = true;
            this.propOwner.ItemType = 5;
            this.propOwner.Location = new System.Drawing.Point(122, 10);
            this.propOwner.Name = "propOwner";
            this.propOwner.PropertyField = MesaUtilities.ObjectField.Owner;
            this.propOwner.Size = new System.Drawing.Size(108, 21);
            this.propOwner.TabIndex = 1;
            this.propOwner.View = null;
            // 
            // Plugin_EMailAddressPager
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.propModifiedDate);
            this.Controls.Add(this.propCreateDate);
            this.Controls.Add(this.propOwner);
            this.Controls.Add(this.txtEMailAddress);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.mesaClassSelector1);
            this.Controls.Add(this.mesaLabel3);
            this.Controls.Add(this.ultraLabel8);
            this.Controls.Add(this.ultraLabel5);
            this.Controls.Add(this.ultraLabel10);
            this.Controls.Add(this.mesaLabel2);
            this.Controls.Add(this.mesaLabel1);
            this.Controls.Add(this.ultraTxtDesc);
            this.Controls.Add(this.ultraLabel7);
            this.DesignedForObjectType = 7;
            this.Name = "Plugin_EMailAddressPager";
            this.PagerControl = true;
            this.Size = new System.Drawing.Size(680, 270);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
