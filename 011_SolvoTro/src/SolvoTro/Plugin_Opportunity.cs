/*
 * Provides an opportunity view with no child controls of its own; InitializeComponent sets only
 * colour, size, object type and designer name. Through ISalesFormView a SalesPresenter serving as
 * Controller asks this view for a history note or for completed-sale settings. Both prompts run
 * modal dialogs parented to this view and return true only when the user presses OK.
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
    /// Summary description for PluginOpportunity.
    /// </summary>
    public class Plugin_Opportunity : WinViewBase, ISalesFormView
    {
        #region Constructors

        public Plugin_Opportunity()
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
            // Plugin_Opportunity
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.DesignedForObjectType = 6;
            this.DesignerName = "Opportunity";
            this.Name = "Plugin_Opportunity";
            this.Size = new System.Drawing.Size(680, 557);
            this.ResumeLayout(false);

        }
        #endregion

        #region ISalesFormView Members

        /// <summary>
        /// Returns null when Controller is missing or is not a SalesPresenter, since the as cast
        /// does not throw.
        /// </summary>
        public SalesPresenter OpportunityPresenter
        {
            get
            {
                return Controller as SalesPresenter;
            }
        }

        public bool PromptForHistory(string caption, out string historyText)
        {
            // Assigned before the dialog opens so the out parameter holds an empty string when the
            // user cancels.
            historyText = string.Empty;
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

        /// <summary>
        /// On OK the dialog's Settings replace the caller's object through ref; otherwise the
        /// passed settings are left untouched and the method returns false.
        /// </summary>
        public bool PromptForCompleteOpportunity(ref CompleteSaleSettings settings)
        {
            using (OpportunityCompleteForm f = new OpportunityCompleteForm(settings))
            {
                DialogResult result = f.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    settings = f.Settings;
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
