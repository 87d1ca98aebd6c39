/*
 * Shows a collection's name and a multi-line memo description in two fields that are both created
 * disabled. DesignerName and DesignedForObjectType mark the view for the "Collection" designer.
 */
namespace SolvoTro
{
    using System.Windows.Forms;
    using Mesa;

    /// <summary>
    /// Summary description for Plugin_Collection.
    /// </summary>
    public class Plugin_Collection : WinViewBase
    {
        private CBFieldControl txtDesc;
        private FieldLabel mesaLabel2;
        private FieldLabel mesaLabel1;
        private CBFieldControl txtName;

        public Plugin_Collection()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // No designer container is declared here, so disposal only forwards to the base class.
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
            this.mesaLabel1 = new Mesa.FieldLabel();
            this.mesaLabel2 = new Mesa.FieldLabel();
            this.txtDesc = new Mesa.CBFieldControl();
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
            // mesaLabel1
            // 
            this.mesaLabel1.Location = new System.Drawing.Point(25, 91);
            this.mesaLabel1.Name = "mesaLabel1";
            this.mesaLabel1.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel1.TabIndex = 10;
            this.mesaLabel1.Text = "Description";
            // 
            // mesaLabel2
            // 
            this.mesaLabel2.Location = new System.Drawing.Point(25, 10);
            this.mesaLabel2.Name = "mesaLabel2";
            this.mesaLabel2.Size = new System.Drawing.Size(90, 21);
            this.mesaLabel2.TabIndex = 0;
            this.mesaLabel2.Text = "Name";
            // 
            // txtDesc
            // 
            this.txtDesc.ControlType = MesaUtilities.FieldType.Memo;
            this.txtDesc.Enabled = false;
            this.txtDesc.Location = new System.Drawing.Point(121, 91);
            this.txtDesc.Name = "txtDesc";
            this.txtDesc.Size = new System.Drawing.Size(500, 49);
            this.txtDesc.TabIndex = 11;
            // 
            // Plugin_Collection
            // 
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.mesaLabel2);
            this.Controls.Add(this.mesaLabel1);
            this.Controls.Add(this.txtDesc);
            this.DesignedForObjectType = 19;
            this.DesignerName = "Collection";
            this.Name = "Plugin_Collection";
            this.Size = new System.Drawing.Size(680, 152);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
