/*
 * Provides a lead view that adds no child controls: InitializeComponent only sets colour, size,
 * object type and designer name. It implements ISalesFormView so a SalesPresenter acting as the
 * view's Controller can ask the user for a history note or for completion settings. Each prompt
 * shows a modal dialog owned by this view and reports whether the user confirmed it.
 */
namespace SolvoTro
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Infragistics.Win.UltraWinDataSource;
    using Infragistics.Win.UltraWinGrid;
    using Mesa;
    using MesaUtilities;
    using ElneVik;

    /// <summary>
    /// Summary description for PluginLead.
    /// </summary>
    public class Plugin_Lead : WinViewBase, ISalesFormView
    {
        #region Constructors

        public Plugin_Lead()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Plugin_Lead
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.DesignedForObjectType = 43;
            this.DesignerName = "Lead";
            this.Name = "Plugin_Lead";
            this.Size = new System.Drawing.Size(680, 575);
            this.ResumeLayout(false);

        }
        #endregion

        #region ISalesFormView Members

        /// <summary>
        /// Yields null when Controller is not a SalesPresenter, because the as cast does not throw.
        /// </summary>
        public SalesPresenter SalesPresenter
        {
            get
            {
                return Controller as SalesPresenter;
            }
        }

        public bool PromptForHistory(string caption, out string historyText)
        {
            // An out parameter must be set on every path; the empty string is what callers see
            // after a cancel.
            historyText = string.Empty;
            // Modal forms are not disposed when closed, so the using block frees the dialog once
            // ShowDialog returns.
            using (HistoryNoteForm inputForm = new HistoryNoteForm(caption))
            {
                if (inputForm.ShowDialog(this) == DialogResult.OK)
                {
                    historyText = inputForm.Results;
                    return true;
                }
            }

            return false;
        }

        public bool PromptForCompleteOpportunity(ref CompleteSaleSettings settings)
        {
            using (OpportunityCompleteForm f = new OpportunityCompleteForm(settings))
            {
                DialogResult result = f.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    // The caller's settings are replaced only on OK; on any other result they stay
                    // as passed in and false is returned.
                    settings = f.Settings;
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
