/*
 * One-row pager view that pairs an "E-mail" label with an email control. The control is anchored
 * top, left and right, so it widens with the view while the label stays fixed at the left.
 */
namespace SolvoTro
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Mesa;
    using MesaUtilities;

    /// <summary>
    /// Summary description for Plugin_EMailAddressDetail.
    /// </summary>
    public class Plugin_EMailAddressDetail : WinViewBase
    {
        private FieldLabel ultraLabel5;
        /// <summary>
        /// Anchored left and right, so it stretches with the view's width.
        /// </summary>
        private EmailControl txtEMailAddress;

        public Plugin_EMailAddressDetail()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtEMailAddress = new Mesa.EmailControl();
            this.ultraLabel5 = new Mesa.FieldLabel();
            this.SuspendLayout();
            // 
            // txtEMailAddress
            // 
            this.txtEMailAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtEMailAddress.Location = new System.Drawing.Point(96, 0);
            this.txtEMailAddress.Name = "txtEMailAddress";
            this.txtEMailAddress.Size = new System.Drawing.Size(211, 21);
            this.txtEMailAddress.TabIndex = 2;
            // 
            // ultraLabel5
            // 
            this.ultraLabel5.ItemType = 1259;
            this.ultraLabel5.Location = new System.Drawing.Point(0, 0);
            this.ultraLabel5.Name = "ultraLabel5";
            this.ultraLabel5.Size = new System.Drawing.Size(90, 21);
            this.ultraLabel5.TabIndex = 3;
            this.ultraLabel5.Text = "E-mail";
            // 
            // Plugin_EMailAddressDetail
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.txtEMailAddress);
            this.Controls.Add(this.ultraLabel5);
            this.DesignedForObjectType = 7;
            this.Name = "Plugin_EMailAddressDetail";
            this.PagerControl = true;
            this.Size = new System.Drawing.Size(307, 21);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
