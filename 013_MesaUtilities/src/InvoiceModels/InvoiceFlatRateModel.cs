/*
 * Holds an invoice's flat-rate summary values: the expense total, whether the summary is used, the
 * post-flat-rate text and fee total, and whether the invoice was converted.
 */
namespace MesaUtilities.InvoiceModels
{
    public class InvoiceFlatRateModel
    {
        public System.Guid InvoiceId { get; set; }

        public decimal ExpenseTotal { get; set; }
        public bool UseFlatRateSummary { get; set; }

        public string PostFlatRateSummary { get; set; }
        public decimal PostFlatRateFeeTotal { get; set; }
        public bool ConvertedToFlatRate { get; set; }

        public InvoiceFlatRateModel()
        {
            this.ExpenseTotal = decimal.Zero;
            this.UseFlatRateSummary = false;
            this.PostFlatRateSummary = string.Empty;
            this.PostFlatRateFeeTotal = decimal.Zero;
            this.ConvertedToFlatRate = false;
        }
    }
}
