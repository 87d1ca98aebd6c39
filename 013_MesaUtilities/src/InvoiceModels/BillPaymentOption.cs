/*
 * Describes one payment choice; OptionId exposes the Option enum's integer value and is recomputed
 * on every read.
 */
namespace MesaUtilities.InvoiceModels
{
    public class BillPaymentOption
    {
        public PaymentOptions Option { get; set; }
        public int OptionId => (int)this.Option;
        public bool CurrentBillOnly { get; set; }
        public string Name { get; set; }
        public decimal MaxAmount { get; set; }
    }
}
