namespace SolvoTro
{
    using System.Windows.Forms;
    using MesaUtilities;

    /// <summary>
    /// Summary description for Plugin_Contract.
    /// </summary>
    public class Plugin_Contract : Mesa.WinViewBase
    {
        /// <summary>
        /// This panel adds no child controls. InitializeComponent only sets its background, size,
        /// designer name and object type.
        /// </summary>
        public Plugin_Contract()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // There is nothing beyond the base to release.
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Plugin_Contract
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.DesignedForObjectType = 67;
            this.DesignerName = "Contract";
            this.Name = "Plugin_Contract";
            this.Size = new System.Drawing.Size(262, 79);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
