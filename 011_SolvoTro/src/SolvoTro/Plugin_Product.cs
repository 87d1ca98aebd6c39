using Mesa;

namespace SolvoTro
{
    /// <summary>
    /// Summary description for Plugin_Product.
    /// </summary>
    public class Plugin_Product : Mesa.WinViewBase
    {
        /// <summary>
        /// This page has no child controls. The designer sets only the object type, font and size.
        /// </summary>
        public Plugin_Product()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // No components are owned here, so disposal is left to the base class.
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
            // Plugin_Product
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.DesignedForObjectType = (int)MesaUtilities.ObjectType.Product;
            this.DesignerName = "Product";
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "Plugin_Product";
            this.Size = new System.Drawing.Size(680, 580);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
