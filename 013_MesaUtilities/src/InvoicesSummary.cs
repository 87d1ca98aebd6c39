/*
 * Holds a count and four decimal amounts, all starting at zero; nothing here ties Total to the
 * other amounts.
 */
namespace MesaUtilities
{
    public class InvoicesSummary
    {
        public int Count { get; set; }
        public decimal Balance { get; set; }
        public decimal Fees { get; set; }
        public decimal Expenses { get; set; }
        public decimal Total { get; set; }
        
        public InvoicesSummary()
        {
            this.Count = 0;
            this.Balance = 0;
            this.Fees = 0;
            this.Expenses = 0;
            this.Total = 0;
        }  
    }
}
