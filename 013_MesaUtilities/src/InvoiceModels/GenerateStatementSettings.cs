/*
 * Holds statement generation choices, which default to open items with payments shown in both
 * views.
 */
namespace MesaUtilities.InvoiceModels
{
    public class GenerateStatementSettings
    {
        public StatementType StatementType { get; set; }
        public StatementView ViewAs { get; set; }

        public GenerateStatementSettings()
        {
            this.StatementType = StatementType.OpenItemsWithPayment;
            this.ViewAs = StatementView.Both;
        }
    }
}
