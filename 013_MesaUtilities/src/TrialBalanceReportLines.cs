/*
 * One account row of a trial balance: identifiers, a category with its sort order, a name, an
 * amount, and separate debit and credit balances. Each string property formats a non-zero balance
 * as currency in the current culture and returns an empty string for zero, so a zero column shows
 * blank.
 */
namespace MesaUtilities
{
    public class TrialBalanceReportLines
    {
        public int AccountId { get; set; }
        public string TorlaroAccountNumber { get; set; }
        public string Category { get; set; }
        public int CategorySortOrder { get; set; }
        public string AccountName { get; set; }
        public decimal Amount { get; set; }

        public decimal DebitBalance { get; set; }

        public decimal CreditBalance { get; set; }

        public string DebitBalanceString
        {
            get
            {
                // A negative balance is non-zero, so it is still formatted, using the culture's
                // negative currency pattern.
                if (this.DebitBalance != 0)
                    return string.Format("{0:C}", this.DebitBalance);
                else
                    return string.Empty;
            }
        }

        public string CreditBalanceString
        {
            get
            {
                if (this.CreditBalance != 0)
                    return string.Format("{0:C}", this.CreditBalance);
                else
                    return string.Empty;
            }
        }
    }
}
