/*
 * Shows a single 301x21 row for objects of type Phone, marked as a pager control: a "Phone" label
 * tied to the formatted-number field, a phone entry box, and an "Ext" label tied to the extension
 * field beside a disabled extension box. The number box is anchored left and right and stretches
 * with the row, while the extension pair is anchored right and stays at the right edge.
 */
using Mesa;

namespace SolvoTro
{
    /// <summary>
    /// Summary description for Plugin_PhoneDetail.
    /// </summary>
    public class Plugin_PhoneDetail : Mesa.WinViewBase
    {
        private Mesa.FieldLabel mesaLabel1;
        private Mesa.CBFieldControl txtExtension;
        private Mesa.PhoneControl txtNumber;
        private Mesa.FieldLabel ultraLblClass;

        public Plugin_PhoneDetail()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            // The empty disposing branch holds nothing of its own to release, so all cleanup is
            // left to the base view.
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mesaLabel1 = new Mesa.FieldLabel();
            this.txtExtension = new Mesa.CBFieldControl();
            this.txtNumber = new Mesa.PhoneControl();
            this.ultraLblClass = new Mesa.FieldLabel();
            
            this.SuspendLayout();
            // 
            // mesaLabel1
            // 
            this.mesaLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.mesaLabel1.ItemType = MesaUtilities.PhoneFields.Extension;
            this.mesaLabel1.Location = new System.Drawing.Point(222, 0);
            this.mesaLabel1.Name = "mesaLabel1";
            this.mesaLabel1.Size = new System.Drawing.Size(25, 21);
            this.mesaLabel1.TabIndex = 2;
            this.mesaLabel1.Text = "Ext";
            // 
            // txtExtension
            // 
            this.txtExtension.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.txtExtension.Enabled = false;
            this.txtExtension.Location = new System.Drawing.Point(253, 0);
            this.txtExtension.Name = "txtExtension";
            this.txtExtension.Size = new System.Drawing.Size(48, 21);
            this.txtExtension.TabIndex = 3;
            // 
            // txtNumber
            // 
            this.txtNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNumber.Location = new System.Drawing.Point(96, 0);
            this.txtNumber.Name = "txtNumber";
            this.txtNumber.Size = new System.Drawing.Size(120, 21);
            this.txtNumber.TabIndex = 1;
            // 
            // ultraLblClass
            // 
            this.ultraLblClass.ItemType = MesaUtilities.PhoneFields.FormattedNumber;
            this.ultraLblClass.Location = new System.Drawing.Point(0, 0);
            this.ultraLblClass.Name = "ultraLblClass";
            this.ultraLblClass.Size = new System.Drawing.Size(90, 21);
            this.ultraLblClass.TabIndex = 0;
            this.ultraLblClass.Text = "Phone";
            // 
            // Plugin_PhoneDetail
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ultraLblClass);
            this.Controls.Add(this.txtExtension);
            this.Controls.Add(this.mesaLabel1);
            this.Controls.Add(this.txtNumber);
            this.DesignedForObjectType = (int)MesaUtilities.ObjectType.Phone;
            this.Name = "Plugin_PhoneDetail";
            this.PagerControl = true;
            this.Size = new System.Drawing.Size(301, 21);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
